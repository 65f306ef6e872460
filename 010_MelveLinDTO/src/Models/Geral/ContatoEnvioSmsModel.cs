/*
 * Holds optional SMS settings: contact type ids, one long id per message event, an agenda time, a
 * delivery hour, a default country code and a text id. Every member is nullable, so null stays
 * distinct from zero. A consumer must check HasValue before it reads a value.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class ContatoEnvioSmsModel
    {
        public int? TipoContatoSms { get; set; }
        public int? SubTipoContatoSms { get; set; }
        public int? OrigemTrafegoSms { get; set; }
        public int? FormaContatoSms { get; set; }
        public long? SmsAberturaOsCarta { get; set; }
        public long? SmsInicioOsCarta { get; set; }
        public long? SmsConclusaoOsCarta { get; set; }
        public long? SmsPecaReqCarta { get; set; }
        public long? SmsOrcamentoCarta { get; set; }
        public long? SmsSeguroCarta { get; set; }
        public long? SmsRevisaoCarta { get; set; }
        public long? SmsAniverCarta { get; set; }
        public long? SmsRecallCarta { get; set; }
        public long? SmsAgendaCarta { get; set; }
        public int? SmsAgendaTempo { get; set; }
        public long? SmsEntregaVeiCarta { get; set; }
        public DateTime? SmsEntregaHora { get; set; }
        public int? PaisCelularPadrao { get; set; }
        public long? TextoCarta { get; set; }
    }
}
