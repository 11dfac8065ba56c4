/*
 * A quick-access variant of ButtonCloneOpenNew that keeps the inherited background, border and
 * input handling and replaces only the image and text layout. Its PaintTextAndBitmap scales
 * Padding.Top by the screen's vertical DPI and hands it to a nested painter. That painter's
 * overloads place the image at this offset and the text below a 42 pixel image band. Enabled text
 * uses a link colour and is underlined while the button is hot.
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
    public class ButtonQuickAccess : ButtonCloneOpenNew
    {

        #region Class ControlElementPainterQA

        /// <summary>
        /// Adds overloads that take a top padding rather than overriding, because the base methods
        /// are not virtual; callers reach them only through a ControlElementPainterQA reference.
        /// </summary>
        private class ControlElementPainterQA : ControlElementPainter
        {
            private static int kQAPaddingY;
            private static int kQAPaddingX;
            private static int kQAImageHeight;
            private static int kQAImageWidth;

            /// <summary>
            /// By default the image sits 2 pixels from the top and needs 2 pixels of free space on
            /// each side; the text is laid out below a 42 pixel image band.
            /// </summary>
            static ControlElementPainterQA()
            {
                kQAPaddingY = 2;
                kQAPaddingX = 2;
                kQAImageHeight = 42;
                kQAImageWidth = 70;
            }
            
            public ControlElementPainterQA(Graphics g) : base(g)
            {
            }
            //
            //
            public bool PaintImage(Image image, int paddingTop)
            {
                if (null != image)
                {
                    double value = (image.Width + kQAPaddingX * 2);
                    if (value <= this.mGraphics.ClipBounds.Width)    // ensure image has space at all
                    {
                        var clipBounds = mGraphics.ClipBounds;
                        double clipWidth = clipBounds.Width;
                        var margin = (float)(clipWidth * 0.5 - (image.Width / 2));
                        // A zero or negative paddingTop falls back to 2; the image is drawn into a
                        // rectangle of its own pixel size, centered as in the base class, so an
                        // image 30 wide in a client 120 wide lands at x 45.
                        var paddingy = (paddingTop <= 0) ? kQAPaddingY : paddingTop;
                        float y = paddingy;                        
                        if (null != mGraphics)
                        {
                            bool repaintOk = true;

                            try
                            {

                                var bounds = new Rectangle(
                                    (int)margin,
                                    (int)y,
                                    image.Width,
                                    image.Height);
                                             
                                // draw image with the border extending left                                
                                mGraphics.DrawImage(image, bounds);
                            }
                            catch (Exception)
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
            //
            public bool PaintText(GraphicsPath path, Font font, Color color, string text, int paddingTop)
            {
                if (String.IsNullOrEmpty(text))
                {
                    return false;
                }

                var paddingy = (paddingTop <= 0) ? kQAPaddingY : paddingTop;

                // draw text
                // adjust text clipping rectangle accordingly
                RectangleF textClippingRect = mGraphics.ClipBounds;
                // With paddingy 6 and a clip 120 high starting at 0, the text box starts at 6 + 42
                // = 48 and is 120 - (6 + 21) * 2 = 66 high, since 42 / 2 is integer division.
                Point textDrawingShifted = new Point(0, (int)textClippingRect.Y + paddingy + kQAImageHeight);    // shift down under image range

                textClippingRect = mGraphics.ClipBounds;
                Size textDrawingRectSize = new Size((int)textClippingRect.Width, (int)textClippingRect.Height - (paddingy + kQAImageHeight / 2) * 2);               // keep below image range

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
        }
        #endregion Class ControlElementPainterQA
        #region class constants
        /// <summary>
        /// Text colour while enabled, used in place of the base class's ControlText.
        /// </summary>
        private static System.Drawing.Color kColLinkTextEnabled = Color.FromArgb(0, 85, 129);
        #endregion class constants

        
        #region ctor/dtor
        public ButtonQuickAccess()
        {
        }
        #endregion ctor/dtor

        #region methods




        //
        //
        protected override void PaintTextAndBitmap(PaintEventArgs e)
        {
            ControlElementPainterQA g = new ControlElementPainterQA(e.Graphics);
            var path = GetRectGraphicsPath(e);
            // An underlined copy of the current Font is created on each paint and disposed in
            // finally; it is used only while hot.
            var underline = new Font(this.Font, FontStyle.Underline);

            try
            {
                //
                // image
                //

                var text = base.Text;

                //
                var sRect = ClientRectangle;
                var point = Control.MousePosition;
                var pt2 = PointToClient(point);

                // Same hot test as the inherited background painting: mHot plus a pointer
                // currently inside the client area.
                var hotFlag = (sRect.Contains(pt2) && mHot) ? 1 : 0;
                bool hot = hotFlag != 0;

                int dpiX = 0, dpiY = 0;
                // Padding.Top is scaled from 96 DPI to the control's screen: with dpiY 144 the
                // factor is 1.5, and a Padding.Top of 4 becomes 6. If dpiY stays 0, imageTop is 0
                // and the painter falls back to its 2 pixel default.
                Module1.GetScreenDpi(Screen.FromControl(this), DpiType.Effective, ref dpiX, ref dpiY);
                float factor = dpiY / 96f;
                var padding = base.Padding;
                
                int imageTop = (int) Math.Round(padding.Top * factor);

                Image img;
                if(Enabled)
                {
                    img = this.Image;
                }
                else
                {
                    img = this.MakeDisabledImage(this.Image);
                }
                g.PaintImage(img, imageTop);
                // Disposes only the temporary greyed bitmap, never the control's own Image.
                if (img != this.Image)
                {
                    img?.Dispose();
                }

                //
                // text
                //
                Color textColor;
                textColor = Enabled ? kColLinkTextEnabled : kColTextDisabled; 
                var color = textColor;
                var font = hot ? underline : this.Font;
                // The same scaled offset drives both image and text, so the text band moves down
                // together with the image.
                g.PaintText(path, font, color, text, imageTop);
  
            }
            catch (Exception)
            {
            }
            finally
            {
                path.Dispose();
                underline.Dispose();
            }
        }




        #endregion methods
    }
}
