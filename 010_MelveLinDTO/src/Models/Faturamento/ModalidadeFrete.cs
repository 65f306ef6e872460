namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// NF-e modFrete: 0 = emitente, 1 = destinatário, 2 = terceiros, 3 = próprio remetente, 4 = próprio destinatário, 9 = sem frete.
    /// </summary>
    public enum ModalidadeFrete
    {
        Item0,
        Item1,
        Item2,
        Item3,
        Item4,
        Item9
    }
}
