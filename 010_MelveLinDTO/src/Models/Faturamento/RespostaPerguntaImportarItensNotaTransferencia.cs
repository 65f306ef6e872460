/*
 * Holds the answer texts for two prompts: continuing a devolution and importing an invoice.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RespostaPerguntaImportarItensNotaTransferencia
    {
        public string PerguntaContinuarDevolucacao { get; set; }
        public string PerguntaImportarNf { get; set; }
    }
}
