/*
 * Describes one advance payment line: its number, identification, amount, due date and condition
 * text, each nullable.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class CondicaoPgtoAdiantamentoContaReceber
    {
        public int? NumeroPagamento { get; set; }
        public string Identificacao { get; set; }
        public decimal? ValPagamento { get; set; }
        public DateTime? DtaVencimento { get; set; }
        public string DesCondicao { get; set; }
    }
}
