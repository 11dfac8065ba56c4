// Stand-in for the native desktop program that loads the front end's parts. It is not the real
// host: it opens a part's screen through the part's own entry points and answers the part's calls
// from input files, one subcommand per screen.
using System;
using System.Windows.Forms;

namespace Host
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            switch (args.Length > 0 ? args[0] : "")
            {
                case "update":
                    return UpdateHost.Run(args);
                case "digiout":
                    return DigiOutHost.Run(args, false);
                case "digiout-select":
                    return DigiOutHost.Run(args, true);
                case "welcome":
                    return WelcomeHost.Run(args);
                default:
                    Console.Error.WriteLine("usage: Host.exe COMMAND ARGS (see README.md)");
                    return 2;
            }
        }
    }
}
