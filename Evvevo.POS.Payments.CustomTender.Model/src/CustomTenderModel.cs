/*
 * Holds a custom tender's number and name as two plain settable strings.
 */
namespace Evvevo.POS.Payments.CustomTender.Model
{
    public class CustomTenderModel
    {
        public string Number { get; set; }
        public string Name { get; set; }

        public CustomTenderModel()
        {

        }
    }
}
