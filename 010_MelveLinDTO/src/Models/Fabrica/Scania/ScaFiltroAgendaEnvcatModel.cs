/*
 * Filter read by ScaAgendaEnvcatModel. [Required] never fails on int or bool members, only on a
 * null or blank ArquivoNome.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaFiltroAgendaEnvcatModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Arquivo { get; set; }
        [Required]
        public string ArquivoNome { get; set; }
        public string Caminho { get; set; }
        [Required]
        public bool Ftp { get; set; }
    }
}
