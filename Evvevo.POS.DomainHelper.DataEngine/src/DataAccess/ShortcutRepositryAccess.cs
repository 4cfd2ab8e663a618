namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for ShortcutRepositry; every member comes from the base unchanged.
    /// </summary>
    public class ShortcutRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.ShortcutRepositry
    {
    }
}
