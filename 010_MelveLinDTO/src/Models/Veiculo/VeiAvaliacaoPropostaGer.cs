/*
 * Vehicle valuation shown during managerial approval of a proposal. Avaliacao must be 1 through
 * 9999999, so an unset 0 fails validation. Aprovado, being a non-nullable char, fails the [SN]
 * check unless it is set to S or N.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiAvaliacaoPropostaGer
    {
        [Range(1, 9999999, ErrorMessage = "O valor deve estar entre 1 e 9999999.")]
        public int Avaliacao { get; set; }

        [StringLength(7, MinimumLength = 0)]
        public string Placa { get; set; }

        [StringLength(60, MinimumLength = 0)]
        public string Veiculo { get; set; }

        /// <summary>
        /// CodAvaliador accepts 0 and null. It is kept alongside the Avaliador text, and this class
        /// does not link the two.
        /// </summary>
        [Range(0, 99999, ErrorMessage = "O valor deve estar entre 0 e 99999.")]
        public int? CodAvaliador { get; set; }

        public DateTime? DtaAvaliacao { get; set; }

        public DateTime? DtaValidade { get; set; }

        public decimal ValAvaliacao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        public char Aprovado { get; set; }

        [StringLength(40, MinimumLength = 0)]
        public string Avaliador { get; set; }
    }
}
