/*
 * Carries one assistance entry with DataAnnotations limits. The limits take effect only when a
 * validator runs them, and every attribute here lets a null value pass.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaCadAssistenceAtualizaListaResult
    {
        /// <summary>
        /// Accepts 0 to 99999, so at most five digits. A null IdAssistance passes because Range
        /// skips null.
        /// </summary>
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int? IdAssistance { get; set; }
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string LinkWsSaint { get; set; }
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string UsuarioSaint { get; set; }
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string SenhaSaint { get; set; }
        [StringLength(14, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string CustomerID { get; set; }
        [StringLength(20, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string DealerId { get; set; }
        /// <summary>
        /// The pattern must match the whole value, so only "Y" or "N" pass, while "y", "YN" or
        /// longer text fail. Null and empty strings pass.
        /// </summary>
        [RegularExpression("[YN]", ErrorMessage = "O campo {0} aceita: Y-> Yes ou N-> No. ")]
        public string IsHomeDealer { get; set; }
        /// <summary>
        /// The upper bound does not fit in an int, so the double overload applies and the string is
        /// compared as a number: "123" passes and "-5" fails. {1} and {2} in the message print the
        /// two bounds.
        /// </summary>
        [Range(0, 99999999999, ErrorMessage = "O campo {0} pode ter um entre {1} e {2}. ")]
        public string GOPValue { get; set; }
        /// <summary>
        /// GOPValidityDate and Remarks carry no length or format limit, unlike the fields above.
        /// </summary>
        public string GOPValidityDate { get; set; }
        public string Remarks { get; set; }

    }
}
