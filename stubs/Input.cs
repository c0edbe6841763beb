// Stand-in for the XNA 3.1 framework: the keyboard as the game window sees it, and a game pad that
// reports nothing pressed. Written from the game's calls.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>The keys the game names; values are the Windows key codes, as in XNA.</summary>
    public enum Keys
    {
        Back = 8, Enter = 13, Escape = 27, Space = 32,
        Left = 37, Up = 38, Right = 39, Down = 40,
        A = 65, C = 67, D = 68, E = 69, F = 70, G = 71, H = 72, K = 75, S = 83, T = 84, W = 87, X = 88, Y = 89, Z = 90,
        F1 = 112, F2 = 113,
        LeftShift = 160
    }

    public enum ButtonState { Released, Pressed }

    public struct KeyboardState
    {
        readonly Keys[] pressed;

        public KeyboardState(params Keys[] keys)
        {
            pressed = keys;
        }

        public bool IsKeyDown(Keys key)
        {
            return pressed != null && pressed.Contains(key);
        }

        public Keys[] GetPressedKeys()
        {
            return pressed == null ? new Keys[0] : (Keys[])pressed.Clone();
        }
    }

    public static class Keyboard
    {
        static readonly HashSet<Keys> held = new HashSet<Keys>();

        /// <summary>The game window, whose key events feed the keyboard.</summary>
        internal static System.Windows.Forms.Form Window;

        public static KeyboardState GetState()
        {
            // After a modal dialog the game window is still the active form but has lost the focus:
            // a key released meanwhile never reached it, and it gets no key events until it has the
            // focus back.
            if (Window != null && !Window.Focused && System.Windows.Forms.Form.ActiveForm == Window)
            {
                ReleaseAll();
                Window.Focus();
            }
            lock (held) return new KeyboardState(held.ToArray());
        }

        /// <summary>Fed by the game window's key events.</summary>
        internal static void Press(Keys key, bool down)
        {
            lock (held)
            {
                if (down) held.Add(key);
                else held.Remove(key);
            }
        }

        /// <summary>Keys released while another window had the focus never reach the game window.</summary>
        internal static void ReleaseAll()
        {
            lock (held) held.Clear();
        }
    }

    public struct GamePadButtons
    {
        public ButtonState Back { get { return ButtonState.Released; } }
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons { get { return new GamePadButtons(); } }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return new GamePadState();
        }
    }
}
