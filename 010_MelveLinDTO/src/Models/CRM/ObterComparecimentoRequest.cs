namespace MelveLin.DTO.Models.CRM
{
    public class ObterComparecimentoRequest
    {
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public string Chassi { get; set; }
        public string NomeCliente { get; set; }
        public string QuebraPerfil { get; set; }
        public string EmpresaRevenda { get; set; }
        public string MelhorPeriodo { get; set; }
        public string OSAberta { get; set; }
        public string VeiculosRecebidos { get; set; }
        public string AgendamentosConfirmados { get; set; }
        public string Status { get; set; }
        public string Placa { get; set; }
        public bool ConsiderarTempoBloqueado { get; set; }
        public int? CodigoDepartamento { get; set; }
        public int? CodigoConsultor { get; set; }
        public int? CodigoAtendenteCallCenter { get; set; }
        public int? CodigoContato { get; set; }
    }
}
