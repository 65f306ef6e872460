/*
 * Describes one service line of a workshop order: company and dealer keys, order, request and
 * entry numbers, service code, descriptions, values and discounts. DataAnnotations attributes
 * carry the rules: Range caps numeric keys by digit count, MaxLength caps strings, and Column
 * names the storage column for the properties that have one. The attributes do nothing by
 * themselves; they apply only when a validator or framework reads them.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina;

public class OfiAtendimentoAuxiliar
{
    /// <summary>
    /// Range is inclusive and also rejects negatives: 999999 passes, while 1000000 and -1 fail,
    /// even though the message speaks only of digits.
    /// </summary>
    [Required][Range(0, 999999,    ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    [Column("EMPRESA")] public int Empresa { get; set; }
    [Required][Range(0, 99,        ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    [Column("REVENDA")] public int Revenda { get; set; }
    [Column("TIPO_REQUISICAO")] public int? TipoRequisicao { get; set; }
    [Column("MECANICO")] public int? Mecanico { get; set; }
    [Required][Range(0, 99999,     ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroLancamento { get; set; }
    [Required][Range(0, 99999,     ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroLancamentoSol { get; set; }
    [Column("NRO_REQUISICAO_SERV")] public int? NroRequisicaoServ { get; set; }
    /// <summary>
    /// The double overload is needed because 9999999999 exceeds int.MaxValue (2147483647), so the
    /// long value is compared as a double.
    /// </summary>
    [Required][Range(0d, 9999999999d, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    [Column("CONTATO")] public long Contato { get; set; }
    [Required][Range(0, 9999999,      ErrorMessage = "Campo pode ter no máximo de 7 digitos")] 
    public int NroOs { get; set; }
    [Required][Range(0, 99999,        ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    public int NroSolicitacao { get; set; }
    /// <summary>
    /// 999999999 still fits in an int, so the int overload is enough for nine digits.
    /// </summary>
    [Required][Range(0, 999999999,    ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
    public int Servico { get; set; }
    [Column("CLAIM_NO_ILS")] public int? ClaimNoIls { get; set; }
    [MaxLength(40)] public string Descricao { get; set; }
    /// <summary>
    /// Money is split across types: ValDesconto and PerDesconto are double while ValorServico and
    /// ValorCusto are decimal, and C# needs an explicit cast to combine them.
    /// </summary>
    [Column("VAL_DESCONTO")] public double? ValDesconto { get; set; }
    public string MaodeobraPaf { get; set; }
    public int? Kit { get; set; }
    public int? PsaFfTipo { get; set; }
    [Required] public decimal ValorServico { get; set; }
    public double? PerDesconto { get; set; }
    [MaxLength(6)] public string TipoServico { get; set; }
    [Required] public char Situacao { get; set; }
    [MaxLength(2000)] public string ObservacaoMecanico { get; set; }
    [Required] [MaxLength(7)] public string ModeloServico { get; set; }
    [Required] [MaxLength(25)] public string MaoDeObra { get; set; }
    public double Quantidade { get; set; }
    [MaxLength(3)] public string DetalhamentoEngenharia { get; set; }
    [MaxLength(8)] public string AdicionalServico { get; set; }
    [Required] [MaxLength(35)] public string DesResumida { get; set; }
    public char? TipoServicoOS { get; set; }
    [MaxLength(40)] public string Nome { get; set; }
    public long? NroOrcamento { get; set; }
    [Required] [MaxLength(40)] public string DesPolitica { get; set; }
    public double? ValorDescontoReal { get; set; }
    public decimal? ValorCusto { get; set; }
    [MaxLength(16)] public string DescricaoSituacao { get; set; }
    [Required] [MaxLength(3)] public string ServicoTerceiro { get; set; }
    public char? GarRecallLANRERIA { get; set; }
    public char? SolicitacaoServPadrao { get; set; }
    [MaxLength(40)] public string ConcatDes { get; set; }
    public double? ValDescontoFranquia { get; set; }
}
