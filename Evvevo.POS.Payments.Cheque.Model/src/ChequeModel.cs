/*
 * Holds a cheque's number and name; both start as null.
 */
namespace Evvevo.POS.Payments.Cheque.Model
{
    public class ChequeModel
    {
        public string Number { get; set; }
        public string Name { get; set; }
    }
}
