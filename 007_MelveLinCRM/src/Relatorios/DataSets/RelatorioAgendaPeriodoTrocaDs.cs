using System.Data;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.Oficina.Modulo;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Data set of the RelatorioAgendaPeriodoTroca report (RelatorioAgendaPeriodoTrocaModulo.PopulaDataSet):
    /// the dealership's data for the header and the schedule rows, each table with the columns of
    /// the model it is filled from.
    /// </summary>
    public class RelatorioAgendaPeriodoTrocaDs : DataSet
    {
        public TabelaRelatorio<DadosRevendaModel> DadosFiltro { get; }
        public TabelaRelatorio<RelatorioAgendaPeriodoTrocaModel> RelatorioAgendamentoPeriodoTroca { get; }

        public RelatorioAgendaPeriodoTrocaDs()
        {
            DataSetName = "RelatorioAgendaPeriodoTrocaDs";
            DadosFiltro = new TabelaRelatorio<DadosRevendaModel>("DadosFiltro");
            Tables.Add(DadosFiltro);
            RelatorioAgendamentoPeriodoTroca = new TabelaRelatorio<RelatorioAgendaPeriodoTrocaModel>("RelatorioAgendamentoPeriodoTroca");
            Tables.Add(RelatorioAgendamentoPeriodoTroca);
        }
    }
}
