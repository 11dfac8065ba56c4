/*
 * Draws a panel background as a vertical gradient band over its lower part, with a one-pixel base
 * line along the bottom edge. InitializeComponent sorts the running Windows version into
 * OsGeneration. SetupColors then takes the gradient and line colours from the visual-style header
 * theme, or plain grey when visual styles are off. OnPaint reads those colour fields and the OS
 * generation on every repaint, and a SystemColorsChanged handler reruns SetupColors.
 */
namespace DigiOut
{
    using ManagedUtilities;
    using Microsoft.Win32;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;

    public class ConfigListHeader : Panel
    {
        private Container components;
        private Color mLineCol;
        private Color mGradientCol;
        private Color mBaseLineCol;
        private OsGeneration mOSys;

        public ConfigListHeader(int lcid)
        {
            // The components are built while the CultureSetter made from lcid is in scope, and it
            // is disposed as soon as InitializeComponent returns.
            using (CultureSetter setter = new CultureSetter(lcid))
            {
                this.InitializeComponent();
            }
        }

        private void ReleaseResources()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle gradientArea;
            Pen pen = null;
            // The band covers the lower half of the control on kOSVista and the lower quarter
            // otherwise: with a height of 20 it starts at y 10 or y 15.
            if (this.mOSys >= OsGeneration.kOSVista)
            {
                gradientArea = new Rectangle(0, base.Bounds.Height - (base.Bounds.Height / 2), base.Bounds.Width, base.Bounds.Height - 1);
            }
            else
            {
                gradientArea = new Rectangle(0, base.Bounds.Height - (base.Bounds.Height / 4), base.Bounds.Width, base.Bounds.Height - 1);
            }
            LinearGradientBrush brush = new LinearGradientBrush(gradientArea, this.BackColor, this.mGradientCol, LinearGradientMode.Vertical);
            e.Graphics.FillRectangle(brush, gradientArea);
            brush.Dispose();
            // The base line goes on the bottom pixel row only for kOSVista or when visual styles
            // are off; with styles on for earlier generations only the gradient is drawn.
            if ((this.mOSys >= OsGeneration.kOSVista) || !Application.RenderWithVisualStyles)
            {
                pen = new Pen(this.mBaseLineCol);
                e.Graphics.DrawLine(pen, 0, base.Bounds.Height - 1, base.Bounds.Width - 1, base.Bounds.Height - 1);
                pen.Dispose();
            }
        }

        private void OnSystemColorsChanged(object sender, EventArgs e)
        {
            this.SetupColors();
        }

        /// <summary>
        /// Major version 5 maps to kOSWin2k for minor 0 and to WindowsXp for any other minor, 6
        /// maps to kOSVista, and any other major version maps to kOSWin2k. The OS generation must
        /// be set before SetupColors runs, since it branches on it.
        /// </summary>
        private void InitializeComponent()
        {
            this.BorderStyle = BorderStyle.None;
            OperatingSystem oSVersion = Environment.OSVersion;
            switch (oSVersion.Version.Major)
            {
                case 5:
                    if (oSVersion.Version.Minor != 0)
                    {
                        this.mOSys = OsGeneration.WindowsXp;
                        break;
                    }
                    this.mOSys = OsGeneration.kOSWin2k;
                    break;

                case 6:
                    this.mOSys = OsGeneration.kOSVista;
                    break;

                default:
                    this.mOSys = OsGeneration.kOSWin2k;
                    break;
            }
            this.SetupColors();
            base.SetStyle(ControlStyles.UserPaint | (ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint), true);
            base.SystemColorsChanged += new EventHandler(this.OnSystemColorsChanged);
        }

        private void SetupColors()
        {
            if (Application.RenderWithVisualStyles)
            {
                VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.Header.Item.Normal);
                // Before kOSVista the gradient ends in the header's first gradient colour with a
                // white base line; from kOSVista on, both come from the header's edge fill and
                // edge shadow colours.
                if (this.mOSys < OsGeneration.kOSVista)
                {
                    this.mGradientCol = renderer.GetColor(ColorProperty.GradientColor1);
                    this.mBaseLineCol = Color.White;
                }
                else
                {
                    this.mGradientCol = renderer.GetColor(ColorProperty.EdgeFillColor);
                    this.mBaseLineCol = renderer.GetColor(ColorProperty.EdgeShadowColor);
                }
                renderer = new VisualStyleRenderer(VisualStyleElement.TextBox.TextEdit.Normal);
                this.mLineCol = renderer.GetColor(ColorProperty.BorderColor);
            }
            else
            {
                this.mGradientCol = Color.Gray;
                this.mBaseLineCol = Color.Gray;
                this.mLineCol = Color.Gray;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes base.Dispose run even if ReleaseResources throws.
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

        private enum OsGeneration
        {
            kOSWin2k = 0,
            WindowsXp = 1,
            kOSVista = 2
        }
    }

}
