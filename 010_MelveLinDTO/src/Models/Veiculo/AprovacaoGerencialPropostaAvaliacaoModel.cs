/*
 * Carries the valuation of a vehicle attached to a proposal, with its plate, dates, evaluator and
 * value. The DefaultValue attributes are metadata only and do not initialize anything, so
 * Avaliador and ValAvaliacao start as null and Avaliacao starts at 0.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AprovacaoGerencialPropostaAvaliacaoModel
    {
        [System.ComponentModel.DefaultValue(0)]
        public int Avaliacao { get; set; }

        public string? Veiculo { get; set; }
        public string? Placa { get; set; }
        public DateTime? DtaAvaliacao { get; set; }
        public DateTime? DtaValidade { get; set; }

        [System.ComponentModel.DefaultValue(0)]
        public int? Avaliador { get; set; }

        [System.ComponentModel.DefaultValue(0)]
        public decimal? ValAvaliacao { get; set; }
    }
}
