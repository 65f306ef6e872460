/*
 * Maps one optional-equipment row for a model. Column attributes bind the four required fields to
 * their database columns and validation caps their sizes, while ValOpcional has no attribute and
 * stays optional.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterListaOpcionaisModel
    {
        /// <summary>
        /// {0} in each message becomes the property name and {1} the maximum length, so a
        /// 21-character Modelo reports a limit of 20.
        /// </summary>
        [Required(ErrorMessage = "O Modelo é obrigatório. ")]
        [StringLength(20, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("MODELO")]
        public string Modelo { get; set; }

        [Required(ErrorMessage = "O Opcional é obrigatório. ")]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("OPCIONAL")]
        public int Opcional { get; set; }

        [Required(ErrorMessage = "O OpcionalPub é obrigatório. ")]
        [StringLength(6, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("OPCIONAL_PUB")]
        public string OpcionalPub { get; set; }

        /// <summary>
        /// Description of the optional item, mapped to its own description column.
        /// </summary>
        [Required(ErrorMessage = "O DesOpcional é obrigatório. ")]
        [StringLength(40, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DES_OPCIONAL")]
        public string DesOpcional { get; set; }

        public double? ValOpcional { get; set; }
    }
}
