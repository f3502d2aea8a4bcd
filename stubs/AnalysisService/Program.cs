// Stand-in for the cloud drainage analysis service: started as "AnalysisService <port>", serves until killed.
using System;
using System.Threading;

namespace AnalysisServiceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: AnalysisService <port>");
                return 2;
            }
            using (AnalysisServer.Start(port))
            {
                Console.WriteLine($"Analysis service stand-in listening on http://127.0.0.1:{port}/");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
