// Stands in for the welcome centre's host program (not the real host): its folder icons. The
// generic closed and open folder icons are placeholder dots (goldenrod closed, gold open); a
// folder's own icon is named, as the desktop keeps it, by the IconResource line of the folder's
// desktop.ini ("IconResource=file.ico,index", the file relative to the folder or absolute); .ico
// files are read. The rest of WelcomeHost is in WelcomeHost.cs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Host
{
    internal partial class WelcomeHost : IWCtrHost
    {
        private readonly Dictionary<string, Icon> mIcons = new Dictionary<string, Icon>();

        public Icon GetFolderIcon(WCtrFolderIconType type, WCtrIconSize size)
        {
            Console.WriteLine("folder icon: {0}, {1} px", type, (int)size);
            string key = type + "_" + (int)size;
            Icon icon;
            if (!mIcons.TryGetValue(key, out icon))
            {
                int px = (int)size;
                Bitmap bitmap = new Bitmap(px, px);
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.FillEllipse(type == WCtrFolderIconType.Open ? Brushes.Gold : Brushes.Goldenrod, 1, 1, px - 2, px - 2);
                }
                icon = Icon.FromHandle(bitmap.GetHicon());
                mIcons.Add(key, icon);
            }
            return icon;
        }

        public IconPath GetFolderIconPath(string fullFolderPath, WCtrFolderIconType type, WCtrIconSize size)
        {
            IconPath result = FindIconPath(fullFolderPath, size);
            Console.WriteLine("folder icon path: {0} ({1}) -> {2}", fullFolderPath, type, result == null ? "none" : result.mPath + "," + result.mIdx);
            return result;
        }

        private static IconPath FindIconPath(string fullFolderPath, WCtrIconSize size)
        {
            string ini = Path.Combine(fullFolderPath, "desktop.ini");
            IconPath result = null;
            if (File.Exists(ini))
            {
                foreach (string line in File.ReadAllLines(ini))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0 && line.Substring(0, eq).Trim().Equals("IconResource", StringComparison.OrdinalIgnoreCase))
                    {
                        string[] parts = line.Substring(eq + 1).Split(',');
                        result = new IconPath();
                        result.mPath = Path.Combine(fullFolderPath, parts[0].Trim());
                        result.mIdx = parts.Length > 1 ? int.Parse(parts[1].Trim()) : 0;
                        result.mSize = size;
                        break;
                    }
                }
            }
            return result;
        }

        public Icon GetSpecificFolderIcon(string fullFolderPath, WCtrFolderIconType type, WCtrIconSize size)
        {
            IconPath iconPath = FindIconPath(fullFolderPath, size);
            if (iconPath == null || !File.Exists(iconPath.mPath))
            {
                return null;
            }
            string key = iconPath.mPath + "_" + iconPath.mIdx + "_" + (int)iconPath.mSize;
            Icon icon;
            if (!mIcons.TryGetValue(key, out icon))
            {
                icon = new Icon(iconPath.mPath, (int)size, (int)size);
                mIcons.Add(key, icon);
            }
            return icon;
        }
    }
}
