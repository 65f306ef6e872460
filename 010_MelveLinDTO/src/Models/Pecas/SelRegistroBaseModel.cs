/*
 * Holds base selection input: a required company and the selected records as one string.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelRegistroBaseModel
    {
        [Required]
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }
}
