/*
 * Carries a list item and its index to event handlers; the parameterless form means no item, using
 * null and index -1.
 */
using System;
namespace WCtrDotNetControls
{
    internal class ListBoxItemEventArgs  : EventArgs
    {
        public ListBoxItemEx Entry;
        public int Index;

        public ListBoxItemEventArgs(ListBoxItemEx obj, int index)
        {
            Entry = obj;
            Index = index;
        }

        public ListBoxItemEventArgs()
        {
            Entry = null;
            Index = -1;
        }

    }
}
