namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Sort keys of the parts-order listing (PecItemPedidoModulo): each digit of SequenciaOrdenacao names one key, 0 none.
    /// </summary>
    public enum ORDENACAO_PEDIDO_PECA
    {
        CODIGO_INVERTIDO = 1,
        // codes made out: no file shows them; set to the database's values
        ITEM_ESTOQUE_PUB = 2
    }
}
