/*
 * Holds check-in data sent from the mobile client: customer and vehicle, prism, fuel level,
 * mileage, requests and start and end times, with the full vehicle nested in VeiculoCliente.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class CheckinRequest
    {
        public int CodigoClienteManter { get; set; }
        public int CodigoCheckin { get; set; }
        public string NomeConsultor {  get; set; }
        public string PlacaVeiculo { get; set; }
        public int CodigoTipoVeiculo { get; set; }
        public int NivelCombustivel { get; set; }	
        /// <summary>
        /// Mileage is a long here, while ManterCheckinApolloCheckinRequest declares it as an int.
        /// </summary>
        public long Quilometragem { get; set; }
        public int NumeroPrisma {  get; set; }
        public string CorPrisma { get; set; }
        public string Observacao { get; set; }
        public List<SolicitacaoRequest> Solicitacoes { get; set; }
        /// <summary>
        /// Start and end times are plain strings, so their format is set by whatever code parses
        /// them.
        /// </summary>
        public string DtaInicio { get; set; }
        public string DtaTermino { get; set; }
        public string CodigoAgenda { get; set; }
        public VeiculoRequest VeiculoCliente { get; set; }
    }
}
