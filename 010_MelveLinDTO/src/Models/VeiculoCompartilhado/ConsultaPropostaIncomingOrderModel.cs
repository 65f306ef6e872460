/*
 * Query model for a proposal looked up by IncomingOrder, number and document, with length limits
 * checked by DataAnnotations validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ConsultaPropostaIncomingOrderModel
    {
        public int? IncomingOrder { get; set; }

        /// <summary>
        /// NumeroDn is the only required field, and a 7-character NumeroDn fails MaxLength(6) when
        /// validation runs.
        /// </summary>
        [Required]
        [MaxLength(6)]
        public string NumeroDn { get; set; }

        [MaxLength(14)]
        public string CpfCnpj { get; set; }

        [MaxLength(17)]
        public string Chassi { get; set; }

        public long? Usu { get; set; }

    }
}
