/*
 * Shows one named output configuration as a row with a name box, eight bit buttons, an apply
 * button and an add or remove button; the last row is an add row with only its button visible.
 * Each bit's state lives in its button's ImageIndex, and ConfigBits packs them into one integer
 * whose high byte marks the lines the configuration sets and whose low byte holds their levels.
 * Every row reaches the DOutSetupForm as its parent's parent and uses that form's mErrorProvider
 * for name errors, so a row must sit in a panel of rows inside that form. Apply sends the packed
 * bits to the host behind mHost, and bit or apply changes ask the form to refresh its output
 * state.
 */
namespace DigiOut
{
    using ManagedUtilities;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Windows.Forms;

    public partial class DOutConfigRow : UserControl
    {
        private Button mAddRemove;
        private TextBox mConfigName;
        private Button mBit7;
        private Button mBit6;
        private Button mBit5;
        private Button mBit4;
        private Button mBit3;
        private Button mBit2;
        private Button mBit1;
        private Button mBit0;
        private Label mShowCheck;
        private Button mApply;
        /// <summary>
        /// Host pointer handed to DOutHost.GetHost when a configuration is applied.
        /// </summary>
        private unsafe ConfigurationCallback* mHost;
        private ImageList mBitBtnImages;
        private ImageList mAddDelBtnImages;
        private ImageList mChecks;
        private IContainer components;
        /// <summary>
        /// Longest name the name box accepts, 32 characters.
        /// </summary>
        private static int kCfgNameMaxSize = 0x20;
        /// <summary>
        /// Only stored and returned by OnToolbar; nothing else in the row reads it.
        /// </summary>
        private bool mOnToolbar;

        /// <summary>
        /// A row built without a name is the add row: it shows only its add button. The bits hold
        /// the lines the configuration sets in the high byte and their levels in the low byte.
        /// </summary>
        public unsafe DOutConfigRow(ConfigurationCallback* host, int index, int width, string configName, int bits, bool onToolbar)
        {
            this.InitializeComponent();
            this.mHost = host;
            this.TabIndex = index;
            this.Width = width;
            this.mConfigName.MaxLength = kCfgNameMaxSize;
            this.mConfigName.Text = configName;
            this.mOnToolbar = onToolbar;
            foreach (Button bit in this.BitButtons())
            {
                int line = int.Parse((string) bit.Tag);
                bit.ImageIndex = ((bits >> (line + 8)) & 1) == 0 ? 0 : ((bits >> line) & 1) + 1;
            }
            // An empty name marks the add row: image 1 on the add or remove button and the other
            // controls hidden.
            this.mAddRemove.ImageIndex = configName.Length > 0 ? 0 : 1;
            this.ShowControls(configName.Length > 0);
        }

        private Button[] BitButtons()
        {
            return new Button[] { this.mBit0, this.mBit1, this.mBit2, this.mBit3, this.mBit4, this.mBit5, this.mBit6, this.mBit7 };
        }

        /// <summary>
        /// Bit images: 0 blank leaves the line as it is, 1 grey sets it off, 2 green sets it on.
        /// </summary>
        public int ConfigBits()
        {
            int bits = 0;
            foreach (Button bit in this.BitButtons())
            {
                int line = int.Parse((string) bit.Tag);
                if (bit.ImageIndex > 0)
                    bits |= 0x100 << line;
                if (bit.ImageIndex == 2)
                    bits |= 1 << line;
            }
            return bits;
        }

        public bool OnToolbar()
        {
            return this.mOnToolbar;
        }

        /// <summary>
        /// Runs the same validation a name edit triggers, over every row in the panel.
        /// </summary>
        internal void CheckNames()
        {
            this.ConfigNameEdited(this, EventArgs.Empty);
        }

        /// <summary>
        /// The add row becomes a configuration row with a new add row below it; any other row is
        /// removed. The names are revalidated either way.
        /// </summary>
        private void AddRemove(object sender, EventArgs e)
        {
            DOutSetupForm parent = (DOutSetupForm) this.Parent.Parent;
            // ImageIndex 1 on this button is what marks the add row throughout the class.
            if (this.mAddRemove.ImageIndex == 1)
            {
                this.mAddRemove.ImageIndex = 0;
                this.ShowControls(true);
                // The new add row takes the current control count as its index, with an empty name
                // and no bits.
                parent.AddRow(this.Parent.Controls.Count, "", 0, false);
                this.SetNameFocus();
            }
            else
            {
                // The name box's error is cleared before the row leaves the panel and is disposed,
                // so the form's error provider keeps no entry for it.
                parent.mErrorProvider.SetError(this.mConfigName, "");
                this.Parent.Controls.Remove(this);
                this.Dispose();
            }
            parent.CheckNameConflicts();
        }

        /// <summary>
        /// Each click moves the bit on from blank to grey to green and back to blank.
        /// </summary>
        private void CycleBit(object sender, EventArgs e)
        {
            Button bit = (Button) sender;
            // 0 goes to 1, 1 to 2, and 2 back to 0.
            bit.ImageIndex = (bit.ImageIndex + 1) % 3;
            ((DOutSetupForm) this.Parent.Parent).RefreshOutputState();
        }

        private unsafe void ApplyConfig(object sender, EventArgs e)
        {
            int bits = this.ConfigBits();
            // With 0x901 the host gets a mask of 0x09 and levels of 0x01.
            DOutHost.GetHost(this.mHost).SetOutputs((bits >> 8) & 0xFF, bits & 0xFF);
            ((DOutSetupForm) this.Parent.Parent).RefreshOutputState();
        }

        public void ShowControls(bool show)
        {
            this.mConfigName.Visible = show;
            this.mBit7.Visible = show;
            this.mBit6.Visible = show;
            this.mBit5.Visible = show;
            this.mBit4.Visible = show;
            this.mBit3.Visible = show;
            this.mBit2.Visible = show;
            this.mBit1.Visible = show;
            this.mBit0.Visible = show;
            this.mApply.Visible = show;
        }

        public void SetNameFocus()
        {
            this.mConfigName.Focus();
            this.mConfigName.SelectAll();
        }

        public string ConfigName()
        {
            return this.mConfigName.Text;
        }

        public void ShowCheck(bool show)
        {
            this.mShowCheck.ImageIndex = show ? 1 : 0;
        }

        public bool HasError()
        {
            bool flag;
            DOutSetupForm parent;
            parent = (DOutSetupForm) this.Parent.Parent;
            // The add row never counts as having an error, even though validation gives its empty
            // name one.
            if (this.mAddRemove.ImageIndex == 1)
            {
                flag = false;
            }
            else
            {
                string error = "";
                flag = parent.mErrorProvider.GetError(this.mConfigName) != error;
            }
            return flag;
        }

        public string GetError()
        {
            string error;
            DOutSetupForm parent;
            parent = (DOutSetupForm) this.Parent.Parent;
            error = parent.mErrorProvider.GetError(this.mConfigName);
            return error;
        }

        private void ReleaseResources()
        {
            // Disposing the container also releases the three image lists created with it.
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        /// <summary>
        /// Each bit button's Tag is the line number that the constructor and ConfigBits parse, and
        /// the key order in each image list fixes what each ImageIndex means. Among the bit buttons
        /// only mBit0 keeps its tab stop.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources;
            this.components = new Container();
            resources = new ComponentResourceManager(typeof(DOutConfigRow));
            this.mAddDelBtnImages = new ImageList(this.components);
            this.mBitBtnImages = new ImageList(this.components);
            this.mAddRemove = new Button();
            this.mConfigName = new TextBox();
            this.mBit0 = new Button();
            this.mBit1 = new Button();
            this.mBit2 = new Button();
            this.mBit3 = new Button();
            this.mBit4 = new Button();
            this.mBit5 = new Button();
            this.mBit6 = new Button();
            this.mBit7 = new Button();
            this.mApply = new Button();
            this.mChecks = new ImageList(this.components);
            this.mShowCheck = new Label();
            base.SuspendLayout();
            this.mAddDelBtnImages.ImageStream = (ImageListStreamer) resources.GetObject("mAddDelBtnImages.ImageStream");
            this.mAddDelBtnImages.TransparentColor = Color.Transparent;
            this.mAddDelBtnImages.Images.SetKeyName(0, "minus.png");
            this.mAddDelBtnImages.Images.SetKeyName(1, "add.png");
            this.mBitBtnImages.ImageStream = (ImageListStreamer) resources.GetObject("mBitBtnImages.ImageStream");
            this.mBitBtnImages.TransparentColor = Color.Transparent;
            this.mBitBtnImages.Images.SetKeyName(0, "Blank.png");
            this.mBitBtnImages.Images.SetKeyName(1, "bullet_greyL.png");
            this.mBitBtnImages.Images.SetKeyName(2, "bullet_greenL.png");
            resources.ApplyResources(this.mAddRemove, "mAddRemove");
            this.mAddRemove.ImageList = this.mAddDelBtnImages;
            this.mAddRemove.Name = "mAddRemove";
            this.mAddRemove.TabStop = false;
            this.mAddRemove.UseVisualStyleBackColor = true;
            this.mAddRemove.Click += new EventHandler(this.AddRemove);
            resources.ApplyResources(this.mConfigName, "mConfigName");
            this.mConfigName.Name = "mConfigName";
            this.mConfigName.TextChanged += new EventHandler(this.ConfigNameEdited);
            this.mConfigName.Leave += new EventHandler(this.mConfigName_Leave);
            this.mConfigName.Enter += new EventHandler(this.mConfigName_Enter);
            resources.ApplyResources(this.mBit0, "mBit0");
            this.mBit0.BackColor = Color.Transparent;
            this.mBit0.CausesValidation = false;
            this.mBit0.Cursor = Cursors.Hand;
            this.mBit0.FlatAppearance.BorderColor = SystemColors.ButtonShadow;
            this.mBit0.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            this.mBit0.ImageList = this.mBitBtnImages;
            this.mBit0.Name = "mBit0";
            this.mBit0.Tag = "0";
            this.mBit0.UseMnemonic = false;
            this.mBit0.UseVisualStyleBackColor = false;
            this.mBit0.MouseLeave += new EventHandler(this.mBit_MouseLeave);
            this.mBit0.Click += new EventHandler(this.CycleBit);
            this.mBit0.MouseEnter += new EventHandler(this.mBit_MouseEnter);
            resources.ApplyResources(this.mBit1, "mBit1");
            this.mBit1.BackColor = Color.Transparent;
            this.mBit1.CausesValidation = false;
            this.mBit1.Cursor = Cursors.Hand;
            this.mBit1.FlatAppearance.BorderColor = SystemColors.ButtonShadow;
            this.mBit1.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            this.mBit1.ImageList = this.mBitBtnImages;
            this.mBit1.Name = "mBit1";
            this.mBit1.TabStop = false;
            this.mBit1.Tag = "1";
            this.mBit1.UseMnemonic = false;
            this.mBit1.UseVisualStyleBackColor = false;
            this.mBit1.MouseLeave += new EventHandler(this.mBit_MouseLeave);
            this.mBit1.Click += new EventHandler(this.CycleBit);
            this.mBit1.MouseEnter += new EventHandler(this.mBit_MouseEnter);
            resources.ApplyResources(this.mBit2, "mBit2");
            this.mBit2.BackColor = Color.Transparent;
            this.mBit2.CausesValidation = false;
            this.mBit2.Cursor = Cursors.Hand;
            this.mBit2.FlatAppearance.BorderColor = SystemColors.ButtonShadow;
            this.mBit2.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            this.mBit2.ImageList = this.mBitBtnImages;
            this.mBit2.Name = "mBit2";
            this.mBit2.TabStop = false;
            this.mBit2.Tag = "2";
            this.mBit2.UseMnemonic = false;
            this.mBit2.UseVisualStyleBackColor = false;
            this.mBit2.MouseLeave += new EventHandler(this.mBit_MouseLeave);
            this.mBit2.Click += new EventHandler(this.CycleBit);
            this.mBit2.MouseEnter += new EventHandler(this.mBit_MouseEnter);
            resources.ApplyResources(this.mBit3, "mBit3");
            this.mBit3.BackColor = Color.Transparent;
            this.mBit3.CausesValidation = false;
            this.mBit3.Cursor = Cursors.Hand;
            this.mBit3.FlatAppearance.BorderColor = SystemColors.ButtonShadow;
            this.mBit3.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            this.mBit3.ImageList = this.mBitBtnImages;
            this.mBit3.Name = "mBit3";
            this.mBit3.TabStop = false;
            this.mBit3.Tag = "3";
            this.mBit3.UseMnemonic = false;
            this.mBit3.UseVisualStyleBackColor = false;
            this.mBit3.MouseLeave += new EventHandler(this.mBit_MouseLeave);
            this.mBit3.Click += new EventHandler(this.CycleBit);
            this.mBit3.MouseEnter += new EventHandler(this.mBit_MouseEnter);
            resources.ApplyResources(this.mBit4, "mBit4");
            this.mBit4.BackColor = Color.Transparent;
            this.mBit4.CausesValidation = false;
            this.mBit4.Cursor = Cursors.Hand;
            this.mBit4.FlatAppearance.BorderColor = SystemColors.ButtonShadow;
            this.mBit4.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            this.mBit4.ImageList = this.mBitBtnImages;
            this.mBit4.Name = "mBit4";
            this.mBit4.TabStop = false;
            this.mBit4.Tag = "4";
            this.mBit4.UseMnemonic = false;
            this.mBit4.UseVisualStyleBackColor = false;
            this.mBit4.MouseLeave += new EventHandler(this.mBit_MouseLeave);
            this.mBit4.Click += new EventHandler(this.CycleBit);
            this.mBit4.MouseEnter += new EventHandler(this.mBit_MouseEnter);
            resources.ApplyResources(this.mBit5, "mBit5");
            this.mBit5.BackColor = Color.Transparent;
            this.mBit5.CausesValidation = false;
            this.mBit5.Cursor = Cursors.Hand;
            this.mBit5.FlatAppearance.BorderColor = SystemColors.ButtonShadow;
            this.mBit5.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            this.mBit5.ImageList = this.mBitBtnImages;
            this.mBit5.Name = "mBit5";
            this.mBit5.TabStop = false;
            this.mBit5.Tag = "5";
            this.mBit5.UseMnemonic = false;
            this.mBit5.UseVisualStyleBackColor = false;
            this.mBit5.MouseLeave += new EventHandler(this.mBit_MouseLeave);
            this.mBit5.Click += new EventHandler(this.CycleBit);
            this.mBit5.MouseEnter += new EventHandler(this.mBit_MouseEnter);
            resources.ApplyResources(this.mBit6, "mBit6");
            this.mBit6.BackColor = Color.Transparent;
            this.mBit6.CausesValidation = false;
            this.mBit6.Cursor = Cursors.Hand;
            this.mBit6.FlatAppearance.BorderColor = SystemColors.ButtonShadow;
            this.mBit6.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            this.mBit6.ImageList = this.mBitBtnImages;
            this.mBit6.Name = "mBit6";
            this.mBit6.TabStop = false;
            this.mBit6.Tag = "6";
            this.mBit6.UseMnemonic = false;
            this.mBit6.UseVisualStyleBackColor = false;
            this.mBit6.MouseLeave += new EventHandler(this.mBit_MouseLeave);
            this.mBit6.Click += new EventHandler(this.CycleBit);
            this.mBit6.MouseEnter += new EventHandler(this.mBit_MouseEnter);
            resources.ApplyResources(this.mBit7, "mBit7");
            this.mBit7.BackColor = Color.Transparent;
            this.mBit7.CausesValidation = false;
            this.mBit7.Cursor = Cursors.Hand;
            this.mBit7.FlatAppearance.BorderColor = SystemColors.ButtonShadow;
            this.mBit7.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            this.mBit7.ImageList = this.mBitBtnImages;
            this.mBit7.Name = "mBit7";
            this.mBit7.TabStop = false;
            this.mBit7.Tag = "7";
            this.mBit7.UseMnemonic = false;
            this.mBit7.UseVisualStyleBackColor = false;
            this.mBit7.MouseLeave += new EventHandler(this.mBit_MouseLeave);
            this.mBit7.Click += new EventHandler(this.CycleBit);
            this.mBit7.MouseEnter += new EventHandler(this.mBit_MouseEnter);
            resources.ApplyResources(this.mApply, "mApply");
            this.mApply.Name = "mApply";
            this.mApply.UseVisualStyleBackColor = true;
            this.mApply.Click += new EventHandler(this.ApplyConfig);
            this.mChecks.ImageStream = (ImageListStreamer) resources.GetObject("mChecks.ImageStream");
            this.mChecks.TransparentColor = Color.Transparent;
            this.mChecks.Images.SetKeyName(0, "Blank.png");
            this.mChecks.Images.SetKeyName(1, "Green Checkmark 16 n p.png");
            resources.ApplyResources(this.mShowCheck, "mShowCheck");
            this.mShowCheck.ImageList = this.mChecks;
            this.mShowCheck.Name = "mShowCheck";
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            base.Controls.Add(this.mBit0);
            base.Controls.Add(this.mBit1);
            base.Controls.Add(this.mBit2);
            base.Controls.Add(this.mBit3);
            base.Controls.Add(this.mBit4);
            base.Controls.Add(this.mBit5);
            base.Controls.Add(this.mBit6);
            base.Controls.Add(this.mBit7);
            base.Controls.Add(this.mShowCheck);
            base.Controls.Add(this.mApply);
            base.Controls.Add(this.mConfigName);
            base.Controls.Add(this.mAddRemove);
            base.Name = "DOutConfigRow";
            base.Load += new EventHandler(this.OnLoad);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void ConfigNameEdited(object sender, EventArgs e)
        {
            DOutSetupForm parent;
            Hashtable hashtable;
            DOutConfigRow row;
            IEnumerator enumerator;
            Panel panel;
            Control control;
            enumerator = null;
            hashtable = null;
            parent = null;
            row = null;
            control = null;
            // The constructor sets the name before the row has a parent, which fires this handler;
            // this check skips validation until the row is in the panel.
            if (base.Parent != null)
            {
                this.ShowCheck(false);
                panel = (Panel) this.Parent;
                enumerator = panel.Controls.GetEnumerator();
                hashtable = new Hashtable();
                parent = (DOutSetupForm) this.Parent.Parent;
                // Names compare case-insensitively through ToLower. With names A, b and a in that
                // order, the first two are accepted and the third marks both itself and the first
                // row as duplicates; an empty name, the add row's included, gets its own error and
                // is not stored.
                while (enumerator.MoveNext())
                {
                    row = (DOutConfigRow) enumerator.Current;
                    string key = row.mConfigName.Text.ToLower();
                    if (string.IsNullOrEmpty(key))
                    {
                        parent.mErrorProvider.SetError(row.mConfigName, "Type a configuration title");
                        continue;
                    }
                    if (hashtable.ContainsKey(key))
                    {
                        parent.mErrorProvider.SetError(row.mConfigName, "Duplicate configuration title");
                        control = (Control) hashtable[key];
                        parent.mErrorProvider.SetError(control, "Duplicate configuration title");
                        continue;
                    }
                    parent.mErrorProvider.SetError(row.mConfigName, "");
                    hashtable[key] = row.mConfigName;
                }
            }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            this.mConfigName.Focus();
            this.mConfigName.SelectAll();
            // Only the add row gets a tab stop on load; other rows get it once the name box loses
            // focus.
            if (this.mAddRemove.ImageIndex == 1)
            {
                this.mAddRemove.TabStop = true;
            }
        }

        private void mConfigName_Enter(object sender, EventArgs e)
        {
            this.mConfigName.SelectAll();
        }

        private void mConfigName_Leave(object sender, EventArgs e)
        {
            this.mAddRemove.TabStop = true;
        }

        private void mBit_MouseEnter(object sender, EventArgs e)
        {
            Button button = null;
            button = (Button) sender;
            // The bit buttons show a border only while the mouse is over them.
            button.FlatAppearance.BorderSize = 1;
        }

        private void mBit_MouseLeave(object sender, EventArgs e)
        {
            Button button = null;
            button = (Button) sender;
            button.FlatAppearance.BorderSize = 0;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs from the finally block even if releasing the components throws.
            if (disposing)
            {
                try
                {
                    this.ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
