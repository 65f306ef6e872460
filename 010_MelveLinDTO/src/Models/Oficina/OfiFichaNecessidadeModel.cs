/*
 * Special-need models share a required Codigo of up to 15 characters. One variant adds the
 * description, another the 17-character chassis, and the alter request takes a chassis with the
 * selected codes in one string.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFichaNecessidadeBase
    {
        [Required]
        [Column("NECESSIDADE_ESPECIAL")]
        [MaxLength(15)]
        public string Codigo { get; set; }
    }

    public class OfiFichaNecessidade : OfiFichaNecessidadeBase
    {
        [Required]
        [Column("DES_NECESSIDADE_ESPECIAL")]
        [MaxLength(40)]
        public string Descricao { get; set; }
    }

    public class OfiFichaNecessidadeInserir : OfiFichaNecessidadeBase
    {
        [Required]
        [Column("CHASSI")]
        [MaxLength(17)]
        public string Chassi { get; set; }
    }

    public class OfiFichaNecessidadeAlterar
    {
        [Required]
        [Column("CHASSI")]
        [MaxLength(17)]
        public string? Chassi { get; set; }

        /// <summary>
        /// No length or format rule applies to this string.
        /// </summary>
        public string? CodigosSelecionados { get; set; }
    }
}
