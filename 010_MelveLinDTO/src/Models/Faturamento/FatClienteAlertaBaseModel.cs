namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Key of a FAT_CLIENTE_ALERTA row.
    /// </summary>
    public class FatClienteAlertaBaseModel
    {
        public int Cliente { get; set; }
        public int Sequencia { get; set; }
    }
}
