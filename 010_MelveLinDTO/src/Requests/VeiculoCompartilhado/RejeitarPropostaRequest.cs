/*
 * Identifies a proposal by integer Empresa, Revenda and Proposta with a Usuario. IntegracaoFI,
 * Motivo and FormaContato may be null, and GerarProvidencia is false unless set.
 */
namespace MelveLin.DTO.Requests.VeiculoCompartilhado
{
    public class RejeitarPropostaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Usuario { get; set; }
        public int? IntegracaoFI { get; set; }
        public int? Motivo { get; set; }
        public string Concessionaria { get; set; }
        public int? FormaContato { get; set; }
        public bool GerarProvidencia { get; set; }
    }
}
