/*
 * Component entry for an evaluation. Required fails only when the nullable Avaliacao or Situacao
 * is null, so 0 or any character passes.
 */
using System.ComponentModel.DataAnnotations;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class VeiAvaliacaoCompAtivoModel
    {
        public int Empresa { get; set; }

        [Required]
        public int? Avaliacao { get; set; }

        public string ComponeteAval { get; set; }

        [Required]
        public char? Situacao { get; set; }

        public string Caracteristica { get; set; }
        public char? Ativo { get; set; }
    }
}
