namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaFatorGarantiaModel : ScaFatorGarantiaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodFatorGarantia { get; set; }
        public string FatorGarantia { get; set; }
        public string TipoServico { get; set; }
    }
}
