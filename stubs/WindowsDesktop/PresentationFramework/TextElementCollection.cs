// Stand-in for System.Windows.Documents.TextElementCollection<T> of WPF's PresentationFramework, for test
// runs on Linux: the elements in the order added.
using System.Collections;
using System.Collections.Generic;

namespace System.Windows.Documents
{
    public class TextElementCollection<TextElementType> : IEnumerable<TextElementType>
    {
        private readonly List<TextElementType> elements = new List<TextElementType>();

        public void Add(TextElementType item)
        {
            elements.Add(item);
        }

        public IEnumerator<TextElementType> GetEnumerator()
        {
            return elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return elements.GetEnumerator();
        }
    }
}
