/*
 * Searches service packages in a branch by description and vehicle model code, both passed as
 * strings.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class BuscarPacotesRequest
    {
        public FilialRequest Filial {  get; set; }
        public string Descricao { get; set; }
        public string CodigoModeloVeiculo { get; set; }
    }
}
