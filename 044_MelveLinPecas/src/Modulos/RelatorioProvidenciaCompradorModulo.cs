/*
 * Renders the buyer action report as a PDF from a list of actions and a general header supplied by
 * the caller. PopulaDataSet copies both into the typed dataset without querying anything, and
 * GeraRelatorio renders it.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models.Pecas;
using AspNetCore.Reporting;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class RelatorioProvidenciaCompradorModulo
    {
        private const string NOME_RELATORIO = "ProvidenciaComprador";

        private ProvidenciaCompradorDS DataSet;

        List<ProvidenciaCompradorModel> _ProvidenciasComprador;
        RelatorioDadosGeralModel _DadosGeral;

        public RelatorioProvidenciaCompradorModulo(List<ProvidenciaCompradorModel> providenciasComprador, RelatorioDadosGeralModel dadosGeral)
        {
            DataSet = new ProvidenciaCompradorDS();

            _ProvidenciasComprador = providenciasComprador;
            _DadosGeral = dadosGeral;

            // Registers code-page encodings for Encoding.GetEncoding under .NET Core on each
            // construction, before rendering.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

        }

        public byte[] GeraRelatorio()
        {
            PopulaDataSet();

            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.PDF);
        }

        private void PopulaDataSet()
        {
            GerenciadorDataSet.Insere(DataSet.ProvidenciaComprador, _ProvidenciasComprador.ToArray());
            GerenciadorDataSet.Insere(DataSet.DadosGeral, _DadosGeral);
        }

    }
}
