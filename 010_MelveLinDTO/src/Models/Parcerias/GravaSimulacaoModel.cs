/*
 * Input for saving a financing simulation, checked with DataAnnotations attributes. It carries
 * contact, user, monetary totals, vehicle identity and year, and down-payment and financing
 * amounts with insurance and pre-approval flags. It also holds optional proposal and negotiation
 * ids and a suggestion flag.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Parcerias
{
    public class GravaSimulacaoModel
    {
        /// <summary>
        /// On non-nullable value types such as this long, the doubles and the bools, [Required]
        /// always passes. An unset value becomes 0 or false instead of failing validation.
        /// </summary>
        [Required]
        public long Contato { get; set; }
        [Required]
        public double ValorTotal { get; set; }
        [Required]
        public int Usuario { get; set; }
        [Required]
        public double ValorDocumentacao { get; set; }
        [Required]
        public double ValorSeguro { get; set; }
        [Required]
        public double ValorAcessorio { get; set; }
        public string? UfEmplacamento { get; set; }
        [Required]
        public int AnoModeloVeiculo { get; set; }
        public string? NomeVeiculo { get; set; }
        public string? MarcaVeiculo { get; set; }
        /// <summary>
        /// CodModeloVeiculo is the one string under [Required], so null or empty text fails
        /// validation.
        /// </summary>
        [Required]
        public string CodModeloVeiculo { get; set; }
        public double? ValorVeiculo { get; set; }
        [Required]
        public bool VeiculoZeroKm { get; set; }
        [Required]
        public double ValorEntrada { get; set; }
        [Required]
        public double ValorFinanciamento { get; set; }
        [Required]
        public bool IncluirSeguro { get; set; }
        [Required]
        public bool PreAprovacao { get; set; }
        public string? CodVeiculo { get; set; }
        public int SequenciaNegociacao { get; set; }
        public int IdProposta { get; set; }
        public int IdNegociacao { get; set; }
        /// <summary>
        /// RegularExpressionAttribute requires the whole value to match, so only 'S' or 'N' pass. A
        /// null value is treated as valid.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? SalvarSugestao { get; set; }
        public string CodigoMolicar { get; set; }
        public string CodigoFipe { get; set; }
    }
}
