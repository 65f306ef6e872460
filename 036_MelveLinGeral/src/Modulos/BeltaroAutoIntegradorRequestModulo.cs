using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Requests the reports of the BeltaroAutoIntegrador (the report generator): a report is posted
    /// as its parameters (RelatorioBeltaroAutoIntegradorParametrosModel, Relatorio naming the report)
    /// to the address in the conexao.dat tag [URL_BELTARO_AUTO_INTEGRADOR], which answers with
    /// RelatorioBeltaroAutoIntegradorRetornoModel (the file in relatorioBase64). Where the branch uses
    /// the report manager (GER_FILA_PARAMETRO.ATIVO) and the caller does not wait for the print, the
    /// report goes to the queue GER_FILA_PROCESSO instead, and BeltaroAutoIntegradorService generates it
    /// later through ExecutaGerenciador, saving the file in the branch's PASTA_RELATORIO.
    /// </summary>
    public static class BeltaroAutoIntegradorRequestModulo
    {
        public const string TagUrlBeltaroAutoIntegrador = "URL_BELTARO_AUTO_INTEGRADOR";

        /// <summary>
        /// Days a generated report stays in the queue before DeletaRegistros removes it and its file.
        /// </summary>
        private const int DIAS_ARMAZENAMENTO_RELATORIO = 30;

        private static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };

        /// <summary>
        /// The queue module used by ExecutaGerenciador and DeletaRegistros; set by BeltaroAutoIntegradorService.
        /// </summary>
        public static GerFilaProcessoModulo Gerenciador { get; set; }

        /// <summary>
        /// Generates the report. With utilizaGerenciador (the default) the report is queued when the
        /// branch uses the report manager and the caller does not wait for the print (AguardaImpressao).
        /// </summary>
        public static RelatorioBeltaroAutoIntegradorResponseModel GerarRelatorio(RelatorioBeltaroAutoIntegradorParametrosModel parametros, bool utilizaGerenciador = true)
        {
            if (utilizaGerenciador && !parametros.AguardaImpressao)
            {
                var gerFilaProcessoModulo = new GerFilaProcessoModulo();

                if (gerFilaProcessoModulo.UtilizaGerenciador(parametros.Empresa, parametros.Revenda))
                {
                    gerFilaProcessoModulo.InsereRelatorio(parametros);
                    throw new BeltaroException($"O relatório [{parametros.Relatorio}] foi enviado ao gerenciador de relatórios e será gerado em seguida.", 412);
                }
            }

            return Emitir(parametros);
        }

        /// <summary>
        /// Generates the queued reports (status P or E) and saves each file in the branch's report folder.
        /// </summary>
        public static void ExecutaGerenciador()
        {
            foreach (var pendente in Gerenciador.ObterListaRelatorioPendente())
            {
                try
                {
                    var parametros = JsonConvert.DeserializeObject<RelatorioBeltaroAutoIntegradorParametrosModel>(pendente.ParametroRelatorio);
                    var relatorio = Emitir(parametros);

                    var caminhoArquivo = Path.Combine(Gerenciador.ObterDiretorioArmazenamento(parametros.Empresa, parametros.Revenda),
                                                      $"{pendente.Id}_{relatorio.NomeArquivo}");
                    File.WriteAllBytes(caminhoArquivo, relatorio.Arquivo);

                    Gerenciador.FinalizaEmissao(pendente.Id, caminhoArquivo);
                    Gerenciador.NotificaUsuario(parametros.Empresa, parametros.Revenda, pendente.Usuario, pendente.NomeRelatorio);
                }
                catch (Exception ex)
                {
                    Gerenciador.AlteraRelatorioErro(pendente.Id, ex);
                }
            }
        }

        /// <summary>
        /// Deletes the queued reports older than DIAS_ARMAZENAMENTO_RELATORIO days and their files.
        /// </summary>
        public static void DeletaRegistros()
        {
            foreach (var arquivo in Gerenciador.DeletaRelatorio(DateTime.Now.AddDays(-DIAS_ARMAZENAMENTO_RELATORIO)))
            {
                if (!string.IsNullOrEmpty(arquivo) && File.Exists(arquivo))
                    File.Delete(arquivo);
            }
        }

        private static RelatorioBeltaroAutoIntegradorResponseModel Emitir(RelatorioBeltaroAutoIntegradorParametrosModel parametros)
        {
            var url = ConexaoDatModelFactory.TagConexaoDatParam(TagUrlBeltaroAutoIntegrador);
            if (string.IsNullOrWhiteSpace(url))
                throw new BeltaroException($"Endereço do BeltaroAutoIntegrador não configurado: informe [{TagUrlBeltaroAutoIntegrador}] no conexao.dat.", 412);

            using var conteudo = new StringContent(JsonConvert.SerializeObject(parametros), Encoding.UTF8, "application/json");
            using var resposta = httpClient.PostAsync(url.Trim(), conteudo).GetAwaiter().GetResult();
            var corpo = resposta.Content.ReadAsStringAsync().GetAwaiter().GetResult();

            if (!resposta.IsSuccessStatusCode)
                throw new BeltaroException($"BeltaroAutoIntegrador respondeu {(int)resposta.StatusCode}: {corpo}", 412);

            var retorno = JsonConvert.DeserializeObject<RelatorioBeltaroAutoIntegradorRetornoModel>(corpo);
            if (retorno == null || string.IsNullOrEmpty(retorno.relatorioBase64))
                throw new BeltaroException(retorno?.mensagem ?? $"O relatório [{parametros.Relatorio}] não foi gerado.", 412);

            return new RelatorioBeltaroAutoIntegradorResponseModel
            {
                Arquivo = Convert.FromBase64String(retorno.relatorioBase64),
                NomeArquivo = $"{parametros.Relatorio}.pdf",
                Zip = false
            };
        }
    }
}
