namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e tpNF: 0 = entrada, 1 = saída.
    /// </summary>
    public enum TTipoNota
    {
        Item0,
        Item1
    }
}
