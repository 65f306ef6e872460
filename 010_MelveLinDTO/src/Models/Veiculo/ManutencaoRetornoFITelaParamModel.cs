/*
 * Returns settings for a screen: an integration number, a checkbox label and its visibility, a
 * filter permission string, and the return types as code and description pairs.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ManutencaoRetornoFITelaParamResponseModel
    {
        public int IPvIntegracaoFI { get; set; }
        public string CbIntegracaoFIBTexto { get; set; }
        public bool CbIntegracaoFIBVisible { get; set; }
        public string PermissaoFiltro { get; set; }
        public List<CbTipoRetorno> TipoRetornoLista { get; set; }
    }

    public class CbTipoRetorno
    {
        public string TipoRetorno { get; set; }
        public string DesTipoRetorno { get; set; }
    }
}
