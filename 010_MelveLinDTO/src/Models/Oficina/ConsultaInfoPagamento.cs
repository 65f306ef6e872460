/*
 * Holds the input for querying payment information on a service order. Its DataAnnotations
 * attributes take effect only when a validator or model binding runs them. Each Range is inclusive
 * and carries a Portuguese message about digit counts. TipoPagto and DtaVencimentoCheque are
 * nullable and carry no attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConsultaInfoPagamento
    {
        /// <summary>
        /// The Range is inclusive, so 999999 passes, while 1000000 and any negative number fail
        /// with the six-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }

        /// <summary>
        /// Has no attribute, so null or any character passes.
        /// </summary>
        public Char? TipoPagto { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Condicao { get; set; }

        /// <summary>
        /// There is no Range here, so any decimal passes, including zero or a negative one.
        /// Required can't fail on a non-nullable value.
        /// </summary>
        [Required]
        public decimal Valor { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Banco { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int NumeroCheque { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int NumeroParcelasCartao { get; set; }
        public DateTime? DtaVencimentoCheque { get; set; }
    }
}
