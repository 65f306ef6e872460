/*
 * Bundles five independent allocation lists for a part: service orders, budgets, committed items,
 * ReservaPreOs rows and Partnet rows. None is initialized, so each starts null.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class AlocacoesModel
    {
        public List<AlocacoesItensOrdemServicoModel> OrdensDeServico { get; set; }

        public List<AlocacoesItensOrcamentosModel> Orcamentos { get; set; }

        public List<AlocacoesItensComprometidosModel> Comprometidas { get; set; }

        public List<ReservaPreOsModel> ReservaPreOs { get; set; }

        public List<PecaAlocacoesPartnetModel> Partnet { get; set; }

    }
}
