// Stand-in for WPF's PresentationFramework, which does not run on Mono: only the Application
// members that the view models use. It goes beside the tests' output only; the program is built
// against WPF.
using System.Collections;

namespace System.Windows
{
    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public IDictionary Properties { get; } = new Hashtable();
    }
}
