using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Requests.Fabrica.Scania.IntegracaoSiconNet
{
    /// <summary>
    /// A call to the maker's vehicle API (SiconNet): the branch whose API settings and credentials
    /// are used (Identificador) and the filter sent as the query string (ApiVeiculosFiltro).
    /// </summary>
    public class ScaIntegracaoSiconNetRequest<Filter>
    {
        public ScaParametroBaseModel Identificador { get; set; }
        public Filter ApiVeiculosFiltro { get; set; }
    }
}
