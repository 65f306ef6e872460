/*
 * Holds PCC totals for one client invoice: transaction type and invoice number, then nullable
 * decimals for discount, services, goods, PCC base, CSLL, COFINS ST, PIS ST, income tax, freight,
 * insurance, packaging and financial charges.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class FaturamentosClientesPccModel
{
    /// <summary>
    /// The limit of three characters is the same as on TransacaoModel.TipoTransacao; null passes
    /// and longer strings fail.
    /// </summary>
    [MaxLength(3)] public string TipoTransacao { get; set; }
    public long NumeroNotaFiscal { get; set; }
    public decimal? ValorDesconto { get; set; }
    public decimal? TotalDeServicos { get; set; }
    public decimal? TotaldeMercadorias { get; set; }
    public decimal? ValorBasePcc { get; set; }
    public decimal? ValorCsll { get; set; }
    public decimal? ValorCofinsSt { get; set; }
    public decimal? ValorPisSt { get; set; }
    public decimal? ValorImpostoDeRenda { get; set; }
    public decimal? ValorFrete { get; set; }
    public decimal? ValorSeguro { get; set; }
    public decimal? ValorEmbalagem { get; set; }
    public decimal? ValorEncargosFinanceiros { get; set; }
}
