/*
 * Groups a note number, a series and a date, all marked required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosNFSaidaAux
    {
        /// <summary>
        /// The bound does not fit an int, so Range compares the value as a double.
        /// </summary>
        [Required]
        [Range(0, 999999999999, ErrorMessage = ("Campo pode ter no máximo de 12 digitos"))]
        public long NroNotaNF { get; set; }
        [Required]
        [MaxLength(5)]
        public string SerieNF { get; set; }
        [Required]
        public DateTime DtaEntradaSaida { get; set; }
    }
}
