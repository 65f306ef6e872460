/*
 * Maps one row to LOCALIZACAO and DES_LOCALIZACAO. Required never fails on the int, so only the
 * required, 50-character DesLocalizacao rule can reject input.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinLocalizacaoModel
    {
        [Required]
        [Column("LOCALIZACAO")]
        public int Localizacao { get; set; }

        [Required]
        [MaxLength(50)]
        [Column("DES_LOCALIZACAO")]
        public string DesLocalizacao { get; set; }

    }

}
