/*
 * A label that paints its text with a settable rendering hint, AntiAliasGridFit by default, which
 * OnPaint copies onto the Graphics before the base label draws the text.
 */
using System.Windows.Forms;


namespace EvvaLio
{
    public class SmoothLabel : System.Windows.Forms.Label
    {
        private System.Drawing.Text.TextRenderingHint mTextRenderingHint;

        public SmoothLabel()
        {
            bool DisposeFlag = false;
            try
            {
                this.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                DisposeFlag = true;
            }
            finally
            {
                // If setting the hint throws, the label is disposed before the exception leaves
                // the constructor.
                if (DisposeFlag == false) { base.Dispose(true); }
            }
        }

        // Smooth the font
        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.TextRenderingHint = this.TextRenderingHint;
            base.OnPaint(pe);
        }

        public System.Drawing.Text.TextRenderingHint TextRenderingHint { get => mTextRenderingHint; set => mTextRenderingHint = value; }


    }
}
