/*
 * Holds an optional cnpj of up to 14 characters and an optional nome_fantasia of up to 40.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models
{
    public class Revenda
    {
        [StringLength(14, MinimumLength = 0)]
        public string? cnpj { get; set; }

        [StringLength(40, MinimumLength = 0)]
        public string? nome_fantasia { get; set; }
    }
}
