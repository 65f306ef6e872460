/*
 * A message about a proposal, sent from one user id to another within a company and dealer, with
 * subject and body text.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado.AprovacaoGerencialProposta
{
    public class MensagemAprovacaoPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int UsuarioOrigem { get; set; }
        public int UsuarioDestino { get; set; }
        public string Assunto { get; set; }
        public string Mensagem { get; set; }
    }
}
