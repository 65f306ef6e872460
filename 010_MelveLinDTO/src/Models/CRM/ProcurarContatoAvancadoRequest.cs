namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Advanced contact search filter: dates, flags and text filters for period, OS, vehicle,
    /// schedule and staff.
    /// </summary>
    public class ProcurarContatoAvancadoRequest
    {
        public DateTime? DataFinal { get; set; }
        public DateTime? DataInicial { get; set; }
        public bool ImprimirAgendamento { get; set; }
        /// <summary>
        /// Unlike ObterComparecimentoRequest, best period, OS, vehicle received, schedule confirmed
        /// and status arrive here as strings, not enums or bools.
        /// </summary>
        public string MelhorPeriodo { get; set; }
        public string OSAberta { get; set; }
        public string VeiculoRecebido { get; set; }
        public string AgendaConfirmada { get; set; }
        public string Status { get; set; }
        public string EmpresaRevenda { get; set; }
        public string Placa { get; set; }
        public string Chassi { get; set; }
        public bool TempoBloqueado { get; set; }
        public string NomeCliente { get; set; }
        public int? Departamento { get; set; }
        public string Consultor { get; set; }
        public string CallCenter { get; set; }
        public string Contato { get; set; }
        /// <summary>
        /// AgendadoPor is a plain int, 0 when unset.
        /// </summary>
        public int AgendadoPor { get; set; }
        public bool ServicosAgendado { get; set; }
    }
}
