// Stand-in for the Unity engine, which no registry serves: the keyboard, as the host types to it.
namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        /// <summary>
        /// True in the frame that the key lands.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && Engine.Key == key;
        }

        public static bool anyKey
        {
            get { return Engine.Key != KeyCode.None; }
        }
    }
}
