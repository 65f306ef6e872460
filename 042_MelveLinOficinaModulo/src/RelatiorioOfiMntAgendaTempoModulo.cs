/*
 * Builds the workshop scheduling-time report as a PDF from a list of agenda rows and a block of
 * general report data. The constructor keeps both inputs and a new typed DataSet. GeraRelatorio
 * fills the DataSet tables through GerenciadorDataSet and renders the report named
 * OfiMntAgendaTempo through RelatoriosModulo.
 */
using System.Collections.Generic;
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    public class RelatiorioOfiMntAgendaTempoModulo
    {
        private const string NOME_RELATORIO = "OfiMntAgendaTempo";

        private readonly OfiMntAgendaTempoDS DataSet;
        private readonly List<OfiMntAgendaTempoModel> _AgendaOficina;
        private readonly RelatorioDadosGeralModel _DadosGerais;

        public RelatiorioOfiMntAgendaTempoModulo(List<OfiMntAgendaTempoModel> agendaOficina, RelatorioDadosGeralModel dadosGerais)
        {
            DataSet = new OfiMntAgendaTempoDS();
            _AgendaOficina = agendaOficina;
            _DadosGerais = dadosGerais;
            // Registers the code-page encoding provider with .NET so that encodings outside the
            // default set can be resolved while the report is produced.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Fills the DataSet on each call and then renders it, returning the PDF bytes.
        /// </summary>
        public byte[] GeraRelatorio()
        {
            PopulaDataSet();
            return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.Pdf);
        }

        private void PopulaDataSet()
        {
            GerenciadorDataSet.Insere(DataSet.AgendaOficina, _AgendaOficina.ToArray());
            GerenciadorDataSet.Insere(DataSet.DadosGerais, _DadosGerais);

        }
    }
}
