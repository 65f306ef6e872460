/*
 * Request for cancelling a contact. Both bool flags start as true, so a caller must set them to
 * false explicitly to opt out of either step.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class CancelaAtendimentoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Situacao { get; set; }
        public int Usuario { get; set; }
        public string RespostaPerguntaCancelamento { get; set; }

        public bool PerguntarCancelamento { get; set; } = true;

        public bool ExcluirAtendimento { get; set; } = true;
    }
}
