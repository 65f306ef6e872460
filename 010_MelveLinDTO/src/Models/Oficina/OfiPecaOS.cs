/*
 * Describes one part line on a service order: company, dealer, request and order keys, the stock
 * item, quantities, prices, discounts, and requisition and invoice data. Range and MaxLength
 * attributes bound the numeric keys and strings, and Column gives the storage name for some
 * properties. Nothing is computed here; any total or discount must be derived by the code that
 * uses it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiPecaOS
{
    [Required][Range(0, 999999,    ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")] public int Empresa { get; set; }
    [Required][Range(0, 99,        ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")] public int Revenda { get; set; }
    [Required][Range(0, 99999,     ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("NRO_SOLICITACAO")] public int NroSolicitacao { get; set; }
    [Required][Range(0, 9999999,   ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("NRO_OS")] public int NroOs { get; set; }
    /// <summary>
    /// Contato needs the double Range overload because ten nines exceed int.MaxValue; 10000000000
    /// fails.
    /// </summary>
    [Required][Range(0d, 9999999999d, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    [Column("CONTATO")] public long Contato { get; set; }
    [Column("CONTATO_NF_REMESSA")] public long? ContatoNfRemessa { get; set; }
    [Required][Range(0, 9999999,   ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("ITEM_ESTOQUE")] public int ItemEstoque { get; set; }
    [Column("MECANICO")] public int? Mecanico { get; set; }
    [Required][Range(0, 99999,     ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroLancamento { get; set; }
    public int? NroLancamentoSol { get; set; }
    [Column("VAL_FRETE")] public decimal? ValFrete { get; set; }
    /// <summary>
    /// Only 0 through 9 pass, so TipoLancamento is a one-digit code.
    /// </summary>
    [Required][Range(0, 9,         ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
    [Column("TIPO_LANCAMENTO")] public int TipoLancamento { get; set; }
    [Column("QTD_DEVOLVIDA")] public double? QtdDevolvida { get; set; }
    public int? Kit { get; set; }
    /// <summary>
    /// Quantidade is a double but ValUnitario is a decimal, so a line total such as 2.5 × 10.00
    /// needs an explicit conversion of one operand.
    /// </summary>
    [Required] public double Quantidade { get; set; }
    [Required] public decimal ValUnitario { get; set; }
    public double? PerDesconto { get; set; }
    public double? ValDesconto { get; set; }
    [Required] public char Situacao { get; set; }
    public long? NroRequisicao { get; set; }
    public DateTime? DtaRequisicao { get; set; }
    /// <summary>
    /// ItemEstoquePub is a separate string of up to 20 characters, held alongside the numeric
    /// ItemEstoque.
    /// </summary>
    [Required] [MaxLength(20)] public string ItemEstoquePub { get; set; }
    [Required] [MaxLength(90)] public string DesItemEstoque { get; set; }
    public char? TipoServicoOs { get; set; }
    [MaxLength(6)] public string TipoServico { get; set; }
    [MaxLength(40)] public string Nome { get; set; }
    public double? ValDescontoReal { get; set; }
    [Column("PECA_EXTERNA_ILS")] public char? PecaExternaIls { get; set; }
    public long? NroOrcamento { get; set; }
    public int? PoliticaPrecoPeca { get; set; }
    public double? PctMargemLucro { get; set; }
    [MaxLength(2012)] public string Locacao { get; set; }
    public char? GarRecallLanreria { get; set; }
    /// <summary>
    /// The NFRemessa and NFRetorno numbers and dates are all nullable, so a line without them
    /// leaves them null.
    /// </summary>
    public long? NroNFRemessa { get; set; }
    public DateTime? DtaNFRemessa { get; set; }
    public long? NroNFRetorno { get; set; }
    public DateTime? DtaNFRetorno { get; set; }
    public double? ValDescontoFranquia { get; set; }
    [Column("CLAIM_NO_ILS")] public int? ClaimNoIls { get; set; }
    public int? PsaFfTipo { get; set; }
}
