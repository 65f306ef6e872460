/*
 * Two string arrays, Info and AcoesAdicionais, both null until assigned.
 */
namespace MelveLin.DTO.Responses.Veiculo.Proposta.AprovacaoGerencial
{
    public class RejeitarPropostaResponse
    {
        public string[] Info { get; set; }
        
        public string[] AcoesAdicionais { get; set; }
    }
}
