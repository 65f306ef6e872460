/*
 * Wraps one brand value of zero to four characters; null also passes validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class Marca
    {
        [StringLength(4, MinimumLength = 0)]
        public string? marca { get; set; }
    }
}
