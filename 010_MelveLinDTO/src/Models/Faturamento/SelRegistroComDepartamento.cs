/*
 * Adds a required Departamento string to SelRegistroVendedorRevendasRequest; null, empty or
 * whitespace fails.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroComDepartamento : SelRegistroVendedorRevendasRequest
    {
        [Required]
        public string Departamento { get; set; }
    }
}
