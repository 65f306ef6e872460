namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Keys of the XEntry grid refresh: TipoJob 0 reads by contact, 1 by contact and quote,
    /// 2 by service order.
    /// </summary>
    public class ReenviaXEntryRequestBase
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int TipoJob { get; set; }
        public long? Contato { get; set; }
        public int? NroOrcamento { get; set; }
        public int? NroOs { get; set; }
    }
}
