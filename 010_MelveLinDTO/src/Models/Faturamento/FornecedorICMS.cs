/*
 * Carries a supplier's CNPJ, which Required rejects when it is null, empty or whitespace.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FornecedorICMS
    {
        [Required]
        public string CNPJ { get; set; }
    }
}
