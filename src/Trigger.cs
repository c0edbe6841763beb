using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

/*The Trigger class implements parametric polymorphism on the type of Effect, where 
 * the level, room, and player versions all extend this class.  It determines the specific
 * effect after which to test the parameters.
 * 
 * There are a number of static API calls to allow one to easily set up triggers.  
 * These often pair a specific effect with a specific template type, and the client doesn't
 * need to mess with these details.  Most important are the static factory methods and
 * additional adding methods.  General usage involves creating a variable, and locking it
 * with the level/room/player versions of the factory method, and add on desired effects.
 * 
 * At initialization, use Clone to ensure each level can clone the trigger.
 */
namespace Spalva {
    public abstract class Trigger<E> where E : IEffect {
        protected ICollection<E> effects;
        public Room Room { get; set; }

        //ensures room is continuous, and creates a new list of effects, requires a generic effect-type
        protected Trigger(Room room) {
            // Effects are kept in a LinkedList so Invoke can drop one-time effects after the loop.
            effects = new LinkedList<E>();
            this.Room = room;
        }

        //various static factory methods.
        #region FACTORY



        //ZONE TRIGGERS



        //Screen trigger factory methods
        public static Trigger<ILevelEffect> CreateTrigger(Rectangle zone) {
            // Level-wide triggers carry no room.
            return new ZoneTrigger<ILevelEffect>(null, zone);
        }

        //Level trigger
        public static Trigger<ILevelEffect> CreateTrigger(Color color) {
            return new ColorTrigger<ILevelEffect>(null, color);
        }

        //Room trigger factory methods
        public static Trigger<IRoomEffect> CreateTrigger(Room room, Rectangle zone) {
            return new ZoneTrigger<IRoomEffect>(room, zone);
        }


        //COLOR TRIGGERS


        //Room trigger
        public static Trigger<IRoomEffect> CreateTrigger(Room room, Color color) {
            return new ColorTrigger<IRoomEffect>(room, color);
        }

        //Player trigger factory methods
        public static Trigger<IPlayerEffect> CreateTrigger(Player player, Rectangle zone) {
            // The player argument is not stored on the trigger; the effects added later carry the
            // player instead.
            return new ZoneTrigger<IPlayerEffect>(null, zone);
        }

        //Player trigger
        public static Trigger<IPlayerEffect> CreateTrigger(Player player, Color color) {
            // Also created without a room, so Clone on it would fail on t.Room.level.
            return new ColorTrigger<IPlayerEffect>(null, color);
        }



        //ADD EFFECT FACTORY METHODS




        //ADD TRIGGERS -- ONLY WORKS IN THE LEVEL VERSION
        public static void AddNextLevelEffect(Trigger<ILevelEffect> t, Engine game) {
            // Level effects take no one-time flag here.
            t.effects.Add(
                new LevelEffect<Params.Engine>(
                    new Params.Engine(game),
                    LevelEffect<Params.Engine>.NextLevel));
        }




        //ADD CONDITION --  ONLY WORKS IN THE PLAYER VERSION
        public static void AddPrismEffect(Trigger<IPlayerEffect> t, Player player, bool onetime) {
            t.effects.Add(
                new PlayerEffect<Params.Player>(
                    new Params.Player(player),
                    PlayerEffect<Params.Player>.Prism, onetime));
        }




        //ADD BLOCK DELETION -- ONLY WORKS IN THE ROOM AND LEVEL VERSIONS
        public static void AddBlockDeletionEffect(Trigger<IRoomEffect> t, Rectangle pos, Room target, bool onetime) {
            t.effects.Add(
                new RoomEffect<Params.Loc>(
                    new Params.Loc(target, pos),
                    RoomEffect<Params.Loc>.BlockDeletion, onetime));
        }
        /// <summary>
        /// Level version: it takes no onetime argument, unlike the room version.
        /// </summary>
        public static void AddBlockDeletionEffect(Trigger<ILevelEffect> t, Rectangle pos, Room target) {
            t.effects.Add(
                new LevelEffect<Params.Loc>(
                    new Params.Loc(target, pos),
                    LevelEffect<Params.Loc>.BlockDeletion));
        }




        //ADD MOVE PLAYER -- ONLY WORKS IN PLAYER VERSION
        public static void AddMovePlayerEffect(Trigger<IPlayerEffect> t, Player player, Vector2 dest, bool onetime) {
            t.effects.Add(
                new PlayerEffect<Params.Dest>(
                    new Params.Dest(dest, player),
                    PlayerEffect<Params.Dest>.MovePlayer, onetime));
        }




        //ADD ATTRIBUTE CHANGE ON PLAYER
        public static void AddSetAttributeEffect(Trigger<IPlayerEffect> t, Player player, Player.Attribute attr, float value, bool onetime) {
            t.effects.Add(
                new PlayerEffect<Params.Attr>(
                    new Params.Attr(attr, player, value),
                    PlayerEffect<Params.Attr>.ChangeAttr, onetime));
        }

        /// <summary>
        /// Change the player's level to a certain color
        /// </summary>
        /// <param name="t">The trigger you want to affect</param>
        /// <param name="player">The player in question</param>
        /// <param name="color">The player level's new color</param>
        /// <param name="onetime">In the unlikely event that you want to change the player's color on consecutive events, pass in false</param>
        public static void AddColorChangeEffect(Trigger<IPlayerEffect> t, Player player, Color color, bool onetime)
        {
            t.effects.Add(
                new PlayerEffect<Params.ColorChange>(
                    new Params.ColorChange(color, player),
                    PlayerEffect<Params.ColorChange>.ChangeColor, onetime));
        }

      
        public static void AddKillEffect(Trigger<IPlayerEffect> t, Player player, bool onetime) {
            t.effects.Add(
                new PlayerEffect<Params.Player>(
                    new Params.Player(player),
                    PlayerEffect<Params.Player>.Kill, onetime));
        }





        #endregion




        #region CLONE


        //ensures a trigger has the correct references, left static in case of future need.
        public static Trigger<IRoomEffect> Clone(Trigger<IRoomEffect> t) {

            //first old trigger effects need correct clones/parameters
            ICollection<IRoomEffect> list = new LinkedList<IRoomEffect>();
            // Each effect is cloned so its parameters point at the new level's room and player.
            foreach (IRoomEffect e in t.effects) {
                list.Add(e.Clone());
            }


            //next trigger needs new references by passing the right room and gets the right effects after calling the appropriate factory 
            //to get most of the way there
            t = t.Clone<IRoomEffect>(t.Room.level.PlayerRoom);
            // Replaces the empty list with the cloned effects.
            t.effects = list;


            //returns the new correct trigger
            return t;
        }






        #endregion




        #region MISC



        //invocation method that occurs after intersection, and keeps track of
        //oneTime trigger for deletion.
        protected void Invoke() {
            // One-time effects are removed after the loop, because removing them from the
            // collection while it is being enumerated would throw.
            Queue<E> queue = new Queue<E>();
            foreach (E e in effects) {
                e.Invoke();
                // A one-time effect still runs on this call before it is removed.
                if (e.OneTime)
                    queue.Enqueue(e);
            }
            while (queue.Count > 0) {
                effects.Remove(queue.Dequeue());
            }
        }


        //test method which every subclass must implement.  takes in a player because 
        //all triggers are tied to the player.
        public abstract void Test(Player p);




        //static factory method to create the correct trigger
        public abstract Trigger<P> Clone<P>(Room room) where P : IRoomEffect;



        #endregion
        }
}
