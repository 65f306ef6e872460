/*
 * Extends EnvioAgendamento with total results, the current page and the page count.
 */
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class RecebidoLorneren : EnvioAgendamento
    {
        public int TotalResults { get; set; }
        public int Pagina { get; set; }
        public int TotalPagina { get; set; }
    }
}
