using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.SisLog.Modulo;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        private const string PARAMETRO_MUVSTOK_PLR_API = "Favor verificar os dados do PLR API Muvstok para o Código Grupo Empresa [{0}] e Código Empresa [{1}]. \nEm Fábrica > Parâmetros, aba 'PLR API Muvstok.'";

        // Column of the title type in the FIN_TITULO alias FT used by the credit queries.
        private const string ALIAS_ATRIBUTO_FT_TIPO = "FT.TIPO";

        private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
        private readonly FinParametroModulo finParametroModulo = new FinParametroModulo();

        /// <summary>
        /// Kind of a monitor log line: R is a record of the run, E an error.
        /// </summary>
        public enum EnumAcaoExecutada
        {
            R,
            E
        }

        public RenIntegracaoPlrApiApplicationModulo()
        {
            renParametroModulo = new RenParametroModulo(DbContext);
            pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
        }

        /// <summary>
        /// Every empresa/revenda with the PLR API switched on in REN_PARAMETRO.
        /// </summary>
        public async Task<List<RenParametroModel>> RetornaEmpresasRevendasPlrApiAtivo()
        {
            return await renParametroModulo.RetornaEmpresasRevendasPlrApiAtivo();
        }

        /// <summary>
        /// Settings of the empresa/revenda for the PLR API; without the communication data
        /// (url, user and password) the processes cannot run.
        /// </summary>
        private RenParametroModel RetornaPlrApiParametros(int empresa, int revenda)
        {
            var parametros = renParametroModulo.ObterRenParametro(empresa, revenda);

            if (parametros == null
                || string.IsNullOrWhiteSpace(parametros.UrlBaseComunicacaoPlrApi)
                || string.IsNullOrWhiteSpace(parametros.UsuarioPlrApi)
                || string.IsNullOrWhiteSpace(parametros.SenhaPlrApi))
            {
                throw new BeltaroException(string.Format(PARAMETRO_PLR_API, empresa, revenda));
            }

            return parametros;
        }

        /// <summary>
        /// Settings of the empresa/revenda that the Muvstok group and branch ids point to.
        /// </summary>
        private RenParametroModel RetornaPlrApiParametrosByMuvstokId(int codigoGrupoEmpresa, int codigoEmpresa)
        {
            return renParametroModulo.ObterRenParametroByMuvstokId(codigoGrupoEmpresa, codigoEmpresa)
                ?? throw new BeltaroException(string.Format(PARAMETRO_MUVSTOK_PLR_API, codigoGrupoEmpresa, codigoEmpresa));
        }

        /// <summary>
        /// Writes one line of the PLR API monitor in the system log (process RenaultPlrApi, the
        /// operation of the load). With requisicao the line carries the call made to the API (url,
        /// body, answer and status); with an exception it is written as an error, and an E line without one with the
        /// error severity.
        /// </summary>
        public void GravarMonitorLogs(PlrApiMonitorLogModel monitor, bool requisicao = false, string token = "", Exception excecao = null)
        {
            var sisLogModel = new SisLogBaseModel
            {
                Empresa = monitor.Empresa,
                Revenda = monitor.Revenda,
                Processo = EnumListaProcessos.RenaultPlrApi,
                Operacao = monitor.Operacao,
                Descricao = monitor.Descricao
            };

            if (excecao != null)
            {
                SisLogSingleton.GravarLogExcecaoAsync(sisLogModel, excecao);
                return;
            }

            if (requisicao)
            {
                var headers = new Dictionary<string, string> { { "Authorization", "Bearer " + token } };
                SisLogSingleton.GravarLogRequisicaoAsync(sisLogModel, Method.POST, headers, monitor.StatusCode, monitor.UrlApiExecutada,
                    monitor.JsonBody?.ToString(), monitor.Content);
                return;
            }

            SisLogSingleton.GravarLogAsync(sisLogModel, monitor.TipoLog == EnumAcaoExecutada.E.ToString() ? EnumListaSeveridades.Erro : EnumListaSeveridades.Notificacao);
        }
    }
}
