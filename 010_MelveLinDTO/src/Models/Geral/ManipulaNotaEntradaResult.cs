/*
 * Returns a note key and a message. NumeroNotaFiscal is nullable, so it can be absent while
 * Contador still reads 0.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System.ComponentModel.DataAnnotations;

    public class ManipulaNotaEntradaResult
    {
        public long? NumeroNotaFiscal { get; set; }

        public string SerieNotaFiscal { get; set; }

        public string TipoTransacao { get; set; }

        public int Contador { get; set; }

        public string MensagemRetorno { get; set; }
    }
}
