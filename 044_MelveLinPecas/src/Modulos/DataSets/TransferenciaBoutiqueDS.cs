using System;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the TransferenciaBoutique report (RelatorioTransferenciaEstoqueBoutiquemModulo): tables HeaderTransEstoqBoutique, ItensTable, DadosAdicionais, each with the columns of the model (or the
    /// values) it is filled from.
    /// </summary>
    public class TransferenciaBoutiqueDS : DataSet
    {
        public TabelaRelatorio<DetalhamentoModel> HeaderTransEstoqBoutique { get; }
        public TabelaRelatorio<ItensDetalhamentoModel> ItensTable { get; }
        public DataTable DadosAdicionais { get; }

        public TransferenciaBoutiqueDS()
        {
            DataSetName = "TransferenciaBoutiqueDS";
            HeaderTransEstoqBoutique = new TabelaRelatorio<DetalhamentoModel>("HeaderTransEstoqBoutique");
            Tables.Add(HeaderTransEstoqBoutique);
            ItensTable = new TabelaRelatorio<ItensDetalhamentoModel>("ItensTable");
            Tables.Add(ItensTable);
            DadosAdicionais = new DataTable("DadosAdicionais");
            DadosAdicionais.Columns.Add("Emissao", typeof(DateTime));
            DadosAdicionais.Columns.Add("NomeFantasia", typeof(string));
            Tables.Add(DadosAdicionais);
        }
    }
}
