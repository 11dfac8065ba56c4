/*
 * Defines integer enums for button, menu and data-pad commands, clipboard commands, cell formats,
 * message-box results, support dialogs and worksheet tabs, plus a one-method observer for
 * spreadsheet events. Every member has an explicit value, so the numbers stay fixed if members are
 * reordered. The three command sets overlap in meaning but not in numbers.
 */
namespace WPFControlInterop
{
    /// <summary>
    /// Each NotSet member, here and in the menu and data-pad sets, is 0, which is also the default
    /// value of an unassigned enum field.
    /// </summary>
    public enum BtnControlCodes : int
    {
        kBtnCtrlCodeNotSet = 0,
        kBtnCtrlCodeHelp = 1,
        kBtnCtrlCodeInsertRow = 2,
        kBtnCtrlCodeDeleteRow = 3,
        kBtnCtrlCodeReselectData = 4,
        kBtnCtrlCodeReplaceRow = 5,
        kBtnCtrlCodeAddTitles = 6,
        kBtnCtrlCodeAddBlankRow = 7,
    }

    public enum CommandIds : int
    {
        UndoCmdId = 0,
        CopyCmdId = 1,
        CutCmdId = 2,
        PasteCmdId = 3,
    }

    /// <summary>
    /// Shares names with the button and menu codes but not their values: a plain cast of
    /// kMenuCtrlCodeInsertRow (12) to this type yields kPaste, not kInsertRow (13). Conversion must
    /// therefore go member by member, not by value.
    /// </summary>
    public enum DataPadCommands : int
    {
        kNotSet = 0,
        kHelp = 1,
        kRecalcAll = 2,
        kRecalcSelection = 3,
        kAutoAddTitleChkd = 4,
        kAutoAddTitleUnchkd = 5,
        kSheetInsert = 6,
        kSheetDelete = 7,
        kSheetRename = 8,
        kSheetMoveOrCopy = 9,
        kCut = 10,
        kCopy = 11,
        kPaste = 12,
        kInsertRow = 13,
        kDelete = 14,
        kClearContents = 15,
        kFormatCells = 16,
        kFreezeRows = 17,
        kShowMiniWindow = 18,
        kReselectData = 19,
        kReplaceRow = 20,
        kAddTitles = 21,
        kAddBlankRow = 22,
        kDeleteOrClear = 23,
        kCreatePlot = 24,
        kAddToPlot = 25,
    }

    public interface ISSObserver
    {
        /// <summary>
        /// Receives an event id, a flags value and a start and end row, all as plain ints with no
        /// enum enforcing their range.
        /// </summary>
        void OnSSEvent(int eventId, int flags, int startRow, int endRow);
    }

    public enum MenuCellFormats : int
    {
        CellFormatGeneral = 0,
        CellFormatNumber = 1,
        /// <summary>
        /// No member has the value 2, so casting 2 gives an unnamed value that Enum.IsDefined
        /// rejects.
        /// </summary>
        CellFormatShortDate = 3,
        CellFormatLongDate = 4,
        CellFormatTime = 5,
        CellFormatPercentage = 6,
        CellFormatFraction = 7,
        CellFormatScientific = 8,
        CellFormatText = 9,
        CellFormatDialog = 10,
    }

    public enum MenuControlCodes : int
    {
        kMenuCtrlCodeNotSet = 0,
        kMenuCtrlCodeRecalcAll = 1,
        kMenuCtrlCodeRecalcSelection = 2,
        kMenuCtrlCodeAutoAddTitleChkd = 3,
        kMenuCtrlCodeAutoAddTitleUnchkd = 4,
        kMenuCtrlCodeSheetInsert = 5,
        kMenuCtrlCodeSheetDelete = 6,
        kMenuCtrlCodeSheetRename = 7,
        kMenuCtrlCodeSheetMoveOrCopy = 8,
        kMenuCtrlCodeCut = 9,
        kMenuCtrlCodeCopy = 10,
        kMenuCtrlCodePaste = 11,
        kMenuCtrlCodeInsertRow = 12,
        kMenuCtrlCodeDeleteRow = 13,
        kMenuCtrlCodeClearContents = 14,
        kMenuCtrlCodeFormatCells = 15,
        kMenuCtrlCodeFreezeRows = 16,
        kMenuCtrlCodeShowMiniWindow = 17,
    }

    /// <summary>
    /// Values follow the Win32 MessageBox result ids, from IDOK at 1 to IDCONTINUE at 11. No member
    /// is 0, so default(MessageBoxReturnCodes) names no member.
    /// </summary>
    public enum MessageBoxReturnCodes : int
    {
        kMB_IDOK = 1,
        kMB_IDCANCEL = 2,
        kMB_IDABORT = 3,
        kMB_IDRETRY = 4,
        kMB_IDIGNORE = 5,
        kMB_IDYES = 6,
        kMB_IDNO = 7,
        kMB_IDCLOSE = 8,
        kMB_IDHELP = 9,
        kMB_IDTRYAGAIN = 10,
        kMB_IDCONTINUE = 11,
    }

    public enum SupportDialogs : int
    {
        kSupportDlgColumnSetup = 0,
        kSupportDlgMiniWindow = 1,
        kSupportDlgRenameColumn = 2,
    }

    public enum WorksheetTabs : int
    {
        kWorkSheetTabUser = 0,
        kWorkSheetTabDataPad = 1,
        kWorkSheetTabAddNew = 2,
    }
}
