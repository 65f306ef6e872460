namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Key of a FAT_CLIENTE_ORIGEM row.
    /// </summary>
    public class FatClienteOrigemBaseModel
    {
        public int Cliente { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Origem { get; set; }
    }
}
