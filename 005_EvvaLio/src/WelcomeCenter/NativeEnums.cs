/// <summary>
/// Tab kinds; a tab page keeps its kind in its Tag as a boxed uint.
/// </summary>
public enum TabType : uint
{
    TabSystem = 0,
    TabCustomGallery = 1
}

/// <summary>
/// Passed as is to GetDpiForMonitor, so the values are that call's MONITOR_DPI_TYPE values
/// (MDT_EFFECTIVE_DPI, MDT_DEFAULT).
/// </summary>
public enum DpiType
{
    Effective = 0,
    Default = 0
}

/// <summary>
/// Icon sizes in pixels.
/// </summary>
public enum WCtrIconSize
{
    WCTR_ICON_SIZE_DEFAULT = 16
}

public enum WCtrFolderIconType
{
    Closed = 0,
    Open = 1
}

namespace WCtrDotNetControls
{
    public enum tagItemTypes
    {
        None = 0,
        Item = 1,
        Button = 2
    }
}
