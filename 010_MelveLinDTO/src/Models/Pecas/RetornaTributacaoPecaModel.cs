/*
 * Exit taxation code validated to 0–99999, with optional PosicaoFiscal and CodigoTributacaoBonif
 * that are null when absent.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas {
    public class RetornaTributacaoPecaModel {

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int CodigoTributacaoS { get; set; }

        public long? PosicaoFiscal { get; set; }
        public int? CodigoTributacaoBonif { get; set; }
    }
}
