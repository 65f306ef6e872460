namespace MelveLin.DTO.Models.Oficina
{
    public class OfiEficienciaDadosOSResponseItem
    {
        public DateTime DataEmissao { get; set; }
        public int NroOs { get; set; }
        public List<string> ItemsServicoOs { get; set; }
        public string Eficiencia { get; set; }
        public string PercEficiencia { get; set; }
        public int Cliente { get; set; }
        public DateTime DataEncerramento { get; set; }
        public int Departamento { get; set; }
        public string Placa { get; set; }
    }
}
