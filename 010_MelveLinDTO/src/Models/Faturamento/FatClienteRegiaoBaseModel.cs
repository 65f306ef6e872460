namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Key of a FAT_CLIENTE_REGIAO row.
    /// </summary>
    public class FatClienteRegiaoBaseModel
    {
        public int Cliente { get; set; }
        public int Regiao { get; set; }
    }
}
