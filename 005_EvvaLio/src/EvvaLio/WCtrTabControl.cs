/*
 * Owner-draws a TabControl's tab strip as flat coloured tabs over the parent's background. Each
 * page's Tag holds its TabType boxed as uint. AddTab writes it, and GetTabType and IsSystemTab
 * unbox it, which lets the painting code choose system or user fill colours and gallery or normal
 * text colours. A paint runs OnPaint, then PaintAllTheTabs, then PaintTab for each tab. PaintTab
 * fills one GetPath outline, strokes a second and draws the caption. Colours live in per-instance
 * fields that the constructor seeds from the static defaults and that the Set methods replace.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace EvvaLio
{
    public class WCtrTabControl : TabControl
    {
        #region colours
        //
        // Main colours
        //
        Color mSysTabLight;
        /// <summary>
        /// Fills the selected system tab, and also strokes the border of the selected tab whatever
        /// its type.
        /// </summary>
        Color mSysTabDark;

        Color mUserTabLight;
        Color mUserTabDark;

        /// <summary>
        /// Text colours for tabs that are not galleries; PaintTabText reads the normal and selected
        /// ones.
        /// </summary>
        Color mTabTextColNormal;
        Color mTabTextColHot;
        Color mTabTextColSelected;

        /// <summary>
        /// Text colours for tabs whose type is TabCustomGallery.
        /// </summary>
        Color mTabTextColCustomNormal;
        Color mTabTextColCustomHot;
        Color mTabTextColCustomSelected;

        Color mBorderColor;

        // Default
        static Color kSysTabLight = Color.FromArgb(225, 225, 225);
        static Color kSysTabDark = Color.SteelBlue;

        static Color kUserTabLight = Color.FromArgb(225, 225, 225);
        static Color kUserTabDark = Color.SteelBlue;

        static Color kTabTextColNormal = Color.FromArgb(60, 100, 154);
        static Color kTabTextColHot = Color.PowderBlue;
        static Color kTabTextColSelected = Color.White;

        static Color kTabTextColCustomNormal = Color.FromArgb(0, 119, 13);
        static Color kTabTextColCustomHot = Color.Aqua;
        static Color kTabTextColCustomSelected = Color.LightGreen;

        static Color kBorderColour = Color.SteelBlue;
        /// <summary>
        /// Border colour of every unselected tab; none of the Set methods can replace it.
        /// </summary>
        static Color kTabBorderColourLight = Color.FromArgb(192, 192, 192);
        #endregion

        #region Fonts

        Font mTabTextFontRegular;
        Font mTabTextFontBold;


        #endregion

        bool mUseBoldFont;
        bool mSuppressTabBackground;

        // Colour choices
        public enum TabColorType
        {
            /// <summary>
            /// Selects which colour GetTabColor returns; only these eight values are mapped, and
            /// anything else yields the system light colour.
            /// </summary>
            kSystemLight = 0,
            kSystemDark,
            kUserLight,
            kUserDark,
            kTabTextNormal,
            kTabTextHot,
            kTabTextSelected,
            kGalleryBorder
        }


        /// <summary>
        /// Seeds the colour fields from the static defaults and sets the owner-draw styles. It then
        /// derives the control font from the default font and the screen's X DPI. If any step
        /// throws, the control is disposed before the exception leaves.
        /// </summary>
        public WCtrTabControl()
        {
            bool DisposeFlag = false;
            try
            {
                //
                // Set up Custom colours
                //
                mSysTabLight = WCtrTabControl.kSysTabLight;
                mSysTabDark = WCtrTabControl.kSysTabDark;

                mUserTabLight = WCtrTabControl.kUserTabLight;
                mUserTabDark = WCtrTabControl.kUserTabDark;

                mTabTextColNormal = WCtrTabControl.kTabTextColNormal;
                mTabTextColHot = WCtrTabControl.kTabTextColHot;
                mTabTextColSelected = WCtrTabControl.kTabTextColSelected;

                mTabTextColCustomNormal = WCtrTabControl.kTabTextColCustomNormal;
                mTabTextColCustomHot = WCtrTabControl.kTabTextColCustomHot;
                mTabTextColCustomSelected = WCtrTabControl.kTabTextColCustomSelected;

                mBorderColor = WCtrTabControl.kBorderColour;

                //
                // Set up custom fonts
                //
                mTabTextFontRegular = new System.Drawing.Font(new System.Drawing.FontFamily("Verdana"), 9f, System.Drawing.FontStyle.Regular);
                mTabTextFontBold = new System.Drawing.Font(new System.Drawing.FontFamily("Verdana"), 11f, System.Drawing.FontStyle.Bold);

                InitializeComponent();

                // Reset font scale
                int nDpiX = new int();
                int nDpiY = new int();
                Screen s = Screen.FromControl(this);
                Module1.GetScreenDpi(s, DpiType.Default, ref nDpiX, ref nDpiY);
                // At 96 DPI the ratio is exactly 1.0, so only screens above about 97 DPI take the
                // first branch below.
                double dDpiX = nDpiX / 96f;

                Font FontDefault;
                FontDefault = Module1.GetDefaultFont();

                float nNewFontSize;

                // At standard DPI one point is added. For example, a default size of 8.25 pt gives
                // 9.25 at 96 DPI, truncated to 9, but 8 at 120 DPI.
                if (dDpiX > 1.01)
                {
                    nNewFontSize = (float)FontDefault.SizeInPoints;
                }
                else
                {
                    nNewFontSize = (float)FontDefault.SizeInPoints + 1;
                }

                int nNewFontInt = (int)nNewFontSize;

                /* Override Font default setting to take account of changed scaling */
                Font = new Font(FontDefault.FontFamily, nNewFontInt, System.Drawing.FontStyle.Regular);

                DisposeFlag = true;
            }
            finally
            {
                if (!DisposeFlag) { base.Dispose(true); }
            }
        }

        void UninitializeComponents()
        {

        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref System.Windows.Forms.Message message)
        {
            // Repaint on Paint msg
            if (message.Msg == 0x0F)
            {
                // Invalidates the whole client area, so the following paint has a clip rectangle
                // covering every tab and PaintTab's intersection test passes for all of them.
                Invalidate();
            }
            base.WndProc(ref message);
        }

        /// Routine to Paint the Tabs on the control
        protected override void OnPaint(PaintEventArgs e)
        {
            // Transparent background
            base.OnPaint(e);

            // Now the tabs
            PaintAllTheTabs(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Paints the parent's background into this control's area; together with the
            // transparent BackColor and the SupportsTransparentBackColor style, this lets the
            // parent show around the tabs.
            this.InvokePaintBackground(this.Parent, e);
        }

        /// <summary>
        /// Paints every unselected tab first and the selected one last, so the selected tab's fill
        /// and border overlay its neighbours. With no tabs nothing is drawn; when SelectedIndex is
        /// -1, sel stays 0 and tab 0 is painted a second time.
        /// </summary>
        protected void PaintAllTheTabs(PaintEventArgs e)
        {
            int i;
            int sel = 0;

            if (TabCount > 0)
            {
                for (i = 0; i < TabCount; i++)
                {
                    if (i != SelectedIndex)
                    {
                        PaintTab(e, i);
                    }
                    else
                    {
                        sel = i;
                    }
                }
                PaintTab(e, sel);
            }
        }

        //
        // Paint selected tab and Text 
        //
        protected void PaintTab(PaintEventArgs e, int index)
        {
            GraphicsPath path, pathBack;
            Rectangle tabRect = GetTabRect(index);
            Rectangle rect = e.ClipRectangle;

            // Only tabs that overlap the clip rectangle are painted.
            if (tabRect.IntersectsWith(rect))
            {
                // Two outlines are built, one with forFill true for the filled shape and one with
                // forFill false for the stroked border; GetPath decides where they differ.
                pathBack = GetPath(index, false, true);
                PaintTabBackground(e.Graphics, index, pathBack);

                path = GetPath(index, false, false);
                PaintTabBorder(e.Graphics, index, path);

                PaintTabText(e.Graphics, index);
            }
        }

        //
        // Paint tab background
        //
        protected void PaintTabBackground(Graphics graph, int index, GraphicsPath path)
        {
            Rectangle tabRect = GetTabRect(index);

            // Selected tabs use the dark colour and the others the light one; IsSystemTab picks
            // the system or user pair, and an index with no page counts as system.
            if (index == SelectedIndex)
            {
                SolidBrush brush;

                if (IsSystemTab(index))
                {
                    brush = new SolidBrush(mSysTabDark);
                }
                else
                {
                    brush = new SolidBrush(mUserTabDark);
                }
                graph.FillPath(brush, path);
            }
            else
            {
                SolidBrush brush;

                if (IsSystemTab(index))
                {
                    brush = new SolidBrush(mSysTabLight);
                }
                else
                {
                    brush = new SolidBrush(mUserTabLight);
                }

                graph.FillPath(brush, path);
            }
        }

        //
        // Paint tab border
        //
        protected void PaintTabBorder(Graphics graph, int index, GraphicsPath path)
        {

            // Antialiasing is turned off so the one-pixel lines stay hard-edged; the setting
            // remains on the Graphics for the drawing that follows.
            graph.SmoothingMode = SmoothingMode.None;
            if (index == SelectedIndex)
            {
                SolidBrush brush;
                Pen p;

                // The selected tab's border uses the system dark colour even for user tabs, so it
                // does not follow a changed user dark colour.
                brush = new SolidBrush(mSysTabDark);
                p = new Pen(brush, 1);
                graph.DrawPath(p, path);
            }
            else
            {
                SolidBrush brush; 
                Pen p;

                brush = new SolidBrush(kTabBorderColourLight);
                p = new Pen(brush, 1);
                graph.DrawPath(p, path);
            }

        }

        //
        // Paint tab Text
        //
        protected void PaintTabText(Graphics graph, int index)
        {
            SolidBrush brush;
            StringFormat sf;
            bool isCustomTab;
            TabType tabType = new TabType(); // Default

            Rectangle tabTextRect; string tabText;

            Rectangle recBounds = GetTabRect(index);

            // Despite the variable names, the rectangle built below is the tab rectangle moved
            // down 2 pixels and made 2 pixels shorter: a tab at (10, 0, 80, 20) gives text bounds
            // of (10, 2, 80, 18).
            int width = recBounds.Height - 2;
            int height = recBounds.Width;
            int tabX = recBounds.Top + 2;
            int tabY = recBounds.Left;
            tabTextRect = new Rectangle(tabY, tabX, height, width);

            tabText = TabPages[index].Text;

            // The caption is a single line centred both ways, with an ellipsis when it is wider
            // than the tab.
            sf = new StringFormat(StringFormatFlags.NoWrap);

            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.EllipsisCharacter;

            //Determine if this is system or custom tab - to pick a colour
            isCustomTab = GetTabType(index, ref tabType);

            // GetTabType returns true whenever a page exists at the index, so the TabCustomGallery
            // check alone chooses between the gallery and normal text colours.
            if (index == this.SelectedIndex)
            {
                if ((isCustomTab) && (tabType == TabType.TabCustomGallery))
                {
                    brush = new SolidBrush(mTabTextColCustomSelected); // Custom picture gallery tab
                }
                else
                {
                    brush = new SolidBrush(mTabTextColSelected);       // Normal system tab
                }
            }
            else
            {
                if ((isCustomTab) && (tabType == TabType.TabCustomGallery))
                {
                    brush = new SolidBrush(mTabTextColCustomNormal);   // Custom picture gallery tab
                }
                else
                {
                    brush = new SolidBrush(mTabTextColNormal);         // Normal system tab
                }
            }

            RectangleF rectF = (RectangleF)tabTextRect;

            graph.DrawString(tabText, this.Font, brush, rectF, sf);
        }

        //
        // Main tab path
        //
        protected GraphicsPath GetPath(int index, [MarshalAs(UnmanagedType.U1)] bool roundCorners, [MarshalAs(UnmanagedType.U1)] bool forFill)
        {
            GraphicsPath path = new GraphicsPath();

            float cornerW = 3;   // Make a 3 sided square for the top left and right corner
            float cornerH = 3;


            path.Reset();

            float x, y, w, h;
            float xCorner, rightEnd, bottomEnd;
            float cornerWTwice; // This value is passed to Arc()

            Rectangle tabRect = GetTabRect(index);
            x = tabRect.Left;
            y = tabRect.Top;
            // One pixel is added to the height, so every outline reaches one row below the tab
            // rectangle.
            h = tabRect.Height + 1;
            w = tabRect.Width;


            // The rounded form runs up the left side, arcs through the top-left corner, runs along
            // the top, arcs through the top-right corner and runs down the right side. Each arc
            // box is 6 × 6, so a tab at x 0 with width 80 starts its right arc at 74.
            if (roundCorners == true)
            {
                float topStart = y + cornerH;
                float rightStart = h + y;

                // Start at left bottom corner
                path.AddLine(x, rightStart, x, topStart);

                // Round off top left corner
                path.AddArc(x, y, cornerW * 2, cornerH * 2, 180, 90);

                // Line out to right top corner
                xCorner = w + x;    // X position of this top right corner
                rightEnd = xCorner - (cornerW * 2);
                path.AddLine(x + cornerW, y, rightEnd, y);

                // Round off top right corner
                cornerWTwice = cornerW * 2;
                path.AddArc(rightEnd, y, cornerWTwice, cornerH * 2, 270, 90);

                // Complete drawing to right bottom corner
                rightEnd = xCorner;
                path.AddLine(rightEnd, topStart, rightEnd, rightStart);
            }
            else
            {
                // Only the first tab and the selected tab get a left edge in the border outline.
                // Other tabs get a left edge, one pixel in, only in the fill outline, so just
                // their top and right sides are stroked.
                if (((index == 0) || (index == this.SelectedIndex)) == false)
                {
                    if (forFill == true)
                    {
                        path.AddLine(x + 1, h + y, x, y);
                    }
                }
                else
                {
                    path.AddLine(x, h + y, x, y);
                }

                rightEnd = w + x;
                // The top line starts one pixel in from the left; GraphicsPath joins it to the end
                // of the previous line in the same figure.
                path.AddLine(x + 1, y, rightEnd, y);
                path.AddLine(rightEnd, y, rightEnd, h + y);
            }
            return path;
        }
        #region Publics
        //
        // Add tab to Tab control
        //
        public void AddTab(TabSettings tabSettings)
        {
            System.Windows.Forms.TabPage newPage;

            // Create new tab page
            newPage = new System.Windows.Forms.TabPage();

            // Now add it
            SuspendLayout();

            // Name holds the key that the string overloads of GetTabType and IsSystemTab search
            // for.
            newPage.Name = tabSettings.mKey;
            newPage.Text = tabSettings.mText;
            // The type is boxed as uint because every reader unboxes Tag with (uint); a page whose
            // Tag is anything else, including null, makes those readers throw.
            newPage.Tag = (uint)tabSettings.mTabType;
            newPage.ToolTipText = tabSettings.mToolTip;
            if (tabSettings.mUseHandCursor == true)
            {
                newPage.Cursor = System.Windows.Forms.Cursors.Hand;
            }

            // Update the tab control
            Controls.Add(newPage);
            // Pairs with the SuspendLayout call above, so the control lays itself out once after
            // the page is added.
            ResumeLayout();
        }

        //
        // Set system tab colours
        //
        public void SetSystemTabColors(Color light, Color dark)
        {

            // Takes effect at the next repaint; nothing here invalidates the control.
            mSysTabLight = light;
            mSysTabDark = dark;
        }

        //
        // Set user tab colours
        //
        public void SetUserTabColors(Color light, Color dark)
        {

            mUserTabLight = light;
            mUserTabDark = dark;
        }

        // Set tab text colours
        public void SetTabTextColors(Color normal, Color selected, Color hot)
        {

            // Only the text colours for non-gallery tabs change; the gallery text colours keep
            // their current values.
            mTabTextColNormal = normal;
            mTabTextColSelected = selected;
            mTabTextColHot = hot;
        }

        // Set tab text font
        public void SetTabTextFont(Font newFont)
        {
            // Stores the font and clears the ForceBold flag.
            mTabTextFontRegular = newFont;
            mUseBoldFont = false;
        }

        //
        // Get a tab colour
        //
        public Color GetTabColor(TabColorType elementCol)
        {

            // Maps each TabColorType to its current field; kGalleryBorder returns mBorderColor,
            // and any value outside the enum falls through to the system light colour.
            switch (elementCol)
            {

                case TabColorType.kSystemLight:
                    return mSysTabLight;

                case TabColorType.kSystemDark:
                    return mSysTabDark;

                case TabColorType.kUserLight:
                    return mUserTabLight;

                case TabColorType.kUserDark:
                    return mUserTabDark;

                case TabColorType.kTabTextNormal:
                    return mTabTextColNormal;

                case TabColorType.kTabTextHot:
                    return mTabTextColHot;

                case TabColorType.kTabTextSelected:
                    return mTabTextColSelected;

                case TabColorType.kGalleryBorder:
                    return mBorderColor;
            }
            return mSysTabLight;     // default for error state
        }

        /// <summary>
        /// OwnerDrawFixed together with UserPaint and AllPaintingInWmPaint routes all drawing
        /// through OnPaint and OnPaintBackground, double-buffered against flicker; ResizeRedraw
        /// repaints on every resize.
        /// </summary>
        private void InitializeComponent()
        {
            DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            SizeMode = System.Windows.Forms.TabSizeMode.Normal;
            HotTrack = true;
            BackColor = Color.Transparent;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            ResizeRedraw = true;
        }

        //
        // Get tab type from string key - i.e. System or Custom gallery
        //
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetTabType(string key, ref TabType type)
        {
            // Return value
            int i;
            TabType RetVal;

            // A linear search by page Name in which, with duplicate keys, the first match wins. On
            // a miss, type is left unchanged and false is returned.
            for (i = 0; i < TabCount; ++i)
            {
                TabPage TabOption;
                TabOption = (System.Windows.Forms.TabPage)GetControl(i);
                if (TabOption != null)
                {
                    if (TabOption.Name == key)
                    {
                        RetVal = (TabType)(uint)TabOption.Tag;
                        type = RetVal;
                        return true;
                    }
                }
            }

            // Did not find it
            return false;
        }

        //
        // Get tab type from integer index - i.e. System or Custom gallery
        //
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetTabType(int index, ref TabType type)
        {
            TabType RetVal;
            // A null page leaves type unchanged and returns false; otherwise Tag is unboxed as the
            // tab's type.
            TabPage Option = (TabPage)GetControl(index);

            if (Option != null)
            {
                RetVal = (TabType)(uint)Option.Tag;
                type = RetVal;
                return true;
            }
            // Did not find it
            return false;
        }

        /// <summary>
        /// Get status of is this tab a system tab by its key
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSystemTab(string key)
        {
            TabPage TabOption;
            int nIndex;

            // Searches by Name like GetTabType; an unknown key is treated as a system tab.
            for (nIndex = 0; nIndex < TabCount; ++nIndex)
            {
                TabOption = (TabPage)GetControl(nIndex);
                if (TabOption != null)
                {
                    if (TabOption.Name == key)
                    {
                        int nTabType = (int)(uint)TabOption.Tag;
                        return (nTabType == (int)TabType.TabSystem);
                    }
                }
            }

            // Did not find it
            return true;
        }

        /// <summary>
        /// Get status of is this tab a system tab by its index
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSystemTab(int index)
        {
            // A missing page also counts as a system tab, which gives it the system colours when
            // painted.
            TabPage Option = (TabPage)GetControl(index);
            if (Option != null)
            {
                int nTabType = (int)(uint)Option.Tag;
                return (nTabType == (int)TabType.TabSystem);
            }
            // Did not find it
            return true;
        }

        /// <summary>
        /// Get the index of the tab at the given point, or -1 if none.
        /// </summary>
        public int GetTabAtPoint(Point pt)
        {
            int RetVal;

            // Go thro tabs
            if (TabCount > 0)
            {
                int nIndex;
                // Returns the first tab whose GetTabRect rectangle, in client coordinates,
                // contains the point; where rectangles overlap, the lower index wins.
                for (nIndex = 0; nIndex < TabCount; ++nIndex)
                {
                    Rectangle rect = GetTabRect(nIndex);
                    if (rect.Contains(pt) == true)
                    {
                        RetVal = nIndex;
                        return RetVal;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Use bold font flag.
        /// </summary>
        /// <value>Read/Write flag.</value>
        public bool ForceBold
        {
            // Only stored and returned here; SetTabTextFont clears it.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return mUseBoldFont; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { mUseBoldFont = value; }
        }

        /// <summary>
        /// Suppress Tabbed background
        /// </summary>
        /// <value>Read/Write flag.</value>
        public bool SuppressTabBackground
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return mSuppressTabBackground; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { mSuppressTabBackground = value; }
        }
        #endregion

        [HandleProcessCorruptedStateExceptions]
        // Releasing the resources
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Managed clean-up runs only when disposing, and the finally makes sure
            // base.Dispose(true) still runs if that clean-up throws; a finaliser call goes
            // straight to base.Dispose(false).
            if ((disposing))
            {
                try
                {
                    // Manual release of managed resources goes here
                    UninitializeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            if (!disposing) { base.Dispose(false); }
        }

    }
}
