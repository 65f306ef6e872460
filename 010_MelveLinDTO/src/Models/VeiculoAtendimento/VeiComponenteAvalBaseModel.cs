/*
 * Key columns EMPRESA and COMPONENTE_AVAL with validation: Empresa must lie in 0 to 999999, and
 * ComponenteAval is required and at most 20 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoAtendimento
{
    public class VeiComponenteAvalBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("COMPONENTE_AVAL")]
        public string? ComponenteAval { get; set; }
    }
}
