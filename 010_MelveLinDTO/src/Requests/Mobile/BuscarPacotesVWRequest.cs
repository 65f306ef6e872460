/*
 * A package search with more context than BuscarPacotesRequest: it adds chassis, mileage, schedule
 * and user. CodigoAgenda and CodigoUsuario are ints here but strings in BuscarPecasRequest.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class BuscarPacotesVWRequest
    {
        public FilialRequest Filial {  get; set; }
        public string Descricao { get; set; }
        public bool BuscaPpso { get; set; }
        public int CodigoAgenda { get; set; }
        public string Chassi { get; set; }
        public int CodigoUsuario { get; set; }
        public int Kilometragem { get; set; }
        public string DescricaoServico { get; set; }
        public bool PrecoSiteVW {  get; set; }
    }
}
