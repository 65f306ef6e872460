/*
 * Pairs an input model, whose three identifiers are marked Required, with a separate result model
 * holding an optional description and a flag that defaults to false.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class InclusaoNovoContatoParametros
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
    }

    public class InclusaoNovoContatoParametrosRetorno
    {
        public string? DescricaoNovoContato { get; set; }
        public bool Funcao284 { get; set; }
    }
}
