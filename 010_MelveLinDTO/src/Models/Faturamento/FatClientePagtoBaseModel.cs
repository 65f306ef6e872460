namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Key of a FAT_CLIENTE_PAGTO row.
    /// </summary>
    public class FatClientePagtoBaseModel
    {
        public int Cliente { get; set; }
        public int Empresa { get; set; }
        public int Condicao { get; set; }
    }
}
