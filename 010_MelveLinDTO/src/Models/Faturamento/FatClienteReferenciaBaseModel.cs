namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Key of a FAT_CLIENTE_REFERENCIA row.
    /// </summary>
    public class FatClienteReferenciaBaseModel
    {
        public int Cliente { get; set; }
        public int Sequencia { get; set; }
    }
}
