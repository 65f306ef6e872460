/*
 * Carries a negotiation's summed accessory value together with its individual accessory items.
 */
using System.Collections.Generic;


namespace MelveLin.DTO.Models.Veiculo
{
    public class AcessorioNegociacaoModel
    {       
        public decimal? TotalSomaAcessorios { get; set; }
        public IEnumerable<ObjetoAcessorioModel> Acessorios { get; set; }
    }
}
