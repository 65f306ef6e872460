namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// Holds one vehicle row for an exit. It includes prices and TotalNota, identification such as
    /// Chassi, Placa and the model text, the Tributa flags stored as strings, and the reservation
    /// client, seller, note and contact details.
    /// </summary>
    public class ConsultaSaidaVeiculosResult
    {
        public decimal PrecoPublico { get; set; }
        public decimal ValOpcionais { get; set; }
        public int Empresa { get; set; }
        public int RevendaOrigem { get; set; }
        public string Chassi { get; set; }
        public string Pacote { get; set; }
        public decimal TotalNota { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public int? ClienteReserva { get; set; }
        public string Combustivel { get; set; }
        public string DesCor { get; set; }
        public string DesModelo { get; set; }
        public string DesVeiculo { get; set; }
        /// <summary>
        /// This is non-nullable, so when no value is set it reads DateTime.MinValue, even though
        /// ClienteReserva can be null.
        /// </summary>
        public DateTime DtaFimReserva { get; set; }
        public string NovoUsado { get; set; }
        public string ObservacaoReserva { get; set; }
        public string Placa { get; set; }
        public decimal PrecoReposicao { get; set; }
        public string Situacao { get; set; }
        public string TributaFrete { get; set; }
        public string TributaOpcionais { get; set; }
        public string TributaSeguro { get; set; }
        public string TributaVeiculo { get; set; }
        public string Veiculo { get; set; }
        public string VendedorReserva { get; set; }
        public int ViaTransporte { get; set; }
        /// <summary>
        /// The reservation phone fields are all nullable. DDDTelefoneReserva and RamalReserva are
        /// int, while TelefoneReserva and CelularReserva are long.
        /// </summary>
        public int? DDDTelefoneReserva { get; set; }
        public long? TelefoneReserva { get; set; }
        public int? RamalReserva { get; set; }
        public long? CelularReserva { get; set; }
        public string NomeClienteReserva { get; set; }
    }
}
