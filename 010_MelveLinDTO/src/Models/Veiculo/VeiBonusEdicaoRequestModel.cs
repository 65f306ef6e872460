/*
 * Request keyed by company and bonus number, each one required and range-checked, with Column
 * attributes naming EMPRESA and BONUS.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Model base do model de Request de VEI_BONUS_EDICAO
    /// Referência: https://learn.microsoft.com/en-us/dotnet/framework/data/adonet/data-type-mappings-in-ado-net
    /// </summary>
    public class VeiBonusEdicaoRequestModel
    {
        /// <summary>
        /// Allows 0 to 999999, so 1000000 fails validation with the six-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("BONUS")]
        public int Bonus { get; set; }
    }
}
