/*
 * Wraps one state abbreviation of zero to two characters; null also passes validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class Estado
    {
        [StringLength(2, MinimumLength = 0)]
        public string? uf { get; set; }
    }
}
