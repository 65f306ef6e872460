/*
 * Extends the base report request with Cliente, Proposta, and optional Pedido and Veiculo. The
 * ParamServ subclass adds DataProcessamento and LoginUsuario as strings.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Veiculo.Proposta
{
    public class ImprimirPropostaRequestModel : RelatorioBeltaroAutoIntegradorRequestModel
    {
        public int Cliente { get; set; }
        public int Proposta { get; set; }
        public int? Pedido { get; set; }
        public string? Veiculo { get; set; }
    }

    public class ImprimirPropostaParamServModel : ImprimirPropostaRequestModel
    {
        public string? DataProcessamento { get; set; }
        public string? LoginUsuario { get; set; }
    }
}
