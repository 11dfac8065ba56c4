// Stands in for the host of 001_DigiOut: the acquisition program and its eight line digital output
// device. It is not the real host: it keeps the eight outputs in memory (all off at start), reads the
// configurations from a file, opens the part's dialogs through their constructors and prints what the
// dialogs ask. The configuration file has one line per configuration, "name|bits|onToolbar": bits
// are eight characters for lines 1 to 8 ('-' leave as is, '0' off, '1' on), onToolbar is 1 or 0;
// blank lines and lines starting with '#' are skipped. OK in the setup dialog writes the file back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DigiOut;

namespace Host
{
    internal unsafe class DigiOutHost : IDOutHost, IDisposable
    {
        internal class Configuration
        {
            public string Name;
            public int Bits;
            public bool OnToolbar;
        }

        private readonly string path;
        internal readonly List<Configuration> Configurations = new List<Configuration>();
        internal readonly ConfigurationCallback* Callback;
        // The device's output lines, line 1 in bit 0.
        internal int Outputs;
        internal int HelpAsked;
        internal int[] ToolWindowRect;
        internal bool ToolWindowClosedSeen;

        internal DigiOutHost(string path)
        {
            this.path = path;
            foreach (string line in File.ReadAllLines(path))
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                    continue;
                string[] field = line.Split('|');
                this.Configurations.Add(new Configuration
                {
                    Name = field[0].Trim(),
                    Bits = ParseBits(field.Length > 1 ? field[1].Trim() : ""),
                    OnToolbar = field.Length > 2 && field[2].Trim() == "1"
                });
            }
            this.Callback = (ConfigurationCallback*)Program.NewSlot(this);
        }

        internal static int Run(string[] args, bool select)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Host.exe " + args[0] + " CONFIG_FILE");
                return 2;
            }
            using (DigiOutHost host = new DigiOutHost(args[1]))
            {
                int lcid = CultureInfo.CurrentUICulture.LCID;
                if (select)
                    Application.Run(new DOutSelectForm(host.Callback, lcid));
                else
                    using (DOutSetupForm form = new DOutSetupForm(host.Callback, lcid))
                        Console.WriteLine("setup dialog: " + form.ShowDialog());
            }
            return 0;
        }

        // Bits: lines set in the high byte, their levels in the low byte.
        internal static int ParseBits(string text)
        {
            int bits = 0;
            for (int line = 0; line < 8 && line < text.Length; line++)
            {
                if (text[line] == '0' || text[line] == '1')
                    bits |= 0x100 << line;
                if (text[line] == '1')
                    bits |= 1 << line;
            }
            return bits;
        }

        internal static string FormatBits(int bits)
        {
            StringBuilder text = new StringBuilder();
            for (int line = 0; line < 8; line++)
                text.Append(((bits >> (line + 8)) & 1) == 0 ? '-' : ((bits >> line) & 1) == 0 ? '0' : '1');
            return text.ToString();
        }

        public int GetConfigurationCount()
        {
            return this.Configurations.Count;
        }

        public void GetConfiguration(int index, out string name, out int bits, out bool onToolbar)
        {
            name = this.Configurations[index].Name;
            bits = this.Configurations[index].Bits;
            onToolbar = this.Configurations[index].OnToolbar;
        }

        public int GetOutputs()
        {
            return this.Outputs;
        }

        public void SetOutputs(int mask, int levels)
        {
            this.Outputs = (this.Outputs & ~mask) | (levels & mask);
            Console.WriteLine("outputs set: " + FormatBits(0xFF00 | this.Outputs));
        }

        public void SaveConfigurations(string[] names, int[] bits, bool[] onToolbar)
        {
            this.Configurations.Clear();
            StringBuilder text = new StringBuilder("# name|bits for lines 1-8 (- leave, 0 off, 1 on)|on toolbar (1/0)\n");
            for (int i = 0; i < names.Length; i++)
            {
                this.Configurations.Add(new Configuration { Name = names[i], Bits = bits[i], OnToolbar = onToolbar[i] });
                text.Append(names[i] + "|" + FormatBits(bits[i]) + "|" + (onToolbar[i] ? "1" : "0") + "\n");
            }
            File.WriteAllText(this.path, text.ToString());
            Console.Write("saved " + names.Length + " configurations to " + this.path + ":\n" + text);
        }

        public void ShowHelp()
        {
            this.HelpAsked++;
            Console.WriteLine("help asked for the digital output configurations");
        }

        public void SetToolWindowRect(PosRect* rect)
        {
            int* side = (int*)rect;
            this.ToolWindowRect = new int[] { side[0], side[1], side[2], side[3] };
            Console.WriteLine("tool window rectangle: " + string.Join(", ", this.ToolWindowRect));
        }

        public void ToolWindowClosed()
        {
            this.ToolWindowClosedSeen = true;
            Console.WriteLine("tool window closed");
        }

        public void Dispose()
        {
            Program.FreeSlot(this.Callback);
        }
    }
}
