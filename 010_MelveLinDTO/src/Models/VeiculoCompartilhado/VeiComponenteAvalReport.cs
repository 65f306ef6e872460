/*
 * Carries three component strings for an evaluation report as fixed properties rather than a list.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VeiComponenteAvalReport
    {
        public string ComponenteAval1 { get; set; }
        public string ComponenteAval2 { get; set; }
        public string ComponenteAval3 { get; set; }
    }
}
