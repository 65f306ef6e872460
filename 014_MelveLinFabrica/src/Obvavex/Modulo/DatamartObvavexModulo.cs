/*
 * Shared plumbing for the Obvavex datamart feeds. A feed builds it with a branch, which loads that
 * branch's CHE_PARAMETRO row, and ValidaIntegracao reads the row's flags to decide whether a feed
 * runs. getToken gets the Authorization value, TransmitirObvavex posts a JSON body with it, and
 * ParseProcessosObvavexModel plus RegistrarProcessoObvavex turn each response into a numbered
 * CHE_PROCESSOS_OBVAVEX row. Errors go to SisLog through GravarLogErro without waiting. The
 * initial-load helpers check the configured time window and mark a process's load as sent in
 * GER_PROCESSO_FABRICA.
 */
using MelveLin.DTO.Models.Fabrica.Obvavex;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Geral.Modulos.Fabricas;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using Newtonsoft.Json;
using Requests.Modulo;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.Obvavex.Modulo
{
    /// <summary>
    /// Base of the Obvavex datamart feeds: the branch settings (CHE_PARAMETRO), the access token,
    /// the post to {API_INTEGRADOR_URL}/{endpoint}/, the SisLog records and the per-send process
    /// records (CHE_PROCESSOS_OBVAVEX).
    /// </summary>
    public class DatamartObvavexModulo : BaseModulo
    {
        /// <summary>
        /// Most rows one feed query reads in a pass; the rest go in the next pass.
        /// </summary>
        private const int LimiteRegistrosConsulta = 5000;

        /// <summary>
        /// The column aliases match the CheParametro property names so the row maps onto the model;
        /// callers append their own WHERE.
        /// </summary>
        private const string SelectParametro = @"SELECT EMPRESA Empresa, REVENDA Revenda, NUMERO_DN NumeroDn,
                    FORMA_CONTATO_SHOWROOM FormaContatoShowroom,
                    API_INTEGRADOR_ATIVA ApiIntegradorAtiva, API_INTEGRADOR_LOG ApiIntegradorLog,
                    API_INTEGRADOR_PATHLOG ApiIntegradorPathlog, API_INTEGRADOR_URL ApiIntegradorUrl,
                    API_INTEGRADOR_VEICULOS ApiIntegradorVeiculos, API_INTEGRADOR_POS_PECAS ApiIntegradorPosPecas,
                    API_INTEGRADOR_POS_OFICINA ApiIntegradorPosOficina, API_INTEGRADOR_POS_OS ApiIntegradorPosOs,
                    API_INTEGRADOR_ESTOQUE_PECAS ApiIntegradorEstoquePecas, API_INTEGRADOR_APONTAMENTO ApiIntegradorApontamento,
                    API_INTEGRADOR_POS_ORCA_PECAS ApiIntegradorPosOrcaPecas, API_INTEGRADOR_POS_ORCA_SERVI ApiIntegradorPosOrcaServi,
                    API_INTEGRADOR_ESTOQUE_VEI ApiIntegradorEstoqueVei, API_INTEGRADOR_NF_PECAS ApiIntegradorNfPecas,
                    API_INTEGRADOR_NF_SERVICOS ApiIntegradorNfServicos, API_INTEGRADOR_NF_GERAL ApiIntegradorNfGeral,
                    INTERVALO_EXECUCAO_SERVICE IntervaloExecucaoService, CARGA_INICIAL_FREQUENCIA CargaInicialFrequencia,
                    DT_HORARIO_CARGA_INICIO DtHorarioCargaInicio, DT_HORARIO_CARGA_FIM DtHorarioCargaFim,
                    USUARIOS_CORREIO_INTERNO UsuariosCorreioInterno, API_INTEGRADOR_ORCAMENTOS ApiIntegradorOrcamentos
                FROM CHE_PARAMETRO";

        /// <summary>
        /// Null after the parameterless constructor; the branch settings query,
        /// ObterMarcaCadastradaObvavex and RegistrarFinalCargaInicial bind them.
        /// </summary>
        protected readonly string empresa;
        protected readonly string revenda;
        /// <summary>
        /// Never null, since both constructors assign it.
        /// </summary>
        protected readonly CheParametro parametros;
        /// <summary>
        /// One instance serves the token request and every post of the feed.
        /// </summary>
        protected readonly RequestsModulo requisicao = new RequestsModulo();

        /// <summary>
        /// Without a branch: used to list the branches that have the integration switched on.
        /// </summary>
        public DatamartObvavexModulo()
        {
            // An empty settings object, so every flag check in ValidaIntegracao returns false.
            parametros = new CheParametro();
        }

        public DatamartObvavexModulo(string empresa, string revenda)
        {
            this.empresa = empresa;
            this.revenda = revenda;
            // With no settings row for the branch, a blank CheParametro keeps the branch codes and
            // leaves every flag unset, so ValidaIntegracao turns down every feed instead of
            // failing on null.
            parametros = DbContext.Obter<CheParametro>(SelectParametro + " WHERE EMPRESA = :Empresa AND REVENDA = :Revenda",
                new { Empresa = empresa, Revenda = revenda }) ?? new CheParametro { Empresa = empresa, Revenda = revenda };
        }

        /// <summary>
        /// Settings of every branch whose Obvavex integration is active (API_INTEGRADOR_ATIVA = 'S').
        /// </summary>
        public List<CheParametro> ObterListaParametros()
        {
            // Ordered by company and branch, so the branches are listed in a stable order.
            return DbContext.ObterLista<CheParametro>(SelectParametro + " WHERE API_INTEGRADOR_ATIVA = :Ativa ORDER BY EMPRESA, REVENDA",
                new { Ativa = "S" });
        }

        /// <summary>
        /// Authorization header value ("token_type access_token") from {API_INTEGRADOR_URL}/token/,
        /// asked for with the branch's dealer code.
        /// </summary>
        protected string getToken()
        {
            var headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
            // Client-credentials form body; the dealer code is the client id, and a missing one is
            // sent as an empty string.
            var corpo = new Dictionary<string, string>
            {
                { "grant_type", "client_credentials" },
                { "client_id", parametros.NumeroDn ?? string.Empty }
            };
            var resposta = requisicao.ExecutarRequisicao(parametros.ApiIntegradorUrl + "/token/", Method.POST, headers, corpo);
            // Throws instead of returning, so the calling feed's catch logs the failure and
            // nothing is posted.
            if (!resposta.IsSuccessful)
                throw new Exception($"Falha ao obter token do Datamart Obvavex: {resposta.StatusDescription} {resposta.Content}");

            var token = JsonConvert.DeserializeObject<DatamartToken>(resposta.Content);
            // A reply with token_type "bearer" and access_token "abc" gives "bearer abc"; an empty
            // token_type becomes "Bearer", and a reply that deserializes to null gives "Bearer "
            // with no token.
            return $"{(string.IsNullOrEmpty(token?.TokenType) ? "Bearer" : token.TokenType)} {token?.AccessToken}";
        }

        protected Dictionary<string, string> GetHeaders(string token)
        {
            // The token goes in verbatim, so it must already carry its type prefix, as getToken
            // builds it.
            return new Dictionary<string, string>
            {
                { "Authorization", token },
                { "Content-Type", "application/json; charset=utf-8" }
            };
        }

        /// <summary>
        /// Posts the JSON to {API_INTEGRADOR_URL}/{endpoint}/.
        /// </summary>
        protected IRestResponse TransmitirObvavex(DatamartDadosTransmissao dadosTransmissao)
        {
            // The JSON goes as the request body with an empty form dictionary, and the response is
            // handed back for the caller to record.
            return requisicao.ExecutarRequisicao($"{parametros.ApiIntegradorUrl}/{dadosTransmissao.Endpoint}/", Method.POST,
                GetHeaders(dadosTransmissao.Token), new Dictionary<string, string>(), dadosTransmissao.ArquivoJson);
        }

        /// <summary>
        /// The integration is switched on for the branch and for that feed.
        /// </summary>
        protected bool ValidaIntegracao(DatamartOperacoesEnum operacao)
        {
            // The branch switch is checked first, and only the exact text "S" counts.
            if (parametros.ApiIntegradorAtiva != "S")
                return false;

            // Each operation has its own CHE_PARAMETRO flag column; an operation not listed maps
            // to null and is never enabled.
            var chave = operacao switch
            {
                DatamartOperacoesEnum.OSPecas => parametros.ApiIntegradorPosPecas,
                DatamartOperacoesEnum.Servicos => parametros.ApiIntegradorPosOficina,
                DatamartOperacoesEnum.OrdemServico => parametros.ApiIntegradorPosOs,
                DatamartOperacoesEnum.EstoquePecas => parametros.ApiIntegradorEstoquePecas,
                DatamartOperacoesEnum.OSApontamentos => parametros.ApiIntegradorApontamento,
                DatamartOperacoesEnum.OrcamentoPecas => parametros.ApiIntegradorPosOrcaPecas,
                DatamartOperacoesEnum.OrcamentoServicos => parametros.ApiIntegradorPosOrcaServi,
                DatamartOperacoesEnum.EstoqueVeiculos => parametros.ApiIntegradorEstoqueVei,
                DatamartOperacoesEnum.Orcamentos => parametros.ApiIntegradorOrcamentos,
                DatamartOperacoesEnum.Veiculos => parametros.ApiIntegradorVeiculos,
                DatamartOperacoesEnum.NotasFiscaisPecas => parametros.ApiIntegradorNfPecas,
                DatamartOperacoesEnum.NotasFiscaisServicos => parametros.ApiIntegradorNfServicos,
                DatamartOperacoesEnum.NotasFiscaisGerais => parametros.ApiIntegradorNfGeral,
                _ => null
            };
            return chave == "S";
        }

        /// <summary>
        /// Brand of the branch in GER_REVENDA.
        /// </summary>
        protected string ObterMarcaCadastradaObvavex()
        {
            // Uses the branch codes from the constructor; after the parameterless constructor they
            // are null, and the WHERE matches no row.
            return DbContext.ExecuteScalar<string>("SELECT MARCA FROM GER_REVENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda",
                new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Now is inside the initial-load window (DT_HORARIO_CARGA_INICIO to DT_HORARIO_CARGA_FIM,
        /// time of day only). No window configured: false.
        /// </summary>
        protected bool HorarioAgendado()
        {
            // Both ends must be set; if either is missing there is no window.
            if (!parametros.DtHorarioCargaInicio.HasValue || !parametros.DtHorarioCargaFim.HasValue)
                return false;

            // Only the time of day is compared and the stored dates are ignored; with 08:00 to
            // 18:00, 07:59 is outside and 18:00 is inside, because both ends are inclusive.
            var agora = DateTime.Now.TimeOfDay;
            var inicio = parametros.DtHorarioCargaInicio.Value.TimeOfDay;
            var fim = parametros.DtHorarioCargaFim.Value.TimeOfDay;
            // A window that crosses midnight (e.g. 22:00 to 05:00).
            return inicio <= fim ? agora >= inicio && agora <= fim : agora >= inicio || agora <= fim;
        }

        /// <summary>
        /// Marks the operation's initial load as sent, so later passes only send changes.
        /// </summary>
        protected void RegistrarFinalCargaInicial(DatamartOperacoesEnum operacao)
        {
            // The brand is looked up in GER_REVENDA on every call and is part of the key, so the
            // update reaches only the row for the branch's current brand and this process.
            DbContext.ExecuteCommand(@"UPDATE GER_PROCESSO_FABRICA SET CARGA_INICIAL_ENVIADA = 'S'
                    WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND MARCA = :Marca AND PROCESSO = :Processo",
                new { Empresa = empresa, Revenda = revenda, Marca = ObterMarcaCadastradaObvavex(), Processo = (int)operacao });
        }

        protected string limitarBuscaSQL()
        {
            // GerFabricasModulo gives the limit fragment for the current database, and the feeds
            // place it after SELECT or in the WHERE according to the dialect.
            return new GerFabricasModulo().limitarBuscaSQL(LimiteRegistrosConsulta);
        }

        /// <summary>
        /// Operacao stores the integer of the SisLog operation enum, not of DatamartOperacoesEnum.
        /// </summary>
        protected SisLogBaseModel ParseToSisLogModel(int empresa, int revenda, EnumListaOperacoesIntegracaoDatamartObvavex operacao, string descricao)
        {
            return new SisLogBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Processo = EnumListaProcessos.IntegracaoDatamartObvavex,
                Operacao = (int)operacao,
                Descricao = descricao
            };
        }

        protected void GravarLogErro(SisLogBaseModel sisLogModel)
        {
            // The task is discarded, so the caller carries on at once and the log write is not
            // awaited.
            _ = SisLogSingleton.GravarLogAsync(sisLogModel, EnumListaSeveridades.Erro);
        }

        /// <summary>
        /// Process record of one send: 'S' when the service accepted it, 'E' otherwise, with the
        /// HTTP status and reply.
        /// </summary>
        protected ProcessosObvavexModel ParseProcessosObvavexModel(DadosFabricaModel dados, DatamartOperacoesEnum operacao, LogProcessoObvavexModel log, IRestResponse resposta)
        {
            // DataInclusao and DataTransmissao each read the clock on their own. NumeroNotaFiscal
            // parses the text back, so "1234" gives 1234, while null or non-numeric text gives
            // null. Fields not set here, such as TipoTransacao and OrdemItem, are left for the
            // caller to fill.
            return new ProcessosObvavexModel
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Processo = (int)operacao,
                DataInclusao = DateTime.Now,
                Situacao = resposta.IsSuccessful ? 'S' : 'E',
                NumeroOrdemServico = log.NumeroOrdemServico,
                Chassi = log.Chassi,
                Contato = log.Contato,
                CampoInt = log.CampoInt,
                CampoString = log.CampoString,
                CodigoRetorno = (int)resposta.StatusCode,
                DescricaoRetorno = resposta.Content,
                DataTransmissao = DateTime.Now,
                CargaInicial = log.CargaInicial,
                NumeroNotaFiscal = int.TryParse(log.NumeroNotaFiscal, out var nota) ? nota : (int?)null,
                SerieNotaFiscal = log.SerieNotaFiscal
            };
        }

        /// <summary>
        /// Writes the process record in CHE_PROCESSOS_OBVAVEX with the next sequence of the branch.
        /// </summary>
        protected void RegistrarProcessoObvavex(ProcessosObvavexModel processo)
        {
            // The sequence is counted per company and branch across all processes: an empty table
            // gives 1, and a highest value of 41 gives 42.
            processo.Sequencia = DbContext.ExecuteScalar<int>(
                "SELECT COALESCE(MAX(SEQUENCIA), 0) + 1 FROM CHE_PROCESSOS_OBVAVEX WHERE EMPRESA = :Empresa AND REVENDA = :Revenda",
                new { processo.Empresa, processo.Revenda });

            // Situacao and CargaInicial are chars in the model and go in as one-character strings;
            // the member names of the anonymous object match the placeholders.
            DbContext.ExecuteCommand(@"INSERT INTO CHE_PROCESSOS_OBVAVEX
                    (EMPRESA, REVENDA, SEQUENCIA, PROCESSO, DATA_INCLUSAO, SITUACAO, NUMERO_ORDEM_SERVICO, CHASSI, CONTATO,
                     CAMPO_INT, CAMPO_STRING, CODIGO_RETORNO, DESCRICAO_RETORNO, DATA_TRANSMISSAO, CARGA_INICIAL,
                     NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, CONTADOR, ORDEM_ITEM, ORDEM_SERVICO)
                VALUES
                    (:Empresa, :Revenda, :Sequencia, :Processo, :DataInclusao, :Situacao, :NumeroOrdemServico, :Chassi, :Contato,
                     :CampoInt, :CampoString, :CodigoRetorno, :DescricaoRetorno, :DataTransmissao, :CargaInicial,
                     :NumeroNotaFiscal, :SerieNotaFiscal, :TipoTransacao, :Contador, :OrdemItem, :OrdemServico)",
                new
                {
                    processo.Empresa, processo.Revenda, processo.Sequencia, processo.Processo, processo.DataInclusao,
                    Situacao = processo.Situacao.ToString(), processo.NumeroOrdemServico, processo.Chassi, processo.Contato,
                    processo.CampoInt, processo.CampoString, processo.CodigoRetorno, processo.DescricaoRetorno,
                    processo.DataTransmissao, CargaInicial = processo.CargaInicial.ToString(),
                    processo.NumeroNotaFiscal, processo.SerieNotaFiscal, processo.TipoTransacao, processo.Contador,
                    processo.OrdemItem, processo.OrdemServico
                });
        }
    }
}
