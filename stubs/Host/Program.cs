// Stand-in for the CAD host program: opens a drawing, loads the plug-ins, reads commands from standard input and runs them.
using System;
using System.Linq;
using HostStandIn;

namespace HostProgram
{
    public static class Program
    {
        private const string Usage = "usage: Host [--signed-out] [--no-stormwater] <drawing.dwg.json>";

        public static int Main(string[] args)
        {
            string drawing = null;
            foreach (var arg in args)
            {
                if (arg == "--signed-out") HostSession.SignedIn = false;
                else if (arg == "--no-stormwater") HostSession.StormwaterServices = false;
                else if (arg.StartsWith("--", StringComparison.Ordinal))
                {
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
                else drawing = arg;
            }

            if (drawing != null) HostSession.OpenDrawing(drawing);
            else HostSession.NewDrawing();

            var host = new CommandHost();
            host.LoadPlugins(AppContext.BaseDirectory);
            host.BuildHelpMenu();
            host.Run(Console.In);
            host.Terminate();
            return 0;
        }
    }
}
