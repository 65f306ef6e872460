/*
 * Describes one card layout configuration row. Each property is mapped through Column to an
 * upper-case, underscore-separated column name, and DataAnnotations attributes limit its accepted
 * values. Only Administradora and Descricao are non-nullable; every other property is an int? or
 * string?, and Range and MaxLength accept null, so whole groups of fields can be left unset. The
 * attributes do nothing by themselves: the limits apply only when something runs DataAnnotations
 * validation on an instance. The fields form families (Ini, Fim, Dec, Detalhe), and each property
 * is checked on its own.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinLayoutCartaoModel
    {
        /// <summary>
        /// Required never fails on a non-nullable int, because it always has a value. The Range
        /// lower bound is what rejects the default 0: an unset Administradora is 0 and gets the
        /// range message, 999999 passes, and 1000000 fails.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Número da administradora entre 1 e 999999.")]
        [Column("ADMINISTRADORA")]
        public int Administradora { get; set; }

        /// <summary>
        /// Required rejects null, "" and whitespace-only text by default. MaxLength then limits the
        /// length to 40, so a 41-character description fails.
        /// </summary>
        [Required]
        [MaxLength(40)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Optional identifier of up to 10 characters. Null and the empty string both pass.
        /// </summary>
        [MaxLength(10)]
        [Column("ID_DETALHE")]
        public string? IdDetalhe { get; set; }

        /// <summary>
        /// Every Ini and Fim bound in this class follows the same rule. Null passes, 0 fails, 1
        /// through 9999 pass, and 10000 fails.
        /// </summary>
        [Range(1, 9999, ErrorMessage = "Número Início detalhe entre 1 e 9999.")]
        [Column("INI_DETALHE")]
        public int? IniDetalhe { get; set; }

        /// <summary>
        /// The Fim value is never compared with its Ini partner. IniDetalhe 80 with FimDetalhe 20
        /// still validates.
        /// </summary>
        [Range(1, 9999, ErrorMessage = "Número fim detalhe entre 1 e 9999.")]
        [Column("FIM_DETALHE")]
        public int? FimDetalhe { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início documento entre 1 e 9999.")]
        [Column("INI_DOCUMENTO")]
        public int? IniDocumento { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim documento entre 1 e 9999.")]
        [Column("FIM_DOCUMENTO")]
        public int? FimDocumento { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início parcela entre 1 e 9999.")]
        [Column("INI_PARCELA")]
        public int? IniParcela { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim parcela entre 1 e 9999.")]
        [Column("FIM_PARCELA")]
        public int? FimParcela { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início data crédito entre 1 e 9999.")]
        [Column("INI_DTA_CREDITO")]
        public int? IniDtaCredito { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim data crédito entre 1 e 9999.")]
        [Column("FIM_DTA_CREDITO")]
        public int? FimDtaCredito { get; set; }

        /// <summary>
        /// Free text of up to 12 characters. The class does not parse or check its contents.
        /// </summary>
        [MaxLength(12)]
        [Column("FORMATO_DTA_CREDITO")]
        public string? FormatoDtaCredito { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início valor crédito entre 1 e 9999.")]
        [Column("INI_VAL_CREDITO")]
        public int? IniValCredito { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim valor crédito entre 1 e 9999.")]
        [Column("FIM_VAL_CREDITO")]
        public int? FimValCredito { get; set; }

        /// <summary>
        /// Dec fields accept only 1 through 9, so 0 is rejected. Null is the only way to leave one
        /// empty.
        /// </summary>
        [Range(1, 9, ErrorMessage = "Número dec. valor crédito entre 1 e 9.")]
        [Column("DEC_VAL_CREDITO")]
        public int? DecValCredito { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início valor desconto entre 1 e 9999.")]
        [Column("INI_VAL_DESCONTO")]
        public int? IniValDesconto { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim valor desconto entre 1 e 9999.")]
        [Column("FIM_VAL_DESCONTO")]
        public int? FimValDesconto { get; set; }

        [Range(1, 9, ErrorMessage = "Número dec. valor desconto entre 1 e 9.")]
        [Column("DEC_VAL_DESCONTO")]
        public int? DecValDesconto { get; set; }

        /// <summary>
        /// Text of up to 100 characters, stored separately from its own Ini, Fim and Detalhe fields
        /// below.
        /// </summary>
        [MaxLength(100)]
        [Column("STATUS_CREDITO")]
        public string? StatusCredito { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início status crédito entre 1 e 9999.")]
        [Column("INI_STATUS_CREDITO")]
        public int? IniStatusCredito { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim status crédito entre 1 e 9999.")]
        [Column("FIM_STATUS_CREDITO")]
        public int? FimStatusCredito { get; set; }

        [MaxLength(100)]
        [Column("TRANSACAO")]
        public string? Transacao { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início transação entre 1 e 9999.")]
        [Column("INI_TRANSACAO")]
        public int? IniTransacao { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim transação entre 1 e 9999.")]
        [Column("FIM_TRANSACAO")]
        public int? FimTransacao { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início empresa entre 1 e 9999.")]
        [Column("INI_EMPRESA")]
        public int? IniEmpresa { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim empresa entre 1 e 9999.")]
        [Column("FIM_EMPRESA")]
        public int? FimEmpresa { get; set; }

        /// <summary>
        /// Every Detalhe field accepts 1 through 9 or null. Each family's Detalhe is validated
        /// independently, so different families may hold different values.
        /// </summary>
        [Range(1, 9, ErrorMessage = "Número detalhe documento entre 1 e 9.")]
        [Column("DETALHE_DOCUMENTO")]
        public int? DetalheDocumento { get; set; }

        [Range(1, 9, ErrorMessage = "Número detalhe parcela entre 1 e 9.")]
        [Column("DETALHE_PARCELA")]
        public int? DetalheParcela { get; set; }

        [Range(1, 9, ErrorMessage = "Número detalhe data crédito entre 1 e 9.")]
        [Column("DETALHE_DTA_CREDITO")]
        public int? DetalheDtaCredito { get; set; }

        [Range(1, 9, ErrorMessage = "Número detalhe valor crédito entre 1 e 9.")]
        [Column("DETALHE_VAL_CREDITO")]
        public int? DetalheValCredito { get; set; }

        [Range(1, 9, ErrorMessage = "Número detalhe valor desconto entre 1 e 9.")]
        [Column("DETALHE_VAL_DESCONTO")]
        public int? DetalheValDesconto { get; set; }

        [Range(1, 9, ErrorMessage = "Número detalhe status crédito entre 1 e 9.")]
        [Column("DETALHE_STATUS_CREDITO")]
        public int? DetalheStatusCredito { get; set; }

        [Range(1, 9, ErrorMessage = "Número detalhe transação entre 1 e 9.")]
        [Column("DETALHE_TRANSACAO")]
        public int? DetalheTransacao { get; set; }

        [Range(1, 9, ErrorMessage = "Número detalhe empresa entre 1 e 9.")]
        [Column("DETALHE_EMPRESA")]
        public int? DetalheEmpresa { get; set; }

        /// <summary>
        /// DetalheNSU is declared among the other Detalhe fields, away from its IniNSU and FimNSU
        /// pair further down.
        /// </summary>
        [Range(1, 9, ErrorMessage = "Número detalhe NSU entre 1 e 9.")]
        [Column("DETALHE_NSU")]
        public int? DetalheNSU { get; set; }

        /// <summary>
        /// Second identifier with the same 10-character limit as IdDetalhe, but stored in its own
        /// column.
        /// </summary>
        [MaxLength(10)]
        [Column("ID_DETALHE_2")]
        public string? IdDetalhe2 { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início NSU entre 1 e 9999.")]
        [Column("INI_NSU")]
        public int? IniNSU { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim NSU entre 1 e 9999.")]
        [Column("FIM_NSU")]
        public int? FimNSU { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início data emissão entre 1 e 9999.")]
        [Column("INI_DTA_EMISSAO")]
        public int? IniDtaEmissao { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim data emissão entre 1 e 9999.")]
        [Column("FIM_DTA_EMISSAO")]
        public int? FimDtaEmissao { get; set; }

        /// <summary>
        /// Same 12-character free-text rule as FormatoDtaCredito, applied to the emission group.
        /// </summary>
        [MaxLength(12)]
        [Column("FORMATO_DTA_EMISSAO")]
        public string? FormatoDtaEmissao { get; set; }

        [Range(1, 9, ErrorMessage = "Número detalhe data emissão entre 1 e 9.")]
        [Column("DETALHE_DTA_EMISSAO")]
        public int? DetalheDtaEmissao { get; set; }

        /// <summary>
        /// Starts the ResumoVenda family, which repeats the pattern of a text field plus Ini, Fim
        /// and Detalhe bounds.
        /// </summary>
        [MaxLength(100)]
        [Column("STATUS_RESUMO_VENDA")]
        public string? StatusResumoVenda { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início resumo venda entre 1 e 9999.")]
        [Column("INI_RESUMO_VENDA")]
        public int? IniResumoVenda { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim resumo venda entre 1 e 9999.")]
        [Column("FIM_RESUMO_VENDA")]
        public int? FimResumoVenda { get; set; }

        [Range(1, 9, ErrorMessage = "Número xxxxxxxx entre 1 e 9.")]
        [Column("DETALHE_RESUMO_VENDA")]
        public int? DetalheResumoVenda { get; set; }

        [Range(1, 9999, ErrorMessage = "Número início status resumo venda entre 1 e 9999.")]
        [Column("INI_STATUS_RESUMO_VENDA")]
        public int? IniStatusResumoVenda { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim status resumo venda entre 1 e 9999.")]
        [Column("FIM_STATUS_RESUMO_VENDA")]
        public int? FimStatusResumoVenda { get; set; }

        [Range(1, 9, ErrorMessage = "Número detalhe status resumo venda entre 1 e 9.")]
        [Column("DETALHE_STATUS_RESUMO_VENDA")]
        public int? DetalheStatusResumoVenda { get; set; }

        /// <summary>
        /// Column strings are used exactly as written and do not follow property renames. Here
        /// INI_VALCRED_RESUMO_VENDA and DEC_VAL_CRED_RESUMO_VENDA are spelled differently, so each
        /// must match its table column verbatim.
        /// </summary>
        [Range(1, 9999, ErrorMessage = "Número início valor crédito resumo venda entre 1 e 9999.")]
        [Column("INI_VALCRED_RESUMO_VENDA")]
        public int? IniValcredResumoVenda { get; set; }

        [Range(1, 9999, ErrorMessage = "Número fim valor crédito resumo venda entre 1 e 9999.")]
        [Column("FIM_VALCRED_RESUMO_VENDA")]
        public int? FimValcredResumoVenda { get; set; }

        [Range(1, 9, ErrorMessage = "Número dec. valor crédito resumo entre 1 e 9.")]
        [Column("DEC_VAL_CRED_RESUMO_VENDA")]
        public int? DecValCredResumoVenda { get; set; }

        [Range(1, 9, ErrorMessage = "Número detalhe valor crédito resumo venda entre 1 e 9.")]
        [Column("DETALHE_VALCRED_RESUMO_VENDA")]
        public int? DetalheValcredResumoVenda { get; set; }
    }
}
