/*
 * Gathers a DadosGravarSimulacao, a list of ParametrosOpcionaisModel, a decimal SubTotal and text
 * fields in one object.
 */
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class ImprimirNegociacaoModel
    {
        public DadosGravarSimulacao DadosSimulacao { get; set; }
        public List<ParametrosOpcionaisModel> ParametrosOpcionais { get; set; }
        public decimal SubTotal { get; set; }
        public string NomeGerUsuario { get; set; }
        public string Observacao { get; set; }
        public string Chassi { get; set; }
        /// <summary>
        /// The years are nullable so a missing value stays null; Data is not, and it reads
        /// DateTime.MinValue when unset.
        /// </summary>
        public int? AnoModelo { get; set; }
        public int? AnoFabricacao { get; set; }
        public string DesCor { get; set; }
        public DateTime Data { get; set; }
        public string ImgLogo { get; set; }
    }
}
