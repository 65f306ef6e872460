/*
 * Request to process an order's closing, keyed by company, dealership, user, order and contact,
 * with TipoOs as a string and TipoServicoOs as a char.
 */
namespace MelveLin.DTO.Requests.Oficina
{
    public class ProcessaFechamentoOsRequest
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }
        public int Usuario { get; set; }

        public int NroOs { get; set; }
        public long Contato { get; set; }
        public string TipoOs { get; set; }
        public char TipoServicoOs { get; set; }
        /// <summary>
        /// The billing customers, Reinf payment codes, ICMS desoneration fields and contract choice
        /// are all nullable, so each stays null when left out; DescontoCondicional is a bool? here
        /// but an int? in FechamentoOSRequest.
        /// </summary>
        public int? ClienteNf { get; set; }
        public int? ClienteNfSer { get; set; }
        public int? ClienteFaturamento { get; set; }
        public int? ClienteFaturamentoServico { get; set; }
        public bool? DescontoCondicional { get; set; }
        public int? CodigoPagtoPccReinf { get; set; }
        public int? CodigoPagtoIrReinf { get; set; }
        public char? DescontarValorICMSDesoneradoNota { get; set; }
        public int? MotivoDesoneracao { get; set; }
        public int? NroSolicitacao { get; set; }
        public char? ScaContratoManutencao { get; set; }
    }
}
