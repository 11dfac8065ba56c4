/*
 * Holds the key, caption, TabType, tooltip and hand-cursor flag that WCtrTabControl.AddTab copies
 * onto a new TabPage; a numeric id is stored as its decimal string key.
 */
using System;
using System.Windows.Forms;

namespace EvvaLio
{
    public class TabSettings
    {
        public string mKey;
        public string mText;
        public TabType mTabType;
        public string mToolTip;
        public bool mUseHandCursor;


        public TabSettings(string key, string text, TabType tabType, string tooltip)
        {
            mKey = key;
            mText = text;
            mTabType = tabType;
            mToolTip = tooltip;
            mUseHandCursor = false;
        }

        public TabSettings(int id, string text, TabType tabType, string tooltip)
        {
            mKey = Convert.ToString(id);
            mText = text;
            mTabType = tabType;
            mToolTip = tooltip;
            mUseHandCursor = false;
        }

        //
        // Get string key value as integer
        //
        public int GetId()
        {
            // Convert.ToInt32 throws for a non-numeric or out-of-range key and returns 0 for a
            // null one.
            int RetVal = Convert.ToInt32(mKey);
            return RetVal;
        }
    }
}
