// Stands in for the host of 005_EvvaLio: the main desktop program that opens the welcome centre.
// It is not the real host: it keeps the recent-files list read from a list file (one path a line,
// relative paths taken from the list file's folder, blank lines skipped) and checks it against the
// disk, creates the main window and the recent-files pane through the part's own entry points as
// the program does (eight-byte slots, Module1's helpers, Module1.LoadMRUPane), and prints what the
// window and pane ask. The icon calls are in WelcomeHost.Icons.cs, the gallery in
// WelcomeHost.Gallery.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WelcomeCenterUI;

namespace Host
{
    internal unsafe partial class WelcomeHost : IWCtrHost, MostRecentlyUsed.IMRUHost, IDisposable
    {
        internal readonly List<string> RecentFiles = new List<string>();
        // Everything the window and pane asked, as printed.
        internal readonly List<string> Asked = new List<string>();
        internal bool ShowAtStartup = true;

        internal WCtrCallback* WCtrSlot;
        internal IWCtrPaneCallbackBase* PaneSlot;
        internal MostRecentlyUsed.IMRUCallbacks* MRUSlot;
        internal MainFormHolder* FormSlot;
        internal MRUPaneHolder* MRUPaneSlot;

        internal static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Host.exe welcome [GALLERY_DIR] RECENT_LIST");
                return 2;
            }
            using (WelcomeHost host = new WelcomeHost())
            {
                host.Open(args[args.Length - 1]);
                // The gallery pane is created and added to the main window here.
                if (args.Length > 2)
                    host.AddGallery(host.Form, args[1]);
                host.ShowAndWait();
                Console.WriteLine("recent files at exit:");
                foreach (string path in host.RecentFiles)
                    Console.WriteLine("  " + path);
            }
            return 0;
        }

        // Reads the list, then makes the window and the pane as the program does.
        internal void Open(string recentList)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(recentList));
            foreach (string line in File.ReadAllLines(recentList))
            {
                if (line.Trim().Length == 0)
                    continue;
                string path = Path.GetFullPath(Path.Combine(folder, line.Trim()));
                this.RecentFiles.Add(path);
                Console.WriteLine((File.Exists(path) ? "recent file: " : "recent file (missing): ") + path);
            }

            this.WCtrSlot = (WCtrCallback*)Program.NewSlot(this);
            this.PaneSlot = (IWCtrPaneCallbackBase*)Program.NewSlot(this);
            this.MRUSlot = (MostRecentlyUsed.IMRUCallbacks*)Program.NewSlot(this);

            this.FormSlot = (MainFormHolder*)Marshal.AllocHGlobal(8);
            Module1.AllocateMainFormHandle((NativePointerE*)this.FormSlot);
            Module1.StoreMainForm((NativePointerE*)this.FormSlot, new WCtrMainForm(this.WCtrSlot));

            this.MRUPaneSlot = (MRUPaneHolder*)Program.NewSlot(null);
            Module1.AssignMruPane((msclr.NativeHandleTwo*)this.MRUPaneSlot, new MRUPane(this.PaneSlot, this.MRUSlot, this.WCtrSlot));
            Module1.LoadMRUPane(this.FormSlot, this.MRUPaneSlot);
        }

        internal WCtrMainForm Form
        {
            get { return Module1.GetMainForm((NativePointerE*)this.FormSlot); }
        }

        internal MRUPane Pane
        {
            get { return Module1.GetMruPane((NativePointerD*)this.MRUPaneSlot); }
        }

        // Shows the window and runs until the user closes (hides) it, as the program watches it.
        internal void ShowAndWait()
        {
            this.Form.Show();
            Console.WriteLine("welcome window 0x" + ((long)Module1.GetFormHwnd(this.FormSlot)).ToString("x"));
            using (Timer watch = new Timer())
            {
                watch.Interval = 200;
                watch.Tick += delegate
                {
                    if (!Module1.IsMainFormVisible(this.FormSlot))
                        Application.ExitThread();
                };
                watch.Start();
                Application.Run();
            }
        }

        public void Dispose()
        {
            if (this.FormSlot != null)
            {
                this.Form.Dispose();
                Module1.FreeMainFormHandle((NativePointerE*)this.FormSlot);
                Marshal.FreeHGlobal((IntPtr)this.FormSlot);
                this.FormSlot = null;
            }
            Program.FreeSlot(this.MRUPaneSlot);
            Program.FreeSlot(this.WCtrSlot);
            Program.FreeSlot(this.PaneSlot);
            Program.FreeSlot(this.MRUSlot);
            this.MRUPaneSlot = null;
            this.WCtrSlot = null;
            this.PaneSlot = null;
            this.MRUSlot = null;
        }

        private void Say(string text)
        {
            this.Asked.Add(text);
            Console.WriteLine(text);
        }

        // IWCtrHost

        public int GetLCID()
        {
            return CultureInfo.CurrentUICulture.LCID;
        }

        public bool GetShowAtStartup()
        {
            return this.ShowAtStartup;
        }

        public void SetShowAtStartup(bool show)
        {
            this.ShowAtStartup = show;
            Say("show at startup: " + show);
        }

        public void ShowSupport() { Say("support page"); }
        public void ShowMainHelp() { Say("main help"); }
        public void ShowEventCenter() { Say("event center"); }
        public void ShowForum() { Say("forum"); }
        public void ShowNewFeatures() { Say("new features"); }
        public void ShowFeatureManager() { Say("feature manager"); }
        public void ShowWelcomeCenterHelp() { Say("welcome centre help"); }

        // IMRUHost

        public int GetRecentFileCount()
        {
            return this.RecentFiles.Count;
        }

        public string GetRecentFilePath(int index)
        {
            return this.RecentFiles[index];
        }

        public bool IsRecentFileAvailable(int index)
        {
            return File.Exists(this.RecentFiles[index]);
        }

        // Opening moves the file to the top of the list, and the program refreshes the pane.
        public void OpenRecentFile(int index, bool clone)
        {
            string path = this.RecentFiles[index];
            Say((clone ? "clone: " : "open: ") + path);
            if (!clone)
            {
                this.RecentFiles.RemoveAt(index);
                this.RecentFiles.Insert(0, path);
                Module1.RefreshRecentFilesPane(this.MRUPaneSlot);
            }
        }

        public void OpenPlaybackFile(int index)
        {
            Say("playback source: " + this.RecentFiles[index]);
        }

        public void RemoveRecentFile(int index)
        {
            Say("remove: " + this.RecentFiles[index]);
            this.RecentFiles.RemoveAt(index);
        }

        public void ClearRecentFiles()
        {
            Say("clear all: " + this.RecentFiles.Count + " files");
            this.RecentFiles.Clear();
        }

        public void NewDocument() { Say("new document"); }
        public void OpenDocument() { Say("open-file dialog"); }
    }
}
