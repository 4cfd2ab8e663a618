// Stand-in for System.Windows.Controls.UIElementCollection of WPF's PresentationFramework, for test runs on
// Linux: the children of a panel, in the order added.
using System.Collections;
using System.Collections.Generic;

namespace System.Windows.Controls
{
    public class UIElementCollection : IEnumerable
    {
        private readonly List<UIElement> elements = new List<UIElement>();

        public int Add(UIElement element)
        {
            elements.Add(element);
            return elements.Count - 1;
        }

        public IEnumerator GetEnumerator()
        {
            return elements.GetEnumerator();
        }
    }
}
