/*
 * Draws a custom button whose look is painted entirely by hand. OnPaint clips drawing to the
 * client area. PaintBackgroundAndBorder then lays down the parent's background and, when enabled,
 * a pressed or hot gradient with a border. PaintTextAndBitmap then draws the centered image with
 * the text beneath it. Each paint pass wraps the event's Graphics in a new ControlElementPainter,
 * whose methods read the Graphics clip bounds to place content, so they depend on the clip OnPaint
 * sets. Mouse, key and focus handlers keep the shared mHot flag and mouse Capture current and call
 * Invalidate so the next paint reflects that state, while most drawing errors are caught and
 * swallowed.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Security.Permissions;

namespace EvvaLio
{
    /// <summary>
    /// Derives from Button but turns on UserPaint, so the OnPaint below replaces the standard
    /// Button drawing; Button's Image, Text, Enabled and Font are the inputs the painting reads.
    /// </summary>
    public class ButtonCloneOpenNew : Button
    {


        #region Class ControlElementPainter

        /// <summary>
        /// This class holds the painting primitives to build up a button control.
        /// </summary>
        protected class ControlElementPainter
        {

            #region members

            /// <summary>
            /// The Graphics every Paint method draws into; it belongs to one paint event, so a
            /// painter is only meant to live for the OnPaint call that created it, and
            /// PaintBackground, PaintBorder and PaintFocusRect return false when it is null.
            /// </summary>
            protected Graphics mGraphics;

            #endregion members

            #region constants

            private static int kPaddingY;
            private static int kPaddingX;
            private static int kImageHeight;
            private static int kImageWidth;

            /// <summary>
            /// Sizes are in pixels: the image is drawn 4 pixels below the top and needs 2 pixels of
            /// free space on each side, and PaintText lays its text out below a 25 pixel image
            /// band.
            /// </summary>
            static ControlElementPainter()
            {
                kPaddingY = 4;
                kPaddingX = 2;
                kImageHeight = 25;
                kImageWidth = 24;
            }

            #endregion constants

            #region ctor

            public ControlElementPainter(Graphics g)
            {
                this.mGraphics = g;
            }

            #endregion ctor

            #region methods

            //
            public bool PaintBackground(Control control, GraphicsPath path, Brush brush)
            {
                // Returns true when the path was filled and false when there is no Graphics or the
                // fill throws, so a failed fill never raises an exception to the caller.
                if (null != mGraphics)
                {
                    bool repaintOk = true;

                    try
                    {
                        mGraphics.FillPath(brush, path);
                    }
                    catch (Exception )
                    {
                        repaintOk = false;
                    }

                    return repaintOk;
                }
                
                return false;
            }
            
            //
            public bool PaintBorder(GraphicsPath path, Pen pen)
            {
                Graphics g = mGraphics;

                if (null != g)
                {
                    // Anti-aliasing is set on the shared Graphics and stays in effect for whatever
                    // is drawn after the border in the same paint pass.
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                    bool repaintOk = true;
                    try
                    {
                        mGraphics.DrawPath(pen, path);
                    }
                    catch (Exception )
                    {
                        repaintOk = false;
                    }
                    return repaintOk;
                }
                return false;

            }
            
            //
            public bool PaintImage(Image image)
            {
                if (null != image)
                {
                    // The image is centered only if its width plus 2 pixels on each side fits the
                    // clip width; for a client 100 wide and an image 24 wide, 28 fits and margin
                    // is 50 - 12 = 38, so it is drawn at (38, 4). Image.Width / 2 is integer
                    // division, so a 25 pixel image also uses 12. A too-wide image is skipped and
                    // false is returned.
                    double value = (image.Width + kPaddingX * 2);
                    if (value <= this.mGraphics.ClipBounds.Width)    // ensure image has space at all
                    {
                        var clipBounds = mGraphics.ClipBounds;
                        double clipWidth = clipBounds.Width;
                        var margin = (float)(clipWidth * 0.5 - (image.Width / 2));

                        if (null != mGraphics)
                        {
                            bool repaintOk = true;

                            try
                            {
                                // draw image with the border extending left
                                mGraphics.DrawImage(image, new PointF(margin, kPaddingY));
                            }
                            catch (Exception )
                            {
                                repaintOk = false;
                            }
                            return repaintOk;
                        }
                    }
                    return false;

                }
                return false;
            }
            
            //
            public bool PaintText(GraphicsPath path, Font font, Color color, string text)
            {
                if (String.IsNullOrEmpty(text))
                {
                    return false;
                }

                // draw text
                // adjust text clipping rectangle accordingly
                RectangleF textClippingRect = mGraphics.ClipBounds;
                // Text starts 29 pixels below the clip top, which is the 25 pixel image band plus
                // the 4 pixel top padding, so it sits under the image drawn by PaintImage.
                Point textDrawingShifted = new Point(0, (int)textClippingRect.Y+25+4);    // shift down under image range

                textClippingRect = mGraphics.ClipBounds;
                // Height is the clip height minus the 25 pixel band and 8 more pixels; with a clip
                // 80 pixels high starting at 0, the text box runs from y 29 and is 47 pixels tall.
                Size textDrawingRectSize = new Size((int)textClippingRect.Width,(int)textClippingRect.Height-kImageHeight-8);               // keep below image range

                RectangleF drawTextRegion = new RectangleF(
                    textDrawingShifted,
                    textDrawingRectSize
                    );

                Graphics g = mGraphics;
                if (null != g)
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;

                    //
                    // define text positioning
                    //
                    using (StringFormat format = new StringFormat())
                    {
                        // Centering on both axes puts the text in the middle of the band below the
                        // image, and DrawString wraps it within the full clip width.
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Center;

                        using (SolidBrush brush = new SolidBrush(color))
                        {
                            bool repaintOk = true;

                            try
                            {
                                mGraphics.DrawString(text, font, brush, drawTextRegion, format);
                            }
                            catch (Exception )
                            {
                                repaintOk = false;
                            }

                            return repaintOk;
                        }
                    }
                }
                return false;
            }
            
            //
            public bool PaintFocusRect(GraphicsPath path)
            {
                if (null != mGraphics)
                {
                    // A thin dashed dark grey pen traces the given path as the keyboard focus
                    // outline.
                    var focusPen = new Pen(Color.DarkGray, 0.75f);
                    focusPen.DashStyle = DashStyle.Dash;
                    bool repaintOk = true;
                    try
                    {
                        mGraphics.DrawPath(focusPen, path);
                    }
                    
                    catch (Exception)
                    {
                        repaintOk = false;
                    }
                    
                    return repaintOk;
                }
                return false;
            }

            #endregion methods
        }

        #endregion Class ControlElementPainter

        #region class member
        /// <summary>
        /// Set on mouse enter, cleared on mouse leave, lost focus or a drag out while held;
        /// painting also checks the live pointer position, so the hot look needs both this flag and
        /// the pointer inside.
        /// </summary>
        protected bool mHot = false;
        #endregion class member


        #region class constants
        protected static int kFocusOffset = -3;
        /// <summary>
        /// Text is drawn in ControlText when enabled and GrayText when disabled.
        /// </summary>
        protected static System.Drawing.Color kColTextEnabled = SystemColors.ControlText;
        protected static System.Drawing.Color kColTextDisabled = SystemColors.GrayText;
        protected static System.Drawing.Color kColBackNormal = SystemColors.Control;
        /// <summary>
        /// Hot and pressed share this light blue base, but PaintBackgroundAndBorder builds opposite
        /// gradients from it, so the two states still look different.
        /// </summary>
        protected static System.Drawing.Color kColBackHot = Color.FromArgb(203, 223, 247);
        protected static System.Drawing.Color kColBackPressed = Color.FromArgb(203, 223, 247);
        protected static System.Drawing.Color kColBorderNormal = System.Drawing.Color.Gray;
        protected static System.Drawing.Color kColBorderPressed = SystemColors.ControlDark;
        #endregion class constants


        #region ctor/dtor
        /// <summary>
        /// If setting up styles throws, the partly built control is disposed before the exception
        /// is passed on to the caller.
        /// </summary>
        public ButtonCloneOpenNew()
        {
            mHot = false;
            try
            {
                InitializeComponent();
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }
        #endregion ctor/dtor


        #region methods

        //
        // window proc
        //
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message message)
        {
            if(message.Msg == 0x000F)      // WM_PAINT
            {
                Invalidate();
            }
            base.WndProc(ref message);
        }

        //
        // this is to prevent the button from looking "armed" when the spacebar or enter key is pressed while focus is on the button        
        //
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // PaintBackgroundAndBorder treats a captured mouse as the pressed state, so releasing
            // Capture here and invalidating redraws the button without the pressed gradient.
            Capture = false;
            Invalidate();
        }

        //
        //
        //
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // Clears both pressed and hot state so the button repaints plain when focus moves
            // away, even if the pointer is still over it.
            Capture = false;
            mHot = false;
            Invalidate();
        }

        //
        //
        //
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Only while the left button is held and the mouse is captured: dragging out of the
            // client area clears hot and raises MouseLeave through the base class, which skips
            // this class's OnMouseLeave and its Invalidate.
            if ((e.Button & MouseButtons.Left) != 0)
            {
                if(!this.ClientRectangle.Contains(e.Location) && Capture)
                {
                    mHot = false;
                    base.OnMouseLeave(e);
                }
            }
        }

        //
        //
        //
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            mHot = true;
            Invalidate();
        }

        //
        //
        //
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mHot = false;
            Invalidate();
        }

        //
        // 
        //
        protected override void OnPaint(PaintEventArgs e)
        {
            var clip = ClientRectangle;
            // Replacing the clip with the client rectangle makes Graphics.ClipBounds equal the
            // client area, which ControlElementPainter uses to center the image and size the text
            // box.
            e.Graphics.SetClip(clip, CombineMode.Replace);     // restrict clip rect to client rectangle only

            // Background and border go first so the image and text end up drawn on top of them.
            PaintBackgroundAndBorder(e);
            PaintTextAndBitmap(e);
        }

        //
        //
        //
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Fills this control's area with the parent's background, so with the transparent
            // BackColor the parent shows through around the rounded corners.
            InvokePaintBackground(this.Parent, e);
        }

        //
        // get the rendering graphics path for the client area
        //
        protected GraphicsPath GetRectGraphicsPath(PaintEventArgs e, Size inflate)
        {
            // The path follows the event's clip rectangle, so during a partial repaint it covers
            // only the invalidated part; a negative inflate shrinks it, and -3 moves each edge 3
            // pixels inward.
            var clippingRect = e.ClipRectangle;
            clippingRect.Inflate(inflate);
            var path = new GraphicsPath();
            path.AddRectangle(clippingRect);
            return path;
        }

        //
        // get the rendering graphics path for the client area
        //
        protected GraphicsPath GetRectGraphicsPath(PaintEventArgs e)
        {
            var inflate = new Size(0, 0);
            return GetRectGraphicsPath(e, inflate);
        }

        /// <summary>
        /// Builds a closed rounded rectangle from the clip rectangle: four straight edges joined by
        /// quarter arcs of the given radius, traced clockwise from the top left.
        /// </summary>
        protected GraphicsPath GetRoundRectGraphicsPath(PaintEventArgs e, float radius)
        {
            // customize clipping region
            var r = e.ClipRectangle;
            // Cutting width and height by one keeps the right and bottom edges on the last pixel
            // column and row instead of just past them.
            r.Width -= 1;
            r.Height -= 1;

            float X = r.X;
            float Y = r.Y;
            float width = r.Width;
            float height = r.Height;

            var path = new GraphicsPath();

            // Move to the first corner
            var right = (double)width + X;
            // For a clip of 0,0,100,40 and radius 3: width 99, height 39, diameter 6; the top edge
            // runs from x 3 to 93, the right edge is at x 99 from y 3 to 33, the lower arcs sit in
            // boxes at y 33, and the bottom edge is at y 39.
            var curve = radius * 2;
            var x1 = (float)(right - curve);
            float x2 = (float)(X + radius);
            path.AddLine((float)x2, Y, (float)x1, Y);  // Draws straight line

            float diameter = radius * 2;

            path.AddArc((float)x1, Y, diameter, diameter, 270, 90);

            var bottom = (double)height + Y;
            var y1 = (float)(bottom - curve);
            var xTop = (float)(right);
            var yBottom = (float)(Y + radius);
            path.AddLine((float)xTop, (float)yBottom, (float)xTop, (float)y1);  // Line down

            path.AddArc((float)x1, (float)y1, diameter, diameter, 0, 90);

            var yClient = (float)bottom;
            path.AddLine((float)x1, (float)yClient, (float)x2, yClient);  // Line

            path.AddArc((float)X, (float)y1, diameter, diameter, 90, 90);

            path.AddLine((float)X, (float)y1, (float)X, (float)yBottom);  // Line
            
            path.AddArc(X, Y, diameter, diameter, 180, 90);
            path.CloseFigure();
    
            return path;
        }

        //
        //
        //
        protected void InitializeComponent()
        {
            this.ResizeRedraw = true;
            this.BackColor = Color.Transparent;

            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
        }
       
        protected Color MakeColorGreyScale(Color col)
        {
            // convert from color to grey scale according:
            // http://en.wikipedia.org/wiki/YUV
            // Y  = 0.299 * R + 0.587 * G + 0.114 * B
            // U  = -0.14713 * R - 0.28886 * G + 0.436 * B
            // V  = 0.615 * R - 0.51499 * G - 0.10001 * B
            double dCol = col.R * 0.3 + col.G * 0.59 +
                          col.B * 0.11;
            // The weights sum to 1, so white stays 255; pure red gives 76.5, which Convert.ToInt32
            // rounds to the even value 76, and the alpha is kept unchanged.
            int iCol = Convert.ToInt32(dCol);
            return Color.FromArgb(col.A, iCol, iCol, iCol);
        }

        //
        //
        //
        protected Bitmap MakeDisabledImage(Image image)
        {
            // Returns null for no image, an independent copy when enabled, and otherwise a new
            // greyed bitmap; whenever the result is not null, the caller owns it and disposes it.
            if (null == image)
            {
                return null;
            }

            if (Enabled)
            {
                // build a copy of this image
                return new Bitmap(image);
            }
            else
            {
                // make it gray
                Bitmap disabledImage = new Bitmap(image.Width, image.Height);
                Graphics bmpColor = Graphics.FromImage(disabledImage);
                
                double theta = Math.PI / 4;

                var cosHue = Math.Cos(theta);
                var sinHue = Math.Sin(theta);

                var cosSat = Math.Cos(0.6632251157578453);
                var sinSat = Math.Sin(0.6632251157578453);

                float rWeight = (float)(cosHue * cosSat * 0.4f);
                var gWeight = (float)(sinHue * cosSat * 0.4f);
                float bWeight = (float)(sinSat * 0.4f);

                // Rows 0 to 2 are identical, so each output channel depends only on R+G+B times
                // its own weight. Row 3 passes alpha through, and row 4 adds 0.4 to red, green and
                // blue, so a black pixel comes out at 0.4 of full intensity, about 102 of 255,
                // giving a washed out look.
                var matrix = new float[][]{new float[]{ rWeight,gWeight, bWeight,0,0},
                                            new float[]{rWeight,gWeight,bWeight, 0,0},
                                            new float[]{rWeight,gWeight,bWeight, 0,0},
                                            new float[]{0,0,0, 1,0},
                                            new float[]{0.4f,0.4f,0.4f, 0,1}};
                
                ColorMatrix cm = new ColorMatrix(matrix);
                
                ImageAttributes ia = new ImageAttributes();
                ia.SetColorMatrix(cm);
                try
                {
                    var imgHeight = image.Height;
                    var imgWidth = image.Width;
                    int targetHeight = image.Height;
                    int targetWidth = image.Width;
                    var rect = new Rectangle(0, 0, targetWidth, targetHeight);
                    // Draws the source through the colour matrix at its own pixel size; if drawing
                    // throws, the exception is swallowed and a blank bitmap of the same size is
                    // returned.
                    bmpColor.DrawImage(image, rect, 0, 0, imgWidth, imgHeight, GraphicsUnit.Pixel, ia);
                }
                catch (Exception ) { }
                finally
                {
                    bmpColor.Dispose();
                    ia.Dispose();
                }
                
                return disabledImage;
            }
        }

        //
        //
        protected virtual void PaintBackgroundAndBorder(PaintEventArgs e)
        {
            // paint area
            var path = GetRectGraphicsPath(e);
            
            // Hot is recomputed from the current pointer position rather than from mHot alone, so
            // the hot look is not painted once the pointer is outside the client rectangle.
            var sRect = ClientRectangle;
            var point = Control.MousePosition;
            var pt2 = PointToClient(point);

            var hotFlag = (sRect.Contains(pt2) && mHot) ? 1 : 0;
            bool hot = hotFlag != 0;

            bool focused = false;

            // A captured mouse is treated as the pressed state; OnKeyDown and OnLostFocus release
            // it.
            bool captured = Capture;
            
            // create background and border painting brush/pen
            //
            var radius = 3f;
            // Rounded outline with a 3 pixel corner radius, used for fill and border only when
            // visual styles are active.
            GraphicsPath gfxPathNew = GetRoundRectGraphicsPath(e, radius);
            
            ControlElementPainter graphics;
            graphics = new ControlElementPainter(e.Graphics);

            // paint background
            //
            if(Application.RenderWithVisualStyles)
            {
                var bounds = ClientRectangle;
                System.Windows.Forms.ButtonRenderer.DrawParentBackground(e.Graphics, bounds, this);
                
            }
            else
            {
                var backgroundBrush = new SolidBrush(Parent.BackColor);
                try
                {
                    graphics.PaintBackground(this, path, backgroundBrush);

                }
                catch (Exception) { }
                finally
                {
                    backgroundBrush.Dispose();
                }
            }
            try
            {
                // A disabled button gets only the parent background; when enabled, pressed takes
                // priority over hot if both apply.
                if (Enabled)
                {
                    //
                    // paint pressed
                    //
                    if (captured)
                    {                    
                        var gradTempo = ControlPaint.LightLight(kColBackPressed);
                        // The vertical gradient spans the whole client rectangle, running from the
                        // pressed colour at the top to a much lighter tint, so a partial repaint
                        // keeps the same shading.
                        var backgroundBrushG = new LinearGradientBrush(sRect, kColBackPressed, gradTempo, LinearGradientMode.Vertical);
                        var pressColor = kColBorderPressed;
                        var borderPressedPen = new Pen(pressColor);
                        try
                        {
                            // switch region to path to shadow the GDI it should really get region under visual styles
                            var renderWithVisualStyles = Application.RenderWithVisualStyles;
                            graphics.PaintBackground(this, renderWithVisualStyles ? gfxPathNew : path, backgroundBrushG);
                            if (renderWithVisualStyles)
                            {
                                graphics.PaintBorder(gfxPathNew, borderPressedPen);
                            }
                            else
                            {
                                // Without visual styles the border is a square rectangle shrunk by
                                // one pixel, so its right and bottom lines stay inside the client
                                // area.
                                var pathShadow = new GraphicsPath();
                                var rectBorderTempo = ClientRectangle;
                                rectBorderTempo.Width -= 1;
                                rectBorderTempo.Height -= 1;
                                pathShadow.AddRectangle(rectBorderTempo);
                                graphics.PaintBorder(pathShadow, borderPressedPen);
                            }
                        }
                        catch (Exception )
                        {
                        }
                        finally
                        {
                            backgroundBrushG.Dispose();
                            borderPressedPen.Dispose();
                        }
                    }
                    //
                    // paint hot
                    //
                    else if (hot)
                    {
                        var LightColorTempo1 =  ControlPaint.LightLight(kColBackHot);
                        var LightColor = ControlPaint.LightLight(LightColorTempo1);
                        // The hot gradient runs the other way from pressed: the top colour is
                        // lightened twice and darkens to the hot colour at the bottom.
                        var backgroundBrushH = new LinearGradientBrush(sRect, LightColor, kColBackHot, LinearGradientMode.Vertical);
                        var borderPressedPen = new Pen(kColBorderPressed);
                        try
                        {
                            // switch region to path to shadow the GDI it should really get region under visual styles
                            var renderWithVisualStyles = Application.RenderWithVisualStyles;
                            graphics.PaintBackground(this, renderWithVisualStyles ? gfxPathNew : path, backgroundBrushH);
                            if (Application.RenderWithVisualStyles)
                            {
                                graphics.PaintBorder(gfxPathNew, borderPressedPen);
                            }
                            else
                            {
                                var pathShadow = new GraphicsPath();
                                var rectBorderTempo = ClientRectangle;
                                rectBorderTempo.Width -= 1;
                                rectBorderTempo.Height -= 1;
                                pathShadow.AddRectangle(rectBorderTempo);
                                graphics.PaintBorder(pathShadow, borderPressedPen);
                            }
                        }
                        catch (Exception ) { }
                        finally
                        {
                            backgroundBrushH.Dispose();
                            borderPressedPen.Dispose();
                        }
                    }
                }                
                
                if (focused)
                {
                    var inflate = new Size(-3, -3);
                    var focusPath = GetRectGraphicsPath(e, inflate);
                    try
                    {
                        graphics.PaintFocusRect(focusPath);
                    }
                    catch (Exception )
                    {
                    }
                    finally
                    {
                        focusPath.Dispose();
                    }
                }           
                
            }
            catch (Exception)
            {
            }
            finally
            {
                // Both paths are disposed here even when painting threw.
                path.Dispose();
                gfxPathNew.Dispose();
            }
        }

        //
        //
        //
        protected virtual void PaintTextAndBitmap(PaintEventArgs e)
        {
            ControlElementPainter g = new ControlElementPainter(e.Graphics);
            var path = GetRectGraphicsPath(e);

            try
            {
                //
                // image
                //
                Image img;
                // An enabled button draws its own Image; a disabled one draws a temporary greyed
                // bitmap built on each paint.
                if(Enabled)
                {
                    img = this.Image;
                }
                else
                {
                    // This bitmap is created on every paint and disposed once painted.
                    img = this.MakeDisabledImage(this.Image);
                }
                g.PaintImage(img);
                // Only the temporary greyed bitmap is disposed; the reference test keeps the
                // control's own Image alive for later paints.
                if (img != this.Image)
                {
                    img?.Dispose();
                }

                //
                // text
                //
                var text = base.Text;
                var textColor = Enabled ? kColTextEnabled : kColTextDisabled;
                var font = this.Font;
                g.PaintText(path, font, textColor, text);
  
            }
            catch (Exception)
            {
            }
            finally
            {
                path.Dispose();
            }
        }

        #endregion methods
    }
}
