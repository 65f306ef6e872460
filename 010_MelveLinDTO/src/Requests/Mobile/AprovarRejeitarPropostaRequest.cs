/*
 * Carries the approve-or-reject decision for a proposal in a branch; Decisao and Renegociar are
 * independent booleans, and each is false when omitted.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class AprovarRejeitarPropostaRequest
    {
        public FilialRequest Filial { get; set; }
        public string CodigoProposta { get; set; }
        public string CodigoUsuario { get; set; }
        public bool Decisao { get; set; }
        public bool Renegociar { get; set; }
    }
}
