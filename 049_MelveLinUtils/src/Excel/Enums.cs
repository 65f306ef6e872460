using System.ComponentModel;

namespace MelveLin.Utils.Excel
{
    /// <summary>
    /// Default is 0 and the other members follow it in sequence, so Bold is 5.
    /// </summary>
    public enum ExcelStyle
    {
        [Description("Default")]
        Default = 0,

        [Description("Title")]
        Title,

        [Description("Header Column")]
        HeaderColumn,

        [Description("Border Cell")]
        BorderCell,

        [Description("Wrap Border Cell")]
        WrapBorderCell,

        [Description("Bold")]
        Bold
    }
    /// <summary>
    /// No values are explicit, so XLS is 0 and XLSX is 1.
    /// </summary>
    public enum ExcelFileExtension
    {
        XLS,
        XLSX
    }
}
