/*
 * A truck body entry whose Column attributes name the table columns CAMINHOES_CARROCERIA and
 * DESCRICAO. The code is limited to 0–99999 and the text to 40 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCaminhoesCarroceriaModel
    {
        [Required]
        [Range(0, 99999)]
        [Column("CAMINHOES_CARROCERIA")]
        public int CaminhoesCarroceria { get; set; }
        [Required]
        [MaxLength(40)]
        [Column("DESCRICAO")]
        public string DesCaminhoesCarroceria { get; set; }
    }
}
