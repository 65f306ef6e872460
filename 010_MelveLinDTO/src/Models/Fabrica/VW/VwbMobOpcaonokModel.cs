/*
 * Adds a required DESCRICAO of up to 200 characters and a required ATIVO character to the
 * inherited ID and MARCA key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMobOpcaonokModel : VwbMobOpcaonokBaseModel
    {
        [Required]
        [MaxLength(200)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Required]
        [Column("ATIVO")]
        public char Ativo { get; set; }

    }
}
