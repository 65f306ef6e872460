/*
 * Workshop start-up data: the tab control state and the route to mark active.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Oficina
{
    public class InicializaDmsOficinaResponse
    {
        public ControleAbasDmsOficina ControleTabs { get; set; }
        public string ActiveRoute { get; set; }
    }
}
