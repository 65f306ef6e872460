/*
 * All four members are Required: ServicoOS is bounded to seven digits, and three strings are
 * capped at 7, 25 and 35 characters. On those strings Required also rejects null or blank text.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoAux
    {
        [Required()]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ServicoOS { get; set; }

        [Required()]
        [MaxLength(7)]
        public string ModeloServico { get; set; }

        [Required()]
        [MaxLength(25)]
        public string MaoDeObra { get; set; }

        [Required()]
        [MaxLength(35)]
        public string DesResumida { get; set; }
    }
}
