using System.Collections.Generic;
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Veiculo.Modulo;
using MimeKit;
using System;
using System.Linq;

namespace MelveLin.Veiculo.Services
{
    public class AnaliseEstoqueRelatorioService
    {
        #region Constants
        public const string TITULO_RELATORIO = "Relatório Análise Estoque / Vendas de Veículos / Analítico Estoque";
        private const string NOME_RELATORIO = "AnaliseVendaEstoque";
        #endregion

        #region Services
        /// <summary>
        /// The dataset is a field, so PopulaDataSet inserts into the same instance on every call;
        /// each GeraRelatorio should use a fresh service.
        /// </summary>
        private readonly AnaliseVendaEstoqueDataSet DataSet = new AnaliseVendaEstoqueDataSet();
        private readonly GerRevendaModulo gerRevenda = new GerRevendaModulo();
        private readonly VeiAnaliseEstoqueVendasModulo analiseEstoqueVendasModulo = new VeiAnaliseEstoqueVendasModulo();
        private readonly GerAgendamentoBaseModulo agendamentoModulo = new GerAgendamentoBaseModulo();
        #endregion

        public static string FileName()
        {
            // Minute precision: two runs in the same minute produce the same name and the second
            // save targets the first file.
            return $"AnaliseVendaEstoque_{DateTime.Now.ToString("yyyy-MM-dd_HH-mm")}.xls";
        }

        /// <summary>
        /// Gera o relatório e se caso não preencher o diretório o mesmo seja validado pra exportar pra Download
        /// </summary>
        public void GeraRelatorio(MelveLinGerAgendamentosModel<ParametrosConsultaAnaliseEstoque> agenda)
        {
            //Busca a Consulta Principal
            int empresa = agenda.Empresa;
            int revenda = agenda.Revenda;

            var resultado = ConsultaAnaliseEstoqueVeiculos(agenda.ParametrosFiltro);

            //Popula o dataset
            PopulaDataSet(empresa, revenda, resultado);

            string fileName = FileName();

            //Pega o array de bytes com o arquivo gerado
            byte[] bytes = RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, DataSet, false, RenderType.Excel);

            //Se caso o diretório não seja null, o mesmo irá enviar pro diretório
            if (!string.IsNullOrEmpty(agenda.Diretorio))
            {

                // The folder is checked before writing so a missing path fails with code 503 and
                // the path in the details, instead of an IO error.
                if (!ValidaDiretorio(agenda.Diretorio))
                {
                    throw new BeltaroException("Diretório informado não existe!", null, 503, $"{agenda.Diretorio}");
                }
                FileUtils.SalvaArquivo(agenda.Diretorio, fileName, bytes);
            }

            // Runs after the save, so a failed save prevents the e-mail; with no EmailDestino
            // nothing is sent.
            EnviarEmail(agenda, fileName, bytes);
        }

        /// <summary>
        /// Método de Agendamento do Relatório
        /// </summary>
        /// <param name="menu">Menu do Agendamento</param>
        /// <param name="contador">Contador do Agendamento</param>
        public void AgendamentoGeraRelatorio(int menu, int contador)
        {
            var agenda = agendamentoModulo.ObterAgendamentosMelveLin<ParametrosConsultaAnaliseEstoque>(menu, contador);
            // A missing schedule for this menu and counter is skipped silently rather than
            // raising.
            if (agenda == null) return;
            GeraRelatorio(agenda);
        }

        /// <summary>
        /// Consulta principal da Análise de Estoque de Veículos
        /// </summary>
        /// <param name="parametros">Modelo com os parametros para realizar a consulta</param>
        /// <returns>Lista com os dados do relatório</returns>
        public List<ConsultaAnaliseEstoqueResult> ConsultaAnaliseEstoqueVeiculos(ParametrosConsultaAnaliseEstoque parametros)
        {
            return analiseEstoqueVendasModulo.ConsultaPrincipalAnaliseEstoqueVeiculos(parametros);
        }

        /// <summary>
        /// Método responsável pegar os dados do relatório e popular o DataSet
        /// </summary>
        /// <param name="empresa">Código da empresa</param>
        /// <param name="revenda">Código da Revenda</param>
        /// <param name="resultado">Dados principais que serão mostrados no relatório</param>
        public void PopulaDataSet(int empresa, int revenda, List<ConsultaAnaliseEstoqueResult> resultado)
        {
            string razaoSocial = gerRevenda.RetornaRazaoSocial(empresa, revenda);
            // Totals start at zero and are accumulated below; an empty result yields a single
            // header row with every total zero and TotalQtd 0.
            AnaliseEstoqueVendasRelatorio dadosInseridos = new AnaliseEstoqueVendasRelatorio
            {
                Empresa = empresa,
                Revenda = revenda,
                NomeEmpresa = razaoSocial,
                RazaoSocial = razaoSocial,
                TotalQtd = resultado.Count,
                TotalValorVenda = 0,
                TotalValorHistorico = 0,
                TotalValorPresente = 0,
                TotalCustoContabil = 0,
                TotalLucro = 0,
                TotalPLucro = 0
            };

            // Null sale, historical, cost and profit values count as zero, so an item with no sale
            // still adds to TotalQtd but not to the money totals. TotalPLucro is a plain sum of
            // per-item percentages, not a recomputed margin: two items at 10 and 20 give 30.
            resultado.ForEach(item =>
            {
                dadosInseridos.TotalValorVenda += item.ValorVenda ?? 0;
                dadosInseridos.TotalValorHistorico += item.ValorHistrorico ?? 0;
                dadosInseridos.TotalCustoContabil += item.ValorCustoContabil ?? 0;
                dadosInseridos.TotalLucro += item.Lucro ?? 0;
                dadosInseridos.TotalPLucro += item.PLucro ?? 0;
                dadosInseridos.TotalValorPresente += item.ValorPresenteVenda;

                // Unsold items have no DataVenda and get an empty string; DataCompra is always
                // formatted, so it is never empty.
                item.DataVendaString = item.DataVenda != null ? item.DataVenda.Value.ToString("dd/MM/yyyy") : "";
                item.DataCompraString = item.DataCompra.ToString("dd/MM/yyyy");
            });

            GerenciadorDataSet.Insere(DataSet.AnaliseVendaEstoque, dadosInseridos);
            GerenciadorDataSet.Insere(DataSet.ConsultaAnaliseEstoqueResult, resultado.ToArray());
        }

        /// <summary>
        /// Envio de e-mail do Relatório caso o mesmo esteja preenchido
        /// </summary>
        /// <param name="agenda">Model do Agendamento</param>
        /// <param name="fileName">Nome do Arquivo</param>
        /// <param name="File">Dados do Relatório convertido em Byte[]</param>
        private void EnviarEmail(MelveLinGerAgendamentosModel<ParametrosConsultaAnaliseEstoque> agenda, string fileName, byte[] File)
        {
            if (string.IsNullOrEmpty(agenda.EmailDestino)) return;

            // When CorpoNoAssunto is 'S' the message text is also used as the subject; any other
            // value uses the report title.
            var corpo = agenda.CorpoNoAssunto == 'S' ?
            agenda.TextoParaCorpoDaMensagem :
            TITULO_RELATORIO;

            var resultademail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    corpo,
                    agenda.TextoParaCorpoDaMensagem,
                    fileName,
                    false,
                    File,
                    new ContentType("application", "xxls"),
                    null,
                    false
                );

            // The result text must name the recipient and contain "Email enviado"; any other
            // reply, including an error message, is treated as a failed send and aborts with code
            // 503.
            if (!resultademail.Contains(agenda.EmailDestino) || !resultademail.Contains("Email enviado"))
                throw new BeltaroException("Falha ao enviar o e-mail", resultademail, null, 503, agenda.TextoParaCorpoDaMensagem);
        }

        #region Métodos Privados

        /// <summary>
        /// Valida se o diretório existe
        /// </summary>
        /// <param name="dir">Diretório a ser validado</param>
        private bool ValidaDiretorio(string dir)
        {
            return System.IO.Directory.Exists(dir);
        }

        #endregion
    }
}
