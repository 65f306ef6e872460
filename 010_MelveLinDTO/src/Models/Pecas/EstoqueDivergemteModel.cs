/*
 * One stock item with its calculated and registered quantity and value side by side, plus a note.
 * Quantities are Double and values are Decimal. The model fills ResultEstoqueDivergente of
 * ExecutarApuraQtdESaldosEstoqueResult.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    public class EstoqueDivergemteModel
    {
        public Int32 ItemEstoque { get; set; }

        public string ItemEstoquePub { get; set; }

        public Double QtdCalculada { get; set; }

        public Double QtdRegistrada { get; set; }

        public Decimal ValorCalculado { get; set; }

        public Decimal ValorRegistrado { get; set; }

        public string Observacao { get; set; }
    }
}
