/*
 * Contract for a named item with a string Id that can clone itself.
 */
namespace Evvevo.POS.Core.Common
{
    public interface IItem
    {
        string Id { get; set; }

        string Name { get; set; }

        IItem Clone(bool newId = false);
    }
}
