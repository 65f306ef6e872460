/*
 * Filter read by ScaAgendaEnvarpModel. [Required] never fails on the int and bool members, only on
 * a null or blank ArquivoNome.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaFiltroAgendaEnvarpModel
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
