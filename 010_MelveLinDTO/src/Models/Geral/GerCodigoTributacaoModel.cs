/*
 * Defines the validated tax-code record GerCodigoTributacaoModel and several unvalidated shapes
 * around it. These are code/description pairs for a combo and a return, parameter sets for the
 * client, ICMS and taxation, and the wide CodigoTributacaoRefCodigoFiscalResult row. Only the main
 * model carries validation attributes. The shapes use different types for the same idea: BaseICM
 * is decimal in the main model but BaseIcm is double in ParametrosTributacaoModel, and
 * Substituicao is a string in one and a char in the other.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerCodigoTributacaoModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int CodigoTributacao { get; set; }

        /// <summary>
        /// [Required] already rejects empty strings, so together these rules allow 1 to 30
        /// characters.
        /// </summary>
        [Required]
        [StringLength(30, MinimumLength = 1)]
        public string DesCodigoTributacao { get; set; }

        /// <summary>
        /// [Required] cannot fail on a non-nullable decimal, so 0 is accepted as a base.
        /// </summary>
        [Required]
        public decimal BaseICM { get; set; }

        /// <summary>
        /// Stored as a one-character string so the regex can check it. RegularExpression must match
        /// the whole value, so 'N' and 'S' pass and 'NS' or 'n' fail.
        /// </summary>
        [Required]
        [StringLength(1, MinimumLength = 1)]
        [RegularExpression("[NS]", ErrorMessage = "N -> Não Utiliza Substituição Tributária  S -> Utiliza Substituição Tributária")]
        public string Substituicao { get; set; }

        [Required]
        [StringLength(3, MinimumLength = 1)]
        public string CodigoNF { get; set; }

        /// <summary>
        /// Same pattern as Substituicao: exactly one digit from 1 to 5. For example, '6' fails, and
        /// '12' fails both the regex and StringLength.
        /// </summary>
        [Required]
        [StringLength(1, MinimumLength = 1)]
        [RegularExpression("[12345]", ErrorMessage = "1 -> Operação Tributada  2 -> Operação Não Tributada  3 -> Outras  4 -> Itens Tributados  5 -> Serviço com aliquota específica")]
        public string OperacaoFiscal { get; set; }

        /// <summary>
        /// Each of the three ECF codes must have 1 or 2 characters, and all three are required.
        /// </summary>
        [Required]
        [StringLength(2, MinimumLength = 1)]
        public string CodigoECFDE { get; set; }

        [Required]
        [StringLength(2, MinimumLength = 1)]
        public string CodigoECFFE { get; set; }

        [Required]
        [StringLength(2, MinimumLength = 1)]
        public string CodigoECFEx { get; set; }

        /// <summary>
        /// Not required. As a non-nullable decimal, it holds 0 unless set.
        /// </summary>
        public decimal AliquotaISSQN { get; set; }

        /// <summary>
        /// StringLength skips null, so on these optional fields the length bounds apply only when a
        /// value is present.
        /// </summary>
        [StringLength(1, MinimumLength = 1)]
        public string BCredIsenOut { get; set; }

        [StringLength(3, MinimumLength = 1)]
        public string CodigoCST { get; set; }

        /// <summary>
        /// Range(0, 8) accepts nine values. For example, 9 or -1 fails.
        /// </summary>
        [Range(0, 8)]
        public int Origem { get; set; }

        [StringLength(3, MinimumLength = 1)]
        public string CodigoCSTOutro { get; set; }
        public decimal BaseICMSNormal { get; set; }
        public decimal PctBaseICMSRetido { get; set; }

        [StringLength(1, MinimumLength = 1)]
        public string ObrigarCSTOutroVeicUsados { get; set; }
        public decimal PercRedBaseICM { get; set; }
        /// <summary>
        /// Nullable one-character flags with no pattern check, unlike Substituicao.
        /// </summary>
        public char? GravaIsentoOutros { get; set; }

        public char? ReduzIpiComBaseicmstst { get; set; }
    }

    /// <summary>
    /// Code and description pair with no validation, shaped for a combo list.
    /// </summary>
    public class ComboGerCodigoTributacao
    {
        public int CodigoTributacao { get; set; }
        public string DesCodigoTributacao { get; set; }
    }

    /// <summary>
    /// Client-side inputs for choosing a tax code. Nullable members can be absent, while
    /// IcmsStPelaDifal is a plain bool that defaults to false.
    /// </summary>
    public class ParametrosClienteParaCodigoTributacaoModel
    {
        public string EnderecoEntrega { get; set; }
        public int? CategoriaCliente { get; set; }
        public char? IncluiIpiNaBaseDoIcms { get; set; }
        public double? CargaTributariaMedia { get; set; }
        public bool IcmsStPelaDifal { get; set; }
    }

    /// <summary>
    /// AliquotaIcms and IcmsRetido are non-nullable doubles, while the single-character flags are
    /// char? and PctFecop is double?.
    /// </summary>
    public class ParametrosIcmsParaCodigoTributacaoModel
    {
        public int CodfiscalOperacao { get; set; }
        public char? SomaIcmsRetidoNota { get; set; }
        public double AliquotaIcms { get; set; }
        public double IcmsRetido { get; set; }
        public char? CalcIcmsRetidoSemSomarNf { get; set; }
        public char? SomaIcmsRetidoNotaDe { get; set; }
        public char? SomaIcmsRetidoNotaPf { get; set; }
        public char? CalcularIcmsStBruto { get; set; }
        public double? PctFecop { get; set; }
    }

    /// <summary>
    /// Reduced tax-code view. OperacaoFiscal is an int and Substituicao a char here, unlike the
    /// string forms validated in GerCodigoTributacaoModel. For example, "3" becomes 3 only through
    /// an explicit conversion.
    /// </summary>
    public class ParametrosTributacaoModel
    {
        public int OperacaoFiscal { get; set; }
        public char Substituicao { get; set; }
        public double BaseIcm { get; set; }
        public double? PctBaseIcmsRetido { get; set; }
    }

    /// <summary>
    /// Unlike ComboGerCodigoTributacao, CodigoTributacao here is a string, so leading zeros or
    /// non-numeric text are kept as they are.
    /// </summary>
    public class RetornaCodigoTributacao
    {
        public string CodigoTributacao { get; set; }
        public string DesCodigoTributacao { get; set; }
    }

    /// <summary>
    /// Wide row combining tax-code, fiscal-operation and category fields. AliquotaIcms, IcmRetido
    /// and Perdesconto are long here and hold whole numbers only, whereas
    /// ParametrosIcmsParaCodigoTributacaoModel holds AliquotaIcms as double.
    /// </summary>
    public class CodigoTributacaoRefCodigoFiscalResult
    {
        public char? UtilizaPecas { get; set; }
        public int CodigoTributacaoOri { get; set; }
        public char? UtilizaVeiculos { get; set; }
        public char? UtilizaVeiculosNovos { get; set; }
        public char? UtilizaVeiculosUsados { get; set; }
        public char? UtilizaOficina { get; set; }
        public char? UtilizaDespesas { get; set; }
        public char? UtilizaDesclivre { get; set; }
        public long? PctMargemLucroCfop { get; set; }
        public string TipoTransacao { get; set; }
        public string Uf { get; set; }
        public string Categoria { get; set; }
        public int CodigoTributacao { get; set; }
        public int CodfiscalOperacao { get; set; }
        public string Situacao { get; set; }
        public string OperacaoFiscal { get; set; }
        public string DesSituacao { get; set; }
        public string DesCodfiscalOperacao { get; set; }
        public long AliquotaIcms { get; set; }
        public long IcmRetido { get; set; }
        public char IcmRetidoSubst { get; set; }
        public char SomaIcmsRetido { get; set; }
        public char ArredondaIcms { get; set; }
        public string CodigoEcf { get; set; }
        public char PagaComissao { get; set; }
        public char EnviaGarantia { get; set; }
        public string DesTipoTransacao { get; set; }
        public char Tipo { get; set; }
        public char SubtipoTransacao { get; set; }
        public char? AtualizaDemanda { get; set; }
        public char Valorizacao { get; set; }
        public char? CalculaPisCofins { get; set; }
        public string DesCategoriaCliente { get; set; }
        public int? LinhaRmp { get; set; }
        public int? LinhaRmpVw { get; set; }
        public char? ConhecimentoFrete { get; set; }
        public long? ObjetivoVendas { get; set; }
        public long? Perdesconto { get; set; }
        public char? IndicaContrato { get; set; }
        public long? VendasRealizadas { get; set; }
        public char? IndicaSeguradora { get; set; }
        public char? IssRetido { get; set; }
        public string Nome { get; set; }
        public char? Armazenagem { get; set; }
    }
}
