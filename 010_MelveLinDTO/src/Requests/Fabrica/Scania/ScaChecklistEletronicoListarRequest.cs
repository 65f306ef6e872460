/*
 * Holds optional filters, and a null filter skips all of its checks.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaChecklistEletronicoListarRequest
    {

        [MaxLength(70, ErrorMessage = "Campo deve ter no máximo 70 caracteres")]
        [MinLength(3, ErrorMessage = "Campo deve ter no mínimo 3 caracteres")]
        public string? Cliente { get; set; }

        /// <summary>
        /// Cnpj must be 11 to 14 characters long and, because the pattern must match the whole
        /// string, digits only. For example, 12345678901 passes, while 123.456.789-01 fits the
        /// length but fails the pattern.
        /// </summary>
        [MaxLength(14, ErrorMessage = "Campo deve ter no máximo 14 caracteres")]
        [MinLength(11, ErrorMessage = "Campo deve ter no mínimo 11 caracteres")]
        [RegularExpression(@"[\d]+", ErrorMessage = "Campo deve conter apenas números")]
        public string? Cnpj { get; set; }

        [Range(0, 9999999, ErrorMessage = "Campo deve ter no máximo 7 digitos")]
        public int? NroOs { get; set; }        

        public DateTime? DtaInicial { get; set; }
        public DateTime? DtaFinal { get; set; }

    }
}
