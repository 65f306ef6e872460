namespace MelveLin.DTO.Models.CRM.Gestao
{
    /// <summary>
    /// One contact row of ProcurarContatoAvancadoResult.ListaContatos, combining vehicle, schedule,
    /// service order and seller data.
    /// </summary>
    public class ContatosAvancado
    {
        public int AnoFabricacao { get; set; }
        public string Chassi { get; set; }
        public int Cliente { get; set; }
        public string Contato { get; set; }
        public int Departamento { get; set; }
        /// <summary>
        /// All four dates are non-nullable DateTime, so a date with no value shows up as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DtaAgendamento { get; set; }
        public DateTime DtaConfirmacaoAgendamento { get; set; }
        public DateTime DtaEntradaVeiculo { get; set; }
        public DateTime DtaVenda { get; set; }
        public int Empresa { get; set; }
        public string LocalizacaoVeiculo { get; set; }
        public string Nome { get; set; }
        public string NomeVendedor { get; set; }
        public int NroOS { get; set; }
        public string Placa { get; set; }
        public int Revenda { get; set; }
        public string SituacaoAgendamento { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Up to three phone numbers are kept in separate string fields rather than a list.
        /// </summary>
        public string Telefone1 { get; set; }
        public string Telefone2 { get; set; }
        public string Telefone3 { get; set; }
        public string Tipo { get; set; }
        /// <summary>
        /// The users who confirmed the schedule and received the vehicle are int codes, 0 when
        /// unset, while UsuarioVendedor and VendedorAgendado are strings.
        /// </summary>
        public int UsuConfirmouAgenda { get; set; }
        public int UsuRecebeuVeiculo { get; set; }
        public string UsuarioVendedor { get; set; }
        public string VendedorAgendado { get; set; }
    }
}
