/*
 * Searches Autoshop contacts by customer and scheduling date range. TeleVendas starts as false and
 * Origem starts as 'A', whereas in ProcurarAtendimentoRequest Origem starts as null.
 */
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class ProcurarAtendimentoAutoshopRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Cliente { get; set; }
        public bool? TeleVendas { get; set; } = false;
        public char? Origem { get; set; } = 'A';
        public DateTime? DataAgendamentoInicial { get; set; } = null;
        public DateTime? DataAgendamentoFinal { get; set; } = null;

        /// <summary>
        /// JsonIgnore keeps these read-only aliases out of JSON; they return the scheduling dates
        /// under the names DataInicio and DataFim.
        /// </summary>
        [JsonIgnore]
        public DateTime? DataInicio => DataAgendamentoInicial;
        [JsonIgnore]
        public DateTime? DataFim => DataAgendamentoFinal;

    }
}
