/*
 * An integer function code with a string request code and a free-text note.
 */
namespace MelveLin.DTO.Responses.Mobile
{
    public class SolicitacoesAprovacaoResponse
    {
        public int Funcao { get; set; }
        public string CodigoRequisicaoAprovacao { get; set; }
        public string Observacao { get; set; }
    }
}
