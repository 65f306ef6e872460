/*
 * Search criteria for notes to return: a date range, transaction type, optional one-char note
 * type, client and note number.
 */
namespace MelveLin.DTO.Models.Faturamento.Devolucao
{
    public class DevolucaoNFModel
    {
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public string TipoTransacao { get; set; }
        public char? TipoNotaFiscal { get; set; }
        public int Cliente { get; set; }
        public int NumeroNotaFiscal { get; set; }
    }
}
