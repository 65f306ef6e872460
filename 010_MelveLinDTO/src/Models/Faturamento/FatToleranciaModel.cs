/*
 * Holds three decimal tolerance values for an Empresa and Revenda pair, with each property tied to
 * a named database column.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatToleranciaModel
    {
        /// <summary>
        /// Required never fails on these non-nullable ints, so an unset value is 0 and passes. The
        /// decimal? tolerances below, by contrast, are rejected when null.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("TOLERA_OUTROS")]
        public decimal? ToleraOutros { get; set; }
        [Required]
        [Column("TOLERA_SAIDA")]
        public decimal? ToleraSaida { get; set; }
        [Required]
        [Column("TOLERA_ENTRADA")]
        public decimal? ToleraEntrada { get; set; }
    }
}
