/*
 * Holds a card number and a name; the name fills the success message's bank.
 */
using System;

namespace Evvevo.POS.Payments.Card.Model
{
    public class CardModel
    {
        public String Number { get; set; }
        public String Name { get; set; }
    }
}
