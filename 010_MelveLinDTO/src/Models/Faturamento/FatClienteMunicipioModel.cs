namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteMunicipioModel : FatClienteMunicipioBaseModel
    {
        public int Cliente { get; set; }
        public int CodMunicipio { get; set; }
    }
}
