/*
 * Carries a movement header's nullable total, discount and FatOperacao, plus a required
 * DtaEntradaSaida. Since that date is a plain DateTime, an unset value arrives as
 * DateTime.MinValue.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class FatMovimentoCapaAux
    {
        public decimal? TotalNotaFiscal { get; set; }
        public decimal? ValDesconto { get; set; }
        [Required]
        public DateTime DtaEntradaSaida { get; set; }
        public int? FatOperacao { get; set; }
    }
}
