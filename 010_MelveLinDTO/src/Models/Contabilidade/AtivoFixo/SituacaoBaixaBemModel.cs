/*
 * Holds a one-character Situacao, optional movement and processing dates, and two optional
 * priority numbers.
 */
using System;

namespace MelveLin.DTO.Models.Contabilidade.AtivoFixo
{
    public class SituacaoBaixaBemModel
    {
        public char Situacao { get; set; }
        public DateTime? DtaMovimento { get; set; }
        public int? Prioridade1 { get; set; }
        public int? Prioridade2 { get; set; }
        public DateTime? DtaProcessamento { get; set; }
    }
}
