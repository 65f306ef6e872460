namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaTipoCaracteristicaModel : ScaTipoCaracteristicaBaseModel
    {
        public int CodCaracteristica { get; set; }
        public string DescCaracteristica { get; set; }
    }
}
