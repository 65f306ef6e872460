namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Key of a FAT_CLIENTE_BANCO row.
    /// </summary>
    public class FatClienteBancoBaseModel
    {
        public int Cliente { get; set; }
        public string ContaCorrente { get; set; }
    }
}
