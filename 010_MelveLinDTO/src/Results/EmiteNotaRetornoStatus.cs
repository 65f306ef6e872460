namespace MelveLin.DTO.Results
{
    /// <summary>
    /// Values of EmiteNotaFiscalEcommerceResult.status the invoice emission answers: 9 when the note was rejected,
    /// voided or its validation did not finish (the status DevolucaoNFVendaModulo raises as 412).
    /// </summary>
    public enum EmiteNotaRetornoStatus
    {
        EMITIDA_INUTILIZADA_REJEITADA_VALIDACAO_NAO_CONCLUIDA = 9
    }
}
