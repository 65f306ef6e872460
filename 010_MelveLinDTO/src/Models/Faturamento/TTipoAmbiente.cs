namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e tpAmb: 1 = produção, 2 = homologação.
    /// </summary>
    public enum TTipoAmbiente
    {
        Item1,
        Item2
    }
}
