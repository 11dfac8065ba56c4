using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace WPFControls {
    static class VMUtil {
        /// <summary>
        /// True when the source of a mouse event, or one of its visual ancestors, is a ScrollBar,
        /// so a press on a scroll bar does not start a drag selection.
        /// </summary>
        public static bool IsOverAScrollBar( object originalSource ) {
            DependencyObject d = originalSource as DependencyObject;
            while( d != null ) {
                if( d is ScrollBar )
                    return true;
                // Text elements (a Run) are not visuals: climb their logical parent to a visual.
                d = ( d is Visual ) ? VisualTreeHelper.GetParent( d ) : LogicalTreeHelper.GetParent( d );
            }
            return false;
        }
    }
}
