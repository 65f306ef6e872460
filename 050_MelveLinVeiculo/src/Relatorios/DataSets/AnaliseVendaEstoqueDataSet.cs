using MelveLin.DTO.Models.Veiculo;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the stock sales analysis spreadsheet (AnaliseEstoqueRelatorioService): the totals row
    /// and the analysed vehicles, each with the columns of its model.
    /// </summary>
    public class AnaliseVendaEstoqueDataSet : DataSet
    {
        public TabelaRelatorio<AnaliseEstoqueVendasRelatorio> AnaliseVendaEstoque { get; }
        public TabelaRelatorio<ConsultaAnaliseEstoqueResult> ConsultaAnaliseEstoqueResult { get; }

        public AnaliseVendaEstoqueDataSet()
        {
            DataSetName = "AnaliseVendaEstoqueDataSet";
            AnaliseVendaEstoque = new TabelaRelatorio<AnaliseEstoqueVendasRelatorio>("AnaliseVendaEstoque");
            Tables.Add(AnaliseVendaEstoque);
            ConsultaAnaliseEstoqueResult = new TabelaRelatorio<ConsultaAnaliseEstoqueResult>("ConsultaAnaliseEstoqueResult");
            Tables.Add(ConsultaAnaliseEstoqueResult);
        }
    }
}
