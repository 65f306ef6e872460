/*
 * Carries a full check-in save: header data such as schedule, plate, consultant, prism and fuel,
 * then the client vehicle, the requests, checklist answers grouped by category, standalone
 * evidences and a flat list of checklist item codes.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class ManterCheckinApolloCheckinRequest
    {
        public int CodigoCheckin { get; set; }
        public string CodigoAgenda { get; set; }
        public string PlacaVeiculo { get; set; }
        public string Veiculo { get; set; }
        public string Proprietario { get; set; }
        public string DtaInicio { get; set; }
        public string DtaTermino { get; set; }
        public int CodigoTipoVeiculo { get; set; }
        public string CodigoConsultor { get; set; }
        public string NomeConsultor {  get; set; }
        public int NumeroPrisma { get; set; }
        public string CorPrisma { get; set; }
        public string DataHora { get; set; }
        public string Observacao { get; set; }
        public int NivelCombustivel { get; set; }
        public int CodigoClienteManter {  get; set; }
        /// <summary>
        /// Mileage is an int here but a long in CheckinRequest and AvaliacaoSeminovoRequest.
        /// </summary>
        public int Quilometragem { get; set; }
        public VeiculoRequest VeiculoCliente { get; set; }
        public List<ManterCheckinVWSolicitacaoRequest> Solicitacoes { get; set; }
        /// <summary>
        /// Despite the name, each entry is a whole category with its item answers, not a code.
        /// </summary>
        public List<ItensChecklistCategoriaRequest> CodigosItemChecklistCategoria { get; set; }
        public List<EvidenciaRequest> Evidencias { get; set; }
        public List<string> CodigosItemChecklist { get; set; }

    }
}
