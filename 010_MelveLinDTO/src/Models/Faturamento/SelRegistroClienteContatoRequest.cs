/*
 * Extends SelRegistroBase with a Cliente held as a string, which Required rejects when null or
 * blank.
 */
using MelveLin.DTO.Models.VEP;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroClienteContatoRequest : SelRegistroBase
    {
        [Required]
        public string Cliente { get; set; }
    }
}
