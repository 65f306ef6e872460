/*
 * Maps a checklist record to its table columns, with a description of at most 400 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecCheckListModel
    {

        [Required]
        [Column("EMPRESA")]
        public int empresa { get; set; }

        [Required]
        [Column("CHECKLIST")]
        public int checklist { get; set; }

        [MaxLength(400)]
        [Column("DES_CHECKLIST")]
        public string desChecklist { get; set; }

        /// <summary>
        /// When set, tipo must be one of the digits 0 to 4; a null value is not checked.
        /// </summary>
        [RegularExpression("[01234]")]
        [Column("TIPO")]
        public char? tipo { get; set; }
    }
}
