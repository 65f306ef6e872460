namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e tpImp: 0 = sem DANFE, 1 = retrato, 2 = paisagem, 3 = simplificado, 4 = DANFE NFC-e, 5 = NFC-e em mensagem eletrônica.
    /// </summary>
    public enum TTipoImpressao
    {
        Item0,
        Item1,
        Item2,
        Item3,
        Item4,
        Item5
    }
}
