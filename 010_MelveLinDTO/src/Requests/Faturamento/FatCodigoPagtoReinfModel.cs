using System.ComponentModel.DataAnnotations;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Requests.Faturamento
{
    /// <summary>
    /// Has no members; the constructor does nothing.
    /// </summary>
    public class FatCodigoPagtoReinfModel
    {
        public FatCodigoPagtoReinfModel()
        {
        }
    }
    /// <summary>
    /// Search filter for a client's payment codes, keyed by company, dealership and contact plus
    /// the request type.
    /// </summary>
    public class SelRegistroCodigoPagtoReinf : BuscaSelRegistro
    {
        /// <summary>
        /// Required on a non-nullable int never fails, because a missing value becomes 0; the same
        /// holds for Revenda and Contato.
        /// </summary>
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public long Contato { get; set; }

        [Required]
        public string Tipo { get; set; }

    }

    /// <summary>
    /// Only Tipo is required; the two code lists are optional strings.
    /// </summary>
    public class SelRegistroCodigoPagtoReinfIRPCCRequestModel : BuscaSelRegistro
    {
        /// <summary>
        /// Parametro tipo da solicitação: IRRF(ir_reinf) - PIS/COFINS/CSLL(pcc_reinf)
        /// </summary>
        [Required]
        public string Tipo { get; set; }

        /// <summary>
        /// Lista de códigos de pagamento do cliente(empresa+revenda+contato) acrescida ainda os códigos de 1708(retenção IR) e 5952(retenção PIS/COFINS/CSLL) de acordo com o tipo parametrizado
        /// </summary>
        public string CodigosPagtoPCCReinf { get; set; }

        /// <summary>
        /// Lista de códigos de pagamento do cliente(empresa+revenda+contato) acrescida ainda os códigos de 1708(retenção IR) e 5952(retenção PIS/COFINS/CSLL) de acordo com o tipo parametrizado
        /// </summary>
        public string CodigosPagtoIRReinf { get; set; }
    }
}
