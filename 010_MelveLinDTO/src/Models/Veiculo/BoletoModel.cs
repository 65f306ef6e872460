/*
 * Request models for proposal-keyed operations, layered by inheritance: RequestPropNegociacaoModel
 * adds Negociacao to the Empresa, Revenda and Proposta keys, and EmitirBloquetosRequestModel
 * extends RelatorioBeltaroAutoIntegradorRequestModel with issuance options.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ClienteEmissaoBoletoModel
    {
        public int Cliente { get; set; }
        public string Nome { get; set; }
    }

    public class RequestPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
    }
    
    public class RequestPropNegociacaoModel : RequestPropostaModel
    {
        public int Negociacao { get; set; }
    }

    public class EmitirBloquetosRequestModel : RelatorioBeltaroAutoIntegradorRequestModel
    {
        public int Proposta { get; set; }
        public int Usuario { get; set; }
        public int Banco { get; set; }
        public int ClienteTitulo { get; set; }
        public int RevendaProposta { get; set; }
        /// <summary>
        /// These three bools are independent, and none is checked against the others here, so any
        /// combination can be sent.
        /// </summary>
        public bool Reimprimir { get; set; }
        public bool FoiImpresso { get; set; }
        public bool ImprimirRestante { get; set; }
    }
}
