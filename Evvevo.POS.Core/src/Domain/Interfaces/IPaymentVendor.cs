/*
 * Declares a payment vendor with a package name, intent filter action and add-on credentials.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPaymentVendor
    {
        int Id { get; set; }
        string Name { get; set; }
        string PackageName { get; set; }
        string IntentFilterAction { get; set; }
        string Status { get; set; }
        int AddonProductCode { get; set; }
        string AddonPassCode { get; set; }
        int AddonServiceUserId { get; set; }
    }
}
