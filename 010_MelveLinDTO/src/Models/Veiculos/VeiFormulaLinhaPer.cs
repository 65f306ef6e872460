/*
 * Describes one band of a formula line, keyed by Empresa, Formula, LinhaFormula and Contador, the
 * same four fields that ObjetoDeleteLinhaPer carries. Each band has required limits and flag
 * characters, plus an optional percentage or amount.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiFormulaLinhaPer
    {

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(10)]
        [Column("FORMULA")]
        public string Formula { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("LINHA_FORMULA")]
        public int LinhaFormula { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("CONTADOR")]
        public int Contador { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable double, so an omitted value arrives as 0 and
        /// still validates.
        /// </summary>
        [Required]
        [Column("LIMITE_INICIAL")]
        public double LimiteInicial { get; set; }

        [Required]
        [Column("LIMITE_FINAL")]
        public double LimiteFinal { get; set; }

        [Required]
        [Column("BASE_REFERENCIA")]
        public char BaseReferencia { get; set; }

        [Required]
        [Column("HISTORICO_PRESENTE")]
        public char HistoricoPresente { get; set; }

        /// <summary>
        /// PercentualFormula is a double and ValFormula is a decimal, and either may be null.
        /// </summary>
        [Column("PERCENTUAL_FORMULA")]
        public double? PercentualFormula { get; set; }

        [Column("VAL_FORMULA")]
        public decimal? ValFormula { get; set; }
    }
}
