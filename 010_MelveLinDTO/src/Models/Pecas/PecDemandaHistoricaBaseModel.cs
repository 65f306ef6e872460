/*
 * Defines the input for a demand query by classification, and the key fields of a monthly
 * demand-history row. The Range attributes cap each number at a fixed digit count.
 */
using MelveLin.DTO.Models.Pecas;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Demanda is nullable and AnoMes carries no attributes, so both may be omitted. ClassAbc and
    /// ClassXyz are non-nullable chars, so [Required] never fails on them.
    /// </summary>
    public class ConsultaDemandasModel
    {
        public int? Demanda { get; set; }

        [Required]
        public char ClassAbc { get; set; }

        [Required]
        public char ClassXyz { get; set; }

        public string AnoMes { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
    }

    /// <summary>
    /// Empresa, Revenda, ItemEstoque, Ano and Mes together identify one month of demand for an
    /// item. Each must be non-negative and within its digit limit, for example Revenda 100 fails
    /// the two-digit check.
    /// </summary>
    public class PecDemandaHistoricaBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO")]
        public int Ano { get; set; }
        /// <summary>
        /// Mes is bounded only by the two-digit range 0 to 99.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("MES")]
        public int Mes { get; set; }
    }
}
