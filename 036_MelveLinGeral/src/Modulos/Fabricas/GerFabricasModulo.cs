using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Fabrica.Obvavex;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using RestSharp;
using System;

namespace MelveLin.Geral.Modulos.Fabricas
{
    /// <summary>
    /// Rotinas comuns às integrações com as fábricas (montadoras): envio HTTP, logs no SisLog,
    /// aviso por correio interno e trechos de SQL que dependem do banco.
    /// </summary>
    public class GerFabricasModulo : BaseModulo
    {
        /// <summary>
        /// O banco configurado (conexao.dat), na forma que CNPUtils.DataHoraPSql recebe.
        /// </summary>
        public readonly string bancoDeDados;

        public GerFabricasModulo()
        {
            bancoDeDados = Conexao.BancoDados();
        }

        /// <summary>
        /// Limite de linhas de uma consulta: "TOP n " logo após o SELECT no SQL Server, ou a
        /// condição "ROWNUM &lt;= n" no WHERE no Oracle.
        /// </summary>
        public string limitarBuscaSQL(int quantidade)
        {
            return DbContext.IsSqlServer() ? $"TOP {quantidade} " : $"ROWNUM <= {quantidade}";
        }

        /// <summary>
        /// Monta o registro de log de um processo da fábrica.
        /// </summary>
        public SisLogBaseModel ParseToSisLogBaseModel(int empresa, int revenda, EnumListaProcessos processo, int operacao, string descricao)
        {
            return new SisLogBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Processo = processo,
                Operacao = operacao,
                Descricao = descricao
            };
        }

        /// <summary>
        /// Grava o erro no SisLog: com a exceção (pilha e mensagem) quando há uma; sem ela, como
        /// registro de severidade Erro.
        /// </summary>
        public void GravarLogErro(SisLogBaseModel sisLogModel, Exception excecao = null)
        {
            if (excecao != null)
                _ = SisLogSingleton.GravarLogExcecaoAsync(sisLogModel, excecao);
            else
                _ = SisLogSingleton.GravarLogAsync(sisLogModel, EnumListaSeveridades.Erro);
        }

        /// <summary>
        /// Envia a requisição à fábrica: URL (com Parametros como query string, quando houver),
        /// verbo, cabeçalhos e o corpo JSON. Devolve a resposta do serviço (com o erro de
        /// transporte nela, quando não houve resposta).
        /// </summary>
        public IRestResponse Trasmitir(TrasmitirModel model)
        {
            var url = model.URL;
            if (!string.IsNullOrEmpty(model.Parametros))
                url += (model.Parametros.StartsWith("?") ? "" : "?") + model.Parametros;

            var client = new RestClient(url);
            var request = new RestRequest(model.VerboHTTP);
            if (model.Headers != null)
            {
                foreach (var header in model.Headers)
                {
                    // O Content-Type vai com o corpo (AddParameter abaixo).
                    if (!header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        request.AddHeader(header.Key, header.Value);
                }
            }

            if (!string.IsNullOrEmpty(model.JsonBody))
                request.AddParameter("application/json", model.JsonBody, ParameterType.RequestBody);

            return client.Execute(request);
        }

        /// <summary>
        /// Grava no SisLog a requisição feita à fábrica (endpoint, corpo enviado, status e
        /// conteúdo da resposta). O token não é gravado.
        /// </summary>
        public void RegistrarLog(GerFabricaModel model)
        {
            var metodo = model.Response?.Request?.Method ?? Method.POST;
            var statusCode = model.Response != null ? (int)model.Response.StatusCode : 0;
            _ = SisLogSingleton.GravarLogRequisicaoAsync(model.SisLogModel, metodo, null, statusCode, model.EndPoint, model.JsonBody, model.Response?.Content);
        }

        /// <summary>
        /// Avisa por correio interno (GER_MENSAGEM) cada usuário da lista (códigos separados por
        /// vírgula, ponto e vírgula ou espaço). A mensagem sai do próprio usuário, pois é gerada
        /// pelo sistema. Códigos que não são números são ignorados.
        /// </summary>
        public void EnviarCorreioInterno(string usuarios, string assunto, string mensagem)
        {
            if (string.IsNullOrWhiteSpace(usuarios))
                return;

            foreach (var codigo in usuarios.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(codigo.Trim(), out int usuario))
                    GerMensagemCorreioInterno.GravaMensagem(usuario, usuario, assunto, mensagem);
            }
        }

        /// <summary>
        /// Controle de cada operação integrada com a fábrica, na tabela GER_PROCESSO_FABRICA
        /// (uma linha por empresa, revenda, marca e processo): último movimento enviado, último
        /// erro e o andamento da carga inicial.
        /// </summary>
        private const string SelectProcessoFabrica = @"SELECT EMPRESA Empresa, REVENDA Revenda, PROCESSO Processo, MARCA Marca, HORA Hora,
                        ATIVO Ativo, DTA_ULTIMO_MOVIMENTO DtaUltimoMovimento, DTA_HORA_ULTIMO_MOVIMENTO DtaHoraUltimoMovimento,
                        DIR_ENTRADA DirEntrada, DIR_SAIDA DirSaida, DTA_ULTIMO_ERRO DtaUltimoErro,
                        CARGA_INICIAL_ENVIADA CargaInicialEnviada, DTA_CARGA_INICIAL DtaCargaInicial,
                        DTA_INICIO_INTEGRACAO DtaInicioIntegracao
                    FROM GER_PROCESSO_FABRICA";

        /// <summary>
        /// Dados de controle da operação para a marca (o primeiro registro da marca e processo),
        /// ou null quando a operação ainda não tem registro.
        /// </summary>
        public ProcessoFabricaModel ObterDadosOperacaoFabrica(string marca, DatamartOperacoesEnum operacao)
        {
            var lista = DbContext.ObterLista<ProcessoFabricaModel>(SelectProcessoFabrica +
                " WHERE MARCA = :Marca AND PROCESSO = :Processo ORDER BY EMPRESA, REVENDA",
                new { Marca = marca, Processo = (int)operacao });
            return lista.FirstOrDefault();
        }

        /// <summary>
        /// Verdadeiro quando a carga inicial da marca e processo já foi marcada como enviada ('S').
        /// </summary>
        public bool CargaInicialEnviada(string marca, int processo)
        {
            var quantidade = DbContext.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM GER_PROCESSO_FABRICA WHERE MARCA = :Marca AND PROCESSO = :Processo AND CARGA_INICIAL_ENVIADA = 'S'",
                new { Marca = marca, Processo = processo });
            return quantidade > 0;
        }

        /// <summary>
        /// Data do último movimento enviado com sucesso pela operação na empresa e revenda; null
        /// quando nada foi enviado ainda.
        /// </summary>
        public DateTime? ObterDataUltimaMovimentacao(string marca, int processo, int empresa, int revenda)
        {
            return DbContext.ExecuteScalar<DateTime?>(
                "SELECT MAX(DTA_ULTIMO_MOVIMENTO) FROM GER_PROCESSO_FABRICA WHERE MARCA = :Marca AND PROCESSO = :Processo AND EMPRESA = :Empresa AND REVENDA = :Revenda",
                new { Marca = marca, Processo = processo, Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Registro de um envio: com sucesso (DtaUltimoErro nulo) avança o último movimento; com
        /// falha grava só a data do erro. Cria a linha do processo quando ainda não existe.
        /// </summary>
        public void RegistrarProcessoFabrica(ProcessoFabricaModel processoFabrica)
        {
            GarantirProcessoFabrica(processoFabrica);

            var sql = processoFabrica.DtaUltimoErro == null
                ? @"UPDATE GER_PROCESSO_FABRICA SET DTA_ULTIMO_MOVIMENTO = :DtaUltimoMovimento, DTA_HORA_ULTIMO_MOVIMENTO = :DtaHoraUltimoMovimento
                    WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND MARCA = :Marca AND PROCESSO = :Processo"
                : @"UPDATE GER_PROCESSO_FABRICA SET DTA_ULTIMO_ERRO = :DtaUltimoErro
                    WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND MARCA = :Marca AND PROCESSO = :Processo";

            DbContext.ExecuteCommand(sql, new
            {
                processoFabrica.Empresa,
                processoFabrica.Revenda,
                processoFabrica.Marca,
                processoFabrica.Processo,
                processoFabrica.DtaUltimoMovimento,
                processoFabrica.DtaHoraUltimoMovimento,
                processoFabrica.DtaUltimoErro
            });
        }

        /// <summary>
        /// Move o ponto de retomada da carga inicial (DTA_CARGA_INICIAL) da operação.
        /// </summary>
        public void AtualizarDataCargaInicial(ProcessoFabricaModel processoFabrica)
        {
            GarantirProcessoFabrica(processoFabrica);

            DbContext.ExecuteCommand(@"UPDATE GER_PROCESSO_FABRICA SET DTA_CARGA_INICIAL = :DtaCargaInicial
                    WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND MARCA = :Marca AND PROCESSO = :Processo",
                new
                {
                    processoFabrica.Empresa,
                    processoFabrica.Revenda,
                    processoFabrica.Marca,
                    processoFabrica.Processo,
                    processoFabrica.DtaCargaInicial
                });
        }

        /// <summary>
        /// Modelo do registro de um envio feito em dataTransmissao: o sucesso vira último
        /// movimento; a falha, último erro.
        /// </summary>
        public ProcessoFabricaModel ParseToProcessofabricaModel(DadosFabricaModel dados, DateTime dataTransmissao, int processo, bool sucesso, string marca)
        {
            return new ProcessoFabricaModel
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Processo = processo,
                Marca = marca,
                Ativo = 'S',
                DtaUltimoMovimento = dataTransmissao,
                DtaHoraUltimoMovimento = dataTransmissao,
                DtaUltimoErro = sucesso ? (DateTime?)null : dataTransmissao
            };
        }

        /// <summary>
        /// Modelo com o novo ponto de retomada (dataCargaInicial) da carga inicial.
        /// </summary>
        public ProcessoFabricaModel ParseToProcessoFabricaModel(string marca, DadosFabricaModel dados, DateTime dataCargaInicial, int processo)
        {
            return new ProcessoFabricaModel
            {
                Empresa = dados.Empresa,
                Revenda = dados.Revenda,
                Processo = processo,
                Marca = marca,
                Ativo = 'S',
                DtaCargaInicial = dataCargaInicial
            };
        }

        /// <summary>
        /// Cria a linha do processo (ativa, carga inicial não enviada) quando ela não existe.
        /// </summary>
        private void GarantirProcessoFabrica(ProcessoFabricaModel processoFabrica)
        {
            var existe = DbContext.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM GER_PROCESSO_FABRICA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND MARCA = :Marca AND PROCESSO = :Processo",
                new { processoFabrica.Empresa, processoFabrica.Revenda, processoFabrica.Marca, processoFabrica.Processo });
            if (existe > 0)
                return;

            DbContext.ExecuteCommand(@"INSERT INTO GER_PROCESSO_FABRICA (EMPRESA, REVENDA, PROCESSO, MARCA, ATIVO, CARGA_INICIAL_ENVIADA)
                    VALUES (:Empresa, :Revenda, :Processo, :Marca, 'S', 'N')",
                new { processoFabrica.Empresa, processoFabrica.Revenda, processoFabrica.Processo, processoFabrica.Marca });
        }
    }
}
