/*
 * Renders the FI sold-vehicles summary report as a PDF from data the caller has already assembled.
 * The constructor only stores the lists and models. GeraRelatorio copies them into a new typed
 * data set and hands it to the shared renderer, without querying anything itself.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using System.Text;

namespace MelveLin.Veiculo.Modulo
{
    public class RelatorioResumoVeiVendidosFIModulo
    {
        private const string NOME_RELATORIO = "ResumoVeiVendidosFI";

        private readonly ResumoVeiVendidosFIDS DataSet;
        private readonly List<ResumoVeiVendidosFIFiltrosResponseModel> _ResumoVeiVendidosFI;
        private readonly ResumoVeiVendidosFIDadosRelModel _DadosGerais;
        private readonly ResumoVeiVendidosFIRelTotalModel _Totalizadores;
        private readonly List<ResumoVeiVendidosFIRelTotalModel> ListaResumo;
        public RelatorioResumoVeiVendidosFIModulo(List<ResumoVeiVendidosFIFiltrosResponseModel> resumoVeiVendidosFI, ResumoVeiVendidosFIDadosRelModel dadosGerais, ResumoVeiVendidosFIRelTotalModel totalizadores, List<ResumoVeiVendidosFIRelTotalModel> listaResumo)
        {
            DataSet = new ResumoVeiVendidosFIDS();
            _ResumoVeiVendidosFI = resumoVeiVendidosFI;
            _DadosGerais = dadosGerais;
            // Registers code-page encodings, which are outside the default .NET Core set, so they
            // can be resolved during rendering.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            _Totalizadores = totalizadores;
            ListaResumo = listaResumo;

        }
        public byte[] GeraRelatorio()
        {

            PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet()
        {
            GerenciadorDataSet.Insere(DataSet.ResumoVeiVendidosFI, _ResumoVeiVendidosFI.ToArray());
            GerenciadorDataSet.Insere(DataSet.DadosGerais, _DadosGerais);
            // The same totals object fills both TotalizacaoNovo and TotalizacaoUsado, so the two
            // tables get identical values.
            GerenciadorDataSet.Insere(DataSet.TotalizacaoNovo, _Totalizadores);
            GerenciadorDataSet.Insere(DataSet.TotalizacaoUsado, _Totalizadores);
            GerenciadorDataSet.Insere(DataSet.ListaResumo, ListaResumo.ToArray());
        }
    }
}
