/*
 * Draws the control's image centred in its paint area, with the image size and padding scaled from
 * 96-DPI units to the screen the control is on. PaintTextAndBitmap scales its base sizes through
 * GetScaledValue, picks either Image or a disabled variant of it, and hands the result to the
 * nested painter, which centres it within the Graphics clip bounds. A disabled variant is disposed
 * after drawing. Any exception during painting is swallowed, leaving the image undrawn.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using EvvaLio;

namespace EvvaLio
{
    public class ButtonAddTab : EvvaLio.ButtonCloneOpenNew
    {
        private enum ScaleDirection
        {
            Horizontal,
            Vertical
        }

        /// <summary>
        /// Converts a size given at 96 DPI to device pixels: horizontal values use the screen's X
        /// DPI, vertical values its Y DPI, and the product is truncated. For example, 10 on a
        /// 120-DPI screen gives 10 × 1.25 = 12.5, returned as 12; at 96 DPI the value is unchanged.
        /// </summary>
        private int GetScaledValue(int value, ScaleDirection direction)
        {
            int RetVal;
            double ScalingFactor;
            int nDpiY = new int();
            int nDpiX = new int();
            int nDpiScreenY = new int();
            int nDpiScreenX = new int();

            // The DPI comes from the screen that holds the largest part of this control, so moving
            // it to another monitor changes the result on the next paint.
            Screen s = Screen.FromControl(this);

            Module1.GetScreenDpi(s, DpiType.Default, ref nDpiScreenX, ref nDpiScreenY);
            double dDpiScreenX = nDpiScreenX / 96f;

            Module1.GetScreenDpi(s, DpiType.Default, ref nDpiX, ref nDpiY);
            double dDpiY = nDpiY / 96f;

            RetVal = value;

            switch (direction)
            {
                case ScaleDirection.Horizontal:
                    ScalingFactor = (float)value * dDpiScreenX;
                    RetVal = (int)ScalingFactor;
                    break;
                case ScaleDirection.Vertical:
                    ScalingFactor = (float)value * dDpiY;
                    RetVal = (int)ScalingFactor;
                    break;
            }

            return RetVal;
        }

        public ButtonAddTab()
        {

        }

        /// <summary>
        /// This method draws the bitmap in the control.
        /// This version swaps out the disable image if needed. 
        /// </summary>
        protected override void PaintTextAndBitmap(System.Windows.Forms.PaintEventArgs e)
        {
            Image DivStarImage;

            // Base sizes of 10 and 2 at 96 DPI; PaintImage uses the scaled 10s as the drawn
            // image's width and height and the 2s as its padding.
            int nAdjHMargin = GetScaledValue(10, ScaleDirection.Horizontal);
            int nAdjVMargin = GetScaledValue(10, ScaleDirection.Vertical);
            int nAdjHPadding = GetScaledValue(2, ScaleDirection.Horizontal);
            int nAdjVPadding = GetScaledValue(2, ScaleDirection.Vertical);

            ControlElementPainterAT cep = new ControlElementPainterAT(e.Graphics);

            // Draw image
            try
            {
                if (this.Enabled)
                {
                    DivStarImage = this.Image;
                }
                else
                {
                    // Whatever MakeDisabledImage returns is disposed below unless it is the same
                    // object as this.Image, so the control's own image is never disposed here.
                    DivStarImage = MakeDisabledImage(this.Image);
                }
                cep.PaintImage(DivStarImage, nAdjHMargin, nAdjVMargin, nAdjHPadding, nAdjVPadding);
                if (DivStarImage != this.Image)
                {
                    DivStarImage?.Dispose();
                }
                return; // success
            }
            catch (Exception) { }
        }
        #region "Factory"
        /// <summary>
        /// This class paints an Add Tab bitmap in a Control box
        /// </summary>
        private class ControlElementPainterAT : ControlElementPainter
        {
            public static int kATImageWidth = 10;
            public static int kATImageHeight = 10;
            public static int kATPaddingHoriz = 2;
            public static int kATPaddingVert = 2;

            public ControlElementPainterAT(Graphics g) : base(g)
            {
            }

            /// <summary>
            /// Centres the image in the clip bounds, then shifts it up and left by the padding. For
            /// example, bounds of 40×30, a size of 15×15 and padding of 3 give left 20 − 7 − 3 = 10
            /// and top 15 − 7 − 3 = 5, because imageW / 2 is integer division. Returns false for a
            /// null image, a null Graphics, or when DrawImage throws.
            /// </summary>
            public bool PaintImage(Image image, int imageW, int imageH, int paddingHoriz, int paddingVert)
            {
                if (image == null)
                    return false;

                RectangleF clipBoundaries = mGraphics.ClipBounds;

                float leftIndent = (float)clipBoundaries.Width / 2 - (float)(imageW / 2) - (float)paddingHoriz;
                float topIndent = (float)clipBoundaries.Height / 2 - (float)(imageH / 2) - (float)paddingVert;

                RectangleF paintedRectangle = new RectangleF(leftIndent, topIndent, imageW, imageH);

                if (mGraphics != null)
                {
                    bool RetVal = true;
                    try
                    {
                        mGraphics.DrawImage(image, paintedRectangle);
                    }
                    catch (Exception)
                    {
                        RetVal = false;
                    }

                    return RetVal;
                }

                return false;
            }
        }
        #endregion
    }
}
