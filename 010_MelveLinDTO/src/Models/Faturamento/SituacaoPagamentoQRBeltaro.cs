namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Status of a QR/terminal payment item (FAT_PAGTO_QRLINX_ITEM.STATUS). Criado (1) and
    /// Iniciado (2) are the pending states the scans look for; 5 marks the item as booked
    /// (Liquidado).
    /// </summary>
    public enum SituacaoPagamentoQRBeltaro
    {
        Criado = 1,
        Iniciado = 2,
        Sucesso = 3,
        Cancelado = 4,
        Liquidado = 5,
        Pago = 6,
        ValorIncorreto = 7
    }
}
