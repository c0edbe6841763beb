using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Spalva
{
    //Color triggers activate based on player color, and activate whenever player enters and the invoke method
    //is set to always execute with color triggers.
    class ColorTrigger<E> : Trigger<E> where E : IEffect {


        #region state

        //last player color and color to test
        private Color last;
        /// <summary>
        /// last starts as the default Color, so if the player first appears in the trigger colour
        /// it fires on the first Test.
        /// </summary>
        private Color color;

        #endregion
         
        #region API

        //simple constructor
        public ColorTrigger(Room room, Color color) : base(room) {
            this.color = color;
        }

        //Clone method implements parametric polymorphism on the IEffect Target
        public override Trigger<P> Clone<P>(Room room) {
            // Only the colour is carried over; last resets, so the clone may fire again at once.
            return new ColorTrigger<P>(room, color);
        }

        //Test method, activates when player crosses in or out of a color block
        //the effects use transmitted targets except in Trigger
        public override void Test(Player p) {
            // Fires only on the change into the colour, not on every frame the colour is held.
            if (p.color.Equals(color) && !last.Equals(color)) {
                Invoke();
            }
            // Updated on every call, so leaving the colour and coming back fires again.
            last = p.color;
        }
        #endregion
    }
}
