using System.Data;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Application.Relatorios.DataSets
{
    /// <summary>
    /// Data set of the EmissaoDespacho report (RelatorioEmissaoDespachoModulo): tables DadosNotasDespacho and
    /// DadosIniciais, each with the columns of the model it is filled from.
    /// </summary>
    public class EmissaoDespachoDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Pecas.RetornoDespachoNotasModel> DadosNotasDespacho { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Pecas.RelatorioEmissaoDespachoModel> DadosIniciais { get; }

        public EmissaoDespachoDS()
        {
            DataSetName = "EmissaoDespachoDS";
            DadosNotasDespacho = new TabelaRelatorio<MelveLin.DTO.Models.Pecas.RetornoDespachoNotasModel>("DadosNotasDespacho");
            Tables.Add(DadosNotasDespacho);
            DadosIniciais = new TabelaRelatorio<MelveLin.DTO.Models.Pecas.RelatorioEmissaoDespachoModel>("DadosIniciais");
            Tables.Add(DadosIniciais);
        }
    }
}
