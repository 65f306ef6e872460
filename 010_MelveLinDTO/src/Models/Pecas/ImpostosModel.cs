/*
 * Plain tax data carriers for parts pricing, with no logic except one computed flag.
 * ModeloDeImposto groups value, rate and base for one tax, and PecItemImpostosModel holds one of
 * these for each of IPI, PIS/COFINS, retained ICMS and ICMS, together with totals. Two NFA
 * adjustment input shapes sit side by side: CalculoImpostosNfaAjusteModel uses doubles, while
 * ImpostosNfaAjusteParameters uses a decimal margin and percentages. ImpostosNfaAjusteModel holds
 * the per-tax results. Nullable members let a caller tell a missing base, rate or value apart from
 * zero.
 */
namespace MelveLin.DTO.Models.Pecas {
    public class ModeloDeImposto {
        public double Valor { get; set; }
        public double Aliquota { get; set; }
        public double Base { get; set; }
    }

    /// <summary>
    /// A struct, so assigning or returning it copies both numbers, and changing a copy leaves the
    /// original unchanged.
    /// </summary>
    public struct ValoresImposto {
        public double BaseImposto { get; set; }
        public double ValorImposto { get; set; }
    }

    /// <summary>
    /// All four are nullable, so a missing base or rate stays null instead of reading as 0.
    /// </summary>
    public class BaseAliquotaPisCofinsModel {
        public double? BasePis { get; set; }
        public double? BaseCofins { get; set; }
        public double? AliquotaPis { get; set; }
        public double? AliquotaCofins { get; set; }
    }
    public class CalculoImpostosNfaAjusteModel {
        public int CodTributacao { get; set; }
        public int CodFiscalOper { get; set; }
        public double? perMargemLucro { get; set; }
        public double Valortotal { get; set; }
        public bool PestPecas_St { get; set; }
        public string EntradaSaida { get; set; }
        public string calculaPisCofins { get; set; }
        /// <summary>
        /// Both the plain PctPis/PctCofins pair and the nullable PercentPis/PercentCofins pair are
        /// carried; nothing here links them or checks one against the other.
        /// </summary>
        public double PctPis { get; set; }
        public double PctCofins { get; set; }
        public double? PercentPis { get; set; }
        public double? PercentCofins { get; set; }
    }

    public class ImpostosNfaAjusteModel {
        public double BasePis { get; set; }
        public double AliquotaPis { get; set; }
        public double ValorPis { get; set; }
        public double BaseCofins { get; set; }
        public double AliquotaCofins { get; set; }
        public double ValorCofins { get; set; }
        public double BaseIcms { get; set; }
        /// <summary>
        /// Only the ICMS rate and value and the ICMSOutros rate are nullable in this result; every
        /// other amount defaults to 0 when unset.
        /// </summary>
        public double? AliquotaIcms { get; set; }
        public double? ValorIcms { get; set; }
        public double BaseICMSOutros { get; set; }
        public double? AliquotaICMSOutros { get; set; }
        public double ValorICMSOutros { get; set; }
        public double BaseICMSRet { get; set; }
        public double ValorICMSRet { get; set; }
        public double Outros { get; set; }
        public double Isento { get; set; }
    }

    public class ParametrosItemParaCalculoDeImpostosModel {
        public long? Ncm { get; set; }
        public int CodigoTributacaoSaida { get; set; }
        public double PrecoPublicoAtual { get; set; }
        public char? ItemDeFabrica { get; set; }
        public int? CodigoTributSaidaGratuidade { get; set; }
    }

    public class PecItemImpostosModel {
        public ModeloDeImposto Ipi { get; set; }
        public ModeloDeImposto PisCofins { get; set; }
        public ModeloDeImposto IcmsRetido { get; set; }
        public ModeloDeImposto Icms { get; set; }
        public double? ValorIcmsComoDesconto { get; set; }
        public double? ValorIcmsOperacaoPropria { get; set; }
        public double ValorImpostoGlobal { get; set; }
        public int criterioBaseIPI { get; set; }
    }

    public class ParametrosParaCalculoDeImpostosModel {
        public int CodigoCliente { get; set; }
        public bool UsaRentabilidadeReal { get; set; }
        public string TipoTransacao { get; set; }
        public int IndicadorDePresenca { get; set; }
        public int CodigoTributacaoTarifaReduzida { get; set; }
        public string UfRevenda { get; set; }
        public bool CalculaPisCofins { get; set; }
        public int? CodigoDepartamento { get; set; }
        public char? ConsiderarIcmsRent { get; set; }
        /// <summary>
        /// Read-only and derived from ConsiderarIcmsRent: null falls back to 'N', so only an exact
        /// uppercase 'S' gives true, and 's', 'N' or null all give false.
        /// </summary>
        public bool RevendaConsideraIcmsRent => ConsiderarIcmsRent.GetValueOrDefault('N') == 'S';
        public int? CategoriaPecaSubstituicaoTributaria { get; set; }
        /// <summary>
        /// A non-nullable char, so an unset value is '\0', not a letter.
        /// </summary>
        public char BaseCalculoIcmsRetido { get; set; }
        public bool PossuiInscricaoSuframa { get; set; }
        public bool ExcluiIcmsBasePisCofins { get; set; }
        public bool ExcluiFcpPisCofins { get; set; }
    }

    public class ImpostosNfaAjusteParameters {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int CodTributacao { get; set; }
        public int CodFiscalOperacao { get; set; }
        /// <summary>
        /// Margin and PIS/COFINS percentages are decimal here, whereas the matching fields of
        /// CalculoImpostosNfaAjusteModel are double, so moving values between the two needs
        /// explicit conversion.
        /// </summary>
        public decimal? MargemLucro { get; set; }
        public double ValorItem { get; set; }
        public bool EstPecasSt { get; set; }
        public string EntradaSaida { get; set; }
        public string CalculaPisCofins { get; set; }
        public decimal PctPis { get; set; }
        public decimal PctCofins { get; set; }
        public double? PercentPis { get; set; }
        public double? PercentCofins { get; set; }
    }

    public class ParametrosCalculoReducaoIcms {
        public char OperFiscal { get; set; }
        public bool IcmsRetPorSubst { get; set; }
        public decimal PctBaseICMItem { get; set; }
        /// <summary>
        /// Nullable, unlike OperFiscal, so a missing value can be told apart from a set character.
        /// </summary>
        public char? BcRedIsenOut { get; set; }
    }

    public class TransacaoIncluiIpiModel {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoTransacao { get; set; }
        public int CodigoItemEstoque { get; set; }
        public int CodigoCliente { get; set; }
        public int CodigoTributacao { get; set; }
        public bool BotaoQuantidade { get; set; }
    }
}
