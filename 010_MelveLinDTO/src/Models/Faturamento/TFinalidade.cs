namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e finNFe: 1 = normal, 2 = complementar, 3 = ajuste, 4 = devolução.
    /// </summary>
    public enum TFinalidade
    {
        Item1,
        Item2,
        Item3,
        Item4
    }
}
