using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Model base do model de VEI_BOLSA_VEICULO
    /// Deve conter apenas os campos da estrutura da procedure de consulta, anotados com o [Column("Nome Coluna Procedure")]
    /// Referência: https://learn.microsoft.com/en-us/dotnet/framework/data/adonet/data-type-mappings-in-ado-net
    /// </summary>
    public class VeiBolsaVeiculoBaseModel
    {
        /// <summary>
        /// Range starts at 0, so a zero company passes validation here; the max of 999999 matches
        /// the six-digit column width.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// MaxLength only caps the plate at 7 characters; without Required a null or empty plate is
        /// accepted.
        /// </summary>
        [MaxLength(7)]
        [Column("PLACA")]
        public string Placa { get; set; }
    }
}
