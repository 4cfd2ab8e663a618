namespace Evvevo.POS.WPF.Shared.Helpers
{
    /// <summary>
    /// Result of a message or dialog shown through ShowWindowHelper: the button the user chose,
    /// or None when the window was closed without one. A message that offers a choice gives Yes
    /// for its first button whatever its button set; the single OK button gives OK.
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
