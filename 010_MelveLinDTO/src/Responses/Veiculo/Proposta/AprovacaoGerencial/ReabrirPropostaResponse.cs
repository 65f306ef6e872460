/*
 * Carries an array of info strings; unlike Alerts elsewhere, Info starts null.
 */
namespace MelveLin.DTO.Responses.Veiculo.Proposta.AprovacaoGerencial
{
    public class ReabrirPropostaResponse
    {
        public string[] Info { get; set; }
    }
}
