/*
 * Declares a main category: an int id, a name and a status string.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IMainCategory
    {
        int Id { get; set; }
        string Name { get; set; }
        string Status { get; set; }
    }
}
