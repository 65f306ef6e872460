/*
 * Names a Transacao and an Ordem as text, plus an int invoice number and its text series.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RetornoPecasRequest
    {
        public string Transacao { get; set; }
        public string Ordem { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
    }
}
