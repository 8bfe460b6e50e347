namespace Lanbevel.Utils.Misc
{
    public delegate void KeyHookEventHandler(object sender, KeyHookEventArgs e);

    public enum KeyHookEvent
    {
        /// <summary>
        /// Occurs when a key is pressed.
        /// </summary>
        KeyDown = 256,

        /// <summary>
        /// Occurs when a key is released.
        /// </summary>
        KeyUp = 257,
    }
    /// <summary>
    /// Values match the Windows mouse message codes, such as WM_MOUSEMOVE = 0x200, so raw hook
    /// codes can be cast directly.
    /// </summary>
    public enum MouseHookEvent
    {
        LeftMouseButtonDown = 513,
        LeftMouseButtonUp = 514,
        MouseMove = 512,
        MouseWheel = 522,
        RightMouseButtonDown = 516,
        RightMouseButtonUp = 517,
    }
    /// <summary>
    /// Raised by a keyboard hook; its members are not known from the code.
    /// </summary>
    public class KeyHookEventArgs : System.EventArgs
    {
    }
}
