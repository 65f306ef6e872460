/*
 * Result of an approval check: a status flag, a justification text and the request data.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerControlaAprovacaoModel
    {
        public bool Status { get; set; }
        
        public string Justificativa { get; set; }

        public GerAprovacaoModel DadosSolicitacao { get; set; }
    }
}
