namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for DoctorRepositry; every member comes from the base unchanged.
    /// </summary>
    public class DoctorRepositryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.DoctorRepositry
    {
    }
}
