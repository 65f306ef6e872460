/*
 * Flattens a pending-payment proposal and one payment into a single report row. It inherits the
 * item model, adds the payment fields directly with their own validation limits, and keeps both
 * due dates as strings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo.Atendimento
{
    public class VeiPropostaPagPendenteRelatorioModel : VeiPropostaPagPendenteItemModel
    {
        public string DtaVencimentoProposta { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int NumeroPagamento { get; set; }

        [Required]
        [MaxLength(10)]
        public string Identificacao { get; set; }

        [MaxLength(40)]
        public string DesPagamento { get; set; }

        [MaxLength(2)]
        public string Tipo { get; set; }

        [Required]
        public decimal ValPagamento { get; set; }

        public string DtaVencimentoPagamento { get; set; }

        [MaxLength(2)]
        public string Status { get; set; }
        public bool GroupExpressionImprimirPagamentos { get; set; }
    }
}
