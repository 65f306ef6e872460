/*
 * Renders the vehicle salesperson score report as a PDF from data given to the constructor.
 * GeraRelatorio copies the score list, the general report data and the filter parameters into a
 * new typed data set, one table each, and passes it to the shared renderer. Nothing is queried
 * here.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using System.Text;

namespace MelveLin.Veiculo.Modulo
{
    public class RelatorioScoreVendedoresVeiculosModulo
    {
        private const string NOME_RELATORIO = "ScoreVendedoresVeiculos";

        private readonly ScoreVendedoresVeiculosDS _DataSet;
        private readonly List<ScoreVendedoresVeiculosModel> _ScoreVendedores;
        private readonly RelatorioDadosGeralModel _DadosGerais;
        private readonly ParametrosRelScoreVendedoresVeiModel _ParametrosRelScoreVendedoresVei;

        public RelatorioScoreVendedoresVeiculosModulo(List<ScoreVendedoresVeiculosModel> scoreVendedores, RelatorioDadosGeralModel dadosGerais, ParametrosRelScoreVendedoresVeiModel parametrosRelScoreVendedoresVei)
        {
            _DataSet = new ScoreVendedoresVeiculosDS();
            _ScoreVendedores = scoreVendedores;
            _DadosGerais = dadosGerais;
            _ParametrosRelScoreVendedoresVei = parametrosRelScoreVendedoresVei;
            // Registers code-page encodings beyond the .NET Core defaults before any rendering
            // happens.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
        public byte[] GeraRelatorio()
        {

            PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, _DataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet()
        {
            // The score list is required: a null list fails here with NullReferenceException when
            // ToArray is called.
            GerenciadorDataSet.Insere(_DataSet.ScoreVendedores, _ScoreVendedores.ToArray());
            GerenciadorDataSet.Insere(_DataSet.DadosGerais, _DadosGerais);
            GerenciadorDataSet.Insere(_DataSet.ParametrosRelScoreVendedoresVei, _ParametrosRelScoreVendedoresVei);
        }
    }
}
