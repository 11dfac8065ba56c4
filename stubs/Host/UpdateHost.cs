// Stands in for the host's update service (not the real host): it reads a product catalog from
// an XML file, answers the update manager form's calls, and prints what the form hands back and
// what it asks for. Catalog format: see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using SoftwareUpdate;

namespace Host
{
    internal class UpdateHost : IManagerHost
    {
        private readonly string mCatalogFile;
        private XElement mCatalog;

        // every call the form made, in order, as printed
        public readonly List<string> Log = new List<string>();

        public UpdateHost(string catalogFile)
        {
            mCatalogFile = catalogFile;
            mCatalog = XElement.Load(catalogFile);
        }

        public static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Host.exe update CATALOG_FILE [nosettings]");
                return 2;
            }
            UpdateHost host = new UpdateHost(args[1]);
            using (ManagerForm form = host.CreateForm(args.Length < 3 || args[2] != "nosettings"))
            {
                DialogResult result = form.ShowDialog();
                Console.WriteLine("dialog result: " + result);
            }
            return 0;
        }

        // Makes the eight-byte slot holding this object and opens the form on it, as the host does;
        // the slot is released with the form.
        public unsafe ManagerForm CreateForm(bool allowSettings)
        {
            IntPtr slot = (IntPtr)Program.NewSlot(this);
            ManagerForm form = new ManagerForm((ManagerInterface*)slot, CultureInfo.CurrentUICulture.LCID, allowSettings);
            form.Disposed += delegate { Program.FreeSlot((void*)slot); };
            return form;
        }

        private void Say(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        private XElement Product(Guid id)
        {
            return mCatalog.Elements("product").First(p => new Guid((string)p.Attribute("id")) == id);
        }

        public IList<string> GetCategories(bool custom)
        {
            return mCatalog.Elements("category")
                .Where(c => ((bool?)c.Attribute("custom") ?? false) == custom)
                .Select(c => (string)c.Attribute("name")).ToList();
        }

        public IList<ProductInfo> GetProducts()
        {
            List<ProductInfo> products = new List<ProductInfo>();
            foreach (XElement p in mCatalog.Elements("product"))
            {
                string enable = (string)p.Attribute("enable");
                ProductInfo product = new ProductInfo();
                product.mId = new Guid((string)p.Attribute("id"));
                product.mName = (string)p.Attribute("name");
                product.mCategory = (string)p.Attribute("category");
                product.mSize = (int?)p.Attribute("size") ?? 0;
                product.mIsInstalled = (bool?)p.Attribute("installed") ?? false;
                product.mIsNew = (bool?)p.Attribute("new") ?? false;
                product.mHasEnable = enable != null;
                product.mCheckEnable = enable == "on";
                product.mHasDownload = (bool?)p.Attribute("download") ?? false;
                product.mSupportFlags = (ProductInfo.SupportFlags)Enum.Parse(typeof(ProductInfo.SupportFlags),
                    (string)p.Attribute("support") ?? "kNoSupport");
                products.Add(product);
            }
            return products;
        }

        public string GetProductPage(Guid id)
        {
            XElement p = Product(id);
            Say("page: " + (string)p.Attribute("name"));
            return p.Value.Trim();
        }

        public void EnableProduct(Guid id, bool enable)
        {
            Say("enable: " + (string)Product(id).Attribute("name") + " = " + (enable ? "on" : "off"));
        }

        public void DownloadProduct(Guid id)
        {
            XElement p = Product(id);
            Say("download: " + (string)p.Attribute("name") + " (" + (int?)p.Attribute("size") + " bytes)");
        }

        public void ShowScheduleSettings()
        {
            Say("schedule settings");
        }

        // Checking now reads the catalog afresh and counts the installed products it offers a
        // download for.
        public int CheckForUpdates()
        {
            mCatalog = XElement.Load(mCatalogFile);
            int count = mCatalog.Elements("product").Count(p =>
                ((bool?)p.Attribute("installed") ?? false) && ((bool?)p.Attribute("download") ?? false));
            Say("check for updates: " + count);
            return count;
        }

        public void ShowHelp()
        {
            Say("help: update manager");
        }
    }
}
