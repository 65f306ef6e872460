/*
 * Identifies a note by number, client, series and counter, together with the DANFE file name and
 * the answer to the replace prompt.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ValidaIncluirAlterarArqDanfeRequest
    {
        public long? NumeroNotaFiscal { get; set; }
        public int? Cliente { get; set; }
        public string SerieNotaFiscal { get; set; }
        public int? Contador { get; set; }
        public string NomeArqDanfe { get; set; }
        public string PerguntaAlterarArquivoDanfe { get; set; }
    }
}
