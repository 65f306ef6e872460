using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Salesperson data used to start a delivery. The Range limits below enforce the digit counts
    /// in their messages.
    /// </summary>
    public class DadosVendedorIniciarEntrega
    { 
        /// <summary>
        /// Vendedor
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }

        /// <summary>
        /// Departamento do vendedor
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Departamento { get; set; }

        /// <summary>
        /// CPF do vendedor
        /// </summary>
        public long? Cpf { get; set; }
    }
}
