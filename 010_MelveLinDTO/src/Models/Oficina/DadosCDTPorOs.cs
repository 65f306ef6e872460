/*
 * Holds two logic-free data shapes: DadosCDTPorOs carries a Situacao char, a start time, an
 * optional end time and two 40-character-capped strings, and RetornaHoraCobrada pairs two optional
 * decimal hours.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosCDTPorOs
    {
        [Required]
        public char Situacao { get; set; }

        [Required]
        public DateTime DtaInicio { get; set; }
        public DateTime? DtaEncerramento { get; set; }

        [Required]
        [MaxLength(40)]
        public string DesSecao { get; set; }

        [Required]
        [MaxLength(40)]
        public string Nome { get; set; }
    }

    public class RetornaHoraCobrada
    {
        public decimal? HoraPadrao { get; set; }
        public decimal? HoraCobrada { get; set; }
    }

}
