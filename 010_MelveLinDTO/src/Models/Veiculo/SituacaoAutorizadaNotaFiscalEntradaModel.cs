/*
 * Holds an entry invoice's number, series and one-character NF-e status.
 */
namespace MelveLin.DTO.Models.Veiculo
{

    public class SituacaoAutorizadaNotaFiscalEntradaModel
    {
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public char? NfeSituacao { get; set; }

    }
}
