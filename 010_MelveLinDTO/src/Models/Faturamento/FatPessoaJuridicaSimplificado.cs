/*
 * Defines database-mapped DTOs for legal-entity records, together with update, request and display
 * helpers. Column attributes bind each property to a table column name, and data-annotation
 * attributes limit lengths and numeric ranges when a model is validated.
 * FatPessoaJuridicaUpdateModel merges new values from FatPessoaJuridicaModel with the prior
 * Cliente from FatPessoaJuridicaBaseModel. FatPessoaJuridicaEstruturaUpdateModel carries exactly
 * those two inputs. CGCFormatadoModel turns a 14-character CGC string into a punctuated display
 * form and returns any other length unchanged.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento;

/// <summary>
/// A reduced legal-entity projection with its own property names (CGC, IncidePISST, ValBasePCC)
/// that differ in casing from the matching properties in FatPessoaJuridicaModel, so values must be
/// copied between the two types by hand.
/// </summary>
public class FatPessoaJuridicaSimplificado
{
    /// <summary>
    /// Range allows 0 through 99,999,999 and rejects negatives. Because int cannot be null,
    /// Required on it is always satisfied, and the limits come only from Range.
    /// </summary>
    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    [Column("CLIENTE")]
    public int Cliente { get; set; }
    
    /// <summary>
    /// Required rejects null or empty strings during validation, and MaxLength rejects values
    /// longer than 14 characters.
    /// </summary>
    [Required]
    [MaxLength(14)]
    [Column("CGC")]
    public string CGC { get; set; }

    [Required]
    [MaxLength(20)]
    [Column("INSCRICAO_ESTADUAL")]
    public string InscricaoEstadual { get; set; }

    [Column("RAMO_ATIVIDADE")]
    public int? RamoAtividade { get; set; }

    /// <summary>
    /// Limited to 0 through 9999. Unlike every other property in this class, it has no Column
    /// attribute.
    /// </summary>
    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    public int Contador { get; set; }

    [Column("INCIDE_PIS_ST")]
    public char? IncidePISST { get; set; }
    
    [Column("INCIDE_COFINS_ST")]
    public char? IncideCofinsST { get; set; }

    [Column("INCIDE_CSLL")]
    public char? IncideCSLL { get; set; }
    
    [Column("CALCULA_PCC_PECAS")]
    public char? CalculaPCCPecas { get; set; }
    
    [Column("VAL_BASE_PCC")]
    public decimal? ValBasePCC { get; set; }
    
    /// <summary>
    /// Null passes validation, because MaxLength only checks non-null strings; a value of 17 or
    /// more characters fails.
    /// </summary>
    [MaxLength(16)]
    [Column("INSCRICAO_MUNICIPAL")]
    public string? InscricaoMunicipal { get; set; }
    
    [Column("DTA_FUNDACAO")]
    public DateTime? DtaFundacao { get; set; }

    [Column("INDICADOR_INSCRICAO_ESTADUAL")]
    public int? IndicadorInscricaoEstadual { get; set; }
}


/// <summary>
/// Holds only the key used to identify a legal-entity record, and is the type
/// FatPessoaJuridicaEstruturaUpdateModel uses as IdentificadorRegistro.
/// </summary>
public class FatPessoaJuridicaBaseModel
{
    [Required]
    [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
    [Column("CLIENTE")]
    public int Cliente { get; set; }

}

/// <summary>
/// Inherits Cliente, with its range and column mapping, from the base model and adds every other
/// column of the record. Most properties are nullable, so only Cliente, Cgc and Contador are
/// enforced as required.
/// </summary>
public class FatPessoaJuridicaModel : FatPessoaJuridicaBaseModel
{

    [Column("RAMO_ATIVIDADE")]
    public int? RamoAtividade { get; set; }
    
    /// <summary>
    /// Here the CGC column is exposed as Cgc, while FatPessoaJuridicaSimplificado and
    /// CGCFormatadoModel use CGC.
    /// </summary>
    [Required]
    [MaxLength(14)]
    [Column("CGC")]
    public string Cgc { get; set; }
    
    [Column("REGISTRO_JUNTA")]
    public long? RegistroJunta { get; set; }
    
    [Column("DTA_REGISTRO")]
    public DateTime? DtaRegistro { get; set; }
    
    [MaxLength(20)]
    [Column("INSCRICAO_ESTADUAL")]
    public string? InscricaoEstadual { get; set; }
    
    [MaxLength(16)]
    [Column("INSCRICAO_MUNICIPAL")]
    public string? InscricaoMunicipal { get; set; }
    
    [Column("FATURAMENTO_MENSAL")]
    public decimal? FaturamentoMensal { get; set; }

    [Column("NUMERO_EMPREGADOS")]
    public int? NumeroEmpregados { get; set; }
    
    [Column("NUMERO_FILIAIS")]
    public int? NumeroFiliais { get; set; }
    
    [Column("CAPITAL_REGISTRADO")]
    public decimal? CapitalRegistrado { get; set; }
    
    [Column("CAPITAL_INTEGRALIZADO")]
    public decimal? CapitalIntegralizado { get; set; }
    
    [Column("CAPITAL_GIRO")]
    public decimal? CapitalGiro { get; set; }

    [Column("TIPO_SEDE")]
    public char? TipoSede { get; set; }

    [MaxLength(40)]
    [Column("LOCADOR")]
    public string? Locador { get; set; }
    
    [Column("DDD_LOCADOR")]
    public int? DddLocador { get; set; }
    
    [Column("TELEFONE_LOCADOR")]
    public long? TelefoneLocador { get; set; }
    
    [Column("VAL_ALUGUEL_PRESTACAO")]
    public decimal? ValAluguelPrestacao { get; set; }
    
    [Column("VAL_IMOVEL")]
    public decimal? ValImovel { get; set; }
    
    [Column("VAL_ESTOQUE")]
    public decimal? ValEstoque { get; set; }
    
    [Column("VAL_INSTALACAO")]
    public decimal? ValInstalacao { get; set; }
    
    [Column("VAL_SEGURO")]
    public decimal? ValSeguro { get; set; }
    
    [MaxLength(30)]
    [Column("CIA_SEGURADORA")]
    public string? CiaSeguradora { get; set; }
    
    [Column("DTA_FUNDACAO")]
    public DateTime? DtaFundacao { get; set; }
    
    [MaxLength(6)]
    [Column("DN")]
    public string? Dn { get; set; }
    
    [Column("BC_REDUZ")]
    public char? BcReduz { get; set; }
    
    [Column("INCIDE_PIS_ST")]
    public char? IncidePisSt { get; set; }
    
    [Column("INCIDE_COFINS_ST")]
    public char? IncideCofinsSt { get; set; }
    
    [Column("INCIDE_CSLL")]
    public char? IncideCsll { get; set; }
    
    [Column("RAMO_ATIVIDADE2")]
    public int? RamoAtividade2 { get; set; }
    
    [MaxLength(2)]
    [Column("TROCA_FROTA")]
    public string? TrocaFrota { get; set; }
    
    [MaxLength(3)]
    [Column("TAMANHO_FROTA")]
    public string? TamanhoFrota { get; set; }
    
    /// <summary>
    /// Same 0 to 9999 limit as in the simplified model, but here the property is explicitly mapped
    /// to the CONTADOR column.
    /// </summary>
    [Required]
    [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
    [Column("CONTADOR")]
    public int Contador { get; set; }
    
    [Column("EH_ORGAO_PUBLICO")]
    public char? EhOrgaoPublico { get; set; }
    
    [Column("NUMERO_ALVARA")]
    public long? NumeroAlvara { get; set; }
    
    [Column("INSCRICAO_SUFRAMA")]
    public long? InscricaoSuframa { get; set; }
    
    [Column("SUB_RAMO_ATIVIDADE")]
    public long? SubRamoAtividade { get; set; }
    
    [Column("SUB_RAMO_ATIVIDADE2")]
    public long? SubRamoAtividade2 { get; set; }
    
    [Column("VAL_BASE_PCC")]
    public decimal? ValBasePcc { get; set; }
    
    [Column("VAL_OBJETIVO_VENDA")]
    public decimal? ValObjetivoVenda { get; set; }
    
    [Column("VAL_DEVOLUCOES")]
    public decimal? ValDevolucoes { get; set; }
    
    [Column("VAL_IMPOSTO_PAGO")]
    public decimal? ValImpostoPago { get; set; }
    
    [Column("CALCULA_PCC_PECAS")]
    public char? CalculaPccPecas { get; set; }
    
    [MaxLength(6)]
    [Column("NUMERO_DN_MATRIZ")]
    public string? NumeroDnMatriz { get; set; }
    
    [Column("REGIAO")]
    public int? Regiao { get; set; }
    
    [Column("SATELITE")]
    public int? Satelite { get; set; }
    
    [MaxLength(60)]
    [Column("RESPONSAVEL")]
    public string? Responsavel { get; set; }
    
    [MaxLength(10)]
    [Column("CODIGO_CNAE")]
    public string? CodigoCnae { get; set; }

    [Column("INDICADOR_INSCRICAO_ESTADUAL")]
    public int? IndicadorInscricaoEstadual { get; set; }

    [MaxLength(10)]
    [Column("CODIGO_DSH")]
    public string? CodigoDsh { get; set; }

    [Column("CALCULA_PCC_VEICULOS")]
    public char? CalculaPccVeiculos { get; set; }

    /// <summary>
    /// RegularExpressionAttribute must match the entire value, and the char is validated through
    /// its string form, so only 'S' or 'N' pass, and null skips the check.
    /// </summary>
    [Column("PRESTADOR_CAD_PREF_GOIANIA")]
    [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
    public char? PrestadorCadPrefGoiania { get; set; }

    [Column("EH_EMPRESA_DO_GRUPO")]
    public char? EmpresaGrupo { get; set; }

    [Column("IND_NAT_RET")]
    public int? IndNatRet { get; set; }
    
    [MaxLength(15)]
    [Column("DEALER_CODE")]
    public string? DealerCode { get; set; }

    [Column("DTA_VAL_SUFRAMA")]
    public DateTime? DtaValSuframa { get; set; }

    [Column("FAT_AGREGAR_PCC_REINF")]
    public char? FatAgregarPccReinf { get; set; }
    
    [Column("DEDUZIR_IR_PRIMEIRA_PARCELA")]
    public char? DeduzirIrPrimeiraParcela { get; set; }
    
    [Column("TIPO_SERV_PREST_GOIANIA")]
    public int? TipoServPrestGoiania { get; set; }
}

/// <summary>
/// Has no validation attributes, and only CGC is settable; CGCFormatado is computed on each read.
/// </summary>
public class CGCFormatadoModel
{
    public string CGC { get; set; }

    /// <summary>
    /// Expects CGC to be non-null, because Length is read before any other check.
    /// </summary>
    public string CGCFormatado
    {
        get
        {
            // Only 14-character values are formatted. Shorter or longer strings, such as an
            // 11-character one, fall through to the else branch unchanged.
            if(CGC.Length == 14)
            {
                // Parses the string as a long and applies a custom numeric pattern, where each 0
                // is a digit slot and the backslashes emit literal punctuation. For example,
                // "12345678000195" becomes "12.345.678/0001-95". Leading zeros are kept by the
                // zero slots, so "01234567000189" becomes "01.234.567/0001-89". Any non-digit
                // character makes Convert.ToInt64 throw FormatException.
                string formatado = string.Format(@"{0:00\.000\.000\/0000\-00}", Convert.ToInt64(this.CGC));
                return formatado;
            }
            else
            {
                // Returns the stored value as-is, without validating or stripping any characters.
                return this.CGC;
            }
        }
    }
}

/// <summary>
/// Adds the prior Cliente to a full legal-entity record so the key can change along with the data.
/// It has no parameterless constructor.
/// </summary>
public class FatPessoaJuridicaUpdateModel : FatPessoaJuridicaModel
{
    /// <summary>
    /// Prior key value. For example, moving a record from Cliente 5 to 7 yields OriginalCliente 5
    /// and Cliente 7.
    /// </summary>
    public int OriginalCliente { get; set; }

    /// <summary>
    /// Reads registroOriginal only for Cliente and copies every property declared on
    /// FatPessoaJuridicaModel from registroBase, so both arguments must be non-null.
    /// </summary>
    public FatPessoaJuridicaUpdateModel(FatPessoaJuridicaModel registroBase, FatPessoaJuridicaBaseModel registroOriginal)
    {
        OriginalCliente = registroOriginal.Cliente;
        Cliente = registroBase.Cliente;
        RamoAtividade = registroBase.RamoAtividade;
        Cgc = registroBase.Cgc;
        RegistroJunta = registroBase.RegistroJunta;
        DtaRegistro = registroBase.DtaRegistro;
        InscricaoEstadual = registroBase.InscricaoEstadual;
        InscricaoMunicipal = registroBase.InscricaoMunicipal;
        FaturamentoMensal = registroBase.FaturamentoMensal;
        NumeroEmpregados = registroBase.NumeroEmpregados;
        NumeroFiliais = registroBase.NumeroFiliais;
        CapitalRegistrado = registroBase.CapitalRegistrado;
        CapitalIntegralizado = registroBase.CapitalIntegralizado;
        CapitalGiro = registroBase.CapitalGiro;
        TipoSede = registroBase.TipoSede;
        Locador = registroBase.Locador;
        DddLocador = registroBase.DddLocador;
        TelefoneLocador = registroBase.TelefoneLocador;
        ValAluguelPrestacao = registroBase.ValAluguelPrestacao;
        ValImovel = registroBase.ValImovel;
        ValEstoque = registroBase.ValEstoque;
        ValInstalacao = registroBase.ValInstalacao;
        ValSeguro = registroBase.ValSeguro;
        CiaSeguradora = registroBase.CiaSeguradora;
        DtaFundacao = registroBase.DtaFundacao;
        Dn = registroBase.Dn;
        BcReduz = registroBase.BcReduz;
        IncidePisSt = registroBase.IncidePisSt;
        IncideCofinsSt = registroBase.IncideCofinsSt;
        IncideCsll = registroBase.IncideCsll;
        RamoAtividade2 = registroBase.RamoAtividade2;
        TrocaFrota = registroBase.TrocaFrota;
        TamanhoFrota = registroBase.TamanhoFrota;
        Contador = registroBase.Contador;
        EhOrgaoPublico = registroBase.EhOrgaoPublico;
        NumeroAlvara = registroBase.NumeroAlvara;
        InscricaoSuframa = registroBase.InscricaoSuframa;
        SubRamoAtividade = registroBase.SubRamoAtividade;
        SubRamoAtividade2 = registroBase.SubRamoAtividade2;
        ValBasePcc = registroBase.ValBasePcc;
        ValObjetivoVenda = registroBase.ValObjetivoVenda;
        ValDevolucoes = registroBase.ValDevolucoes;
        ValImpostoPago = registroBase.ValImpostoPago;
        CalculaPccPecas = registroBase.CalculaPccPecas;
        NumeroDnMatriz = registroBase.NumeroDnMatriz;
        Regiao = registroBase.Regiao;
        Satelite = registroBase.Satelite;
        Responsavel = registroBase.Responsavel;
        CodigoCnae = registroBase.CodigoCnae;
        IndicadorInscricaoEstadual = registroBase.IndicadorInscricaoEstadual;
        CodigoDsh = registroBase.CodigoDsh;
        CalculaPccVeiculos = registroBase.CalculaPccVeiculos;
        PrestadorCadPrefGoiania = registroBase.PrestadorCadPrefGoiania;
        IndNatRet = registroBase.IndNatRet;
        DealerCode = registroBase.DealerCode;
        EmpresaGrupo = registroBase.EmpresaGrupo;
        DtaValSuframa = registroBase.DtaValSuframa;
        FatAgregarPccReinf = registroBase.FatAgregarPccReinf;
        DeduzirIrPrimeiraParcela = registroBase.DeduzirIrPrimeiraParcela;
        TipoServPrestGoiania = registroBase.TipoServPrestGoiania;
    }
}

/// <summary>
/// Its two properties have exactly the types of FatPessoaJuridicaUpdateModel's constructor
/// parameters, namely the new data and the prior key.
/// </summary>
public class FatPessoaJuridicaEstruturaUpdateModel
{
	public FatPessoaJuridicaModel NovosDadosRegistro { get; set; }
	public FatPessoaJuridicaBaseModel IdentificadorRegistro { get; set; }

}

/// <summary>
/// Wraps one legal-entity record with Empresa and Revenda integers, which carry no validation
/// attributes here.
/// </summary>
public class FatPessoaJuridicaRequestModel
{
	public int Empresa { get; set; }
	public int Revenda { get; set; }
	public FatPessoaJuridicaModel Registro { get; set; }
}
