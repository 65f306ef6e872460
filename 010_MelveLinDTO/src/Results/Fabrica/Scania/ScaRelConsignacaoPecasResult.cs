/*
 * Flat record with an operation place, date, invoice number, customer, double tax and total
 * values, quantity and item fields, with no validation. ValorTotalNF and ValorSaldo are stored as
 * supplied, not derived from the item values.
 */
using System;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaRelConsignacaoPecasResult
    {
        public string DescLocalOperacao { get; set; }
        public DateTime DataEntradaSaida { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string NomeCliente { get; set; }
        public double ValorIcms { get; set; }
        public double ValorIcmsItem { get; set; }
        public double ValorTotalNF { get; set; }
        public string DesTipoTransacao { get; set; }
        public int Quantidade { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DescItemEstoque { get; set; }
        public double PrecoAVistaItem { get; set; }
        public double ValorSaldo { get; set; }
    }
}
