/*
 * Response holding alert strings; Alerts starts as an empty list rather than null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Veiculo.Proposta.AprovacaoGerencial
{
    public class AprovarPropostaResponse
    {
        public List<string> Alerts { get; set; } = new List<string>();
    }
}
