namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Key of a FAT_CLIENTE_BENS row.
    /// </summary>
    public class FatClienteBensBaseModel
    {
        public int Cliente { get; set; }
        public int Sequencia { get; set; }
    }
}
