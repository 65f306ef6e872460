namespace MelveLin.Utils.Enums
{
    /// <summary>
    /// Kinds of fulfillment invoice; the name of each member is the type text the import receives
    /// (TipoNota) and NotaFiscalFulfillmentServiceFactory routes on.
    /// </summary>
    public enum EnumTipoNotaFiscalFulfillment
    {
        TRANSFERENCIA,
        SIMBOLICA,
        VENDA_AUT,
        CTE,
        INUTILIZADA,
        VENDA_CANC,
        DEVOLUCAO_AUT
    }
}
