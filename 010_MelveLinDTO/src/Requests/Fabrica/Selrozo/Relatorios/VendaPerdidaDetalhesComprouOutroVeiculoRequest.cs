/*
 * Like VendaPerdidaDetalhesRequest, it adds the three IdNivel keys, but it has no
 * NomeColunaPesquisada.
 */
namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class VendaPerdidaDetalhesComprouOutroVeiculoRequest : VendaPerdidaRequest
    {
        public string IdNivel1 { get; set; }
        public string IdNivel2 { get; set; }
        public string IdNivel3 { get; set; }
    }
}
