/*
 * Vehicle data for a checklist, with length caps on the text fields and four-digit Range limits on
 * both years. Renavam is the only property without [Required].
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class CheckListInfoVeiculo
    {
        [Required]
        [MaxLength(10)]
        public string Cor { get; set; }

        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }

        /// <summary>
        /// A value such as 2023 passes, while 10000 or a negative number fails with the message
        /// shown.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoFabricao { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }

        [MaxLength(11)]
        public string Renavam { get; set; }

        [Required]
        [MaxLength(100)]
        public string DesModelo { get; set; }
    }
}
