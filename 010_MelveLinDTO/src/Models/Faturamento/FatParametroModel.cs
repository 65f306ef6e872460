/*
 * Holds the settings of one Empresa and Revenda pair as plain properties with validation
 * attributes and no behaviour. Most entries are S/N switches checked by a regular expression. One
 * field takes a credit-block code from 0 to 5 and one takes P or G. The rest are day counts,
 * percentages, a money base and folder paths, and none of these is checked.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento;

public class FatParametroModel
{
    /// <summary>
    /// A non-nullable int is never null, so Required always passes here, and an omitted Empresa
    /// arrives as 0.
    /// </summary>
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    /// <summary>
    /// RegularExpressionAttribute must match the whole value, so only "S" or "N" pass, while "s",
    /// "SN" or "X" fail. A null or empty string is not checked and passes, so a flag can be left
    /// unset.
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? ObrigaCamposCliEspecial { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? ObrigaCamposCliNormal { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? ObrigaCamposCliProspeccao { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? ObrigaCamposCliListaNegra { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? ObrigaCamposCliOuro { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? ObrigaCamposCliPrata { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? ObrigaCamposCliBronze { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? UtilRefCtcfop { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? DescDespLancContabil { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? ObrigarInfCodMunicipioVal { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? UtilizaIntegracaoGetCep { get; set; }

    /// <summary>
    /// No range is set on DiasNotificacao or on the three DashPercent values, so negatives and null
    /// are accepted as given.
    /// </summary>
    public int? DiasNotificacao { get; set; }

    public decimal? DashPercent1 { get; set; }

    public decimal? DashPercent2 { get; set; }

    public decimal? DashPercent3 { get; set; }

    /// <summary>
    /// Only a single digit from 0 to 5 passes, because the pattern must cover the whole string: "3"
    /// passes, "6" or "03" fail, and null passes. The error message spells out what each code
    /// means.
    /// </summary>
    [RegularExpression("[012345]", ErrorMessage = "Apenas números entre 0 e 5..: " +
                                                    "0 -> Sem bloqueio " +
                                                    "1 -> Crédito normal " +
                                                    "2 -> Consultar antes " +
                                                    "3 -> Crédito suspenso " +
                                                    "4 -> Advogado " +
                                                    "5 -> Venda suspensa")]
    public string? BloqueioCredito { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? MarcarIncidePisSt { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? MarcarIncideCofinsSt { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? MarcarIncideCsll { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? MarcarTributaPccPecas { get; set; }

    /// <summary>
    /// Not validated: any decimal, negative included, or null is accepted.
    /// </summary>
    public decimal? ValorInicialBasePcc { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? AprovaDespesasMaisUsuarios { get; set; }
    
    /// <summary>
    /// This folder path, like DirArquivoDoccob, DirPastaDocDespesas and DirNotaFiscal, has no
    /// length or format check.
    /// </summary>
    public string? DirPastaHistCli { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? MarcarImprimirLiquidoNF { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? ConhecimentoFreteAutomatico { get; set; }
    
    public string? DirArquivoDoccob { get; set; }
    
    public string? DirPastaDocDespesas { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? UsaControleDocDespesas { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? BloquearDtaEntrada { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public string? HabilitaTimerFC { get; set; }

    /// <summary>
    /// On a char? the attribute validates the character's string form, so 'S' and 'N' pass, other
    /// characters fail and null passes.
    /// </summary>
    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public char? IntegraNotafiscalApi { get; set; }
    
    public string? DirNotaFiscal { get; set; }
    
    /// <summary>
    /// Only an uppercase 'P' or 'G' is accepted, and null passes.
    /// </summary>
    [RegularExpression("[PG]", ErrorMessage = "Apenas os caracteres (P)asta ou (G)rade são permitidos")]
    public char? TipoArmazenamento { get; set; }

    [RegularExpression("[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
    public char? UtilizaIntegracaoZeev { get; set; }
}
