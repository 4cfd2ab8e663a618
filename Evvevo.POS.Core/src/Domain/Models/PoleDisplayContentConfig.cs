/*
 * Holds one pole display message with its code, description and content type.
 */
using System.Windows;
namespace Evvevo.POS.Core.Domain.Models
{
    public class PoleDisplayContentConfig
    {
        public long Code { get; set; }

        public string Message { get; set; }

        public string Description { get; set; }

        public DisplayContentType DisplayContentType { get; set; }

    }
}
