/*
 * Groups optional fields that are checked only by data-annotation attributes. Every property is
 * nullable, so a null value skips its length, range or pattern check, and any subset of fields can
 * be sent.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaCadAssistenceAtualizaListaRequest
    {
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int? IdAssistance { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? LinkWsSaint { get; set; }

        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? UsuarioSaint { get; set; }

        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? SenhaSaint { get; set; }

        [StringLength(14, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CustomerID { get; set; }

        [StringLength(20, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DealerId { get; set; }

        /// <summary>
        /// The pattern must match the whole string, so only a single Y or N passes.
        /// </summary>
        [RegularExpression("[YN]", ErrorMessage = "O campo {0} aceita: Y-> Yes ou N-> No. ")]
        public string? IsHomeDealer { get; set; }

        /// <summary>
        /// The upper bound does not fit in an int, so the double overload is used, and the text is
        /// converted to a number before it is compared with 0 and 99999999999.
        /// </summary>
        [Range(0, 99999999999, ErrorMessage = "O campo {0} pode ter um entre {1} e {2}. ")]
        public string? GOPValue { get; set; }
        /// <summary>
        /// GOPValidityDate and Remarks have no attributes, so any text or null is accepted.
        /// </summary>
        public string? GOPValidityDate { get; set; }
        public string? Remarks { get; set; }
    }
}
