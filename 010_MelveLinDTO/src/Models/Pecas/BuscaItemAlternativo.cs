/*
 * Carries the search input for alternative stock items. Empresa is required, and the public code
 * and the description are strings with length limits.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class BuscaItemAlternativo
    {
        [Required]
        public int Empresa { get; set; }
        [MaxLength(20)]
        public string? ItemEstoquePub { get; set; }
        [MaxLength(90)]
        public string? DesItemEstoque { get; set; }
        public int? ItemEstoque { get; set; }
    }
}
