namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e procEmi: 0 = aplicativo do contribuinte, 1 = avulsa pelo Fisco, 2 = avulsa pelo site do Fisco, 3 = aplicativo do Fisco.
    /// </summary>
    public enum TProcessoEmissao
    {
        Item0,
        Item1,
        Item2,
        Item3
    }
}
