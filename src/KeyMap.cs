/*
 * Holds the keyboard binding for each player action as a settable property. The constructor fills
 * in the defaults, and any single action can be rebound afterwards.
 */
using Microsoft.Xna.Framework.Input;

namespace Spalva
{
    public class KeyMap
    {
        public Keys Jump { get; set; }

        public Keys Jump2 { get; set; }

        public Keys JumpShort { get; set; }

        public Keys Left { get; set; }

        public Keys Right { get; set; }

        public Keys Color1 { get; set; }

        public Keys Color2 { get; set; }

        public Keys Color3 { get; set; }

        public Keys PlayerColor1 { get; set; }

        public Keys PlayerColor2 { get; set; }

        public Keys PlayerColor3 { get; set; }

        public Keys ZoomIn { get; set; }

        public Keys ZoomOut { get; set; }

        public Keys PanUp { get; set; }

        public Keys PanDown { get; set; }
        public Keys PanRight { get; set; }

        public Keys PanLeft { get; set; }
        public Keys PanHome { get; set; }
        public Keys ResetRoom { get; set; }
        public Keys ResetLevel { get; set; }
        public Keys Menu { get; set; }

        public KeyMap()
        {
            //Jump
            Jump = Keys.Up;
            //Jump 2
            Jump2 = Keys.Space;
            //Jump short
            JumpShort = Keys.LeftShift;
            //Left
            Left = Keys.Left;
            //Right
            Right = Keys.Right;

            //Color Cycle
            Color1 = Keys.A;

            // The three colour keys sit in a row on A, S and D, and the player colour keys sit
            // directly beneath them on Z, X and C.
            Color2 = Keys.S;
            Color3 = Keys.D;

            ZoomOut = Keys.W;
            ZoomIn = Keys.E;

            // Panning uses T, F, G and H for up, left, down and right, and Y, next to T, is the
            // home key.
            PanDown = Keys.G;
            PanUp = Keys.T;
            PanRight = Keys.H;
            PanLeft = Keys.F;
            PanHome = Keys.Y;

            // The room and level resets sit on F1 and F2, apart from the play keys.
            ResetRoom = Keys.F1;
            ResetLevel = Keys.F2;
            Menu = Keys.Enter;

            PlayerColor1 = Keys.Z;
            PlayerColor2 = Keys.X;
            PlayerColor3 = Keys.C;
        }
    }
}
