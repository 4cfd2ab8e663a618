/*
 * Declares a settable layout field record: names, a type string, a Position within a GroupId, a
 * float WidthRatio and a Status string.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ILayoutField
    {
        int Id { get; set; }
        string Name { get; set; }
        string Field { get; set; }
        string ColumnName { get; set; }
        string FieldType { get; set; }
        int Position { get; set; }
        int GroupId { get; set; }
        float WidthRatio { get; set; }
        string Status { get; set; }
    }
}
