// Stand-in for the native desktop program that loads the front end's parts. It is not the real
// host: it opens a part's screen through the part's own entry points and answers the part's calls
// from input files, one subcommand per screen.
using System;
using System.Runtime.InteropServices;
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

        // An eight-byte native slot holding a GCHandle to target, stored as a long, as the
        // parts' Get helpers read it.
        internal static unsafe void* NewSlot(object target)
        {
            long* slot = (long*)Marshal.AllocHGlobal(8);
            *slot = GCHandle.ToIntPtr(GCHandle.Alloc(target)).ToInt64();
            return slot;
        }

        internal static unsafe void FreeSlot(void* slot)
        {
            if (slot == null)
                return;
            long handle = *(long*)slot;
            if (handle != 0)
                GCHandle.FromIntPtr(new IntPtr(handle)).Free();
            Marshal.FreeHGlobal((IntPtr)slot);
        }
    }
}
