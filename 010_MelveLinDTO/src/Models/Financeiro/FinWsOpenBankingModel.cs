/*
 * Carries an open banking event's idempotency id, event type, account id and processing time.
 */
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinWsOpenBankingModel
    {
        public string IdIdempotencia { get; set; }
        public string TipoEvento { get; set; }
        public string IdConta { get; set; }
        public DateTime DtaProcessamentoEvento { get; set; }
        
    }
}
