namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbPpaModel : VwbPpaBaseModel
    {
        public DateTime? DtaTransmissao { get; set; }
        public DateTime DtaPreenchim { get; set; }
        public string NomeRespons { get; set; }
    }
}
