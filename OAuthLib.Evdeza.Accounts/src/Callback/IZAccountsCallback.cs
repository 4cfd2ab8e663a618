using System.Windows.Forms;

namespace OAuthLib.Evdeza.Accounts.Callback
{
    /// <summary>
    /// Adds the account chooser and the add-account flow on top of the token callbacks.
    /// </summary>
    public interface IZAccountsCallback : IZTokenCallback
    {
        /// <summary>
        /// Called to show the Account Chooser Screen
        /// </summary>
        void AccountChooserControl(Control control);
        /// <summary>
        /// AddAccount Requested raised when user wants to add an account.
        /// </summary>
        void AddAccountRequested();
    }
}
