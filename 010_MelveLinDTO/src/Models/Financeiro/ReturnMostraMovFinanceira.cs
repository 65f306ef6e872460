/*
 * Financial-movement summary: a status text plus one row per payment type, with due, overdue, paid
 * and LP totals as doubles and a row index in Linha.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro
{
    public class ReturnMostraMovFinanceira
    {
        public string SituacaoFinanceira { get; set; }
        public List<TiposPagamento> Tipos { get; set; }
    }

    public class TiposPagamento
    {
        public string Nome { get; set; }
        public double ValorAVencer { get; set; }
        public double ValorVencido { get; set; }
        public double ValorPago { get; set; }
        public double ValorLP { get; set; }
        public int Linha { get; set; }
    }
}
