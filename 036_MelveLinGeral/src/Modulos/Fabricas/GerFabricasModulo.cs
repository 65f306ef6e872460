using MelveLin.DTO.Models.Fabrica.Drabetix;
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
    }
}
