/*
 * Synchronises a dealership's leads between an external lead API, reached over REST with
 * RestSharp, and the local TOY_* tables. ManterLeads pulls leads through GetLeadByFilters, skips
 * ids already held, and writes each new one either as a campaign prospect or as a lead entry,
 * returning one summary item per lead written. NotificarSelrozoSeCampanha goes the other way: from
 * a sales record number it finds the lead id that opened it and posts the lead's new status back.
 * Every API call first reads the dealership's settings from TOY_PARAMETRO through
 * ObterParametrosApi, which refuses dealerships whose UTILIZA_LEADS_API is not 'S', and then
 * fetches a fresh bearer token with ObterToken; no token is kept between calls.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.Selrozo.Campanhas;
using MelveLin.DTO.Responses.Fabrica.Selrozo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace MelveLin.Fabrica.Selrozo.Modulos.Campanhas
{
    /// <summary>
    /// Leads and campaign prospects of the T-DOS lead API (TOY_PARAMETRO.UTILIZA_LEADS_API = 'S'):
    /// reads the dealer's leads through the API, writes the new ones as lead entries or campaign
    /// prospects, and tells the API how a sales record opened from one of them went on.
    /// </summary>
    public class ToyLeadsTDosCampanhasModulo : BaseModulo
    {
        public ToyLeadsTDosCampanhasModulo() : this(null) { }

        public ToyLeadsTDosCampanhasModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Whether the dealership takes its leads and campaigns through the T-DOS lead API.
        /// </summary>
        public bool UtilizaLeadsTdos(int empresa, int revenda)
        {
            // UTILIZA_LEADS_API holds the switch; ObterParametrosApi checks the same column before
            // any API call.
            const string sql = @"SELECT TPR.UTILIZA_LEADS_API
                                   FROM TOY_PARAMETRO TPR
                                  WHERE TPR.EMPRESA = :empresa
                                    AND TPR.REVENDA = :revenda";

            // Only an exact "S" gives true; string == is ordinal, so "s", a padded value, or null
            // when no parameter row exists all give false.
            return DbContext.ObterScalar<string>(sql, new { empresa, revenda }) == "S";
        }

        /// <summary>
        /// Fetches the dealership's leads created since the last lead written, and writes each one
        /// not yet held: a lead with a campaign offer becomes a prospect of that campaign
        /// (TOY_CAMPANHA / TOY_CAMPANHA_CLIENTE), any other a lead entry (TOY_LEADS_ENTRADA). The
        /// result lists every lead written, as campaign items.
        /// </summary>
        public ResultToyCampanhaDadosModel ManterLeads(int empresa, int revenda)
        {
            // Items starts as an empty list, so the caller always gets a non-null list even when
            // no lead is written.
            var resultado = new ResultToyCampanhaDadosModel
            {
                Campanha = new ToyCampanhaDadosResponseModel { Items = new List<ToyCampanhaItensModel>() }
            };

            var toyLeadsEntrada = new ToyLeadsEntradaModulo(DbContext);
            // The last synchronisation date, possibly null; it decides which leads the API is
            // asked for.
            DateTime? ultimaSincronizacao = toyLeadsEntrada.ObterDataUltimaSincronizacaoLead(empresa, revenda);

            // The date keeps only the day, so leads of that whole day come back again on the next
            // run and are dropped by the LeadGravado check below. With no earlier sync,
            // RequestDate is null and GetLeadByFilters sends no requestDate parameter at all.
            List<ToyGetLeadTdosResponse> leads = GetLeadByFilters(new ToyGetLeadsFiltrosModel
            {
                Empresa = empresa,
                Revenda = revenda,
                RequestDate = ultimaSincronizacao?.ToString("yyyy-MM-dd")
            });

            // One dealer number, read once, is put on every item.
            int numeroDN = ToyParametroModulo.ObterNumeroDN(empresa, revenda);
            var toyCampanha = new ToyCampanhaModulo();

            foreach (var lead in leads)
            {
                // Leads without an id are skipped, and so is any id already in TOY_LEADS_ENTRADA
                // or TOY_CAMPANHA, which keeps repeated runs from writing a lead twice.
                if (string.IsNullOrEmpty(lead.Id) || LeadGravado(empresa, revenda, lead.Id))
                    continue;

                // A lead with no vehicle gets one empty vehicle, so the writers below receive a
                // list with at least one entry.
                if (lead.Veiculos == null || lead.Veiculos.ListaVeiculos.Count == 0)
                    lead.Veiculos = new ToyLeadTdosVeiculos { ListaVeiculos = new List<ToyLeadTdosVeiculo> { new ToyLeadTdosVeiculo() } };

                var item = new ToyCampanhaItensModel
                {
                    DealerNumber = numeroDN,
                    CodigoMidiaAtracao = lead.MidiaAtracao,
                    ClienteCPF = lead.CpfCnpj.ToLong(),
                    ClienteNome = lead.NomeCompleto,
                    ClienteTel = lead.Telefone,
                    ClienteMobile = lead.Celular,
                    ClienteMail = lead.Email,
                    VendedorCPF = lead.IdVendedor.ToLong()
                };

                // Only the first offer decides: Ofertas null, no offer, or a first offer with an
                // empty Campanha send the lead to the lead-entry branch.
                if (!string.IsNullOrEmpty(lead.Ofertas?.ListaOfertas.FirstOrDefault()?.Campanha))
                {
                    // A campaign lead's item carries the campaign number as text and its
                    // description; a plain lead's item carries the API lead id and no description.
                    ToyCampanhaClientes campanha = toyCampanha.RegistrarCampanhaTdos(empresa, revenda, lead);
                    item.Tipo = "CAMPANHA";
                    item.OfertaId = campanha.Campanha.ToString();
                    item.OfertaDesc = campanha.DesCampanha;
                }
                else
                {
                    toyLeadsEntrada.RegistrarEntradaModulo(empresa, revenda, lead);
                    item.Tipo = "LEAD";
                    item.OfertaId = lead.Id;
                }

                // Only leads actually written reach the result; skipped ones leave no item.
                resultado.Campanha.Items.Add(item);
            }

            return resultado;
        }

        /// <summary>
        /// The leads held for the dealership, as the lead screen lists them; with a sales record
        /// number, only the lead that opened it.
        /// </summary>
        public List<ToyLeadsModel> GetLeadsList(int empresa, int revenda, long? ficha)
        {
            return new ToyLeadsEntradaModulo(DbContext).ObtemListaLeads(empresa, revenda, ficha);
        }

        /// <summary>
        /// Updates the leads the user worked on and opens the sales records of those forwarded to
        /// a seller.
        /// </summary>
        public void ManutencaoLeads(FiltrosProcessarToyLeadsModel filtros)
        {
            new ToyLeadsEntradaModulo(DbContext).ProcessarLeads(filtros);
        }

        /// <summary>
        /// Reads the dealership's leads from the T-DOS lead API, narrowed by the filters given.
        /// </summary>
        public List<ToyGetLeadTdosResponse> GetLeadByFilters(ToyGetLeadsFiltrosModel filtros)
        {
            // Throws when the dealership has no parameter row or does not use the lead API, before
            // any request is made.
            ToyLeadsApiModel parametros = ObterParametrosApi(filtros.Empresa, filtros.Revenda);
            // A new token is requested on every call.
            string token = ObterToken(parametros);

            // Trim removes spaces around the stored URL before it is used.
            var client = new RestClient(parametros.UrlGetLead.Trim());
            var request = new RestRequest(Method.GET);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Authorization", "Bearer " + token);
            request.AddHeader("dealerToken", parametros.DealerToken);
            // dealerCode is always sent; the other query parameters only when their filter is
            // non-empty, so empty filters widen the search.
            request.AddQueryParameter("dealerCode", parametros.DealerCode);
            if (!string.IsNullOrEmpty(filtros.ExternalId))
                request.AddQueryParameter("externalId", filtros.ExternalId);
            if (!string.IsNullOrEmpty(filtros.SalesId))
                request.AddQueryParameter("salesId", filtros.SalesId);
            if (!string.IsNullOrEmpty(filtros.RequestDate))
                request.AddQueryParameter("requestDate", filtros.RequestDate);

            IRestResponse response = client.Execute(request);

            // Only 200 is accepted here, so any other status, even another 2xx, throws with the
            // status and body in the message; when RestSharp gets no response at all the status is
            // 0 and this also throws.
            if (response.StatusCode != HttpStatusCode.OK)
                throw new Exception($"Falha ao consultar Leads do Dealer: [{parametros.DealerCode}] StatusCode: [{(int)response.StatusCode}] StatusDescription: [{response.StatusDescription}] Content: [{response.Content}]");

            // A blank body and a JSON null both end in an empty list, so callers never get null.
            if (string.IsNullOrWhiteSpace(response.Content))
                return new List<ToyGetLeadTdosResponse>();

            return JsonConvert.DeserializeObject<List<ToyGetLeadTdosResponse>>(response.Content) ?? new List<ToyGetLeadTdosResponse>();
        }

        /// <summary>
        /// When the sales record was opened from a T-DOS lead or campaign prospect, sends the lead's
        /// new status to the API, with the lost-sale reason, the seller and the note.
        /// </summary>
        public void NotificarSelrozoSeCampanha(ToyNotificarCampanhaModel notificacao)
        {
            // No lead or campaign prospect for this sales record means nothing to notify: the
            // method returns before reading settings or asking for a token.
            string idLead = ObterIdLeadFicha(notificacao.Empresa, notificacao.Revenda, notificacao.NumeroFicha);
            if (string.IsNullOrEmpty(idLead))
                return;

            ToyLeadsApiModel parametros = ObterParametrosApi(notificacao.Empresa, notificacao.Revenda);
            string token = ObterToken(parametros);

            // Local time without offset, with T as a literal separator; the same value is used for
            // LastUpdateDate and the comment date.
            string agora = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            // Optional parts are left null: LostSaleReason unless CodigoMotivo is positive,
            // SellerId unless CodigoUsuario is positive, Comments when the note is empty. A
            // positive reason code with no GER_MOTIVO row also gives a null reason.
            var lead = new ToyLeadTdosModel
            {
                Empresa = notificacao.Empresa,
                Revenda = notificacao.Revenda,
                Lead = new ToyLead
                {
                    Id = idLead,
                    ExternalId = notificacao.NumeroFicha.ToString(),
                    Status = notificacao.StatusLead,
                    LastUpdateDate = agora,
                    LostSaleReason = notificacao.CodigoMotivo > 0 ? ObterDescricaoMotivo(notificacao.Empresa, notificacao.Revenda, notificacao.CodigoMotivo) : null,
                    SellerId = notificacao.CodigoUsuario > 0 ? notificacao.CodigoUsuario.ToString() : null,
                    Provider = new ToyProvider { DealerCode = parametros.DealerCode },
                    Comments = string.IsNullOrEmpty(notificacao.Observacao)
                        ? null
                        : new List<ToyComment> { new ToyComment { CommentDate = agora, Comment = notificacao.Observacao } }
                }
            };

            var client = new RestClient(parametros.UrlPostLead.Trim());
            var request = new RestRequest(Method.POST);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Authorization", "Bearer " + token);
            request.AddHeader("dealerToken", parametros.DealerToken);
            // With ParameterType.RequestBody, RestSharp uses the parameter name as the content
            // type, so the serialized lead goes out as a JSON body.
            request.AddParameter("application/json", JsonConvert.SerializeObject(lead), ParameterType.RequestBody);

            IRestResponse response = client.Execute(request);

            // Unlike the read in GetLeadByFilters, any successful status is accepted here, not
            // just 200.
            if (!response.IsSuccessful)
                throw new Exception($"Falha ao notificar o Lead [{idLead}] da ficha [{notificacao.NumeroFicha}]. StatusCode: [{(int)response.StatusCode}] StatusDescription: [{response.StatusDescription}] Content: [{response.Content}]");
        }

        /// <summary>
        /// The campaign number of a T-DOS lead: the campaign already written for it, or the next
        /// free number of the dealership.
        /// </summary>
        public long ObterIdTdosCampanha(int empresa, int revenda, string idToy)
        {
            // A campaign already written for this lead id keeps its number.
            const string sql = @"SELECT TYC.CAMPANHA
                                   FROM TOY_CAMPANHA TYC
                                  WHERE TYC.EMPRESA = :empresa
                                    AND TYC.REVENDA = :revenda
                                    AND TYC.NEW_LEAD_ID = :idToy";

            long? campanha = DbContext.ObterScalar<long?>(sql, new { empresa, revenda, idToy });
            // A null or non-positive number counts as not found.
            if (campanha.GetValueOrDefault() > 0)
                return campanha.Value;

            // The next number is the dealership's highest campaign plus one, or 1 when it has
            // none; for example a highest of 41 gives 42. GER_DBVERSAO is only the row source for
            // the scalar subquery.
            const string sqlProximo = @"SELECT COALESCE((SELECT MAX(CAMPANHA) FROM TOY_CAMPANHA WHERE EMPRESA = :empresa AND REVENDA = :revenda ),0) NRO_SEQUENCIA FROM GER_DBVERSAO";
            return DbContext.ExecuteScalar<long>(sqlProximo, new { empresa, revenda }) + 1;
        }

        private bool LeadGravado(int empresa, int revenda, string idLead)
        {
            // Adds the matching rows of both tables, so a lead held as a lead entry or as a
            // campaign counts as written.
            const string sql = @"SELECT (SELECT COUNT(*) FROM TOY_LEADS_ENTRADA WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NEW_LEAD_ID = :idLead)
                                      + (SELECT COUNT(*) FROM TOY_CAMPANHA WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NEW_LEAD_ID = :idLead)
                                   FROM GER_DBVERSAO";

            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, idLead }) > 0;
        }

        /// <summary>
        /// The API id of the lead or campaign prospect that opened the sales record, if any.
        /// </summary>
        private string ObterIdLeadFicha(int empresa, int revenda, long ficha)
        {
            // The sales record's dealership is REVENDA_FICHA when set and the lead's own REVENDA
            // otherwise, so a sales record opened at a different dealership than the lead's is
            // still matched.
            const string sqlLead = @"SELECT TLE.NEW_LEAD_ID
                                       FROM TOY_LEADS_ENTRADA TLE
                                      WHERE TLE.EMPRESA = :empresa
                                        AND COALESCE(TLE.REVENDA_FICHA, TLE.REVENDA) = :revenda
                                        AND TLE.FICHA = :ficha";

            // Lead entries are searched first; only when none matches is the campaign prospect
            // table tried.
            string idLead = DbContext.ObterScalar<string>(sqlLead, new { empresa, revenda, ficha });
            if (!string.IsNullOrEmpty(idLead))
                return idLead;

            // The prospect row holds the sales record, and the join to its campaign gives the lead
            // id; null when neither query matches.
            const string sqlCampanha = @"SELECT TC.NEW_LEAD_ID
                                           FROM TOY_CAMPANHA_CLIENTE TCC
                                          INNER JOIN TOY_CAMPANHA TC ON (TC.EMPRESA = TCC.EMPRESA AND TC.REVENDA = TCC.REVENDA AND TC.CAMPANHA = TCC.CAMPANHA)
                                          WHERE TCC.EMPRESA = :empresa
                                            AND TCC.REVENDA = :revenda
                                            AND TCC.FICHA = :ficha";

            return DbContext.ObterScalar<string>(sqlCampanha, new { empresa, revenda, ficha });
        }

        private string ObterDescricaoMotivo(int empresa, int revenda, int motivo)
        {
            const string sql = @"SELECT DES_MOTIVO
                                   FROM GER_MOTIVO
                                  WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND MOTIVO = :motivo";

            return DbContext.ObterScalar<string>(sql, new { empresa, revenda, motivo });
        }

        /// <summary>
        /// The dealership's lead API settings (TOY_PARAMETRO LEADS_API_* columns).
        /// </summary>
        private ToyLeadsApiModel ObterParametrosApi(int empresa, int revenda)
        {
            // Each alias matches a ToyLeadsApiModel property used in this class, such as
            // UrlGetLead or DealerToken; NUMERO_DN is read as DealerCode.
            const string sql = @"SELECT TPR.EMPRESA Empresa,
                                        TPR.REVENDA Revenda,
                                        TPR.UTILIZA_LEADS_API UtilizaAPI,
                                        TPR.LEADS_API_URL_CREATELOAD UrlPostLead,
                                        TPR.LEADS_API_URL_GETLEAD UrlGetLead,
                                        TPR.LEADS_API_URL_TOKEN UrlToken,
                                        TPR.LEADS_API_CLIENT_KEY ClientIdApi,
                                        TPR.LEADS_API_CLIENT_SECRET ClientSecretApi,
                                        TPR.LEADS_API_USER UsernameApi,
                                        TPR.LEADS_API_PASSWORD PasswordApi,
                                        TPR.NUMERO_DN DealerCode,
                                        TPR.LEADS_API_DEALER_TOKEN DealerToken,
                                        TPR.LEAD_API_FORMA_CONTATO FomaContatoLead,
                                        TPR.LEAD_API_ORIGEM_TRAFEGO OrigemTrafegoLead
                                   FROM TOY_PARAMETRO TPR
                                  WHERE TPR.EMPRESA = :empresa
                                    AND TPR.REVENDA = :revenda";

            ToyLeadsApiModel parametros = DbContext.Obter<ToyLeadsApiModel>(sql, new { empresa, revenda });

            // Every API method passes through this check, so the same 'S' flag that
            // UtilizaLeadsTdos tests also guards the calls; a missing row throws the same message.
            if (parametros == null || parametros.UtilizaAPI != "S")
                throw new Exception($"A revenda {empresa}.{revenda} não utiliza a API de Leads T-DOS.");

            return parametros;
        }

        /// <summary>
        /// Access token of the lead API: OAuth password grant with the dealership's client and
        /// user credentials.
        /// </summary>
        private static string ObterToken(ToyLeadsApiModel parametros)
        {
            var client = new RestClient(parametros.UrlToken.Trim());
            var request = new RestRequest(Method.POST);
            request.AddHeader("Accept", "application/json");
            // No request body is set, so RestSharp sends these parameters form-encoded in the POST
            // body, as the OAuth password grant expects.
            request.AddParameter("grant_type", "password");
            request.AddParameter("client_id", parametros.ClientIdApi);
            request.AddParameter("client_secret", parametros.ClientSecretApi);
            request.AddParameter("username", parametros.UsernameApi);
            request.AddParameter("password", parametros.PasswordApi);

            IRestResponse response = client.Execute(request);

            // Both a non-200 status and an empty body throw; unlike the other two errors, the
            // response body is not put in this message.
            if (response.StatusCode != HttpStatusCode.OK || string.IsNullOrWhiteSpace(response.Content))
                throw new Exception($"Falha ao obter o token da API de Leads do Dealer: [{parametros.DealerCode}] StatusCode: [{(int)response.StatusCode}] StatusDescription: [{response.StatusDescription}].");

            // A reply without access_token gives null, and the callers then send a bearer header
            // with nothing after it.
            return JObject.Parse(response.Content).Value<string>("access_token");
        }
    }
}
