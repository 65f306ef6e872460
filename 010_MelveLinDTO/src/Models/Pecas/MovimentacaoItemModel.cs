/*
 * One movement of an item, with nullable quantity and average cost. The date and the type
 * character are marked Required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class MovimentacaoItemModel
    {
        public Decimal? Quantidade { get; set; }

        public Decimal? ValCustoMedio { get; set; }

        [Required]
        public DateTime DtaEntradaSaida { get; set; }

        [Required]
        public Char Tipo { get; set; }
    }
}
