/*
 * Bundles the inputs for approving a proposal: the item to approve, approval data, vehicle
 * parameters, the three approximate tax values, the proposal string, negotiation data and the
 * dealer's brand. VerificaEProcessaNegociacoesModel carries a largely overlapping set of the same
 * types. In place of the item and brand, it has an int PropostaPedido and an int TipoIntegracaoFi.
 */
using MelveLin.DTO.Models.Veiculo;

namespace MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta
{
    public class RealizaAprovacaoPropostaModel
    {
        public ConsultaPropostaAprovarModel ItemParaAprovarModel { get; set; }
        public AprovarPropostaModel AprovacaoPropostaModel { get; set; }
        public VeiParametroGeralModel ParametrosVeiculo { get; set; }
        /// <summary>
        /// The three apbrirazote tax values are plain doubles and default to 0 when not filled.
        /// </summary>
        public double ValAproxImposto { get; set; }
        public double ValAproxImpostoEstadual { get; set; }
        public double ValAproxImpostoMunicipal { get; set; }
        public string PropostaVeiculo { get; set; }
        public PropostaNegociacaoModel DadosNegociacaoModel { get; set; }
        public string MarcaRevenda { get; set; }
    }

    /// <summary>
    /// Shares the approval, vehicle parameter, tax and negotiation fields with
    /// RealizaAprovacaoPropostaModel under the same types, so values can be copied across one field
    /// at a time.
    /// </summary>
    public class VerificaEProcessaNegociacoesModel
    {
        public AprovarPropostaModel AprovacaoPropostaModel { get; set; }
        public string PropostaVeiculo { get; set; }
        /// <summary>
        /// An int, while PropostaVeiculo stays a string.
        /// </summary>
        public int PropostaPedido { get; set; }
        public VeiParametroGeralModel ParametrosVeiculo { get; set; }
        public double ValAproxImposto { get; set; }
        public double ValAproxImpostoEstadual { get; set; }
        public double ValAproxImpostoMunicipal { get; set; }
        public PropostaNegociacaoModel DadosNegociacaoModel { get; set; }
        public int TipoIntegracaoFi { get; set; }
    }
}
