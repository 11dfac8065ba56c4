/*
 * Shows tooltips through a window created with no parent handle, because the CreateParams override
 * sets Parent to IntPtr.Zero.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace WCtrDotNetControls
{
    public class NoParentToolTip : ToolTip
    {
        public NoParentToolTip(IContainer cont) : base(cont)
        {
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var obj = base.CreateParams;
                obj.Parent = IntPtr.Zero;
                return obj;
            }
        }
    }
}
