using System.ComponentModel;

namespace MelveLin.Utils.Excel
{
    /// <summary>
    /// Default is 0 and the other members follow it in sequence, so Bold is 5; the report styles that the callers name follow Bold.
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
        Bold,

        Header,

        TITULOCOLUNAS_500,

        LINHABASE_500,

        Nullable,

        Titulo,

        Descricao,

        Texto,

        NAOPROTEGIDO_CENTRALIZADO,

        Bold_All_Border_Color,

        HeaderDetail,

        StringStyle,

        HeaderStyle,

        Cursor,

        TituloNegrito,

        BorderTitulo,

        Border,

        Header1,

        Standard,

        Detail1,

        Coluna,

        CelulaCentralizada,

        CabecalhoCentralizado,

        Docto,

        ROW_CENTER,

        HEADER,

        BELTARO_HEAD_BLUE_SQUARE,

        BELTARO_CELL_WHITE_BORDER_LEFT,

        cabecalho,

        Subtitulo,

        ROW_TEXTO,

        Normal,

        HEADER_1,

        Negrito,

        Text,

        Link,

        Details,

        Cabecalho,

        dadosTextoCentralizadoBold,

        colunaDados,

        TextoAlignLeft,

        HeaderTotal1,

        TITULO_02,

        HeaderTitleTable,

        CabecalhoCelulaEsquerda,

        cabecalhoTitulo,

        TextCenter,

        TITULO_01,

        LinhaPadraoCinza,

        LinhaPadrao,

        HeaderTitle,

        CabecalhoPadrao,

        CabecalhoCentro,

        Cabecalho1
    }
    /// <summary>
    /// No values are explicit, so XLS is 0 and XLSX is 1.
    /// </summary>
    public enum ExcelFileExtension
    {
        XLS,
        XLSX,
        // The callers spell the same two formats in other cases; SVC is the comma-separated text file.
        Xls = XLS,
        xls = XLS,
        Xlsx = XLSX,
        xlsx = XLSX,
        SVC
    }
}
