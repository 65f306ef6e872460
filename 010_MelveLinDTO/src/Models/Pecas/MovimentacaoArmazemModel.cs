/*
 * Extends a warehouse quantity row with a movement's transaction, date, invoice number and series.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class MovimentacaoArmazemModel : PecaPorArmazemModel
    {
        public string Transacao { get; set; }

        public DateTime Data { get; set; }

        public long NotaFiscal { get; set; }

        public string Serie { get; set; }
    }
}
