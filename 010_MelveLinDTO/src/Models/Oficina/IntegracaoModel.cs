/*
 * Declares data shapes for integration records and reprint dates, with no behaviour. Both
 * integration classes share the same seven members, and the Saga2 one adds a ConversationId.
 * IdComando is a non-nullable int, so it reads 0 when unset, while DataHora can be null.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class IntegracaoVWSaga2Model
    {
        public string Contato { get; set; }
        public DateTime? DataHora { get; set; }
        public string IdServico { get; set; }
        public string IdRegistro { get; set; }
        public int IdComando { get; set; }
        public string StatusEnvio { get; set; }
        public string EnvioManual { get; set; }
        public string ConversationId { get; set; }
    }

    public class IntegracaoVWElsaProReserveEtkaModel
    {
        public string Contato { get; set; }
        public DateTime? DataHora { get; set; }
        public string IdServico { get; set; }
        public string IdRegistro { get; set; }
        public int IdComando { get; set; }
        public string StatusEnvio { get; set; }
        public string EnvioManual { get; set; }
    }
    public class ReimpressoesOSModel
    {
        public DateTime? Data { get; set; }
    }
}
