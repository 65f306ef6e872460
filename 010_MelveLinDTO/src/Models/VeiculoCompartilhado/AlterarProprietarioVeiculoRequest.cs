/*
 * Asks to change a vehicle's owner, naming the acting Usuario, the Chassi and the
 * ClienteSelecionado, all marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class AlterarProprietarioVeiculoRequest
    {
        [Required]
        public int Usuario { get; set; }
        [Required]
        public string Chassi { get; set; }
        [Required]
        public int ClienteSelecionado { get; set; }
    }
}
