namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Filter for the attendance query, with nested enums for best period, status and profile
    /// breakdown.
    /// </summary>
    public class ObterComparecimentoRequest
    {
        /// <summary>
        /// Members carry explicit numbers, so each keeps its integer value even if the members are
        /// reordered.
        /// </summary>
        public enum EnumMelhorPeriodo { Matutino = 1, Verspertino = 2, Noturno = 3 }
        public enum EnumStatus { AguardandoEntrega = 1, AguardandoNotaFiscal = 2, Pendente = 3, NotaCancelada = 4, OSAberta = 5, OSNaoAberta = 6, VendaConcluida = 7 }
        /// <summary>
        /// Nenhum is 0, the default of the plain enum, but QuebraPerfil is nullable, so an unset
        /// filter is null rather than Nenhum.
        /// </summary>
        public enum EnumQuebraPerfil { Nenhum = 0, CallCenter = 1, Consultor = 2 }

        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public string Chassi { get; set; }
        public string NomeCliente { get; set; }
        public EnumQuebraPerfil? QuebraPerfil { get; set; }
        public string EmpresaRevenda { get; set; }
        /// <summary>
        /// Both the combined EmpresaRevenda text and the separate int codes are carried here.
        /// </summary>
        public int CodigoEmpresa { get; set; }
        public int CodigoRevenda { get; set; }
        public EnumMelhorPeriodo? MelhorPeriodo { get; set; }
        public bool? OSAberta { get; set; }
        public bool? VeiculosRecebidos { get; set; }
        public bool? AgendamentosConfirmados { get; set; }
        public EnumStatus? Status { get; set; }
        public string Placa { get; set; }
        public bool ConsiderarTempoBloqueado { get; set; }
        public int? CodigoDepartamento { get; set; }
        public int? CodigoConsultor { get; set; }
        public int? CodigoAtendenteCallCenter { get; set; }
        public int? CodigoContato { get; set; }
    }
}
