/*
 * Links an Acessorio code, up to 22 characters, to a vehicle Modelo within an empresa.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloAcessorioModel
    {
        /// <summary>
        /// Range bounds are inclusive: 0 through 999999 pass, so negatives and seven-digit values
        /// fail.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(22)]
        [Column("ACESSORIO")]
        public string? Acessorio { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string? Modelo { get; set; }
    }
}
