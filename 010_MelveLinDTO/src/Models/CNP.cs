/*
 * Holds an optional CNP code string that validation limits to six characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models
{
    public class CNP
    {
        [StringLength(6, MinimumLength = 0)]
        public string? codigo_cnp { get; set; }
    }
}
