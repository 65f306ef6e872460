/*
 * Filter read by ScaAgendaEnvatuModel. [Required] only fails on a null or blank ArquivoNome. The
 * flag here is spelled FTP, unlike Ftp in the sibling filters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaFiltroAgendaEnvatuCoresModel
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
        public bool FTP { get; set; }
    }
}
