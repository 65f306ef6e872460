using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Model base do model de VEI_BONUS
    /// Deve conter apenas os campos da estrutura da procedure de consulta, anotados com o [Column("Nome Coluna Procedure")]
    /// Referência: https://learn.microsoft.com/en-us/dotnet/framework/data/adonet/data-type-mappings-in-ado-net
    /// </summary>
    public class VeiBonusBaseModel
    {
        /// <summary>
        /// Zero passes the Range check; the upper bound matches six digits.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Bonus number is capped at 99999, five digits.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("BONUS")]
        public int Bonus { get; set; }
    }
}
