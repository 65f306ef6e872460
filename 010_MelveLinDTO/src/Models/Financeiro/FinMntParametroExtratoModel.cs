/*
 * Holds one row keyed by NroBanco and maps each property to an upper-case column. It has no Range
 * or Required attributes, so validation applies only the three MaxLength limits.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinMntParametroExtratoModel
    {
        /// <summary>
        /// Key marks NroBanco as the primary key for tools that honour the attribute. Nothing
        /// rejects 0 or negative numbers.
        /// </summary>
        [Key]
        [Column("NRO_BANCO")]
        public int NroBanco { get; set; }

        /// <summary>
        /// Non-nullable in type but not Required, so null passes validation. Only a value longer
        /// than 40 characters fails.
        /// </summary>
        [MaxLength(40)]
        [Column("NOME_BANCO")]
        public string NomeBanco { get; set; }

        [MaxLength(10)]
        [Column("ID_DETALHE")]
        public string? IdDetalhe { get; set; }

        /// <summary>
        /// The Ini and Fim integers here have no range, so negative or reversed pairs, such as 30
        /// and 5, pass validation.
        /// </summary>
        [Column("INI_ID_DETALHE")]
        public int? IniIdDetalhe { get; set; }

        [Column("FIM_ID_DETALHE")]
        public int? FimIdDetalhe { get; set; }

        [Column("INI_DOCUMENTO")]
        public int? IniDocumento { get; set; }

        [Column("FIM_DOCUMENTO")]
        public int? FimDocumento { get; set; }

        [Column("INI_HISTORICO")]
        public int? IniHistorico { get; set; }

        [Column("FIM_HISTORICO")]
        public int? FimHistorico { get; set; }

        [Column("INI_DATA")]
        public int? IniData { get; set; }

        [Column("FIM_DATA")]
        public int? FimData { get; set; }

        [MaxLength(12)]
        [Column("FORMATO_DATA")]
        public string? FormatoData { get; set; }

        [Column("INI_VALOR")]
        public int? IniValor { get; set; }

        [Column("FIM_VALOR")]
        public int? FimValor { get; set; }

        [Column("DECIMAL_VALOR")]
        public int? DecimalValor { get; set; }

        [Column("POS_DEBITO_CREDITO")]
        public int? PosDebitoCredito { get; set; }

        /// <summary>
        /// IdDebito and IdCredito each hold one nullable character column.
        /// </summary>
        [Column("ID_DEBITO")]
        public char? IdDebito { get; set; }

        [Column("ID_CREDITO")]
        public char? IdCredito { get; set; }
    }
}
