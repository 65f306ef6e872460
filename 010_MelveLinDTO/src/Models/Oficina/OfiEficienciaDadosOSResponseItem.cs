namespace MelveLin.DTO.Models.Oficina
{
    public class OfiEficienciaDadosOSResponseItem
    {
        public DateTime DataEmissao { get; set; }
        public int NroOs { get; set; }
        public List<OfiEficienciaDadosServicoResponseItem> ItemsServicoOs { get; set; } = new List<OfiEficienciaDadosServicoResponseItem>();
        public OfiEficienciaValorModel Eficiencia { get; set; } = new OfiEficienciaValorModel();
        public string PercEficiencia { get; set; }
        public int Cliente { get; set; }
        public DateTime DataEncerramento { get; set; }
        public int Departamento { get; set; }
        public string Placa { get; set; }
    }

    /// <summary>
    /// The order's efficiency as shown in the grid: the percentage text and the colours of its cell.
    /// </summary>
    public class OfiEficienciaValorModel
    {
        public string Valor { get; set; }
        public OfiEficienciaCorModel Cor { get; set; } = new OfiEficienciaCorModel();
    }

    /// <summary>
    /// Cell colours as "#RRGGBB": Font for the text, Brush for the background.
    /// </summary>
    public class OfiEficienciaCorModel
    {
        public string Font { get; set; }
        public string Brush { get; set; }
    }
}
