/*
 * Holds one evaluation row for a proposal lookup. Unlike PropostaAvaliacaoModel, Avaliador here is
 * a nullable int and ValAvaliacao a nullable double, so mapping between the two types needs
 * conversion.
 */
using System;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ConsultaAvaliacaoPropostaResult
    {
        public long Avaliacao { get; set; }
        public string Veiculo { get; set; }
        public string Placa { get; set; }
        public DateTime DtaAvaliacao { get; set; }
        public DateTime DtaValidade { get; set; }
        public int? Avaliador { get; set; }
        public double? ValAvaliacao { get; set; }
        public string Situacao { get; set; }
    }
}
