/*
 * Carries three Opcional strings for an evaluation report as fixed properties, so a fourth would
 * need a new member.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class VeiOpcionalAvalReport
    {
        public string OpcionalAval1 { get; set; }
        public string OpcionalAval2 { get; set; }
        public string OpcionalAval3 { get; set; }
    }
}
