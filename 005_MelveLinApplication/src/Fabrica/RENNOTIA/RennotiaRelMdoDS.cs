using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    /// <summary>
    /// Data set of the workshop daily map report (RelatorioRennotiaRelMdoModulo): tables DadosConsulta,
    /// DadosGerais, each with the columns of the model it is filled from.
    /// </summary>
    public class RennotiaRelMdoDS : DataSet
    {
        public TabelaRelatorio<RennotiaRelMdoResultModel> DadosConsulta { get; }
        public TabelaRelatorio<DadosCabecalhoRelatorioRennotiaRelMdoModel> DadosGerais { get; }

        public RennotiaRelMdoDS()
        {
            DataSetName = "RennotiaRelMdoDS";
            DadosConsulta = new TabelaRelatorio<RennotiaRelMdoResultModel>("DadosConsulta");
            Tables.Add(DadosConsulta);
            DadosGerais = new TabelaRelatorio<DadosCabecalhoRelatorioRennotiaRelMdoModel>("DadosGerais");
            Tables.Add(DadosGerais);
        }
    }
}
