/*
 * Response for the OAP consultant agenda: one summary list plus one appointment list per calendar
 * month. Every list is created empty, so a month that is never filled serializes as an empty array
 * rather than null. Month lists hold AgendaConsultorOapResponseItemMes rows whose columns are all
 * text, and the summary holds AgendaConsultorOapResponseItemResumo totals labelled by a month or
 * week.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AgendaConsultorOapResponse
    {
        /// <summary>
        /// Month rows and week rows share this one list; the MesSemana text on each row is the only
        /// field in the row type that tells them apart.
        /// </summary>
        public List<AgendaConsultorOapResponseItemResumo> ResumoMesSemana { get; set; } = new List<AgendaConsultorOapResponseItemResumo>();
        /// <summary>
        /// Janeiro through Dezembro are twelve separate properties, not an indexed collection, so
        /// code that fills or reads them by month number must map 1 to Janeiro up to 12 to Dezembro
        /// itself.
        /// </summary>
        public List<AgendaConsultorOapResponseItemMes> Janeiro { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
        public List<AgendaConsultorOapResponseItemMes> Fevereiro { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
        public List<AgendaConsultorOapResponseItemMes> Marco { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
        public List<AgendaConsultorOapResponseItemMes> Abril { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
        public List<AgendaConsultorOapResponseItemMes> Maio { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
        public List<AgendaConsultorOapResponseItemMes> Junho { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
        public List<AgendaConsultorOapResponseItemMes> Julho { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
        public List<AgendaConsultorOapResponseItemMes> Agosto { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
        public List<AgendaConsultorOapResponseItemMes> Setembro { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
        public List<AgendaConsultorOapResponseItemMes> Outubro { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
        public List<AgendaConsultorOapResponseItemMes> Novembro { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
        public List<AgendaConsultorOapResponseItemMes> Dezembro { get; set; } = new List<AgendaConsultorOapResponseItemMes>();
    }

    /// <summary>
    /// One appointment of the OAP consultant agenda, with the columns the agenda query selects.
    /// </summary>
    public class AgendaConsultorOapResponseItemMes
    {
        /// <summary>
        /// Every column, dates and times included, is a string, so the format is fixed by whoever
        /// fills the row and any date arithmetic needs parsing first.
        /// </summary>
        public string Horario { get; set; }
        public string DataAgendamento { get; set; }
        public string Tipo { get; set; }
        public string NomeCliente { get; set; }
        public string Placa { get; set; }
        public string DescricaoCor { get; set; }
        public string ModeloVeiculo { get; set; }
        public string TipoServico { get; set; }
        public string Consultor { get; set; }
        public string DataHoraPrevisaoEntrega { get; set; }
        public string Status { get; set; }
        public string CheckList { get; set; }
        public string Orcamento { get; set; }
        public string EntradaPrazo { get; set; }
        public string EntregaPrazo { get; set; }
        public string MotivoAtraso { get; set; }
        public string ConsultorRecepcao { get; set; }
        public string ConsultorEntrega { get; set; }
    }

    /// <summary>
    /// The totals of one month or one week of the OAP consultant agenda.
    /// </summary>
    public class AgendaConsultorOapResponseItemResumo
    {
        public string MesSemana { get; set; }
        /// <summary>
        /// Counts are held as decimal just like the percentages below, so both kinds share one
        /// numeric type.
        /// </summary>
        public decimal TotalClientesAgendados { get; set; }
        public decimal TotalAgendamentosAtivos { get; set; }
        public decimal TotalAgendamentosServicoExpresso { get; set; }
        public decimal TotalClientesPassantes { get; set; }
        public decimal TotalAgendamentosEntrega { get; set; }
        public decimal TotalCheckListsExecutados { get; set; }
        public decimal TotalOrcamentos { get; set; }
        public decimal TotalEntradasPrazo { get; set; }
        public decimal TotalEntregasPrazo { get; set; }
        public decimal TotalPassagensClientesExternos { get; set; }
        /// <summary>
        /// The percentage totals are stored values; nothing in this class derives them from the
        /// counts above.
        /// </summary>
        public decimal TotalPercentualAgendadosPassagens { get; set; }
        public decimal TotalPercentualAgendadosAtivosTotalAgendado { get; set; }
        public decimal TotalPercentualAgendamentoEntregaPassagens { get; set; }
        public decimal TotalPercentualCheckListPassagens { get; set; }
        public decimal TotalPercentualOrcamentoxPassagens { get; set; }
    }
}
