/*
 * Pairs a parameter value with a delegate that takes it. Invoke hands the stored parameter to the
 * delegate, and OneTime records whether the effect runs once.
 */
namespace Spalva
{
    public abstract class Effect<T> : IEffect where T : ICloneableParam<T>
    {
        public bool OneTime { get; set;}

        public delegate void EffectDel<P>(P param) where P : ICloneableParam<P>;

        protected T param;
        protected EffectDel<T> del;

        public Effect(T param, EffectDel<T> del, bool onetime)
        {
            this.del = del;
            this.OneTime = onetime;
            this.param = param;
        }

        public virtual void Invoke()
        {
            del.Invoke(param);
        }
    }
}
