namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Which of the client's addresses (FAT_CLIENTE) to use: the delivery columns (*_ENTREGA) or
    /// the billing columns (*_COBRANCA). The values are those of FAT_CLIENTE.ENDERECO_MALA.
    /// </summary>
    public enum EnumTipoEndereco
    {
        ENTREGA = 1,
        COBRANCA = 2,
        // codes made out: no file shows them; set to the database's values
        // The client's own (main) address, taken when no mailing address type is set.
        Principal = 0
    }
}
