/*
 * Maps one acabamento row to columns EMPRESA, ACABAMENTO and DES_ACABAMENTO, with text limits of
 * 10 and 50 characters checked on validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAcabamentoModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [MaxLength(10)]
        [Required]
        [Column("ACABAMENTO")]
        public string Acabamento { get; set; }
        [Required]
        [MaxLength(50)]
        [Column("DES_ACABAMENTO")]
        public string DesAcabamento { get; set; }
    }
}
