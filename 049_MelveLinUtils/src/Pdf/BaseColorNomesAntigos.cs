using iTextSharp.text;

namespace MelveLin
{
    /// <summary>
    /// The PDF reports name the iTextSharp colours the old way (BaseColor.BLACK, LIGHT_GRAY...);
    /// iTextSharp.LGPLv2.Core names the same colours Black, LightGray... These static extension
    /// members give the old names the library's colours, for every file under the MelveLin
    /// namespaces.
    /// </summary>
    public static class BaseColorNomesAntigos
    {
        extension(BaseColor)
        {
            public static BaseColor BLACK => BaseColor.Black;
            public static BaseColor LIGHT_GRAY => BaseColor.LightGray;
            public static BaseColor WHITE => BaseColor.White;
            public static BaseColor RED => BaseColor.Red;
            public static BaseColor MAGENTA => BaseColor.Magenta;
            public static BaseColor GREEN => BaseColor.Green;
        }
    }
}
