// Stand-in for WPF's PresentationCore, which does not run on Mono: only the Visibility enum that
// the view models use. It goes beside the tests' output only; the program is built against WPF.
namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed
    }
}
