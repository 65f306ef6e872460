namespace MelveLin.DTO.Models.Contabilidade
{
    /// <summary>
    /// Cost center row; centroSuperior is int?, so a row can carry no superior center, while
    /// inativoConsultas, identificacao and geraResultado are plain strings.
    /// </summary>
    public class CtbCentroCustoModel
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int? centroSuperior { get; set; }
        public int centroCusto { get; set; }
        public string inativoConsultas { get; set; }
        public string identificacao { get; set; }
        public string geraResultado { get; set; }
        public string DesCentroCusto { get; set; }
        public string DesCentroCustoTerceiros { get; set; }
    }
}
