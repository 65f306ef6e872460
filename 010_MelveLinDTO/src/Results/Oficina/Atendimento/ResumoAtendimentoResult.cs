/*
 * Extended service-call summary adding contact, scheduling and closing dates, the users who opened
 * and received the call, the client's mobile and attraction media.
 */
using System;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ResumoAtendimentoResult : ManutencaoAtendimentoResult
    {
        public DateTime DtaContato { get; set; }
        public int UsuarioAbriu { get; set; }
        public string NomeUsuarioAbriu { get; set; }
        public DateTime? DtaAgendamento { get; set; }
        public int UsuarioEncaminhado { get; set; }
        public string NomeUsuarioEncaminhado { get; set; }
        public int? DddCelular { get; set; }
        public long? Celular { get; set; }
        /// <summary>
        /// Nulls print as 0, so DddCelular 51 with no Celular gives "51-0".
        /// </summary>
        public string CelularCliente => $"{DddCelular ?? 0}-{Celular ?? 0}";
        public int MidiaAtracao { get; set; }
        public string DescricaoMidiaAtracao { get; set; }
        public DateTime? DtaFechamento { get; set; }

    }
}
