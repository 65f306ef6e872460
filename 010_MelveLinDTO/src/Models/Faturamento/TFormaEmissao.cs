namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e tpEmis: 1 = normal, 2 to 7 = contingência, 9 = contingência off-line NFC-e.
    /// </summary>
    public enum TFormaEmissao
    {
        Item1,
        Item2,
        Item3,
        Item4,
        Item5,
        Item6,
        Item7,
        Item9
    }
}
