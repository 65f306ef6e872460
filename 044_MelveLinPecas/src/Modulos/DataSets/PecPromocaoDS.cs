using System;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the PecPromocao report (RelatorioPecPromocaoModulo): tables PromocaoItens, DadosGerais, each with the columns of the model (or the
    /// values) it is filled from.
    /// </summary>
    public class PecPromocaoDS : DataSet
    {
        public TabelaRelatorio<PecPromocaoItemReturnModel> PromocaoItens { get; }
        public TabelaRelatorio<RelatorioPromocaoDadosGeralModel> DadosGerais { get; }

        public PecPromocaoDS()
        {
            DataSetName = "PecPromocaoDS";
            PromocaoItens = new TabelaRelatorio<PecPromocaoItemReturnModel>("PromocaoItens");
            Tables.Add(PromocaoItens);
            DadosGerais = new TabelaRelatorio<RelatorioPromocaoDadosGeralModel>("DadosGerais");
            Tables.Add(DadosGerais);
        }
    }
}
