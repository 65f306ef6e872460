/*
 * Order line for transmission: quantity limited to 0–99999, plus a required public item code of up
 * to 20 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas {
    public class PecItemEstoquePedidoRennotiaTransmissaoModel {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int QtdePedida { get; set; }

        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        public char? SistCodificacaoMb { get; set; }

    }
}
