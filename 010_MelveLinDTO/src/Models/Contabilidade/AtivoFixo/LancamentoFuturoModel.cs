/*
 * Pairs a Lancamento value with its date; either may be null.
 */
using System;

namespace MelveLin.DTO.Models.Contabilidade.AtivoFixo
{
    public class LancamentoFuturoModel
    {
        public string? Lancamento { get; set; }
        public DateTime? Datalancamento { get; set; }
    }
}
