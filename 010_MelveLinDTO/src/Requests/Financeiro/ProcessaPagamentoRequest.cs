/*
 * Holds the parameters for processing a payment. DataAnnotations' Required checks only for null,
 * so on these non-nullable ints and bool an absent value passes as 0 or false.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Financeiro {
    public class ProcessaPagamentoRequest {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Grupo { get; set; }

        [Required]
        public int Transacao { get; set; }

        [Required]
        public int Banco { get; set; }

        [Required]
        public bool BaixaRevendaTitulo { get; set; }

        [Required]
        public int Usuario { get; set; }
    }
}
