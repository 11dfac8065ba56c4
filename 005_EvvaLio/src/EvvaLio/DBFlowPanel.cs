/*
 * A flow layout panel with a transparent background that paints itself with double buffering. The
 * constructor applies these settings, and if that throws it disposes the half-built control before
 * rethrowing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvvaLio
{
    public class DBFlowPanel : System.Windows.Forms.FlowLayoutPanel
    {
        private System.ComponentModel.Container components;

        public DBFlowPanel()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
                // The caller never receives a reference to a control whose constructor threw, so
                // it is released here.
                this.Dispose();
                throw;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// WinForms applies OptimizedDoubleBuffer only when UserPaint and AllPaintingInWmPaint are
        /// also set.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackColor = Color.Transparent;
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }
    }
}
