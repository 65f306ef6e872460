namespace MelveLin.Geral
{
    /// <summary>
    /// FAT_CLIENTE.ENDERECO_MALA: which of the client's addresses is the mailing one.
    /// </summary>
    public enum EnumListaUfEnderecoMala
    {
        Entrega = 1,
        Cobranca = 2
    }
}
