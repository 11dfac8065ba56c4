/*
 * A plain holder for one list-box entry: an id, a relative path, and folder, bold and white flags,
 * all kept in public fields.
 */
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace WCtrDotNetControls
{
    class ListBoxItemInfo
    {
        public int mId;
        public string mRelPath;
        public bool mIsFolder;
        public bool mIsBold;
        public bool mIsWhite;


        //
        // Constructor
        //
        public ListBoxItemInfo(int id, string folderPath, [MarshalAs(UnmanagedType.U1)]bool isFolder, [MarshalAs(UnmanagedType.U1)]bool isBold, [MarshalAs(UnmanagedType.U1)]bool isWhite)
        {
            mId = id;
            mRelPath = folderPath;
            mIsFolder = isFolder;
            mIsBold = isBold;
            mIsWhite = isWhite;
        }

        //
        // Constructor
        //
        public ListBoxItemInfo()
        {
            // The parameterless form marks an empty item with id -1, a null path and every flag
            // false.
            mId = -1;
            mRelPath = null;
            mIsFolder = false;
            mIsBold = false;
            mIsWhite = false;
        }
    }
}
