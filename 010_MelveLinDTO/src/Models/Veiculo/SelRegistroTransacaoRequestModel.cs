/*
 * Request keys for selecting a transaction record: five required, digit-bounded ints plus three
 * optional ids.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class SelRegistroTransacaoRequestModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int Proposta { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Usuario { get; set; }

        /// <summary>
        /// A range of 0 to 99999 allows at most five digits, so 100000 is rejected; the unvalidated
        /// model calls this field CodTributacaoVeiculo.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacaoVeiculo { get; set; }
        public int? IndicadorPresenca { get; set; }
        public int? Financeira { get; set; }
        public int? ClienteEmissaoNf { get; set; }
    }
}
