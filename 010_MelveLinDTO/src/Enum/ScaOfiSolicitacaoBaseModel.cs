/*
 * Key made of two integers, SeqAtendimento and SeqSolicitacao.
 */
namespace MelveLin.DTO.Enum
{
    public class ScaOfiSolicitacaoBaseModel
    {
        public int SeqAtendimento { get; set; }
        public int SeqSolicitacao { get; set; }
    }
}
