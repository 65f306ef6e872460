/*
 * Holds the optional bank, cheque due date, cheque number and cash desk of one payment operation;
 * every field is nullable.
 */
using System;


namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class FatOperacaoCondicaoAuxModel
    {
        public int? Banco { get; set; }
        public DateTime? DataVencimentoCheque { get; set; }
        public int? NumeroCheque { get; set; }
        public int? Caixa { get; set; }
    }
}
