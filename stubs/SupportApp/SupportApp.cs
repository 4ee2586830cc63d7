// Stand-in for the support framework's app: it only records the arguments it was started with, a
// line a start, in started.txt beside itself.
using System;
using System.IO;

namespace SupportApp
{
    static class SupportApp
    {
        static void Main(string[] args)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "started.txt"), string.Join(" ", args) + Environment.NewLine);
        }
    }
}
