/*
 * Keeps two per-company pairing tables between the maker's source codes and DMS lookups, then
 * applies them when importing leads. GetLeadsInformationFromPRIRALOR calls the maker and hands
 * each new lead to GravaLeadDms, which writes the contact, its first action and a PENDING queue
 * row in one transaction. SendLeadReportData later reads those rows through ObterLeadsPendentes,
 * maps each with MontaLeadReport and flips the ones the maker accepts to SENT. Pairings should be
 * saved before leads are fetched, since a lead stored without them gets a null traffic origin and
 * the dealer's default contact form. Every query is scoped to EmpresaParam.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace MelveLin.Fabrica.PRIRALOR.Modulo
{
    /// <summary>
    /// Receives the maker's leads as CRM contacts (CAC_CONTATO, first action in CAC_PROVIDENCIA,
    /// queued in CRM_LEAD_API as PENDING) and reports the pending ones back to the maker. The two
    /// mapping tables pair the maker's lead source codes with the DMS traffic origins
    /// (PRIRALOR_REFERENCIA_ORIGEM_LEAD) and with the DMS contact origins
    /// (PRIRALOR_REFERENCIA_SOURCE), per company.
    /// </summary>
    public class LeadsModulo : BaseModulo
    {
        /// <summary>
        /// Endpoint URLs resolved once in the constructor; a null one is replaced by an empty
        /// string when the request is built, so the send fails inside the try and the failure comes
        /// back in Message.
        /// </summary>
        private readonly string APIURL_LeadsObtain;
        private readonly string APIURL_LeadsReport;
        /// <summary>
        /// Company code read from configuration; every SELECT filters by it and every INSERT and
        /// UPDATE stamps or matches rows with it, so one instance serves exactly one company.
        /// </summary>
        public readonly int EmpresaParam;

        /// <summary>
        /// Table names are spliced into the SQL text rather than bound, so each must name a real
        /// table; only the values travel as bind parameters.
        /// </summary>
        private readonly string _tabelaLeadApi = "CRM_LEAD_API";
        private readonly string _tabelaReferenciaOrigemLead = "PRIRALOR_REFERENCIA_ORIGEM_LEAD";
        private readonly string _tabelaReferenciaSource = "PRIRALOR_REFERENCIA_SOURCE";
        /// <summary>
        /// Dealer, state and city tables are read only by the report query, to supply the org,
        /// state and city codes sent to the maker.
        /// </summary>
        private readonly string _tabelaDealer = "PRIRALOR_PARAMETROS_DEALER";
        private readonly string _tabelaStateReferencia = "PRIRALOR_GEREST_ADDSTA";
        private readonly string _tabelaCityReferencia = "PRIRALOR_FATCODMUN_ADDCTY";

        /// <summary>
        /// Queue states written by GravaLeadDms and matched by the report query and the SENT
        /// update; changing either value strands rows already stored with the old one.
        /// </summary>
        private const string StatusPendente = "PENDING";
        private const string StatusEnviado = "SENT";
        /// <summary>
        /// Day-month-year with hyphens and a 24-hour clock, used for every time sent in the report.
        /// </summary>
        private const string FormatoData = "dd-MM-yyyy HH:mm:ss";
        /// <summary>
        /// Sent as Accept-Language on both maker calls.
        /// </summary>
        private readonly string language = "pt-BR";

        public LeadsModulo()
        {
            // URLs come from the keys LEADS_GET and LEADS_RPT and the company from the EMPRESA
            // parameter, all read once per instance.
            var urlComunModulo = new ApiUrlModulo();
            APIURL_LeadsObtain = urlComunModulo.GetUrl("LEADS_GET");
            APIURL_LeadsReport = urlComunModulo.GetUrl("LEADS_RPT");

            var config = new Config.ReadConfigDat();
            EmpresaParam = config.GetParameter<int>("EMPRESA");
        }

        /// <summary>
        /// The DMS traffic origins of the configured company, offered for pairing with the maker's
        /// lead sources.
        /// </summary>
        public List<ReferenciaOrigemLeadModel> ListagemReferenciaOrigemTrafego()
        {
            var sql = @"SELECT ORIGEM_TRAFEGO AS ValorReferencia, DES_ORIGEM_TRAFEGO AS DescReferencia
                          FROM CAC_ORIGEM_TRAFEGO WHERE EMPRESA = :empresa ORDER BY ORIGEM_TRAFEGO";
            // Rows map to ReferenciaOrigemLeadModel through the aliases ValorReferencia and
            // DescReferencia, ordered by code.
            return DbContext.ObterLista<ReferenciaOrigemLeadModel>(sql, new { empresa = EmpresaParam });
        }

        /// <summary>
        /// Pairs the maker's lead source code with a DMS traffic origin: an existing pair for that
        /// source is updated, otherwise a new one is inserted.
        /// </summary>
        public string AdicionaReferenciaLeadSource(int leadSource, int referencia)
        {
            // The second query supplies the text stored in DESCRICAO; pairing maker source 7 with
            // traffic origin 3 stores origin 3's description beside the pair.
            return GravaReferencia(_tabelaReferenciaOrigemLead, leadSource, referencia,
                "SELECT DES_ORIGEM_TRAFEGO FROM CAC_ORIGEM_TRAFEGO WHERE EMPRESA = :empresa AND ORIGEM_TRAFEGO = :referencia");
        }

        /// <summary>
        /// The DMS traffic origin paired with the maker's lead source; 0 when none is paired.
        /// </summary>
        public int GetReferenciaLeadSource(int param)
        {
            return LeReferencia(_tabelaReferenciaOrigemLead, param);
        }

        /// <summary>
        /// The DMS contact forms of the configured company, offered for pairing with the maker's
        /// sources.
        /// </summary>
        public List<ReferenciaOrigemLeadModel> ListagemReferenciaSource()
        {
            var sql = @"SELECT FORMA_CONTATO AS ValorReferencia, DES_FORMA_CONTATO AS DescReferencia
                          FROM CAC_FORMA_CONTATO WHERE EMPRESA = :empresa ORDER BY FORMA_CONTATO";
            return DbContext.ObterLista<ReferenciaOrigemLeadModel>(sql, new { empresa = EmpresaParam });
        }

        /// <summary>
        /// Same pairing as AdicionaReferenciaLeadSource but into the contact-form table, with the
        /// description taken from CAC_FORMA_CONTATO.
        /// </summary>
        public string AdicionaReferenciaSource(int priralorSource, int referencia)
        {
            return GravaReferencia(_tabelaReferenciaSource, priralorSource, referencia,
                "SELECT DES_FORMA_CONTATO FROM CAC_FORMA_CONTATO WHERE EMPRESA = :empresa AND FORMA_CONTATO = :referencia");
        }

        /// <summary>
        /// Reads the contact form paired with a maker source code; GravaLeadDms passes the lead's
        /// source code here.
        /// </summary>
        public int GetReferenciaPriralorSource(int param)
        {
            return LeReferencia(_tabelaReferenciaSource, param);
        }

        /// <summary>
        /// Shared upsert for both pairing tables. The description lookup, the existence count and
        /// the write run in one transaction; any exception rolls back and comes back as text
        /// instead of being thrown, so callers must read the returned string to tell success from
        /// failure.
        /// </summary>
        private string GravaReferencia(string tabela, int referenciaPriralor, int referenciaDms, string sqlDescricao)
        {
            using (DbTransaction transaction = DbContext.BeginTrasaction())
            {
                try
                {
                    // A DMS code with no description row still pairs, with an empty description.
                    var descricao = DbContext.ExecuteScalar<string>(sqlDescricao, new { empresa = EmpresaParam, referencia = referenciaDms }, transaction) ?? "";
                    var existe = DbContext.ExecuteScalar<int>(
                        $"SELECT COUNT(*) FROM {tabela} WHERE EMPRESA = :empresa AND REFERENCIA_PRIRALOR = :referenciaPriralor",
                        new { empresa = EmpresaParam, referenciaPriralor }, transaction);

                    // Pairs stay one per company and maker code: pairing maker code 7 a second
                    // time overwrites its DMS code and description instead of adding a row.
                    var sql = existe > 0
                        ? $"UPDATE {tabela} SET REFERENCIA_DMS = :referenciaDms, DESCRICAO = :descricao WHERE EMPRESA = :empresa AND REFERENCIA_PRIRALOR = :referenciaPriralor"
                        : $"INSERT INTO {tabela} (EMPRESA, REFERENCIA_DMS, REFERENCIA_PRIRALOR, DESCRICAO) VALUES (:empresa, :referenciaDms, :referenciaPriralor, :descricao)";

                    DbContext.Execute(sql, new { empresa = EmpresaParam, referenciaDms, referenciaPriralor, descricao }, transaction);
                    DbContext.CommitTransaction(transaction);
                    return "Referência Adicionada.";
                }
                catch (Exception ex)
                {
                    DbContext.RollbackTransaction(transaction);
                    return $"Erro ao adicionar referência. {ex.Message}";
                }
            }
        }

        private int LeReferencia(string tabela, int referenciaPriralor)
        {
            // Keyed by company and maker code, the same pair GravaReferencia keeps single.
            return DbContext.ExecuteScalar<int>(
                $"SELECT REFERENCIA_DMS FROM {tabela} WHERE EMPRESA = :empresa AND REFERENCIA_PRIRALOR = :referenciaPriralor",
                new { empresa = EmpresaParam, referenciaPriralor });
        }

        /// <summary>
        /// Asks the maker for the leads created in the interval and opens one DMS contact for each
        /// lead code not yet stored; the new contacts are queued as PENDING for the report.
        /// </summary>
        public async Task<ResponseModel<List<ObtainLeadsModelApi>>> GetLeadsInformationFromPRIRALOR(TimeIntervalModel? interval)
        {
            var responseModel = new ResponseModel<List<ObtainLeadsModelApi>>();
            HttpClient client = new();

            try
            {
                // The token is fetched anew on each call and sent as the Authorization value as
                // returned, with no scheme prefix added here.
                client.DefaultRequestHeaders.Add("Authorization", AccessTokenModel.GetAccessToken()?.Token);
                client.DefaultRequestHeaders.Add("Accept-Language", language);

                // A null interval sends both bounds as JSON nulls; otherwise they go as the model
                // holds them.
                string jsonConvert = JsonSerializer.Serialize(new
                {
                    startTime = interval?.StartTime,
                    endTime = interval?.EndTime
                });
                var request = new HttpRequestMessage(HttpMethod.Post, APIURL_LeadsObtain ?? "")
                {
                    Content = new StringContent(jsonConvert, Encoding.UTF8, "application/json")
                };

                // The body is read before the status check so the maker's error payload can be
                // handed back.
                var response = await client.SendAsync(request);
                var responseContent = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    responseModel.Message = "Leads not found. ";
                    responseModel.Success = false;
                    responseModel.Code = response.StatusCode;
                    // The error body is parsed as generic JSON; a non-JSON body makes Deserialize
                    // throw, and the catch then overwrites Message with the parse error.
                    responseModel.ResponseError = JsonSerializer.Deserialize<ExpandoObject>(responseContent);
                    return responseModel;
                }

                var resultApi = JsonSerializer.Deserialize<ResponseModelApi<List<ObtainLeadsModelApi>>>(responseContent);
                // A missing body or data list is treated as no leads.
                var leads = resultApi?.DataInformation ?? new List<ObtainLeadsModelApi>();

                var gravados = 0;
                // Leads without a code are skipped but still returned and counted as found: 10
                // leads, 2 without code and 3 already stored give found 10, created 5.
                foreach (var lead in leads.Where(l => !string.IsNullOrEmpty(l.LeadsNo)))
                {
                    // GravaLeadDms rethrows database errors, which end this loop; leads committed
                    // before the failure stay stored, and the response carries only Success false
                    // and the exception message, with no lead list.
                    if (GravaLeadDms(lead))
                        gravados++;
                }

                responseModel.DataInformation = leads;
                responseModel.Message = $"Leads found: {leads.Count}. Contacts created: {gravados}.";
                responseModel.Success = true;
                responseModel.Code = response.StatusCode;
                responseModel.ResponseError = null;
            }
            catch (Exception ex)
            {
                responseModel.Message = ex.Message;
                responseModel.Success = false;
            }

            return responseModel;
        }

        /// <summary>
        /// Opens the contact of one lead, with its first action, and queues it in CRM_LEAD_API.
        /// False when the lead code is already stored or its dealer (org code) is not configured.
        /// </summary>
        private bool GravaLeadDms(ObtainLeadsModelApi lead)
        {
            // A lead code already on a contact of this company is skipped, so a lead seen in an
            // earlier fetch is not stored again.
            var existe = DbContext.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM CAC_CONTATO WHERE EMPRESA = :empresa AND PRIRALOR_LEAD_CODE = :leadCode",
                new { empresa = EmpresaParam, leadCode = lead.LeadsNo });
            if (existe > 0)
                return false;

            var parametrosModulo = new ParametrosDefaultModulo();
            // The lead's org code selects the dealer; a result of 0 returns before any number is
            // taken or row written.
            var revenda = parametrosModulo.GetRevendaPriralorOrgCode(lead.OrgCode);
            if (revenda == 0)
                return false;

            // Dealer defaults are awaited synchronously; when they come back null every default
            // below falls back to 0.
            var parametros = parametrosModulo.GetDealerParametrosDefault(EmpresaParam.ToString(), revenda.ToString()).GetAwaiter().GetResult();

            // A source or contact preference that is not an integer parses as 0, which then looks
            // up maker code 0 in both pairing tables.
            int.TryParse(lead.Source, out var source);
            int.TryParse(lead.ContactPref, out var contactPref);
            var origemTrafego = GetReferenciaLeadSource(source);
            // Both lookups use the lead's source code; the contact preference is only stored, in
            // the maker contact-form column.
            var formaContato = GetReferenciaPriralorSource(source);

            // First and last names joined then trimmed, so a lead with only a first name gets no
            // trailing blank.
            var nome = $"{lead.FirstName} {lead.LastName}".Trim();
            // Links the lowest customer code whose home e-mail matches; a lead without e-mail
            // searches for an empty string, and a customer of 0 is later written as NULL.
            var cliente = DbContext.ExecuteScalar<int>(
                "SELECT MIN(CLIENTE) FROM FAT_CLIENTE WHERE E_MAIL_CASA = :email",
                new { email = lead.Email ?? "" });

            // The contact number is taken per company and dealer before the transaction opens.
            var contato = new FuncoesGerais().BuscaProximoNumero(EmpresaParam, revenda, "CAC_CONTATO", "CONTATO");
            var agora = DateTime.Now;

            // Forma_Contato prefers the paired DMS contact form and falls back to the dealer
            // default: with no pairing and a default of 5 it becomes 5, and 0 when defaults are
            // missing too. Situacao A is what the report later maps to lead status 1.
            var registro = new CacContatoDmsModel
            {
                Empresa = EmpresaParam,
                Revenda = revenda,
                Contato = contato,
                Dta_Contato = agora,
                Situacao = "A",
                Des_Contato = $"LEAD PRIRALOR {lead.LeadsNo} - {nome}",
                Ativo_Passivo = "P",
                Departamento = parametros?.DepartamentoDefault ?? 0,
                Tipo_Contato = parametros?.TipoContatoDefault ?? 0,
                Sub_Tipo_Contato = parametros?.SubTipoContatoDefault ?? 0,
                Usuario_Abriu = parametros?.UsuarioDefault ?? 0,
                Usuario_Encaminhado_Original = parametros?.UsuarioDefault ?? 0,
                Usuario_Encaminhado = parametros?.UsuarioDefault ?? 0,
                Cliente = cliente,
                Forma_Contato = formaContato != 0 ? formaContato : parametros?.FormaContatoDefault ?? 0,
                Origem = "V",
                Priralor_Lead_Code = lead.LeadsNo,
                Priralor_Series_Code = lead.SeriesCode,
                Priralor_Model_Code = lead.ModelCode,
                Priralor_Version_Code = lead.VersionCode,
                Priralor_Configure_Code = lead.ConfigureCode,
                Priralor_Forma_Contato = contactPref
            };

            // Action 1 is the contact's first; its text joins name, phone, e-mail and description
            // with " | ", dropping blank parts, so a lead with only name and e-mail gets just
            // those two.
            var providencia = new CacProvidenciaDmsModel
            {
                Empresa = EmpresaParam,
                Revenda = revenda,
                Contato = contato,
                Providencia = 1,
                Usuario = registro.Usuario_Abriu,
                FormaContato = registro.Forma_Contato,
                TipoProvidencia = "C",
                SubTipoProvidencia = "N",
                DtaProvidencia = agora,
                DesProvidencia = string.Join(" | ", new[] { nome, lead.Phone, lead.Email, lead.Description }.Where(s => !string.IsNullOrWhiteSpace(s)))
            };

            // Contact, action and queue row commit together, so a PENDING row never exists without
            // its contact.
            using (DbTransaction transaction = DbContext.BeginTrasaction())
            {
                try
                {
                    // A customer or traffic origin of 0 is written as NULL instead of 0; the
                    // contact person is the lead's full name, which the report uses when no
                    // customer is linked.
                    DbContext.Execute(@"INSERT INTO CAC_CONTATO (EMPRESA, REVENDA, CONTATO, DTA_CONTATO, SITUACAO, DES_CONTATO, ATIVO_PASSIVO,
                            DEPARTAMENTO, TIPO_CONTATO, SUB_TIPO_CONTATO, USUARIO_ABRIU, USUARIO_ENCAMINHADO_ORIGINAL, USUARIO_ENCAMINHADO,
                            CLIENTE, FORMA_CONTATO, ORIGEM, ORIGEM_TRAFEGO, PESSOA_CONTATO, PRIRALOR_LEAD_CODE, PRIRALOR_SERIES_CODE,
                            PRIRALOR_MODEL_CODE, PRIRALOR_VERSION_CODE, PRIRALOR_CONFIGURE_CODE, PRIRALOR_FORMA_CONTATO)
                        VALUES (:Empresa, :Revenda, :Contato, :DtaContato, :Situacao, :DesContato, :AtivoPassivo,
                            :Departamento, :TipoContato, :SubTipoContato, :UsuarioAbriu, :UsuarioEncaminhadoOriginal, :UsuarioEncaminhado,
                            :Cliente, :FormaContato, :Origem, :OrigemTrafego, :PessoaContato, :LeadCode, :SeriesCode,
                            :ModelCode, :VersionCode, :ConfigureCode, :PriralorFormaContato)",
                        new
                        {
                            registro.Empresa,
                            registro.Revenda,
                            registro.Contato,
                            DtaContato = registro.Dta_Contato,
                            registro.Situacao,
                            DesContato = registro.Des_Contato,
                            AtivoPassivo = registro.Ativo_Passivo,
                            registro.Departamento,
                            TipoContato = registro.Tipo_Contato,
                            SubTipoContato = registro.Sub_Tipo_Contato,
                            UsuarioAbriu = registro.Usuario_Abriu,
                            UsuarioEncaminhadoOriginal = registro.Usuario_Encaminhado_Original,
                            UsuarioEncaminhado = registro.Usuario_Encaminhado,
                            Cliente = registro.Cliente == 0 ? (int?)null : registro.Cliente,
                            FormaContato = registro.Forma_Contato,
                            registro.Origem,
                            OrigemTrafego = origemTrafego == 0 ? (int?)null : origemTrafego,
                            PessoaContato = nome,
                            LeadCode = registro.Priralor_Lead_Code,
                            SeriesCode = registro.Priralor_Series_Code,
                            ModelCode = registro.Priralor_Model_Code,
                            VersionCode = registro.Priralor_Version_Code,
                            ConfigureCode = registro.Priralor_Configure_Code,
                            PriralorFormaContato = registro.Priralor_Forma_Contato
                        }, transaction);

                    // ATIVO_PASSIVO, PROVIDENCIA_ENCERRADA and RECLAMACAO are fixed literals, and
                    // USUARIO_ENCAMINHADO reuses the :Usuario bind, which holds the contact's
                    // opening user.
                    DbContext.Execute(@"INSERT INTO CAC_PROVIDENCIA (EMPRESA, REVENDA, CONTATO, PROVIDENCIA, USUARIO, FORMA_CONTATO,
                            TIPO_PROVIDENCIA, SUB_TIPO_PROVIDENCIA, DTA_PROVIDENCIA, DES_PROVIDENCIA, ATIVO_PASSIVO, USUARIO_ENCAMINHADO,
                            PROVIDENCIA_ENCERRADA, RECLAMACAO)
                        VALUES (:Empresa, :Revenda, :Contato, :Providencia, :Usuario, :FormaContato,
                            :TipoProvidencia, :SubTipoProvidencia, :DtaProvidencia, :DesProvidencia, 'P', :Usuario, 'N', 'N')",
                        providencia, transaction);

                    // This row is the only link the report reads: the lead enters the queue as
                    // PENDING, keyed by company, dealer and contact.
                    DbContext.Execute($@"INSERT INTO {_tabelaLeadApi} (EMPRESA, REVENDA, CONTATO, PRIRALOR_LEAD_CODE, STATUS, DTA_INCLUSAO)
                        VALUES (:empresa, :revenda, :contato, :leadCode, :status, :dtaInclusao)",
                        new { empresa = EmpresaParam, revenda, contato, leadCode = lead.LeadsNo, status = StatusPendente, dtaInclusao = agora }, transaction);

                    DbContext.CommitTransaction(transaction);
                    return true;
                }
                catch
                {
                    DbContext.RollbackTransaction(transaction);
                    // Rethrown after rollback, so the caller's catch stops processing the
                    // remaining leads.
                    throw;
                }
            }
        }

        /// <summary>
        /// Sends the leads queued as PENDING in CRM_LEAD_API, with the contact's state, its last
        /// action and the customer's data, and marks as SENT the lead numbers the maker returns.
        /// </summary>
        public async Task<ResponseModel<List<ReturnLeadNoModelApi>>> SendLeadReportData()
        {
            var responseModel = new ResponseModel<List<ReturnLeadNoModelApi>>();

            // The queue is read before any HTTP client is built; an empty queue returns without
            // calling the maker and without setting Success or Code.
            var pendentes = ObterLeadsPendentes();
            if (!pendentes.Any())
            {
                responseModel.Message = "Nenhum lead pendente.";
                responseModel.DataInformation = new List<ReturnLeadNoModelApi>();
                return responseModel;
            }

            HttpClient client = new();
            try
            {
                client.DefaultRequestHeaders.Add("Authorization", AccessTokenModel.GetAccessToken()?.Token);
                client.DefaultRequestHeaders.Add("Accept-Language", language);

                // All PENDING leads go in a single request, each mapped by MontaLeadReport.
                var corpo = new LeadReportListRequestModel { Leads = pendentes.Select(MontaLeadReport).ToList() };
                var request = new HttpRequestMessage(HttpMethod.Post, APIURL_LeadsReport ?? "")
                {
                    Content = new StringContent(JsonSerializer.Serialize(corpo), Encoding.UTF8, "application/json")
                };

                var response = await client.SendAsync(request);
                var responseContent = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    responseModel.Message = "Erro ao enviar leads. ";
                    responseModel.Success = false;
                    responseModel.Code = response.StatusCode;
                    responseModel.ResponseError = JsonSerializer.Deserialize<ExpandoObject>(responseContent);
                    return responseModel;
                }

                var resultApi = JsonSerializer.Deserialize<ResponseModelApi<List<ReturnLeadNoModelApi>>>(responseContent);
                var aceitos = resultApi?.DataInformation ?? new List<ReturnLeadNoModelApi>();

                // Only lead numbers the maker echoes back are marked; the rest stay PENDING and
                // are sent again on the next call.
                foreach (var aceito in aceitos.Where(a => !string.IsNullOrEmpty(a.LeadNo)))
                {
                    // Each update runs on its own, outside a transaction; the PENDING filter
                    // leaves rows already SENT with their first send time, and the match is by
                    // company and lead code across all dealers.
                    DbContext.Execute($"UPDATE {_tabelaLeadApi} SET STATUS = :status, DTA_ENVIO = :dtaEnvio WHERE EMPRESA = :empresa AND PRIRALOR_LEAD_CODE = :leadCode AND STATUS = :pendente",
                        new { status = StatusEnviado, dtaEnvio = DateTime.Now, empresa = EmpresaParam, leadCode = aceito.LeadNo, pendente = StatusPendente });
                }

                responseModel.DataInformation = aceitos;
                responseModel.Message = $"Leads enviados: {aceitos.Count}.";
                responseModel.Success = true;
                responseModel.Code = response.StatusCode;
                responseModel.ResponseError = null;
            }
            catch (Exception ex)
            {
                responseModel.Message = ex.Message;
                responseModel.Success = false;
            }

            return responseModel;
        }

        /// <summary>
        /// Reads the queue joined to contact, customer and code tables, producing the only row
        /// shape MontaLeadReport consumes.
        /// </summary>
        private List<LeadsReportDms> ObterLeadsPendentes()
        {
            // Left joins keep a lead even without a customer, state or city code row or dealer
            // row, and those fields then come back null. The name falls back to the contact
            // person, DtaProvidencia is the latest action time, and Leadstatus is 1 for situation
            // A and 2 for any other.
            var sql = $@"
                SELECT C.EMPRESA AS Empresa,
                       C.REVENDA AS Revenda,
                       C.CONTATO AS Contato,
                       C.SITUACAO AS Situacao,
                       C.RESULTADO AS Resultado,
                       C.DES_CONTATO AS DesContato,
                       C.DTA_CONTATO AS DtaContato,
                       (SELECT MAX(P.DTA_PROVIDENCIA) FROM CAC_PROVIDENCIA P
                         WHERE P.EMPRESA = C.EMPRESA AND P.REVENDA = C.REVENDA AND P.CONTATO = C.CONTATO) AS DtaProvidencia,
                       C.PRIRALOR_LEAD_CODE AS PriralorLeadCode,
                       C.PRIRALOR_SERIES_CODE AS PriralorSeriesCode,
                       C.PRIRALOR_MODEL_CODE AS PriralorModelCode,
                       C.PRIRALOR_FORMA_CONTATO AS PriralorFormaContato,
                       C.CLIENTE AS Cliente,
                       COALESCE(F.NOME, C.PESSOA_CONTATO) AS Nome,
                       F.DDD_CELULAR AS DddCelular,
                       F.CELULAR AS Celular,
                       F.DDD_TELEFONE AS DddTelefone,
                       F.TELEFONE AS Telefone,
                       F.E_MAIL_CASA AS EMailCasa,
                       F.E_MAIL_TRABALHO AS EMailTrabalho,
                       F.LOGRADOURO_ENTREGA AS LogradouroEntrega,
                       F.CEP_ENTREGA AS CepEntrega,
                       S.STATE_CODE AS StateCode,
                       M.CITY_CODE AS CityCode,
                       D.ORG_CODE AS OrgCode,
                       CASE WHEN C.SITUACAO = 'A' THEN 1 ELSE 2 END AS Leadstatus
                  FROM {_tabelaLeadApi} L
                 INNER JOIN CAC_CONTATO C ON (C.EMPRESA = L.EMPRESA AND C.REVENDA = L.REVENDA AND C.CONTATO = L.CONTATO)
                  LEFT JOIN FAT_CLIENTE F ON (F.CLIENTE = C.CLIENTE)
                  LEFT JOIN {_tabelaStateReferencia} S ON (S.UF = F.UF_ENTREGA)
                  LEFT JOIN {_tabelaCityReferencia} M ON (M.MUNICIPIO = F.MUNICIPIO_ENTREGA)
                  LEFT JOIN {_tabelaDealer} D ON (D.EMPRESA = L.EMPRESA AND D.REVENDA = L.REVENDA)
                 WHERE L.EMPRESA = :empresa AND L.STATUS = :status";

            return DbContext.ObterLista<LeadsReportDms>(sql, new { empresa = EmpresaParam, status = StatusPendente });
        }

        /// <summary>
        /// One queued contact in the maker's report format. The name is split at its first blank;
        /// the cell phone is preferred over the landline; the contact form code goes back as the
        /// contact preference.
        /// </summary>
        public static LeadReportModelApi MontaLeadReport(LeadsReportDms dms)
        {
            // A null name becomes empty, giving empty first and last names.
            var nome = (dms.Nome ?? "").Trim();
            // Index of the first blank after trimming: a name "X Y Z" gives 1, so first name "X"
            // and last name "Y Z"; a single word has no blank and goes whole into the first name.
            var espaco = nome.IndexOf(' ');
            // The cell phone wins when nonzero, else the landline, else null; area code 11 with
            // cell 912345678 gives "11912345678", concatenated as stored.
            var telefone = dms.Celular != 0
                ? $"{dms.DddCelular}{dms.Celular}"
                : dms.Telefone != 0 ? $"{dms.DddTelefone}{dms.Telefone}" : null;

            // ZipCode pads to eight digits, so 1310100 becomes "01310100"; ReplyTime is null when
            // DtaProvidencia holds its default; e-mail prefers home over work; Country is always
            // BR and UpdateTime is the moment of mapping.
            return new LeadReportModelApi
            {
                LeadsNo = dms.PriralorLeadCode,
                FirstName = espaco > 0 ? nome.Substring(0, espaco) : nome,
                LastName = espaco > 0 ? nome.Substring(espaco + 1).Trim() : "",
                ModelCode = dms.PriralorModelCode,
                SeriesCode = dms.PriralorSeriesCode,
                ContactPref = dms.PriralorFormaContato.ToString(),
                Description = dms.DesContato,
                CreatedTime = dms.DtaContato.ToString(FormatoData),
                ZipCode = dms.CepEntrega != 0 ? dms.CepEntrega.ToString("00000000") : null,
                OrgCode = dms.OrgCode,
                ReplyTime = dms.DtaProvidencia != default ? dms.DtaProvidencia.ToString(FormatoData) : null,
                Phone = telefone,
                Email = !string.IsNullOrEmpty(dms.EMailCasa) ? dms.EMailCasa : dms.EMailTrabalho,
                Country = "BR",
                State = dms.StateCode,
                City = dms.CityCode,
                UpdateTime = DateTime.Now.ToString(FormatoData),
                LeadStatus = dms.Leadstatus.ToString()
            };
        }
    }
}
