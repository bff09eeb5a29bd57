// Stand-in for XNA Framework 3.1 input: the keyboard follows the game window's key events, and
// no game pad is connected.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Windows key codes, as XNA uses them.</summary>
    public enum Keys { Escape = 27, Space = 32 }

    public enum ButtonState { Released, Pressed }

    public static class Keyboard
    {
        private static readonly HashSet<Keys> down = new HashSet<Keys>();

        public static KeyboardState GetState()
        {
            return new KeyboardState(new HashSet<Keys>(down));
        }

        /// <summary>The game window's key events come in here.</summary>
        internal static void SetKey(Keys key, bool pressed)
        {
            if (pressed) down.Add(key); else down.Remove(key);
        }
    }

    public struct KeyboardState
    {
        private readonly HashSet<Keys> down;

        internal KeyboardState(HashSet<Keys> down)
        {
            this.down = down;
        }

        public bool IsKeyDown(Keys key) { return down.Contains(key); }
        public bool IsKeyUp(Keys key) { return !down.Contains(key); }
    }

    public static class GamePad
    {
        public static GamePadState GetState(PlayerIndex index) { return new GamePadState(); }
    }

    public struct GamePadState
    {
        public GamePadButtons Buttons { get { return new GamePadButtons(); } }
    }

    public struct GamePadButtons
    {
        public ButtonState Back { get { return ButtonState.Released; } }
    }
}
