/*
 * Carries a request to keep customer data: Empresa and Revenda codes checked by range, a mode of
 * insert or update, the user code, and the required customer payload.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ManterDadosClienteModel
    {
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Identificador de revenda deve ter um máximo de 2 digitos e ser maior que 0.")]
        public int Revenda { get; set; }

        /// <summary>
        /// Together, MaxLength(1) and the pattern accept only "I" or "A", and a null Modo passes
        /// both checks.
        /// </summary>
        [MaxLength(1)]
        [RegularExpression("[IA]", ErrorMessage = "I -> Inserir  A -> Alterar")]
        public string Modo { get; set; }

        [Required]
        [Range(0, 99999)]
        public int CodigoUsuario { get; set; }

        [Required]
        public ClienteManterDadosModel Cliente { get; set; }
    }
}
