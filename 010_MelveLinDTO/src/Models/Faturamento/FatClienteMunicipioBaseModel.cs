namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Key of a FAT_CLIENTE_MUNICIPIO row.
    /// </summary>
    public class FatClienteMunicipioBaseModel
    {
        public int Cliente { get; set; }
        public int CodMunicipio { get; set; }
    }
}
