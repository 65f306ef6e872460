namespace MelveLin.DTO.Results.Fabrica.RENNOTIA
{
    public class DadosGraficoModel
    {
        public List<List<decimal>> Dataset { get; set; }
        public List<string> LabelsChave { get; set; }
        public List<string> labels { get; set; }
        public string TipoGrafico { get; set; }
        public bool fill { get; set; }
    }
}
