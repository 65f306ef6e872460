namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Key of a FAT_CLIENTE_VENDEDOR row.
    /// </summary>
    public class FatClienteVendedorBaseModel
    {
        public int Cliente { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Vendedor { get; set; }
    }
}
