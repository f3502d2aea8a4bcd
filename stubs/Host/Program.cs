// Stand-in for the CAD host program: reads commands from standard input and runs them.
using System;

namespace HostProgram
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine($"Unknown command \"{line.Trim().ToUpperInvariant()}\".  Press F1 for help.");
            }
            return 0;
        }
    }
}
