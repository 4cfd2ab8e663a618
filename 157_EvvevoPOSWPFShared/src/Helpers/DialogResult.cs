namespace Evvevo.POS.WPF.Shared.Helpers
{
    /// <summary>
    /// Result of a message or dialog shown through ShowWindowHelper: the button the user chose,
    /// or None when the window was closed without one.
    /// </summary>
    public enum DialogResult
    {
        None,

        OK,

        Cancel,

        Yes,

        No,

        Save
    }
}
