/*
 * Returns a Contato number, an optional DtaEmissao date and a Nome.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class ObterDadosPecaDefeituosaByNroOsResponseModel
    {
        /// <summary>
        /// The bound 9999999999 exceeds int, so RangeAttribute compares as double, and 10000000000
        /// fails.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        public DateTime? DtaEmissao { get; set; }

        public string Nome { get; set; }
    }
}
