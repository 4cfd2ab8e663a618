// Stand-in for System.Windows.Application of WPF's PresentationFramework, for test runs on Linux:
// the application's resources. As in WPF, the application made first becomes Application.Current.
namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            if (Current == null)
            {
                Current = this;
            }
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();
    }
}
