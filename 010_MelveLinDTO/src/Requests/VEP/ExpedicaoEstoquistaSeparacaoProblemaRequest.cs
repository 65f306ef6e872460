/*
 * Adds an integer Motivo to the inherited item identification; like those keys, it is 0 when
 * omitted.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.VEP
{
    public class ExpedicaoEstoquistaSeparacaoProblemaRequest : ExpedicaoEstoquistaSeparacaoProblemaBaseModel
    {
        [Required]
        public int Motivo { get; set; }
    }
}
