/*
 * Describes a row keyed by Empresa, Revenda, NroOs, NumeroDn and Lancamento, with the full set of
 * columns in a derived model. The key class validates digit counts and string lengths. The derived
 * class adds status, flags, dates, amounts, the Credito and Debito figures and free-text
 * descriptions, most of them nullable so absent values stay null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcSgSolicitacaoBaseModel
    {
        [Required]
        [Column("EMPRESA")]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Column("NRO_OS")]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        /// <summary>
        /// MaxLength(6) rejects a seventh character, and Required also rejects null, empty and
        /// whitespace-only strings.
        /// </summary>
        [Required]
        [Column("NUMERO_DN")]
        [MaxLength(6)]
        public string NumeroDn { get; set; }

        [Required]
        [Column("LANCAMENTO")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Lancamento { get; set; }
    }
    /// <summary>
    /// Inherits the key fields together with their attributes, so validating this model checks the
    /// base constraints as well as its own.
    /// </summary>
    public class GmcSgSolicitacaoModel : GmcSgSolicitacaoBaseModel
    {
        [Column("SC_LINHA")]
        public int? ScLinha { get; set; }

        /// <summary>
        /// Range(0, 99) holds Status to two digits: 99 passes, while 100 or any negative value
        /// fails.
        /// </summary>
        [Required]
        [Column("STATUS")]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Status { get; set; }

        [Column("DTA_SOLICITACAO")]
        public DateTime? DtaSolicitacao { get; set; }

        /// <summary>
        /// Required cannot fail on a non-nullable char, since '\0' is still a value. The check only
        /// takes effect on nullable or reference types.
        /// </summary>
        [Required]
        [Column("ENVIAR")]
        public char Enviar { get; set; }

        [Required]
        [Column("CONJUNTO")]
        public char Conjunto { get; set; }

        [Required]
        [Column("COM_ENGENHARIA")]
        public char ComEngenharia { get; set; }

        [Column("INDICADOR")]
        public char? Indicador { get; set; }

        /// <summary>
        /// MaxLength lets a null value pass, so these optional strings are checked only when set. A
        /// five-character code, for example, fails here.
        /// </summary>
        [MaxLength(4)]
        [Column("CODIGO_AUTORIZACAO")]
        public string? CodigoAutorizacao { get; set; }

        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }

        [MaxLength(3)]
        [Column("DEFEITO")]
        public string? Defeito { get; set; }

        [MaxLength(3)]
        [Column("ESTORNO")]
        public string? Estorno { get; set; }

        /// <summary>
        /// The nine-digit bound 999999999 fits in an int, whose maximum is 2147483647, so every
        /// valid value can be represented.
        /// </summary>
        [Required]
        [Column("SERVICO")]
        [Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
        public int Servico { get; set; }

        [Column("DTA_TRANSMISSAO")]
        public DateTime? DtaTransmissao { get; set; }

        [Column("VAL_CONJUNTO")]
        public decimal? ValConjunto { get; set; }

        [Column("QUANTIDADE_DEFEITUOSA")]
        public int? QuantidadeDefeituosa { get; set; }

        [Column("VAL_DEFEITUOSAS")]
        public decimal? ValDefeituosas { get; set; }

        [Column("TOTAL_HORAS")]
        public double? TotalHoras { get; set; }

        [Column("VAL_OUTROS")]
        public decimal? ValOutros { get; set; }

        [Column("CASO_INDICADOR")]
        public char? CasoIndicador { get; set; }

        [Column("NOTA_CREDITO")]
        public int? NotaCredito { get; set; }

        [Column("NOTA_DEBITO")]
        public int? NotaDebito { get; set; }

        [Column("DTA_CREDITO")]
        public DateTime? DtaCredito { get; set; }

        [Column("TOTAL_CREDITO")]
        public decimal? TotalCredito { get; set; }

        [Column("DTA_DEBITO")]
        public DateTime? DtaDebito { get; set; }

        [Column("TOTAL_DEBITO")]
        public decimal? TotalDebito { get; set; }

        [Column("DEVOLVER")]
        public char? Devolver { get; set; }

        [MaxLength(6)]
        [Column("LIVRE_DEBITO")]
        public string? LivreDebito { get; set; }

        [MaxLength(20)]
        [Column("SERIE_CONJUNTO")]
        public string? SerieConjunto { get; set; }

        [MaxLength(8)]
        [Column("CONJUNTO_SUBST")]
        public string? ConjuntoSubst { get; set; }

        [Column("NUMERO_NF")]
        public int? NumeroNf { get; set; }

        [Column("DTA_EMISSAO")]
        public DateTime? DtaEmissao { get; set; }

        [MaxLength(8)]
        [Column("CONJUNTO_SD")]
        public string? ConjuntoSd { get; set; }

        /// <summary>
        /// Required is always satisfied on an int, so only the range check can reject a value, for
        /// example 100000.
        /// </summary>
        [Required]
        [Column("ULTIMO_ITEM")]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int UltimoItem { get; set; }

        /// <summary>
        /// Both descriptions are capped at 800 characters: an 801-character text fails validation,
        /// while null passes.
        /// </summary>
        [MaxLength(800)]
        [Column("DES_DEFEITO")]
        public string? DesDefeito { get; set; }

        [MaxLength(800)]
        [Column("DES_RECLAMACAO")]
        public string? DesReclamacao { get; set; }

        /// <summary>
        /// A nullable char with no validation attributes, so null is allowed.
        /// </summary>
        [Column("ZERAR_TMO_PRINCIPAL")]
        public char? ZerarTmoPrincipal { get; set; }
    }
}
