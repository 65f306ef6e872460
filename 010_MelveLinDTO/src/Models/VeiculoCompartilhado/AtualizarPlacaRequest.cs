/*
 * Asks to set the Placa of the vehicle with the given Chassi for a Usuario; Usuario and Chassi are
 * required, while Placa may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class AtualizarPlacaRequest
    {
        [Required]
        public int Usuario { get; set; }
        [Required]
        public string Chassi { get; set; }
        public string Placa { get; set; }
    }
}
