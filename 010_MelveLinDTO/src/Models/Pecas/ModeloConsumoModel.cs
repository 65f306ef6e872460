/*
 * Holds twelve monthly consumption-model weights, Mes01 to Mes12, each limited by data annotations
 * to a value from 0 to 99. An int can never be null, so Required always passes and the Range check
 * is the one that rejects input: 99 passes, while 100 or -1 fails with the shared message.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class ModeloConsumoModel
    {
        /// <summary>
        /// The same Required and Range pair repeats on every month, so changing the allowed range
        /// means editing all twelve together with the message text.
        /// </summary>
        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes01 { get; set; }

        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes02 { get; set; }

        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes03 { get; set; }

        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes04 { get; set; }

        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes05 { get; set; }

        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes06 { get; set; }

        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes07 { get; set; }

        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes08 { get; set; }

        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes09 { get; set; }

        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes10 { get; set; }

        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes11 { get; set; }

        [Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Mes12 { get; set; }
    }
}
