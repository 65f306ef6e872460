/*
 * Fetches a dealership's notifications from the Notifica+ REST service, copies them into the local
 * database, and then answers from that database. NotificaMaisPendente first checks the request and
 * picks the system from the redirect address. It then calls ConsultarServico. For each returned
 * item that has a code, it upserts the notification and adds a pending row for the user. Finally
 * it returns the user's pending list through GerNotificaMaisUsuarioModulo on the same DbContext. A
 * failed or empty service call is not an error: nothing new is saved, and the pending rows already
 * stored are still returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Notifica+: notifications published by the Notifica+ service for a dealership. The service
    /// is asked for the dealership's notifications (by CNPJ), each one is kept in
    /// GER_NOTIFICA_MAIS and given to the user as pending in GER_NOTIFICA_MAIS_USUARIO, and the
    /// user's pending list is returned. The service address is read from GER_PARAM_CORINGA
    /// (URL_NOTIFICA_MAIS), with the default address as fallback.
    /// </summary>
    public class GerNotificaMaisModulo : BaseModulo
    {
        /// <summary>
        /// Key looked up in GER_PARAM_CORINGA. When that parameter is blank, UrlPadrao is used
        /// instead.
        /// </summary>
        public const string ParametroUrl = "URL_NOTIFICA_MAIS";
        public const string UrlPadrao = "http://notifica-mais.example:8082/api/NotificaMais";
        /// <summary>
        /// System codes stored in the SISTEMA column of both notification tables. They also decide
        /// which key and token pair the service request carries.
        /// </summary>
        public const string SistemaAutoShop = "AUTOSHOP";
        public const string SistemaPrincipal = "MELVELINPRINCIPAL";

        public GerNotificaMaisModulo() : this(null)
        {
        }

        public GerNotificaMaisModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public List<NotificaMaisNotificacoes> NotificaMaisPendente(NotificaMaisModel notificaMais)
        {
            // Zero counts as missing for all three ids, so the service is never called without a
            // company, a dealership and a user. The exception carries HTTP 412.
            if (notificaMais == null || notificaMais.Empresa == 0 || notificaMais.Revenda == 0 || notificaMais.Usuario == 0)
                throw new BeltaroException("Informe empresa, revenda e usuário.", null, (int)HttpStatusCode.PreconditionFailed);

            // The system is worked out once and reused for the request headers, for every saved
            // row and for the final query, so all of them agree on the same code.
            string sistema = ObterSistema(notificaMais.UrlRedirec);
            NotificaMaisRetorno retorno = ConsultarServico(notificaMais, sistema);

            if (retorno != null && retorno.Sucesso && retorno.Dados != null)
            {
                // Items with a blank code are skipped, because code plus system is the key used by
                // both tables.
                foreach (var dados in retorno.Dados.Where(d => !string.IsNullOrWhiteSpace(d.Codigo)))
                {
                    // The notification row is written before the user's row. Repeated calls keep a
                    // single row of each, because both methods check for an existing row first.
                    GravarNotificacao(dados, sistema);
                    GravarPendenteUsuario(dados.Codigo, sistema, notificaMais.Usuario);
                }
            }

            // Reads the database, not the service reply. Notifications saved on earlier calls that
            // are still pending are returned too, newest inclusion date first.
            return new GerNotificaMaisUsuarioModulo(DbContext).ObterPendentes(notificaMais.Usuario, sistema);
        }

        /// <summary>
        /// The front end's address tells the system: an AutoShop address is AutoShop, anything
        /// else the principal system.
        /// </summary>
        public static string ObterSistema(string urlRedirec)
            => !string.IsNullOrEmpty(urlRedirec) && urlRedirec.ToLower().Contains("autoshop") ? SistemaAutoShop : SistemaPrincipal;

        private NotificaMaisRetorno ConsultarServico(NotificaMaisModel notificaMais, string sistema)
        {
            // The stored parameter wins; a blank or missing value falls back to UrlPadrao.
            string url = new FuncoesGerais(DbContext).ObterParametroNaGerParamCoringa(ParametroUrl);
            if (string.IsNullOrWhiteSpace(url))
                url = UrlPadrao;

            // CNPJ of the company/dealership pair. When no value comes back, an empty string is
            // sent as the cnpj query parameter.
            string cnpj = DbContext.ObterScalar<string>("SELECT CNPJ FROM GER_REVENDA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda",
                new { notificaMais.Empresa, notificaMais.Revenda });

            // TrimEnd means a base address with or without a trailing slash reaches the same
            // endpoint.
            var client = new RestClient(url.TrimEnd('/') + "/NotificacoesPendentes");
            var request = new RestRequest(Method.GET);
            bool autoShop = sistema == SistemaAutoShop;
            // Only the AUTOSHOP system uses the AutoShop key and token. Every other system sends
            // the DMS pair.
            request.AddHeader("Chave", autoShop ? DadosSecretosModel.ChaveAutoNotifica : DadosSecretosModel.ChaveDMSNotifica);
            request.AddHeader("Authorization", "Bearer " + (autoShop ? DadosSecretosModel.TokenAutoNotifica : DadosSecretosModel.TokenDMSNotifica));
            request.AddQueryParameter("cnpj", cnpj ?? string.Empty);
            request.AddQueryParameter("usuario", notificaMais.Usuario.ToString());
            if (!string.IsNullOrEmpty(notificaMais.UrlRedirec))
                request.AddQueryParameter("urlRedirec", notificaMais.UrlRedirec);

            IRestResponse response = client.Execute(request);
            // A transport failure, a non-success status or an empty body all return null, which
            // the caller treats as "no new notifications".
            if (response.ResponseStatus != ResponseStatus.Completed || !response.IsSuccessful || string.IsNullOrWhiteSpace(response.Content))
                return null;

            return JsonConvert.DeserializeObject<NotificaMaisRetorno>(response.Content);
        }

        private void GravarNotificacao(Dados dados, string sistema)
        {
            // One parameter set serves both the UPDATE and the INSERT. The UPDATE never touches
            // DTA_INCLUSAO, so the inclusion date stays the one from the first insert. Obrigatoria
            // is stored as 'S' or 'N'.
            var parametros = new
            {
                dados.Codigo,
                Sistema = sistema,
                Tipo = dados.TipoConteudo,
                Obrigatoria = dados.Obrigatoria ? "S" : "N",
                dados.Conteudo,
                dados.Resumo,
                dados.DataInicio,
                dados.DataTermino,
                Url = dados.NotificaMaisFrontEndUrl,
                DtaInclusao = DateTime.Now
            };

            // Code plus system identify a notification. When it already exists, its content is
            // overwritten with what the service sent this time.
            bool existe = DbContext.ObterScalar<int>("SELECT COUNT(*) FROM GER_NOTIFICA_MAIS WHERE CODIGO = :Codigo AND SISTEMA = :Sistema",
                new { dados.Codigo, Sistema = sistema }) > 0;

            if (existe)
            {
                DbContext.Execute(@"UPDATE GER_NOTIFICA_MAIS
                                       SET TIPO = :Tipo,
                                           OBRIGATORIA = :Obrigatoria,
                                           CONTEUDO = :Conteudo,
                                           RESUMO = :Resumo,
                                           DTA_INICIO = :DataInicio,
                                           DTA_TERMINO = :DataTermino,
                                           URL = :Url
                                     WHERE CODIGO = :Codigo
                                       AND SISTEMA = :Sistema", parametros);
                return;
            }

            DbContext.Execute(@"INSERT INTO GER_NOTIFICA_MAIS
                                    (CODIGO, SISTEMA, TIPO, OBRIGATORIA, CONTEUDO, RESUMO, DTA_INICIO, DTA_TERMINO, URL, DTA_INCLUSAO)
                                VALUES
                                    (:Codigo, :Sistema, :Tipo, :Obrigatoria, :Conteudo, :Resumo, :DataInicio, :DataTermino, :Url, :DtaInclusao)", parametros);
        }

        private void GravarPendenteUsuario(string codigo, string sistema, int usuario)
        {
            // New user rows always start with status PENDENTE.
            var parametros = new { Codigo = codigo, Sistema = sistema, Usuario = usuario, Status = GerNotificaMaisUsuarioModulo.StatusPendente };

            bool existe = DbContext.ObterScalar<int>(@"SELECT COUNT(*) FROM GER_NOTIFICA_MAIS_USUARIO
                                                        WHERE CODIGO = :Codigo AND SISTEMA = :Sistema AND USUARIO = :Usuario", parametros) > 0;
            // Inserts only, never updates. A row that already exists keeps its status, so a
            // notification the user marked LIDA is not set back to pending when the service sends
            // it again.
            if (!existe)
                DbContext.Execute(@"INSERT INTO GER_NOTIFICA_MAIS_USUARIO (CODIGO, SISTEMA, USUARIO, STATUS)
                                    VALUES (:Codigo, :Sistema, :Usuario, :Status)", parametros);
        }
    }
}
