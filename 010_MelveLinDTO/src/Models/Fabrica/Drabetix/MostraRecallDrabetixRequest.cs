/*
 * Recall lookup input: Empresa and Revenda are marked required, while Placa and Chassi are
 * nullable and may be omitted.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class MostraRecallDrabetixRequest
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public string? Placa { get; set; }
        public string? Chassi { get; set; }
    }
}
