/*
 * Holds two sets of answers, one for a yes reply and one for a no reply.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PerguntaImportarItensNotaTransferencia
    {
        public RespostaPerguntaImportarItensNotaTransferencia RespostaSim { get; set; }
        public RespostaPerguntaImportarItensNotaTransferencia RespostaNao { get; set; }
    }
}
