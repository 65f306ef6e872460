/*
 * Extends the condition key with one payment line's data: the required amount ValOperacaoCondicao,
 * plus optional cheque, card, TEF, SefazSat and tax fields. Nullable members mean not given.
 * [MaxLength] bounds each annotated string when the model is validated, and a null string passes
 * that check.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento;

public class FatOperacaoCondicaoModel : FatOperacaoCondicaoBaseModel
{
    /// <summary>
    /// ValOperacaoCondicao is a non-nullable decimal, so an omitted value binds as 0 and [Required]
    /// accepts it.
    /// </summary>
    [Required(ErrorMessage = "Favor informar o Valor da Operação Condição.")]
    public decimal ValOperacaoCondicao { get; set; }

    public int? Caixa { get; set; }

    public int? Banco { get; set; }

    public DateTime? DtaVencimentoCheque { get; set; }

    public int? NumeroParcelasCartao { get; set; }

    public long? NumeroCheque { get; set; }

    public int? NroBancoCheque { get; set; }

    public int? AgenciaCheque { get; set; }

    public int? ProprietarioCheque { get; set; }

    /// <summary>
    /// MaxLength counts characters. A 12-character ContaCorrenteCheque passes, and a 13-character
    /// one fails validation.
    /// </summary>
    [MaxLength(12)]
    public string ContaCorrenteCheque { get; set; }

    [MaxLength(34)]
    public string CodigoCmc7Cheque { get; set; }

    [MaxLength(10)]
    public string Identificacao { get; set; }

    [MaxLength(40)]
    public string DesPagamento { get; set; }

    /// <summary>
    /// TaxaAdministradora and ValTaxaAdicional are double, while the other amounts are decimal.
    /// </summary>
    public double? TaxaAdministradora { get; set; }

    [MaxLength(2)]
    public string UfCompensacao { get; set; }

    [MaxLength(50)]
    public string PracaCompensacao { get; set; }

    public char? TipoOperacao { get; set; }

    public int? TefVinculado { get; set; }

    public int? UsuarioTefVinculado { get; set; }

    public DateTime? DtaTefVinculado { get; set; }

    public int? FatNumcondicao { get; set; }

    [MaxLength(35)]
    public string NroPac { get; set; }

    public Int32? NumeroPagamento { get; set; }

    [MaxLength(12)]
    public string NumeroNsu { get; set; }

    [MaxLength(20)]
    public string NumeroAutorizacaoCartao { get; set; }

    [MaxLength(2)]
    public string CodigoBandeiraCartao { get; set; }

    [MaxLength(50)]
    public string DesBandeiraCartao { get; set; }

    [MaxLength(14)]
    public string CnpjAdquirente { get; set; }

    public double? ValTaxaAdicional { get; set; }

    public decimal? ValIssRetido { get; set; }

    public Int64? IdPagamentoSefazSat { get; set; }

    public Int64? IdFilaSefazSat { get; set; }

    public Int64? IdRetornoSefazSat { get; set; }

    public Int64? IdReferenciaClientSat { get; set; }

    public decimal? ValBasePiscofinsSt { get; set; }

    public decimal? ValPisSt { get; set; }

    public decimal? ValCofinsSt { get; set; }

    public decimal? ValBaseCsll { get; set; }

    public decimal? ValCsll { get; set; }

    public decimal? ValPecas { get; set; }

    public decimal? ValServicos { get; set; }

    [MaxLength(10)]
    public string NumeroLoteCartao { get; set; }

    /// <summary>
    /// This property and the four after it carry no length limit. The
    /// FatOperacaoCondicaoUpdateModel constructor does not copy them, so they stay null in an
    /// object it builds.
    /// </summary>
    public string NroDuplicataEL { get; set; }

    public string NroFaturaEL { get; set; }

    public DateTime? DtaVenctoEL { get; set; }

    public int? ClienteTitulo { get; set; }

    public string SiglaIdentificadora { get; set; }
}
