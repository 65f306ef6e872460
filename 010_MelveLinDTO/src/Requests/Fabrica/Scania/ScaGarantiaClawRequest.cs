/*
 * Defines two status requests: StatusGarantiaClawRequest requires all four fields, while
 * HistoricoStatusGarantiaClawRequest requires only Empresa and Revenda and leaves WorkOrdNoField
 * and DmsRefNo as optional filters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class StatusGarantiaClawRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório. ")]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório. ")]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Revenda { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, and StringLength then caps the
        /// value at 10 characters, so an 11-character WorkOrdNoField fails.
        /// </summary>
        [Required(ErrorMessage = "O Work order No é obrigatório. ")]
        [StringLength(10, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string WorkOrdNoField { get; set; }

        /// <summary>
        /// Same pattern with a 50-character cap; the messages call it the External DMS reference
        /// number.
        /// </summary>
        [Required(ErrorMessage = "O External DMS reference number é obrigatório. ")]
        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string DmsRefNo { get; set; }
    }

    public class HistoricoStatusGarantiaClawRequest
    {
        [Required(ErrorMessage = "O campo Empresa é obrigatório. ")]
        [Range(0, 999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Empresa { get; set; }

        [Required(ErrorMessage = "O campo Revenda é obrigatório. ")]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int Revenda { get; set; }

        /// <summary>
        /// Without Required, null passes here and only a value longer than 10 characters fails.
        /// </summary>
        [StringLength(10, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string WorkOrdNoField { get; set; }

        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string DmsRefNo { get; set; }
    }
}
