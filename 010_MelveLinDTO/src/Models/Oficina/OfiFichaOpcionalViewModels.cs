/*
 * Two read models for optional items, both validated by data annotations. Opcional accepts 0 to
 * 999999, and every string is required and length-capped: OpcionalPub at 6, DesOpcional at 40 and
 * Modelo at 20 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OpcionaisEntradaDeVeiculosModel
    {
        [Required]
        [MaxLength(6)]
        public string OpcionalPub { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Opcional { get; set; }

        [Required]
        [MaxLength(40)]
        public string DesOpcional { get; set; }

        /// <summary>
        /// The only optional member; a missing value stays null rather than 0.
        /// </summary>
        public decimal? ValOpcional { get; set; }
    }

    public class ObterOpcionaisModeloForaDaEmpresaModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Opcional { get; set; }

        [Required]
        [MaxLength(40)]
        public string DesOpcional { get; set; }

        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
    }
}
