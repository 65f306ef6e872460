/*
 * One day of a stock balance series. SaldoFinal and SaldoFinalMes are plain stored decimals, not
 * computed from SaldoInicial, MovEntrada or MovSaida.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class EstoqueDiarioModel
    {
        public Int32 Dia { get; set; }

        public Decimal SaldoInicial { get; set; }

        public Decimal MovEntrada { get; set; }

        public Decimal MovSaida { get; set; }

        public Decimal SaldoFinal { get; set; }

        public Decimal SaldoFinalMes { get; set; }


    }
}
