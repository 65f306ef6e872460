namespace MelveLin.Geral.LayoutArquivos.Enums;

/// <summary>
/// Data type of a layout field; the layout's type code maps 'D' to Date, 'F' to Float,
/// 'I' to Integer and anything else to String.
/// </summary>
public enum TipoCampo
{
    String,
    Integer,
    Date,
    Float
}
