namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e indPag: 0 = à vista, 1 = a prazo, 2 = outros. Item names follow the XSD values.
    /// </summary>
    public enum TFormaPagamento
    {
        Item0,
        Item1,
        Item2
    }
}
