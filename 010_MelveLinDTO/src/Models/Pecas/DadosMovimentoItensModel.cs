/*
 * Holds an item's movement dates, invoice and idle-day counts. Every field is nullable, so any of
 * them may be absent.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class DadosMovimentoItensModel
    {
        public DateTime? DataPrimeiraEntrada { get; set; }

        public long? NotaFiscal { get; set; }

        public DateTime? DataUltimaSaida { get; set; }

        public int? DiasSemEntrada { get; set; }

        public int? DiasSemSaida { get; set; }
    }
}
