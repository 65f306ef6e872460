/*
 * Carries one flat row that pairs a seller with an invoice, holding identifiers, the invoice date
 * and number, the customer name, and money and tax amounts, with no logic. All amounts are
 * decimal, so sums stay exact in base ten, unlike the double fields in the other gerencial models.
 */
using System;

namespace MelveLin.DTO.Models.Gerencial.Pecas {
    public class ConsultaPecasVendedorVendasModel {
        public int Vendedor { get; set; }

        public string NomeVendedor { get; set; }

        /// <summary>
        /// If left unset, this holds DateTime.MinValue rather than null, so a null check cannot
        /// detect a missing date.
        /// </summary>
        public DateTime DataEntradaSaida { get; set; }

        public int NumeroNotaFiscal { get; set; }

        public string NomeCliente { get; set; }

        public decimal ValorFretePF { get; set; }

        public decimal ValorVenda { get; set; }

        public decimal ValorDeveria { get; set; }

        public decimal PrecoPublico { get; set; }

        public decimal ValorFrete { get; set; }

        public decimal Custo { get; set; }

        public decimal CustoRentabilidade { get; set; }

        public decimal ValorICMS { get; set; }

        public decimal ValorPIS { get; set; }

        public decimal ValorCOFINS { get; set; }

        public decimal ValorDespesaRentabilidade { get; set; }

        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Departamento { get; set; }

        public decimal ValorICMSRetido { get; set; }

        public decimal CustoFinanceiro { get; set; }

        public decimal ValorIPI { get; set; }

        public decimal TotalVendasMesAnterior { get; set; }
    }
}
