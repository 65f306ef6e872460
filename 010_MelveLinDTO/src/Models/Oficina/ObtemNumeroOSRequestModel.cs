using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Request for an order-service number. Only NrOS carries validation; Empresa and Revenda take
    /// any int, so 0 passes when omitted.
    /// </summary>
    public class ObtemNumeroOSRequestModel
    {   
        /// <summary>
        /// Empresa da ordem de serviço
        /// </summary>
        /// <example>2</example>
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda da ordem de serviço
        /// </summary>
        /// <example>2</example>
        public int Revenda { get; set; }

        /// <summary>
        /// Número de identificação da ordem de serviço
        /// </summary>
        /// <example>-19</example>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NrOS { get; set; }
    }
}
