// Stands in for the Zalmelix web site on this machine: runs the Site until the process is killed.
using System;
using System.Threading;

namespace ZalmelixServer
{
    /// <summary>
    /// Console entry: serves the site on the port given as the first argument (5080 otherwise).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            Site site = new Site(port);
            site.Start();
            Console.WriteLine("ZalmelixServer listening on http://127.0.0.1:" + port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
