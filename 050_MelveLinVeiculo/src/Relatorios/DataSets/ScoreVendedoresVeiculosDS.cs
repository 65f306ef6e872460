using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the salespeople score report (RelatorioScoreVendedoresVeiculosModulo): the score rows,
    /// the general data and the parameters, each with the columns of its model.
    /// </summary>
    public class ScoreVendedoresVeiculosDS : DataSet
    {
        public TabelaRelatorio<ScoreVendedoresVeiculosModel> ScoreVendedores { get; }
        public TabelaRelatorio<RelatorioDadosGeralModel> DadosGerais { get; }
        public TabelaRelatorio<ParametrosRelScoreVendedoresVeiModel> ParametrosRelScoreVendedoresVei { get; }

        public ScoreVendedoresVeiculosDS()
        {
            DataSetName = "ScoreVendedoresVeiculosDS";
            ScoreVendedores = new TabelaRelatorio<ScoreVendedoresVeiculosModel>("ScoreVendedores");
            Tables.Add(ScoreVendedores);
            DadosGerais = new TabelaRelatorio<RelatorioDadosGeralModel>("DadosGerais");
            Tables.Add(DadosGerais);
            ParametrosRelScoreVendedoresVei = new TabelaRelatorio<ParametrosRelScoreVendedoresVeiModel>("ParametrosRelScoreVendedoresVei");
            Tables.Add(ParametrosRelScoreVendedoresVei);
        }
    }
}
