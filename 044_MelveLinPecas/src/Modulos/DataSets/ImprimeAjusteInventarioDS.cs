using System;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the ImprimeAjusteInventario report (RelatorioImprimeAjusteInventario): tables CabecalhoRodape, DadosItem, InfoModel, each with the columns of the model (or the
    /// values) it is filled from.
    /// </summary>
    public class ImprimeAjusteInventarioDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Geral.InfoRevendaModel> CabecalhoRodape { get; }
        public TabelaRelatorio<AjusteIndividualInventarioDadosItemModel> DadosItem { get; }
        public TabelaRelatorio<ConsultaPecaAjusteIndividualModel> InfoModel { get; }

        public ImprimeAjusteInventarioDS()
        {
            DataSetName = "ImprimeAjusteInventarioDS";
            CabecalhoRodape = new TabelaRelatorio<MelveLin.DTO.Models.Geral.InfoRevendaModel>("CabecalhoRodape");
            Tables.Add(CabecalhoRodape);
            DadosItem = new TabelaRelatorio<AjusteIndividualInventarioDadosItemModel>("DadosItem");
            Tables.Add(DadosItem);
            InfoModel = new TabelaRelatorio<ConsultaPecaAjusteIndividualModel>("InfoModel");
            Tables.Add(InfoModel);
        }
    }
}
