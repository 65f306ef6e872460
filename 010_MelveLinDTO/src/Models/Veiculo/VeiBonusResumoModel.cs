using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Model base do model de VEI_BONUS_EDICAO
    /// Deve conter apenas os campos da estrutura da procedure de consulta, anotados com o [Column("Nome Coluna Procedure")]
    /// Referência: https://learn.microsoft.com/en-us/dotnet/framework/data/adonet/data-type-mappings-in-ado-net
    /// </summary>
    public class VeiBonusResumoModel : VeiBonusBaseModel
    {
        /// <summary>
        /// Required with a 20-character cap; the string sizes follow the column widths.
        /// </summary>
        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        [MaxLength(20)]
        [Column("NRO_COMUNICADO")]
        public string NroComunicado { get; set; }

        /// <summary>
        /// Nullable so that a missing bonus value stays null rather than 0.
        /// </summary>
        [Column("VAL_BONUS")]
        public decimal? ValBonus { get; set; }
    }
}
