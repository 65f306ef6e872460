using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Data set of the warranty start certificate report (RelCigRennotiaModulo): DadosGeral with the header the
    /// module writes (nomeEmpresa, razaoSocial, titulo, NomeDoUsuario) and RelCIGMBB with the columns of the
    /// certificate rows.
    /// </summary>
    public class RelCigRennotiaDS : DataSet
    {
        public DataTable DadosGeral { get; }
        public TabelaRelatorio<ObterDadosRelCigRennotiaResponseModel> RelCIGMBB { get; }

        public RelCigRennotiaDS()
        {
            DataSetName = "RelCigRennotiaDS";
            DadosGeral = new DataTable("DadosGeral");
            DadosGeral.Columns.Add("nomeEmpresa", typeof(string));
            DadosGeral.Columns.Add("razaoSocial", typeof(string));
            DadosGeral.Columns.Add("titulo", typeof(string));
            DadosGeral.Columns.Add("NomeDoUsuario", typeof(string));
            Tables.Add(DadosGeral);
            RelCIGMBB = new TabelaRelatorio<ObterDadosRelCigRennotiaResponseModel>("RelCIGMBB");
            Tables.Add(RelCIGMBB);
        }
    }
}
