/*
 * One row of the sold-vehicles FI summary. It holds vehicle and invoice data, sale and lancamento
 * dates, Empresa and Revenda, department, proposal and seller, customer, return type and situacao,
 * due and receipt dates, and sale, down-payment, installment, revenue, expense and commission
 * amounts, along with financing details and a grouping label.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class ResumoVeiVendidosFIFiltrosResponseModel
    {
        public string? Veiculo { get; set; }
        public string? Chassi { get; set; }
        public string? Modelo { get; set; }
        public char? NU { get; set; }
        public string? NFEntrada { get; set; }
        /// <summary>
        /// DataLancamento and DataVenda are non-nullable, so an absent value reads as
        /// DateTime.MinValue, while DataVencto and DataRecto stay null.
        /// </summary>
        public DateTime DataLancamento { get; set; }
        public DateTime DataVenda { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Depto { get; set; }
        public int Proposta { get; set; }
        public int Neg { get; set; }
        public int Vendedor { get; set; }
        public string? NomeVendedor { get; set; }
        public int Cliente { get; set; }
        public string? NomeCliente { get; set; }
        public char Tipo { get; set; }
        public string? DesTipoRetorno { get; set; }
        public int Codigo { get; set; }
        public string? PrestadorServico { get; set; }
        public string? Situacao { get; set; }
        public string? DesSituacao { get; set; }
        public DateTime? DataVencto { get; set; }
        public DateTime? DataRecto { get; set; }
        /// <summary>
        /// The money fields are decimal. ValorVenda through Retorno, ValorLiq and Recebido default
        /// to 0, while Comissao, Irrf, FatorParcela and ValorFinanciado can be null.
        /// </summary>
        public decimal ValorVenda { get; set; }
        public decimal ValorEntrada { get; set; }
        public decimal PercentualEntrada { get; set; }
        public decimal ValorParcelas { get; set; }
        public string? Conta { get; set; }
        public string? Referencia { get; set; }
        public decimal Receitas { get; set; }
        public decimal Adiantamento { get; set; }
        public decimal Despesas { get; set; }
        public decimal Retorno { get; set; }
        public decimal? Comissao { get; set; }
        public decimal? Irrf { get; set; }
        public decimal ValorLiq { get; set; }
        public decimal Recebido { get; set; }
        /// <summary>
        /// TAC, TACRecebido and TaxaEfetiva are strings, so they are carried as text rather than as
        /// numbers.
        /// </summary>
        public string? TAC { get; set; }
        public string? TACRecebido { get; set; }
        public string? TaxaEfetiva { get; set; }
        public decimal? FatorParcela { get; set; }
        public decimal? ValorFinanciado { get; set; }
        public int Parcelas { get; set; }
        public string? VendedorAgregado { get; set; }
        public string? NomeVendedorAgregado { get; set; }
        public string? EmpresaRevenda { get; set; }
        public string? Observacao { get; set; }
        public string? GrupoRelatorio { get; set; }
    }
}
