/*
 * Holds a code of up to two characters and its description of up to 50; Required rejects null,
 * empty and whitespace-only strings, so neither may be blank.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCaracterizacaoNaturezaModel
    {
        [Required]
        [MaxLength(2)]
        [Column("COD_CARACTERIZACAO")]
        public string CodCaracterizacao { get; set; }

        [Required]
        [MaxLength(50)]
        [Column("DESC_CARACTERIZACAO")]
        public string DescCaracterizacao { get; set; }
    }
}
