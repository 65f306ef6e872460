using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Model base do model de VEI_BONUS_EDICAO
    /// Deve conter apenas os campos da estrutura da tabela da base de dados, anotados com o [Column("Nome Coluna Tabela")]
    /// Referência: https://learn.microsoft.com/en-us/dotnet/framework/data/adonet/data-type-mappings-in-ado-net
    /// </summary>
    public class VeiBonusEdicaoBaseModel
    {
        /// <summary>
        /// Empresa, Bonus and Edicao together identify a row, which is why the update model keeps
        /// originals of all three.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("BONUS")]
        public int Bonus { get; set; }

        /// <summary>
        /// Required does not reject the default char '\0' on a non-nullable char.
        /// </summary>
        [Required]
        [Column("EDICAO")]
        public char Edicao { get; set; }
    }
}
