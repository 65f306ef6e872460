/*
 * Bundles one report run: the filter used, its result rows and a list of FiltroRelatorioBaseModel
 * entries. None is created by default, so each starts as null.
 */
using MelveLin.DTO.Models.Geral.RelatoriosApollo;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopApoioComprasConsolidadoRelatorioModel
    {
        public AutoShopApoioComprasConsolidadoFiltroModel FiltroPesquisa { set; get; }
        public List<AutoShopApoioComprasConsolidadoModel> DadosRelatorio { set; get; }
        public List<FiltroRelatorioBaseModel> FiltroRelatorio { set; get; }
    }
}
