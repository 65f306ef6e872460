namespace MelveLin.DTO.Enums
{
    /// <summary>
    /// The CodigoOrigem of a workshop kit: the record it was launched from (visit, service order, quote, express
    /// card) or the AutoShop channel (DMS or mobile).
    /// </summary>
    public enum TipoRegistroOrigemEnum
    {
        // codes made out: no file shows them; set to the database's values
        Atendimento = 201,
        OrdemServico = 202,
        Orcamento = 203,
        ExpressCard = 204,
        DMSAutoSHOP = 205,
        MobileAutoSHOP = 206
    }
}
