/*
 * Holds a seller sales line with decimal amounts and nullable name strings. Rentab and
 * Rentabilidade are separate fields, and so are RentabPercentual and PctRentabilidade.
 */
using System;

namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class PecasVendasVendedorAnaliticoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Vendedor { get; set; }
        public string? NomeVendedor { get; set; }
        public string? NomeVendedorOrd { get; set; }
        /// <summary>
        /// DataEntradaSaida is a non-nullable DateTime, so a line that is never given a date holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DataEntradaSaida { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string? NomeCliente { get; set; }
        /// <summary>
        /// Amounts are decimal, unlike the double fields of PecasVendasPorVendedorAnaliticoModel,
        /// so copying values between the two needs explicit casts.
        /// </summary>
        public decimal ValorVenda { get; set; }
        public decimal ValorDeveria { get; set; }
        public decimal PrecoPublico { get; set; }
        public decimal ValorFrete { get; set; }
        public decimal Custo { get; set; }
        public decimal ValorFretePF { get; set; }
        public decimal DespesaForm { get; set; }
        public decimal ValorICMS { get; set; }
        public decimal ValorPIS { get; set; }
        public decimal ValorCOFINS { get; set; }
        public decimal CustoFinanceiro { get; set; }
        public decimal Rentabilidade { get; set; }
        public decimal Rentab { get; set; }
        public decimal PctRentabilidade { get; set; }
        public decimal RentabPercentual { get; set; }
    }
}
