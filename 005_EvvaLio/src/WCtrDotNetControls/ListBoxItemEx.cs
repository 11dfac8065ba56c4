/*
 * Holds the data for one entry of an owner-drawn list box and paints it from a DrawItemEventArgs.
 * The entry's data is its glyph, title, metadata text, tag, colours, and selection and focus
 * flags. DrawItem builds a rounded outline from the event bounds, then calls the background,
 * border, image and text steps in that order, so each later step paints over the earlier ones.
 * Each step is virtual. Selection, focus and whether visual styles are active choose the colours,
 * which come from static defaults set in the static constructor. Setting ItemType also recomputes
 * Bounds as a DPI-scaled height, so Init assigns it through the property rather than the field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace WCtrDotNetControls
{
    /// <summary>
    /// Implements IDisposable through the Dispose(bool) pattern; Glyph and TextFont are
    /// caller-supplied references that nothing in this class disposes.
    /// </summary>
    internal class ListBoxItemEx : IDisposable
    {
        private Image mGlyph;
        private string mTitle;
        private string mMetaData;
        private string mToolTipText;
        private object mTag;
        private Font mTextFont;
        /// <summary>
        /// Colours and bounds are kept boxed as ValueType: Init stores Color values in the colour
        /// fields and the ItemType setter stores a Size in mBounds, so readers must unbox to those
        /// types.
        /// </summary>
        private ValueType mTextColor;
        private BorderTypes mBorderType;
        private ValueType mBorderColor;
        private ValueType mBackgroundColor;
        private bool mSelected;
        private bool mFocussed;
        private ValueType mBounds;
        private tagItemTypes mItemType;

        /// <summary>
        /// Drawing defaults shared by every item, assigned in the static constructor, which runs
        /// before any instance constructor, so Init can use them as default colours.
        /// </summary>
        private static Color kNormalBackColor;
        private static Color kUnfocusedBorderColor;
        private static Color kUnfocusedBackColor1;
        private static Color kUnfocusedBackColor2;
        private static Color kSelectedBorderColor;
        private static Color kSelectedBackColor1;
        private static Color kSelectedBackColor2;
        private static Color kTitleTextColor;
        private static Color kDescTextColor;
        private static Color kWhiteTextColor;
        /// <summary>
        /// Base heights 55 and 22 equal the literals that the ItemType setter scales by DPI.
        /// </summary>
        private static int kItemBaseHeightLarge;
        private static int kItemBaseHeightSmall;
        private static int kGlyphDims;
        /// <summary>
        /// Each constructor delegates to the matching Init overload; the shorter ones fill in a
        /// square border and the static default colours.
        /// </summary>
        public ListBoxItemEx(Image glyph, string title, string metadata, object tag, BorderTypes borderStyle, Color borderColor, Color backgroundColor, Color textColor)
        {
            Init(glyph, title, metadata, tag, borderStyle, borderColor, backgroundColor, textColor);
        }

        public ListBoxItemEx(Image glyph, string title, string metadata, object tag)
        {
            Init(glyph, title, metadata, tag);
        }

        public ListBoxItemEx()
        {
            Init();
        }

        private void FreeResources()
        {
        }

        public Image Glyph
        {
            get
            {
                return mGlyph;
            }
            set
            {
                mGlyph = value;
            }
        }

        public string Title
        {
            get
            {
                return mTitle;
            }
            set
            {
                mTitle = value;
            }
        }

        public string MetaData
        {
            get
            {
                return mMetaData;
            }
            set
            {
                mMetaData = value;
            }
        }

        public string ToolTipText
        {
            get
            {
                return mToolTipText;
            }
            set
            {
                mToolTipText = value;
            }
        }

        public object Tag
        {
            get
            {
                return mTag;
            }
            set
            {
                mTag = value;
            }
        }

        public Font TextFont
        {
            get
            {
                return mTextFont;
            }
            set
            {
                mTextFont = value;
            }
        }

        public ValueType TextColor
        {
            get
            {
                return mTextColor;
            }
            set
            {
                mTextColor = value;
            }
        }

        public BorderTypes BorderType
        {
            get
            {
                return mBorderType;
            }
            set
            {
                mBorderType = value;
            }
        }

        public ValueType BorderColor
        {
            get
            {
                return mBorderColor;
            }
            set
            {
                mBorderColor = value;
            }
        }

        public ValueType BackgroundColor
        {
            get
            {
                return mBackgroundColor;
            }
            set
            {
                mBackgroundColor = value;
            }
        }

        public bool Selected
        {
            // MarshalAs U1 makes this bool cross to native code as a single byte; in managed code
            // the property only reads and writes the field.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return mSelected;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                mSelected = value;
            }
        }

        public bool Focussed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return mFocussed;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                mFocussed = value;
            }
        }

        public ValueType Bounds
        {
            get
            {
                return mBounds;
            }
            set
            {
                mBounds = value;
            }
        }

        public tagItemTypes ItemType
        {
            get
            {
                return mItemType;
            }
            set
            {
                mItemType = value;

                // Reads the effective DPI of the primary screen through Module1.GetScreenDpi; only
                // the vertical value is used, scaled against the 96 dpi baseline.
                int nWidth = 0, nHeight = 0;
                Module1.GetScreenDpi(Screen.PrimaryScreen, DpiType.Effective, ref nWidth, ref nHeight);
                float dblScale = nHeight / 96f;
                float fTest = SystemFonts.CaptionFont.GetHeight();
                Module1.GetDefaultFont().GetHeight();
                // Buttons get 22 scaled pixels of height, all other types 55; at 144 dpi the scale
                // is 1.5, giving (int)33.0 = 33 and (int)82.5 = 82. Width stays 0, so only the
                // height in Bounds carries information.
                if (value == tagItemTypes.Button)
                {
                    Size btnSize = new Size(0, (int)(dblScale * 22d));
                    mBounds = btnSize;
                }
                else
                {
                    Size def = new Size(0, (int)(dblScale * 55d));
                    mBounds = def;
                }
            }

        }

        /// <summary>
        /// Example: e.Bounds (0, 0, 200, 55) gives a path rectangle (0, 0, 199, 55), inflated to
        /// (1, 1, 197, 53), which is rounded with radius 2 and shared by the background and border
        /// steps.
        /// </summary>
        public virtual void DrawItem(DrawItemEventArgs e)
        {
            var obj = GetGraphicsPath(e);
            var bounds = obj.GetBounds();
            bounds.Inflate(-1f, -1f);
            var path = CreateRoundRect(bounds, 2f);
            if (path != null && e != null)
            {
                // RenderWithVisualStyles selects the themed colour scheme or the classic
                // SystemColors.Highlight look in each drawing step.
                var isThemed = Application.RenderWithVisualStyles;
                DrawItemBackground(e, path, isThemed);
                DrawItemBorder(e, path, isThemed);
                DrawItemImage(e);
                DrawItemText(e, isThemed);
            }
        }

        /// <summary>
        /// Width is reduced by one so that a one-pixel outline stroked at X + Width still falls
        /// inside e.Bounds.
        /// </summary>
        protected virtual GraphicsPath GetGraphicsPath(DrawItemEventArgs e)
        {
            GraphicsPath path = new GraphicsPath();
            Rectangle rectangle = e.Bounds;
            rectangle.Width--;
            path.AddRectangle(rectangle);
            return path;
        }

        protected virtual void DrawItemBorder(DrawItemEventArgs e, GraphicsPath gp, [MarshalAs(UnmanagedType.U1)] bool themed)
        {
            Pen pen;
            // Unthemed drawing, unselected items and kNoBorder items get a window-coloured pen,
            // matching the window background. Only themed, selected, square-bordered items show a
            // coloured outline, and focus picks its colour.
            if (!themed)
            {
                pen = new Pen(kNormalBackColor, 1f);
            }
            else if (BorderType == BorderTypes.kSquareBorder && Selected)
            {
                pen = Focussed ? new Pen(kSelectedBorderColor, 1f) : new Pen(kUnfocusedBorderColor, 1f);
            }
            else
            {
                pen = new Pen(kNormalBackColor);
            }
            if (pen != null && gp != null)
            {
                e.Graphics.DrawPath(pen, gp);
            }
        }

        protected virtual void DrawItemBackground(DrawItemEventArgs e, GraphicsPath gp, [MarshalAs(UnmanagedType.U1)] bool themed)
        {
            if (gp != null)
            {
                var rectangleF = gp.GetBounds();
                // Starts with a window-coloured brush, which is the one used for unselected items;
                // LinearGradientBrush throws ArgumentException if the rectangle has zero width or
                // height.
                var lGBrush = new LinearGradientBrush(rectangleF, kNormalBackColor, kNormalBackColor, LinearGradientMode.Vertical);
                RectangleF bounds = gp.GetBounds();
                var rectangleF2 = bounds;
                // For selected items the whole rounded path is first filled with a flat colour,
                // with both gradient ends equal. That colour is the window colour when unthemed,
                // otherwise the first focused or unfocused shade.
                if (Selected)
                {
                    if (!themed)
                    {
                        lGBrush = new LinearGradientBrush(bounds, kNormalBackColor, kNormalBackColor, LinearGradientMode.Vertical);
                    }
                    else if (Focussed)
                    {
                        lGBrush = new LinearGradientBrush(bounds, kSelectedBackColor1, kSelectedBackColor1, LinearGradientMode.Vertical);
                    }
                    else
                    {
                        lGBrush = new LinearGradientBrush(bounds, kUnfocusedBackColor1, kUnfocusedBackColor1, LinearGradientMode.Vertical);
                    }
                    if (lGBrush == null)
                    {
                        return;
                    }
                    e.Graphics.FillPath(lGBrush, gp);
                }
                // A rectangle inset by one pixel on each side then gets the visible fill: flat
                // Highlight when unthemed, otherwise a vertical gradient between the two focused
                // or the two unfocused shades.
                if (Selected)
                {
                    rectangleF2 = gp.GetBounds();
                    rectangleF2.Inflate(-1f, -1f);
                    if (!themed)
                    {
                        lGBrush = new LinearGradientBrush(rectangleF2, SystemColors.Highlight, SystemColors.Highlight, LinearGradientMode.Vertical);
                    }
                    else if (Focussed)
                    {
                        lGBrush = new LinearGradientBrush(rectangleF2, kSelectedBackColor1, kSelectedBackColor2, LinearGradientMode.Vertical);
                    }
                    else
                    {
                        lGBrush = new LinearGradientBrush(rectangleF2, kUnfocusedBackColor1, kUnfocusedBackColor2, LinearGradientMode.Vertical);
                    }
                }
                // For unselected items rectangleF2 still equals the full path bounds, so the whole
                // item is painted window-coloured; for selected items the inset gradient is
                // painted.
                if (lGBrush != null)
                {
                    e.Graphics.FillRectangle(lGBrush, rectangleF2);
                }
            }
        }

        protected virtual void DrawItemText(DrawItemEventArgs e, [MarshalAs(UnmanagedType.U1)] bool themed)
        {

            Font defaultFont = Module1.GetDefaultFont();
            int nWidth = 0, nHeight = 0;
            Module1.GetScreenDpi(Screen.PrimaryScreen, DpiType.Effective, ref nWidth, ref nHeight);
            int nWidth2 = 0, nHeight2 = 0;
            Module1.GetScreenDpi(Screen.PrimaryScreen, DpiType.Effective, ref nWidth2, ref nHeight2);
            // Horizontal offsets scale with the horizontal DPI and vertical ones with the vertical
            // DPI, both relative to 96.
            float num = nWidth / 96f;
            var num2 = nHeight2 / 96f;
            var num3 = defaultFont.Size;
            // The title box height is the font height plus 6 scaled pixels, because subtracting
            // (int)(scale * -6) adds it; at 120 dpi, (int)(1.25 * -6) = -7, so 7 pixels are added.
            var num4 = defaultFont.Height - (int)(num2 * -6d);
            // num5 (18 scaled pixels) plus num6 (16 scaled pixels) is the item text indent, 34
            // pixels at 96 dpi; buttons indent by num5 only.
            var num5 = (int)(num * 18d);
            var num6 = (int)(num * 16.0);
            var compositingColor = kTitleTextColor;
            // In classic mode a selected item sits on SystemColors.Highlight, so a dark highlight
            // (brightness at most 0.5) switches the text to white.
            if (!themed && Selected && SystemColors.Highlight.GetBrightness() <= 0.5f)
            {
                compositingColor = Color.White;
            }
            var solidBrush = new SolidBrush(compositingColor);
            if (solidBrush != null)
            {
                bool flag = ItemType == tagItemTypes.Button;
                var stringFormat = new StringFormat();
                if (stringFormat != null)
                {
                    // EllipsisWord trimming applies wherever this format is passed, which covers
                    // button titles and metadata.
                    stringFormat.Trimming = StringTrimming.EllipsisWord;
                    if (flag)
                    {
                        stringFormat.LineAlignment = StringAlignment.Center;
                    }
                    Font defaultFont2 = Module1.GetDefaultFont();
                    if (defaultFont2 != null)
                    {
                        if (Title != string.Empty)
                        {
                            Rectangle rectangle2;
                            // Buttons span the full item height with centred lines. Items without
                            // metadata put the title 10 pixels above the vertical middle, and
                            // items with metadata put it 2 pixels below the top, leaving room
                            // beneath. Every layout takes 45 pixels off the width.
                            if (flag)
                            {
                                rectangle2 = new Rectangle(e.Bounds.X + num5, e.Bounds.Y, e.Bounds.Width - 45, e.Bounds.Height);
                            }
                            else if (MetaData == string.Empty)
                            {
                                rectangle2 = new Rectangle(e.Bounds.X + num6 + num5, e.Bounds.Y + e.Bounds.Height / 2 - 10, e.Bounds.Width - 45, num4);
                            }
                            else
                            {
                                rectangle2 = new Rectangle(e.Bounds.X + num6 + num5, e.Bounds.Y + 2, e.Bounds.Width - 45, num4);
                            }
                            // Item titles use a bold font one unit larger than the default font;
                            // button titles are drawn with the default font and the centring
                            // format.
                            var num7 = (flag) ? num3 : num3 + 1f;
                            var font = new Font(defaultFont.Name, num7, FontStyle.Bold, defaultFont.Unit);
                            if (font != null)
                            {
                                if (flag)
                                {
                                    e.Graphics.DrawString(Title, defaultFont2, solidBrush, rectangle2, stringFormat);
                                }
                                else
                                {
                                    e.Graphics.DrawString(Title, font, solidBrush, rectangle2);
                                }
                            }
                        }
                        // Metadata is drawn only for non-button items with non-empty text, and
                        // only when Tag is a ListBoxItemInfo, whose mIsBold picks bold or regular
                        // weight.
                        if (!flag && MetaData != string.Empty)
                        {
                            // Metadata starts 20 scaled pixels below the item top (Y + 20 at 96
                            // dpi) and runs to the item's bottom edge.
                            int num8 = (int)(num2 * 20.0);
                            var rectangle3 = new Rectangle(e.Bounds.X + num6 + num5, e.Bounds.Y + num8, e.Bounds.Width - 45, e.Bounds.Height - num8);
                            if (Tag is ListBoxItemInfo listBoxItemInfo)
                            {
                                var fontFamily = defaultFont2.FontFamily;
                                var regular = listBoxItemInfo.mIsBold ? new Font(fontFamily, num3, FontStyle.Bold) : new Font(fontFamily, num3, FontStyle.Regular);
                                // Themed drawing recolours metadata with kDescTextColor; classic
                                // mode keeps the title brush, including the white used on a dark
                                // highlight.
                                if (themed)
                                {
                                    solidBrush = new SolidBrush(kDescTextColor);
                                }
                                if (solidBrush != null)
                                {
                                    RectangleF layoutRectangle = rectangle3;
                                    e.Graphics.DrawString(MetaData, regular, solidBrush, layoutRectangle, stringFormat);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draws the glyph at its own pixel size, 4 pixels in from the left edge, with no DPI
        /// scaling.
        /// </summary>
        protected virtual void DrawItemImage(DrawItemEventArgs e)
        {
            if (mGlyph != null)
            {
                // By default the glyph is placed 4 pixels below the top, which suits items that
                // show two text lines.
                var num4 = e.Bounds.Y + 4;
                // Buttons and items without metadata centre the glyph vertically: a 55-pixel item
                // with a 32-pixel glyph gives 27 - 16 = 11, so its top is Y + 11.
                if (ItemType == tagItemTypes.Button || MetaData == string.Empty)
                {
                    var image = mGlyph;
                    var height = (image == null) ? 32 : image.Height;
                    var num = e.Bounds.Height / 2 - height / 2;
                    num4 = e.Bounds.Y + num;
                }
                var image2 = mGlyph;
                var num3 = (image2 == null) ? kGlyphDims : image2.Height;
                var image3 = mGlyph;
                var num5 = (image3 == null) ? kGlyphDims : image3.Width;
                var rectangle = new Rectangle(e.Bounds.X + 4, num4, num5, num3);
                e.Graphics.DrawImage(mGlyph, rectangle);
            }
        }

        /// <summary>
        /// ItemType is set through the property so Bounds gets its DPI-scaled height, and selection
        /// and focus always start cleared. Because the constructors call this virtual method, an
        /// override runs before a derived constructor's body.
        /// </summary>
        protected virtual void Init(Image icon, string title, string metadata, object tag, BorderTypes borderStyle, Color borderColor, Color backgroundColor, Color textColor)
        {
            mGlyph = icon;
            mTitle = title;
            mMetaData = metadata;
            mTag = tag;
            mBorderType = borderStyle;
            mBorderColor = borderColor;
            mBackgroundColor = backgroundColor;
            mTextColor = textColor;
            ItemType = tagItemTypes.Item;
            mFocussed = false;
            mSelected = false;
        }

        /// <summary>
        /// Defaults to a square border with the selected-border, window and title text colours.
        /// </summary>
        protected virtual void Init(Image icon, string title, string metadata, object tag)
        {
            Init(icon, title, metadata, tag, BorderTypes.kSquareBorder, kSelectedBorderColor, kNormalBackColor, kTitleTextColor);
        }

        /// <summary>
        /// Builds an empty item: with no glyph or tag and an empty title and metadata, the image
        /// and text steps draw nothing, and only the background and border are painted.
        /// </summary>
        protected virtual void Init()
        {
            var empty = string.Empty;
            Init(null, empty, empty, null, BorderTypes.kSquareBorder, kSelectedBorderColor, kNormalBackColor, kTitleTextColor);
        }

        /// <summary>
        /// Traces the outline clockwise from the top edge with corner arcs of diameter 2 * radius;
        /// GDI+ sweep angles run clockwise from the positive x axis, so 270 starts at the top.
        /// </summary>
        private GraphicsPath CreateRoundRect(RectangleF rect, float radius)
        {
            var path = new GraphicsPath();

            var left = rect.X;
            var top = rect.Y;
            var width = rect.Width;
            var height = rect.Height;

            // arcTopRight is the x of both right-hand arcs and arcBottomRight the y of both bottom
            // arcs; for rect (1, 1, 197, 53) and radius 2 they are 194 and 50.
            var arcTopRight = left + width - (radius * 2);
            var arcBottomRight = top + height - (radius * 2);

            // The top edge begins one radius in from the left, where the top-left arc ends.
            path.AddLine(left + radius, top, arcTopRight, top);

            // top right
            path.AddArc(arcTopRight, top, radius * 2, radius * 2, 270, 90);

            // right edge
            path.AddLine(left + width, top + radius, left + width, arcBottomRight);

            // bottom right
            path.AddArc(arcTopRight, arcBottomRight, radius * 2, radius * 2, 0, 90);
            
            // bottom edge
            path.AddLine(arcTopRight, top + height, left + radius, top + height);

            // bottom left
            path.AddArc(left, arcBottomRight, radius * 2, radius * 2, 90, 90);
            
            // left edge
            path.AddLine(left, arcBottomRight, left, top + radius);

            // top left
            path.AddArc(left, top, radius * 2, radius * 2, 180, 90);

            // CloseFigure joins the last arc back to the start of the top edge, so the shape is
            // closed for FillPath and DrawPath.
            path.CloseFigure();

            return path;
        }
        /// <summary>
        /// Calls FreeResources only when disposing is true, which the public Dispose always passes;
        /// derived classes extend disposal by overriding this method.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                FreeResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once, before the first item is created or any static field is read, so the colours
        /// are ready when Init uses them as defaults.
        /// </summary>
        static ListBoxItemEx()
        {
            kGlyphDims = 32;
            kItemBaseHeightSmall = 22;
            kItemBaseHeightLarge = 55;
            kNormalBackColor = SystemColors.Window;
            kUnfocusedBorderColor = Color.FromArgb(217, 217, 217);
            kUnfocusedBackColor1 = Color.FromArgb(248, 248, 248);
            kUnfocusedBackColor2 = Color.FromArgb(229, 229, 229);
            kSelectedBorderColor = Color.FromArgb(152, 222, 253);
            kSelectedBackColor1 = Color.FromArgb(241, 248, 253);
            kSelectedBackColor2 = Color.FromArgb(213, 239, 252);
            kTitleTextColor = SystemColors.ControlText;
            kDescTextColor = SystemColors.ControlText;
            kWhiteTextColor = Color.White;
        }
        /// <summary>
        /// Only kSquareBorder lets DrawItemBorder draw a coloured outline; kNoBorder gets the
        /// window-coloured pen.
        /// </summary>
        public enum BorderTypes
        {
            kNoBorder,
            kSquareBorder
        }


    }
}
