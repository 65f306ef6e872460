/*
 * Holds an optional version string of at most ten characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models
{
    public class Versao
    {
        [StringLength(10, MinimumLength = 0)]
        public string? versao { get; set; }
    }
}
