/*
 * Holds a name and a value as two plain strings, without validation.
 */
namespace Evvevo.POS.ProductInput.Department.Model
{
    public class DepartmentCustomModel
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
