/*
 * Holds three optional strings together with the composite Empresa, Revenda and CodKpiRev values,
 * each bounded by Range. Nothing in this type checks the strings, so any of them may be null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class RennotiaKpiRevendaFechaKpiModel
    {
        #region * Propriedades *

        public string? CoordenadorOap { get; set; }

        public string? GestorConcessao { get; set; }

        public string? EmailDestino { get; set; }

        [Column("EMPRESA")]
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Column("REVENDA")]
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Bounded to 0 through 99999; 100000 fails. Revenda above stops at 99, so 100 fails.
        /// </summary>
        [Column("COD_KPI_REV")]
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodKpiRev { get; set; }

        #endregion
    }
}
