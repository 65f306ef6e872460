/*
 * Carries entry and exit taxation codes, each validated to 0–99999, with optional PIS/COFINS bases
 * and a fiscal position.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas {
    public class PegaCodTributacaoPecaModel {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacaoE { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacaoS { get; set; }
        /// <summary>
        /// The bases are optional and stay null when not supplied.
        /// </summary>
        public double? BasePis { get; set; }
        public double? BaseCofins { get; set; }
        public long? PosicaoFiscal { get; set; }
    }
}
