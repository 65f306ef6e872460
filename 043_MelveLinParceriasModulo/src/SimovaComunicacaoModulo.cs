/*
 * Pushes the dealership's local records to Simova over REST and later pulls back the work recorded
 * on work orders. Each public Sincroniza method reads one row, fills Ativo and Filial, and
 * resolves the Simova IDs of the records it depends on, sending them first when they are missing.
 * SincronizaRegistro then picks create or update from the stored ID, sends through Envia (which
 * gets the cached token from ObterToken and parses the reply with DeserializaResposta), and writes
 * the ID and state back with AtualizaConsultaRegistroBancoDados. Calls with a null key loop over a
 * query through SincronizaLista. Integration needs the order to have been sent first, and the
 * token is the only state kept between calls.
 */
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Geral.Compartilhado;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace MelveLin.Parcerias.Modulo
{
    /// <summary>
    /// Sends the dealership's records (services, service groups, parts, equipment types and models,
    /// employees, stops, work orders) to the Simova web service at the URL of SIM_PARAMETRO, and keeps
    /// for each record the Simova ID and sync state (INTEGROU_SIMOVA: 'S' synchronised, 'I' integrated,
    /// 'N' deactivated/out of date) in the SIM_* table of its entity. Every request is written to SIM_LOG.
    /// </summary>
    public class SimovaComunicacaoModulo : SimovaBaseModulo
    {
        /// <summary>
        /// Null until the first successful login and never reset afterwards, so every later request
        /// made by this instance reuses the same token.
        /// </summary>
        private string _token;

        public SimovaComunicacaoModulo(int empresa, int revenda) : base(empresa, revenda) { }

        public SimovaComunicacaoModulo(ParametroIntegracaoConsultaSimovaModel parametros) : base(parametros) { }

        /// <summary>
        /// Both are read from the base settings on every access, so they follow whichever
        /// constructor filled ParametrizacaoSimova.
        /// </summary>
        private int Empresa => this.ParametrizacaoSimova.Empresa;
        private int Revenda => this.ParametrizacaoSimova.Revenda;

        #region Registro local

        /// <summary>
        /// Local sync table of each entity, its key column, and whether the row is per dealership.
        /// </summary>
        private static (string Tabela, string Coluna, bool PorRevenda) TabelaEntidade(SimovaEntidadeEnum entidade)
        {
            // PorRevenda is true only for work orders and employees, so only those tables get a
            // REVENDA column in the generated SQL. Entities that are only logged (Token,
            // ServicoOrdemDeServico, PecaOrdemDeServico, EncerramentoCDT) fall to the default and
            // throw, so they never get a sync row.
            switch (entidade)
            {
                case SimovaEntidadeEnum.Servico: return ("SIM_SERVICO", "SERVICO", false);
                case SimovaEntidadeEnum.GrupoServico: return ("SIM_GRUPO_SERVICO", "GRUPO_SERVICO", false);
                case SimovaEntidadeEnum.OrdemServico: return ("SIM_ORDEM_SERVICO", "NRO_OS", true);
                case SimovaEntidadeEnum.NumeroPeca: return ("SIM_PECA", "ITEM_ESTOQUE", false);
                case SimovaEntidadeEnum.Funcionario: return ("SIM_FUNCIONARIO", "MECANICO", true);
                case SimovaEntidadeEnum.ParadaMaoDeObra: return ("SIM_PARADA", "PARADA", false);
                case SimovaEntidadeEnum.TipoEquipamento: return ("SIM_TIPO_EQUIPAMENTO", "FAMILIA", false);
                case SimovaEntidadeEnum.ModeloEquipamento: return ("SIM_MODELO_EQUIPAMENTO", "MODELO", false);
                case SimovaEntidadeEnum.Cliente: return ("SIM_CLIENTE", "CLIENTE", false);
                case SimovaEntidadeEnum.Equipamento: return ("SIM_EQUIPAMENTO", "CHASSI", false);
                default: throw new Exception($"Entidade {entidade} não possui registro de sincronização com a Simova.");
            }
        }

        /// <summary>
        /// Reads or writes the local sync row of one record. Consulta returns "ID,INTEGROU_SIMOVA" (null
        /// when the record was never sent); Atualiza stores chave.Id with 'I' when integrado, 'S' when
        /// sincronizado, else 'N'; Inativa keeps the ID and marks the row 'N'. Both return the stored ID.
        /// </summary>
        public string AtualizaConsultaRegistroBancoDados(SimovaEntidadeEnum entidade, ChaveSimovaModel chave, bool sincronizado, bool integrado, SimovaAcaoEnum acao, IDbTransaction transaction = null)
        {
            var (tabela, coluna, porRevenda) = TabelaEntidade(entidade);
            // Table and column names come only from the fixed switch, while the values stay bind
            // parameters. For Funcionario this gives " Where EMPRESA = :Empresa and REVENDA =
            // :Revenda and MECANICO = :Chave".
            string where = $" Where EMPRESA = :Empresa {(porRevenda ? "and REVENDA = :Revenda" : "")} and {coluna} = :Chave";
            // One parameter object serves every statement below. Integrou gives integrado
            // priority: (sincronizado, integrado) = (true, true) gives 'I', (true, false) gives
            // 'S', and (false, false) gives 'N'.
            var parametros = new { chave.Empresa, chave.Revenda, chave.Chave, chave.Id, Integrou = integrado ? "I" : (sincronizado ? "S" : "N") };

            // The row is read for every action so that Atualiza can choose between insert and
            // update. When several rows match, only the first is used.
            RegistroSimovaModel registro = DbContext.Query<RegistroSimovaModel>($"Select ID Id, INTEGROU_SIMOVA From {tabela}{where}", parametros, transaction).FirstOrDefault();

            if (acao == SimovaAcaoEnum.Consulta)
            {
                // A synced row gives a pair such as "123,S". A row with a null ID gives ",N",
                // which ConsultaId turns into null because its first part is empty.
                return registro == null ? null : $"{registro.Id},{registro.INTEGROU_SIMOVA}";
            }

            if (acao == SimovaAcaoEnum.Inativa)
            {
                // Inativa only updates. When no row exists nothing is written and null is
                // returned, and an existing ID is left as it was.
                DbContext.ExecuteCommand($"Update {tabela} Set INTEGROU_SIMOVA = 'N'{where}", parametros, transaction);
                return registro?.Id;
            }

            if (registro == null)
            {
                // REVENDA appears in both the column list and the values only for per-dealership
                // tables, which keeps the two lists aligned.
                DbContext.ExecuteCommand($"Insert into {tabela} (EMPRESA, {(porRevenda ? "REVENDA, " : "")}{coluna}, ID, INTEGROU_SIMOVA) " +
                                         $"Values (:Empresa, {(porRevenda ? ":Revenda, " : "")}:Chave, :Id, :Integrou)", parametros, transaction);
            }
            else
            {
                DbContext.ExecuteCommand($"Update {tabela} Set ID = :Id, INTEGROU_SIMOVA = :Integrou{where}", parametros, transaction);
            }

            // Returns the ID just written from chave, not the one read before the write.
            return chave.Id;
        }

        /// <summary>
        /// Simova ID of a record already sent, or null.
        /// </summary>
        private string ConsultaId(SimovaEntidadeEnum entidade, object chave, IDbTransaction transaction = null)
        {
            // The two flags do not matter for a Consulta, which only reads.
            string registro = AtualizaConsultaRegistroBancoDados(entidade, GeraChave(new { Revenda, Chave = chave }), false, false, SimovaAcaoEnum.Consulta, transaction);
            // "123,S" gives "123", and a missing row gives null.
            string id = registro?.Split(',')[0];
            return string.IsNullOrEmpty(id) ? null : id;
        }

        #endregion

        #region Comunicação

        /// <summary>
        /// Logs in with the settings' user, password and Simova company; the token is kept for the
        /// module's lifetime. The password is not written to the log.
        /// </summary>
        private string ObterToken()
        {
            // A cached token short-circuits the login, so at most one successful auth call is made
            // per instance.
            if (_token != null)
            {
                return _token;
            }

            // These lowercase property names are the JSON field names the auth body is serialised
            // with.
            var autenticacao = new AutenticacaoSimovaModel
            {
                user = this.ParametrizacaoSimova.Usuario,
                password = this.ParametrizacaoSimova.Senha,
                empresa = this.ParametrizacaoSimova.EmpresaSimova
            };

            var client = new RestClient(this.ParametrizacaoSimova.Url);
            var request = new RestRequest("auth", Method.POST);
            request.AddHeader("Content-Type", "application/json");
            request.AddParameter("application/json", JsonConvert.SerializeObject(autenticacao), ParameterType.RequestBody);

            IRestResponse response = client.Execute(request);
            RetornoAutenticacaoSimovaModel retorno = DeserializaResposta<RetornoAutenticacaoSimovaModel>(response);
            // Success needs both the "success" type and a non-empty token. An HTTP failure already
            // arrives here as type "error" from DeserializaResposta.
            bool sucesso = retorno.type == "success" && !string.IsNullOrEmpty(retorno.token);

            // Logged before the check below, so failed logins are recorded as well. The entity is
            // Token and no request body is passed.
            new SimovaLogModulo(this.ParametrizacaoSimova).GravaLog(request.Resource, false, sucesso, true, SimovaEntidadeEnum.Token, null, retorno, null, null);

            if (!sucesso)
            {
                // The exception propagates through Envia to the caller. Inside SincronizaLista it
                // is caught per key and turned into that key's error line.
                throw new Exception($"Falha na autenticação com a Simova: {retorno.msg}");
            }

            _token = retorno.token;
            return _token;
        }

        /// <summary>
        /// Reads the body as T; a body that is not JSON (or an unreachable host) becomes an error
        /// return carrying the transport message.
        /// </summary>
        private static T DeserializaResposta<T>(IRestResponse response) where T : RetornoSimovaModel, new()
        {
            // Every path returns a non-null T, so callers can read type and msg without a null
            // check.
            T retorno = null;
            try
            {
                // Empty content is treated like unparseable JSON and skips the deserializer
                // entirely.
                retorno = string.IsNullOrEmpty(response.Content) ? null : JsonConvert.DeserializeObject<T>(response.Content);
            }
            catch (JsonException)
            {
                retorno = null;
            }

            if (retorno == null)
            {
                // ErrorMessage is filled by RestSharp when no HTTP answer arrived. Otherwise the
                // message is built from the status, for example "404 Not Found <body>".
                retorno = new T { type = "error", msg = response.ErrorMessage ?? $"{(int)response.StatusCode} {response.StatusDescription} {response.Content}" };
            }
            else if (!response.IsSuccessful && retorno.type == "success")
            {
                // A body claiming success on a failed HTTP status is downgraded. For a 500 with
                // {"type":"success"} the result is type "error" and msg "500 Internal Server
                // Error", unless the body carried its own msg.
                retorno.type = "error";
                retorno.msg = retorno.msg ?? $"{(int)response.StatusCode} {response.StatusDescription}";
            }

            return retorno;
        }

        /// <summary>
        /// Sends one request with the session token and logs it under the entity; with an id the
        /// record is updated (PUT recurso/id), without it is created (POST recurso).
        /// </summary>
        private T Envia<T>(string recurso, object corpo, string id, SimovaEntidadeEnum entidade, string chave, bool registroEspecifico, bool sincronizacao) where T : RetornoSimovaModel, new()
        {
            // The token is fetched before the request is built, so a failed login throws and
            // nothing is sent.
            string token = ObterToken();

            var client = new RestClient(this.ParametrizacaoSimova.Url);
            // With id null this gives POST "peca". With id "57" it gives PUT "peca/57".
            var request = new RestRequest(id == null ? recurso : $"{recurso}/{id}", id == null ? Method.POST : Method.PUT);
            request.AddHeader("Content-Type", "application/json");
            // The token is sent as the raw header value, with no scheme prefix.
            request.AddHeader("Authorization", token);
            request.AddParameter("application/json", JsonConvert.SerializeObject(corpo), ParameterType.RequestBody);

            IRestResponse response = client.Execute(request);
            T retorno = DeserializaResposta<T>(response);

            // Every call is logged, successful or not. The success flag comes from the normalised
            // type, and the body, key and token go with it.
            new SimovaLogModulo(this.ParametrizacaoSimova).GravaLog(request.Resource, registroEspecifico, retorno.type == "success", sincronizacao, entidade, corpo, retorno, chave, token);

            return retorno;
        }

        /// <summary>
        /// Creates, updates or deactivates one record on Simova and stores the ID it answers with.
        /// Deactivating a record that was never sent is reported as a failure.
        /// </summary>
        private RetornoRegistroSimovaBeltaroModel SincronizaRegistro(SimovaEntidadeEnum entidade, string recurso, object corpo, object chave, bool inativa, IDbTransaction transaction = null)
        {
            // The key is built before the request so the same key object receives the ID that gets
            // written back.
            ChaveSimovaModel chaveSimova = GeraChave(new { Revenda, Chave = chave });
            // A stored ID turns the send into an update; no stored ID means a create.
            string id = ConsultaId(entidade, chave, transaction);

            if (inativa && id == null)
            {
                return new RetornoRegistroSimovaBeltaroModel(false, $"Registro {chave} não está sincronizado com a Simova.");
            }

            // The key is converted to text only for the log, so an int key 15 is logged as "15".
            RetornoSimovaSincronizacaoModel resposta = Envia<RetornoSimovaSincronizacaoModel>(recurso, corpo, id, entidade, Convert.ToString(chave), true, true);

            if (resposta.type != "success")
            {
                // On failure the local row is not touched and the result carries the previously
                // stored ID, or null.
                return new RetornoRegistroSimovaBeltaroModel(false, resposta.msg, id, null);
            }

            // A reply without an id, as an update may return, keeps the stored ID. For example, a
            // stored "57" with an empty resposta.id still writes "57".
            chaveSimova.Id = string.IsNullOrEmpty(resposta.id) ? id : resposta.id;
            // Create and update store 'S' (sincronizado = !inativa). Deactivation goes through
            // Inativa, which marks 'N' and keeps the ID.
            AtualizaConsultaRegistroBancoDados(entidade, chaveSimova, !inativa, false, inativa ? SimovaAcaoEnum.Inativa : SimovaAcaoEnum.Atualiza, transaction);

            return new RetornoRegistroSimovaBeltaroModel(true, null, chaveSimova.Id, inativa ? "N" : "S");
        }

        /// <summary>
        /// Runs the sync for each key; the result is successful only when every record is, and carries
        /// the failures' messages.
        /// </summary>
        private static RetornoRegistroSimovaBeltaroModel SincronizaLista<TChave>(IEnumerable<TChave> chaves, Func<TChave, RetornoRegistroSimovaBeltaroModel> sincroniza)
        {
            // Exceptions are caught per key so that one failing record does not stop the rest of
            // the list.
            List<string> erros = new List<string>();
            foreach (TChave chave in chaves)
            {
                try
                {
                    RetornoRegistroSimovaBeltaroModel retorno = sincroniza(chave);
                    if (!retorno.Sucesso)
                    {
                        erros.Add($"{chave}: {retorno.Mensagem}");
                    }
                }
                catch (Exception ex)
                {
                    erros.Add($"{chave}: {ex.Message}");
                }
            }

            // For keys 1, 2 and 3 where only 2 fails with "x", Sucesso is false and Mensagem is
            // "2: x". An empty list succeeds with a null message.
            return new RetornoRegistroSimovaBeltaroModel(erros.Count == 0, erros.Count == 0 ? null : string.Join(Environment.NewLine, erros));
        }

        /// <summary>
        /// Simova receives activity as the strings "1" and "0", not as a boolean.
        /// </summary>
        private static string Ativo(bool inativa) => inativa ? "0" : "1";

        /// <summary>
        /// At most two decimals with an invariant dot: 2.0 gives "2", 1.5 gives "1.5" and 1.256
        /// gives "1.26", even on a machine with a Portuguese culture.
        /// </summary>
        private static string Numero(double valor) => valor.ToString("0.##", CultureInfo.InvariantCulture);

        #endregion

        #region Sincronizações

        /// <summary>
        /// Sends a service (all services when null). With informaGrupoServico the Simova ID of the
        /// group the service belongs to goes with it.
        /// </summary>
        public RetornoRegistroSimovaBeltaroModel SincronizaServico(int? servico, bool informaGrupoServico, bool inativa)
        {
            // With no service given, every service of the company is sent one by one through a
            // recursive call with the same flags.
            if (servico == null)
            {
                List<int> servicos = DbContext.Query<int>("Select SERVICO From OFI_SERVICO Where EMPRESA = :Empresa Order by SERVICO", new { Empresa });
                return SincronizaLista(servicos, s => SincronizaServico(s, informaGrupoServico, inativa));
            }

            // The left joins keep a service that has no labour or no group; Coalesce turns a
            // missing group into 0. A service in several groups yields several rows, and only the
            // first is used.
            SincronizaServicoSimovaModel corpo = DbContext.Query<SincronizaServicoSimovaModel>(
                                            @" Select  OS.SERVICO CodigoServico,
                                                       OM.DES_MAODEOBRA Descricao,
                                                       OS.MAODEOBRA MaoDeObra,
                                                       OS.UNIDADE_TEMPO TempoPadrao,
                                                       Coalesce(SGSI.GRUPO_SERVICO, 0) GrupoServico
                                               From OFI_SERVICO OS
                                               Left Join OFI_MAODEOBRA OM On (OS.EMPRESA = OM.EMPRESA and OS.MAODEOBRA = OM.MAODEOBRA)
                                               Left Join SIM_GRUPO_SERVICO_ITEM SGSI On (OS.EMPRESA = SGSI.EMPRESA and OS.SERVICO = SGSI.SERVICO)
                                               Where OS.EMPRESA = :Empresa and OS.SERVICO = :Servico", new { Empresa, Servico = servico.Value }).FirstOrDefault();

            if (corpo == null)
            {
                return new RetornoRegistroSimovaBeltaroModel(false, $"Serviço {servico} não encontrado.");
            }

            corpo.Ativo = Ativo(inativa);
            // The group ID is sent only when requested and the service has a group. A group never
            // sent leaves SeqGrupoServico null, and the service is still sent.
            if (informaGrupoServico && corpo.GrupoServico > 0)
            {
                corpo.SeqGrupoServico = ConsultaId(SimovaEntidadeEnum.GrupoServico, corpo.GrupoServico);
            }

            return SincronizaRegistro(SimovaEntidadeEnum.Servico, "servico", corpo, servico.Value, inativa);
        }

        /// <summary>
        /// Sends a service group (all groups when null); with sincronizaItens its member services are
        /// sent after it, so they carry the group's ID.
        /// </summary>
        public RetornoRegistroSimovaBeltaroModel SincronizaGrupoServico(int? grupoServico, bool sincronizaItens = true, bool inativa = false)
        {
            if (grupoServico == null)
            {
                // Groups are listed from SIM_GRUPO_SERVICO, but each group's data below is read
                // from OFI_SERVICO with the group code as SERVICO, so a group code must also exist
                // as a service there.
                List<int> grupos = DbContext.Query<int>("Select GRUPO_SERVICO From SIM_GRUPO_SERVICO Where EMPRESA = :Empresa Order by GRUPO_SERVICO", new { Empresa });
                return SincronizaLista(grupos, g => SincronizaGrupoServico(g, sincronizaItens, inativa));
            }

            SincronizaGrupoServicoModel corpo = DbContext.Query<SincronizaGrupoServicoModel>(
                                            @" Select  OS.SERVICO CodigoGrupoServico,
                                                       OM.DES_MAODEOBRA Descricao,
                                                       OS.MAODEOBRA MaoDeObra,
                                                       OS.UNIDADE_TEMPO TempoPadrao
                                               From OFI_SERVICO OS
                                               Left Join OFI_MAODEOBRA OM On (OS.EMPRESA = OM.EMPRESA and OS.MAODEOBRA = OM.MAODEOBRA)
                                               Where OS.EMPRESA = :Empresa and OS.SERVICO = :GrupoServico", new { Empresa, GrupoServico = grupoServico.Value }).FirstOrDefault();

            if (corpo == null)
            {
                return new RetornoRegistroSimovaBeltaroModel(false, $"Grupo de serviço {grupoServico} não encontrado.");
            }

            // Groups, parts, employees, stops and work orders carry the dealership as Filial;
            // services and equipment types and models do not.
            corpo.Filial = Revenda.ToString();
            corpo.Ativo = Ativo(inativa);

            RetornoRegistroSimovaBeltaroModel retorno = SincronizaRegistro(SimovaEntidadeEnum.GrupoServico, "gruposervico", corpo, grupoServico.Value, inativa);

            // Items are sent only after the group itself succeeded and only when not deactivating,
            // so each item finds the group's ID through ConsultaId.
            if (retorno.Sucesso && sincronizaItens && !inativa)
            {
                List<int> itens = DbContext.Query<int>("Select SERVICO From SIM_GRUPO_SERVICO_ITEM Where EMPRESA = :Empresa and GRUPO_SERVICO = :GrupoServico",
                                                       new { Empresa, GrupoServico = grupoServico.Value });
                // Items are always sent as active and with their group ID.
                RetornoRegistroSimovaBeltaroModel retornoItens = SincronizaLista(itens, s => SincronizaServico(s, true, false));
                // The item outcome replaces the group's, so a sent group whose items failed
                // reports failure while retorno.Id still holds the group's ID.
                retorno.Sucesso = retornoItens.Sucesso;
                retorno.Mensagem = retornoItens.Mensagem;
            }

            return retorno;
        }

        /// <summary>
        /// Sends a part by its public code (all parts not yet synchronised when null).
        /// </summary>
        public RetornoRegistroSimovaBeltaroModel SincronizaPeca(int? itemEstoque, bool inativa)
        {
            if (itemEstoque == null)
            {
                // The bulk run takes every part without an 'S' row, so parts never sent and parts
                // marked 'N' or 'I' are both included.
                List<int> itens = DbContext.Query<int>(@"Select PIE.ITEM_ESTOQUE From PEC_ITEM_ESTOQUE PIE
                                                         Where PIE.EMPRESA = :Empresa
                                                           and not exists (Select 1 From SIM_PECA SP Where SP.EMPRESA = PIE.EMPRESA and SP.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE and SP.INTEGROU_SIMOVA = 'S')",
                                                       new { Empresa });
                return SincronizaLista(itens, i => SincronizaPeca(i, inativa));
            }

            // ItemEstoque is the local key, while CodigoPeca (ITEM_ESTOQUE_PUB) is the code Simova
            // sees and the one integration later matches applied parts by.
            SincronizaPecaSimovaModel corpo = DbContext.Query<SincronizaPecaSimovaModel>(
                                            @" Select ITEM_ESTOQUE ItemEstoque, ITEM_ESTOQUE_PUB CodigoPeca, DES_ITEM_ESTOQUE Descricao
                                               From PEC_ITEM_ESTOQUE Where EMPRESA = :Empresa and ITEM_ESTOQUE = :ItemEstoque",
                                            new { Empresa, ItemEstoque = itemEstoque.Value }).FirstOrDefault();

            if (corpo == null)
            {
                return new RetornoRegistroSimovaBeltaroModel(false, $"Peça {itemEstoque} não encontrada.");
            }

            corpo.Filial = Revenda.ToString();
            corpo.Ativo = Ativo(inativa);

            return SincronizaRegistro(SimovaEntidadeEnum.NumeroPeca, "peca", corpo, itemEstoque.Value, inativa);
        }

        /// <summary>
        /// Sends a vehicle family as equipment type (all families when null).
        /// </summary>
        public RetornoRegistroSimovaBeltaroModel SincronizaTipoEquipamento(int? familia, IDbTransaction transaction, bool inativa)
        {
            if (familia == null)
            {
                // The caller's transaction is passed to every query and to the sync-row writes, so
                // they commit or roll back with the caller's work. The HTTP sends are not part of
                // it.
                List<int> familias = DbContext.Query<int>("Select FAMILIA From VEI_FAMILIA Where EMPRESA = :Empresa Order by FAMILIA", new { Empresa }, transaction);
                return SincronizaLista(familias, f => SincronizaTipoEquipamento(f, transaction, inativa));
            }

            SincronizaTipoEquipamentoSimovaModel corpo = DbContext.Query<SincronizaTipoEquipamentoSimovaModel>(
                                            "Select FAMILIA CodigoTipoEquipamento, DES_FAMILIA Descricao From VEI_FAMILIA Where EMPRESA = :Empresa and FAMILIA = :Familia",
                                            new { Empresa, Familia = familia.Value }, transaction).FirstOrDefault();

            if (corpo == null)
            {
                return new RetornoRegistroSimovaBeltaroModel(false, $"Família {familia} não encontrada.");
            }

            corpo.Ativo = Ativo(inativa);

            return SincronizaRegistro(SimovaEntidadeEnum.TipoEquipamento, "tipoequipamento", corpo, familia.Value, inativa, transaction);
        }

        /// <summary>
        /// Sends a vehicle model as equipment model (all models when null); its family is sent first
        /// when it has no Simova ID yet.
        /// </summary>
        public RetornoRegistroSimovaBeltaroModel SincronizaModeloEquipamento(string modelo, IDbTransaction transaction, bool inativa)
        {
            if (modelo == null)
            {
                // Each model in the bulk run may send its family first, so a family can be sent
                // several times in one run only if its ID write fails.
                List<string> modelos = DbContext.Query<string>("Select MODELO From VEI_MODELO Where EMPRESA = :Empresa Order by MODELO", new { Empresa }, transaction);
                return SincronizaLista(modelos, m => SincronizaModeloEquipamento(m, transaction, inativa));
            }

            SincronizaModeloEquipamentoSimovaModel corpo = DbContext.Query<SincronizaModeloEquipamentoSimovaModel>(
                                            "Select MODELO CodigoModeloEquipamento, DES_MODELO Descricao, FAMILIA Familia From VEI_MODELO Where EMPRESA = :Empresa and MODELO = :Modelo",
                                            new { Empresa, Modelo = modelo }, transaction).FirstOrDefault();

            if (corpo == null)
            {
                return new RetornoRegistroSimovaBeltaroModel(false, $"Modelo {modelo} não encontrado.");
            }

            corpo.Ativo = Ativo(inativa);
            // The family's ID is looked up inside the same transaction so that a family sent
            // earlier in that transaction is found.
            corpo.SeqTipoEquipamento = ConsultaId(SimovaEntidadeEnum.TipoEquipamento, corpo.Familia, transaction);
            // A missing family is sent first only when activating. When deactivating, the model
            // goes out with a null SeqTipoEquipamento.
            if (corpo.SeqTipoEquipamento == null && !inativa)
            {
                RetornoRegistroSimovaBeltaroModel retornoTipo = SincronizaTipoEquipamento(corpo.Familia, transaction, false);
                if (!retornoTipo.Sucesso)
                {
                    // The family's failure is returned as is, and the model is not sent.
                    return retornoTipo;
                }
                corpo.SeqTipoEquipamento = retornoTipo.Id;
            }

            return SincronizaRegistro(SimovaEntidadeEnum.ModeloEquipamento, "modeloequipamento", corpo, modelo, inativa, transaction);
        }

        /// <summary>
        /// Sends a mechanic of the dealership as employee (all active mechanics when null).
        /// </summary>
        public RetornoRegistroSimovaBeltaroModel SincronizaFuncionario(int? mecanico, bool inativa)
        {
            if (mecanico == null)
            {
                // The bulk run skips mechanics with STATUS 2, but a single mechanic is read
                // whatever its status.
                List<int> mecanicos = DbContext.Query<int>("Select MECANICO From OFI_MECANICO Where EMPRESA = :Empresa and REVENDA = :Revenda and STATUS <> 2 Order by MECANICO",
                                                           new { Empresa, Revenda });
                return SincronizaLista(mecanicos, m => SincronizaFuncionario(m, inativa));
            }

            // Mechanics are keyed per dealership, matching the REVENDA column of SIM_FUNCIONARIO.
            SincronizaFuncionarioSimovaModel corpo = DbContext.Query<SincronizaFuncionarioSimovaModel>(
                                            "Select MECANICO CrachaFuncionario, NOME Nome From OFI_MECANICO Where EMPRESA = :Empresa and REVENDA = :Revenda and MECANICO = :Mecanico",
                                            new { Empresa, Revenda, Mecanico = mecanico.Value }).FirstOrDefault();

            if (corpo == null)
            {
                return new RetornoRegistroSimovaBeltaroModel(false, $"Mecânico {mecanico} não encontrado.");
            }

            corpo.Filial = Revenda.ToString();
            corpo.Ativo = Ativo(inativa);

            return SincronizaRegistro(SimovaEntidadeEnum.Funcionario, "funcionario", corpo, mecanico.Value, inativa);
        }

        /// <summary>
        /// Sends a stop reason of SIM_PARADA (all of them when null).
        /// </summary>
        public RetornoRegistroSimovaBeltaroModel SincronizaParada(int? parada, bool inativa)
        {
            if (parada == null)
            {
                // Stop reasons come from SIM_PARADA itself, which is both the source list and the
                // sync table, keyed by PARADA.
                List<int> paradas = DbContext.Query<int>("Select PARADA From SIM_PARADA Where EMPRESA = :Empresa Order by PARADA", new { Empresa });
                return SincronizaLista(paradas, p => SincronizaParada(p, inativa));
            }

            SincronizaParadaSimovaModel corpo = DbContext.Query<SincronizaParadaSimovaModel>(
                                            "Select PARADA CodigoParada, DESCRICAO Descricao From SIM_PARADA Where EMPRESA = :Empresa and PARADA = :Parada",
                                            new { Empresa, Parada = parada.Value }).FirstOrDefault();

            if (corpo == null)
            {
                return new RetornoRegistroSimovaBeltaroModel(false, $"Parada {parada} não encontrada.");
            }

            corpo.Filial = Revenda.ToString();
            corpo.Ativo = Ativo(inativa);

            return SincronizaRegistro(SimovaEntidadeEnum.ParadaMaoDeObra, "parada", corpo, parada.Value, inativa);
        }

        /// <summary>
        /// Customers are only sent as part of a work order and are always sent as active.
        /// </summary>
        private RetornoRegistroSimovaBeltaroModel SincronizaCliente(int cliente)
        {
            // The customer is read by CLIENTE alone, with no company filter, and the delivery
            // address columns supply the address sent.
            SincronizaClienteSimovaModel corpo = DbContext.Query<SincronizaClienteSimovaModel>(
                                            @" Select CLIENTE CodigoCliente, NOME Nome, LOGRADOURO_ENTREGA NomeEndereco, MUNICIPIO_ENTREGA Municipio,
                                                      BAIRRO_ENTREGA Bairro, CEP_ENTREGA CEP, UF_ENTREGA UF, TELEFONE Telefone, CELULAR Celular,
                                                      E_MAIL_CASA Email, CLIENTE CpfCnpj
                                               From FAT_CLIENTE Where CLIENTE = :Cliente", new { Cliente = cliente }).FirstOrDefault();

            if (corpo == null)
            {
                return new RetornoRegistroSimovaBeltaroModel(false, $"Cliente {cliente} não encontrado.");
            }

            return SincronizaRegistro(SimovaEntidadeEnum.Cliente, "cliente", corpo, cliente, false);
        }

        private RetornoRegistroSimovaBeltaroModel SincronizaEquipamento(SincronizaOrdemServicoSimovaModel ordemServico, string modelo, string seqCliente)
        {
            // Equipment is keyed by chassis, so a chassis seen on several orders is created once
            // and updated after that. The model code is used as the description too.
            var corpo = new SincronizaEquipamentoSimovaModel
            {
                Empresa = Empresa,
                ChassiEquipamento = ordemServico.Chassi,
                Descricao = modelo,
                Modelo = modelo,
                Cliente = ordemServico.Cliente,
                SeqCliente = seqCliente,
                SeqModeloEquipamento = modelo == null ? null : ConsultaId(SimovaEntidadeEnum.ModeloEquipamento, modelo)
            };

            // A model with no Simova ID is sent first, outside any transaction, and that call may
            // in turn send its family.
            if (modelo != null && corpo.SeqModeloEquipamento == null)
            {
                RetornoRegistroSimovaBeltaroModel retornoModelo = SincronizaModeloEquipamento(modelo, null, false);
                if (!retornoModelo.Sucesso)
                {
                    return retornoModelo;
                }
                corpo.SeqModeloEquipamento = retornoModelo.Id;
            }

            return SincronizaRegistro(SimovaEntidadeEnum.Equipamento, "equipamento", corpo, ordemServico.Chassi, false);
        }

        /// <summary>
        /// Sends a work order with its customer and equipment, then its services (with the mechanic
        /// and time) and its parts; romaneios, when given, limits the parts to those requests.
        /// </summary>
        public RetornoRegistroSimovaBeltaroModel SincronizaOrdemServico(int ordemServico, SincronizaOrdemServicoParametrosSimovaModel romaneios)
        {
            // The inner join means an order without a matching OFI_ATENDIMENTO row is reported as
            // not found.
            SincronizaOrdemServicoSimovaModel corpo = DbContext.Query<SincronizaOrdemServicoSimovaModel>(
                                            @" Select OOS.NRO_OS CodigoOS, OOS.DTA_EMISSAO DataAbertura, OOS.KILOMETRAGEM Horimetro,
                                                      OA.CHASSI Chassi, OA.CLIENTE_FATURAMENTO Cliente
                                               From OFI_ORDEM_SERVICO OOS
                                               Inner Join OFI_ATENDIMENTO OA On (OOS.EMPRESA = OA.EMPRESA and OOS.REVENDA = OA.REVENDA and OOS.CONTATO = OA.CONTATO)
                                               Where OOS.EMPRESA = :Empresa and OOS.REVENDA = :Revenda and OOS.NRO_OS = :NroOs",
                                            new { Empresa, Revenda, NroOs = ordemServico }).FirstOrDefault();

            if (corpo == null)
            {
                return new RetornoRegistroSimovaBeltaroModel(false, $"Ordem de serviço {ordemServico} não encontrada.");
            }

            corpo.Filial = Revenda.ToString();

            // The dependencies go in a fixed order: customer, then equipment, then the order, then
            // its items. Each step's ID feeds the next, and the first failure is returned before
            // anything later is sent.
            RetornoRegistroSimovaBeltaroModel retornoCliente = SincronizaCliente(corpo.Cliente);
            if (!retornoCliente.Sucesso)
            {
                return retornoCliente;
            }
            corpo.SeqCliente = retornoCliente.Id;

            // Reads the model of the same attendance through the same join as the order query.
            string modelo = DbContext.Query<string>(@"Select OA.MODELO From OFI_ORDEM_SERVICO OOS
                                                      Inner Join OFI_ATENDIMENTO OA On (OOS.EMPRESA = OA.EMPRESA and OOS.REVENDA = OA.REVENDA and OOS.CONTATO = OA.CONTATO)
                                                      Where OOS.EMPRESA = :Empresa and OOS.REVENDA = :Revenda and OOS.NRO_OS = :NroOs",
                                                    new { Empresa, Revenda, NroOs = ordemServico }).FirstOrDefault();
            RetornoRegistroSimovaBeltaroModel retornoEquipamento = SincronizaEquipamento(corpo, modelo, corpo.SeqCliente);
            if (!retornoEquipamento.Sucesso)
            {
                return retornoEquipamento;
            }
            corpo.SeqEquipamento = retornoEquipamento.Id;

            // The order is always sent as active. Once this succeeds its row is 'S', whatever
            // happens to the items below.
            RetornoRegistroSimovaBeltaroModel retorno = SincronizaRegistro(SimovaEntidadeEnum.OrdemServico, "ordemservico", corpo, ordemServico, false);
            if (!retorno.Sucesso)
            {
                return retorno;
            }
            corpo.SeqOs = retorno.Id;

            List<string> erros = new List<string>();

            // Coalesce prefers the group's ID when the service code is also a group code.
            // SeqFuncionario stays null for a mechanic never sent, and services are not sent first
            // here, unlike parts.
            List<SincronizaServicoOrdemServicoSimovaModel> servicos = DbContext.Query<SincronizaServicoOrdemServicoSimovaModel>(
                                            @" Select OSO.NRO_LANCAMENTO NroLancamento, OSO.SERVICO Servico, OSO.MECANICO Mecanico,
                                                      OS.UNIDADE_TEMPO Tempo, Coalesce(SGS.ID, SS.ID) SeqServico, SF.ID SeqFuncionario
                                               From OFI_SERVICO_OS OSO
                                               Inner Join OFI_SERVICO OS On (OSO.EMPRESA = OS.EMPRESA and OSO.SERVICO = OS.SERVICO)
                                               Left Join SIM_SERVICO SS On (OSO.EMPRESA = SS.EMPRESA and OSO.SERVICO = SS.SERVICO)
                                               Left Join SIM_GRUPO_SERVICO SGS On (OSO.EMPRESA = SGS.EMPRESA and OSO.SERVICO = SGS.GRUPO_SERVICO)
                                               Left Join SIM_FUNCIONARIO SF On (OSO.EMPRESA = SF.EMPRESA and OSO.REVENDA = SF.REVENDA and OSO.MECANICO = SF.MECANICO)
                                               Where OSO.EMPRESA = :Empresa and OSO.REVENDA = :Revenda and OSO.NRO_OS = :NroOs",
                                            new { Empresa, Revenda, NroOs = ordemServico });

            // Each service is POSTed with a null id on every run, with no sync row. It is logged
            // under a key such as "1234/3" (order/entry).
            foreach (SincronizaServicoOrdemServicoSimovaModel servico in servicos)
            {
                servico.Filial = corpo.Filial;
                servico.SeqOs = corpo.SeqOs;
                // Tempo is converted through Numero, so 1.5 hours travels as "1.5".
                servico.TempoPadrao = Numero(servico.Tempo);
                servico.Ativo = Ativo(false);

                RetornoSimovaSincronizacaoModel resposta = Envia<RetornoSimovaSincronizacaoModel>("ordemservico/servico", servico, null, SimovaEntidadeEnum.ServicoOrdemDeServico, $"{ordemServico}/{servico.NroLancamento}", true, true);
                if (resposta.type != "success")
                {
                    erros.Add($"Serviço {servico.Servico}: {resposta.msg}");
                }
            }

            // When romaneios is null or empty, the filter is left out and every part of the order
            // is taken.
            int[] solicitacoes = romaneios?.Romaneios;
            List<SincronizaPecaOrdemServicoSimovaModel> pecas = DbContext.Query<SincronizaPecaOrdemServicoSimovaModel>(
                                            $@" Select OPO.ITEM_ESTOQUE Item, SP.ID SeqPeca, OPO.QUANTIDADE QtdRequisitada
                                               From OFI_PECA_OS OPO
                                               Left Join SIM_PECA SP On (OPO.EMPRESA = SP.EMPRESA and OPO.ITEM_ESTOQUE = SP.ITEM_ESTOQUE)
                                               Where OPO.EMPRESA = :Empresa and OPO.REVENDA = :Revenda and OPO.NRO_OS = :NroOs
                                               {(solicitacoes != null && solicitacoes.Length > 0 ? "and OPO.NRO_SOLICITACAO in :Romaneios" : "")}",
                                            new { Empresa, Revenda, NroOs = ordemServico, Romaneios = solicitacoes });

            foreach (SincronizaPecaOrdemServicoSimovaModel peca in pecas)
            {
                // A part with no SIM_PECA ID is sent first. If that fails, the error is recorded
                // and the part is skipped rather than sent without an ID.
                if (peca.SeqPeca == null)
                {
                    RetornoRegistroSimovaBeltaroModel retornoPeca = SincronizaPeca(peca.Item, false);
                    if (!retornoPeca.Sucesso)
                    {
                        erros.Add($"Peça {peca.Item}: {retornoPeca.Mensagem}");
                        continue;
                    }
                    peca.SeqPeca = retornoPeca.Id;
                }

                peca.Filial = corpo.Filial;
                peca.SeqOs = corpo.SeqOs;
                peca.Ativo = Ativo(false);

                // Like the services, each part is POSTed on every run and logged under an
                // "order/item" key.
                RetornoSimovaSincronizacaoModel resposta = Envia<RetornoSimovaSincronizacaoModel>("ordemservico/peca", peca, null, SimovaEntidadeEnum.PecaOrdemDeServico, $"{ordemServico}/{peca.Item}", true, true);
                if (resposta.type != "success")
                {
                    erros.Add($"Peça {peca.Item}: {resposta.msg}");
                }
            }

            // Item errors turn the overall result into a failure, but retorno.Id still holds the
            // order's ID and the order row stays 'S'.
            if (erros.Count > 0)
            {
                retorno.Sucesso = false;
                retorno.Mensagem = string.Join(Environment.NewLine, erros);
            }

            return retorno;
        }

        #endregion

        #region Integrações

        /// <summary>
        /// Brings back from Simova what was done on a synchronised work order: the hour entries
        /// (ordered by start, each one matched to its service entry) and the parts applied; when the
        /// settings integrate part returns, the requested quantity not applied comes back in
        /// PecasDevolvidas. The order is then marked 'I'.
        /// </summary>
        public RetornoIntegracaoSimovaBeltaroModel IntegraOrdemServico(int ordemServico, bool encerramentoCDT)
        {
            // The stored pair looks like "123,S". The order must have been sent before it can be
            // integrated.
            string registro = AtualizaConsultaRegistroBancoDados(SimovaEntidadeEnum.OrdemServico, GeraChave(new { Revenda, Chave = ordemServico }), false, false, SimovaAcaoEnum.Consulta);
            string[] sincronizacao = registro?.Split(',');
            // A row with a null ID gives an empty first part, which is treated as never sent.
            string id = sincronizacao != null && sincronizacao[0] != "" ? sincronizacao[0] : null;

            if (id == null)
            {
                return new RetornoIntegracaoSimovaBeltaroModel(false, $"Ordem de serviço {ordemServico} não sincronizada com a Simova.");
            }
            // Only 'I' is refused, so an order in 'S' or 'N' goes ahead.
            if (sincronizacao[1] == "I")
            {
                return new RetornoIntegracaoSimovaBeltaroModel(false, $"Ordem de serviço {ordemServico} já integrada com a Simova.", id, "I");
            }

            var corpo = new IntegraOrdemServicoSimovaModel
            {
                Filial = Revenda.ToString(),
                SeqOs = id,
                NroOrdemServico = ordemServico
            };
            if (encerramentoCDT)
            {
                // Limits the entries to the current day, from 00:00 up to one tick before the next
                // midnight (23:59:59.9999999).
                corpo.periodo = new PeriodoFiltroSimovaModel { begin = DateTime.Today, end = DateTime.Today.AddDays(1).AddTicks(-1) };
            }

            // Logged under EncerramentoCDT or OrdemServico depending on the caller, and sent with
            // the sync flag false.
            RetornoIntegracaoOrdemServicoSimovaModel resposta = Envia<RetornoIntegracaoOrdemServicoSimovaModel>("ordemservico/integracao", corpo, null,
                                            encerramentoCDT ? SimovaEntidadeEnum.EncerramentoCDT : SimovaEntidadeEnum.OrdemServico, ordemServico.ToString(), true, false);

            if (resposta.type != "success")
            {
                // A failed reply returns the state that was already stored, so the order can be
                // integrated again later.
                return new RetornoIntegracaoSimovaBeltaroModel(false, resposta.msg, id, sincronizacao[1]);
            }

            try
            {
                // A reply without entries gives an empty array, so the sort and the loop still
                // run.
                RetornoIntegracaoAptHorasTrabalhadasSimovaModel[] apontamentos = resposta.AptHorasTrabalhadas ?? new RetornoIntegracaoAptHorasTrabalhadasSimovaModel[0];
                Array.Sort(apontamentos, new OrdenaApontamentoHoras());
                // Entries with no SeqServico are not checked. Any exception thrown in this block
                // is caught below and leaves the order's state unchanged.
                foreach (RetornoIntegracaoAptHorasTrabalhadasSimovaModel apontamento in apontamentos.Where(a => !string.IsNullOrEmpty(a.SeqServico)))
                {
                    // Throws when the entry's service is not on the work order.
                    GetLancamento(ordemServico, apontamento.SeqServico, apontamento.CodigoServico);
                }

                List<PecasDevolucaoSimovaModel> pecasDevolvidas = new List<PecasDevolucaoSimovaModel>();
                if (this.ParametrizacaoSimova.IntegraDevolucaoPeca)
                {
                    // Requested quantities are summed per item and per mechanic, so an item
                    // requested by two mechanics gives two rows.
                    var requisitadas = DbContext.Query<PecaRequisitada>(
                                            @" Select OPO.ITEM_ESTOQUE ItemEstoque, PIE.ITEM_ESTOQUE_PUB CodigoPeca, OPO.MECANICO Mecanico, Sum(OPO.QUANTIDADE) Quantidade
                                               From OFI_PECA_OS OPO
                                               Inner Join PEC_ITEM_ESTOQUE PIE On (OPO.EMPRESA = PIE.EMPRESA and OPO.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
                                               Where OPO.EMPRESA = :Empresa and OPO.REVENDA = :Revenda and OPO.NRO_OS = :NroOs
                                               Group by OPO.ITEM_ESTOQUE, PIE.ITEM_ESTOQUE_PUB, OPO.MECANICO",
                                            new { Empresa, Revenda, NroOs = ordemServico });

                    foreach (PecaRequisitada peca in requisitadas)
                    {
                        // Applied quantities are summed over every entry with the same public
                        // code, whatever the mechanic, and each mechanic's row is compared with
                        // that whole total. Unparseable quantities count as 0. Requested 5 with
                        // applied "2" and "1.5" gives 3.5, so 1.5 is returned.
                        decimal aplicada = (resposta.PecasAplicadas ?? new RetornoIntegracaoPecasAplicadasSimovaModel[0])
                                                .Where(p => p.CodigoPeca == peca.CodigoPeca)
                                                .Sum(p => decimal.TryParse(p.QuantidadeAplicada, NumberStyles.Any, CultureInfo.InvariantCulture, out decimal q) ? q : 0);
                        if (peca.Quantidade > aplicada)
                        {
                            // A requisition with no mechanic is returned with mechanic 0.
                            pecasDevolvidas.Add(new PecasDevolucaoSimovaModel { ItemEstoque = peca.ItemEstoque, Mecanico = peca.Mecanico ?? 0, QuantidadeDevolvida = peca.Quantidade - aplicada });
                        }
                    }
                }

                // Marked 'I' only after every check above has passed. The stored ID is passed
                // along so it is kept.
                AtualizaConsultaRegistroBancoDados(SimovaEntidadeEnum.OrdemServico, GeraChave(new { Revenda, Chave = ordemServico }, id), true, true, SimovaAcaoEnum.Atualiza);

                return new RetornoIntegracaoSimovaBeltaroModel(true, null, id, "I") { PecasDevolvidas = pecasDevolvidas.ToArray() };
            }
            catch (Exception ex)
            {
                // Keeps the state read at the start, so the caller sees the order as not
                // integrated.
                return new RetornoIntegracaoSimovaBeltaroModel(false, ex.Message, id, sincronizacao[1]);
            }
        }

        /// <summary>
        /// At the closing of the CDT, integrates every work order of the dealership that is synchronised
        /// but not yet integrated, taking the day's entries. Nothing is done when the settings do not
        /// integrate the CDT.
        /// </summary>
        public RetornoIntegracaoSimovaBeltaroModel IntegraEncerramentoCDT()
        {
            if (!this.ParametrizacaoSimova.IntegraCDT)
            {
                // Reports success with an explanatory message, so callers treat the skipped
                // integration as a success, not an error.
                return new RetornoIntegracaoSimovaBeltaroModel(true, "Integração do encerramento do CDT com a Simova não parametrizada.");
            }

            // Only orders in 'S' are taken, so orders already integrated ('I') and orders marked
            // 'N' are left out.
            List<int> ordens = DbContext.Query<int>("Select NRO_OS From SIM_ORDEM_SERVICO Where EMPRESA = :Empresa and REVENDA = :Revenda and INTEGROU_SIMOVA = 'S' Order by NRO_OS",
                                                    new { Empresa, Revenda });

            List<string> erros = new List<string>();
            List<PecasDevolucaoSimovaModel> pecasDevolvidas = new List<PecasDevolucaoSimovaModel>();
            foreach (int ordem in ordens)
            {
                // Each order is integrated with the day filter. A failure is recorded and the loop
                // goes on with the next order.
                RetornoIntegracaoSimovaBeltaroModel retorno = IntegraOrdemServico(ordem, true);
                if (!retorno.Sucesso)
                {
                    erros.Add($"Ordem de serviço {ordem}: {retorno.Mensagem}");
                }
                else if (retorno.PecasDevolvidas != null)
                {
                    // Returned parts are gathered only from orders that integrated successfully.
                    pecasDevolvidas.AddRange(retorno.PecasDevolvidas);
                }
            }

            // The overall result fails if any order failed, but it still carries the returned
            // parts of the orders that succeeded.
            return new RetornoIntegracaoSimovaBeltaroModel(erros.Count == 0, erros.Count == 0 ? null : string.Join(Environment.NewLine, erros))
            {
                PecasDevolvidas = pecasDevolvidas.ToArray()
            };
        }

        /// <summary>
        /// Row type for the grouped requisition query. Mecanico is nullable so requisitions with no
        /// mechanic can still be read.
        /// </summary>
        private class PecaRequisitada
        {
            public int ItemEstoque { get; set; }
            public string CodigoPeca { get; set; }
            public int? Mecanico { get; set; }
            public decimal Quantidade { get; set; }
        }

        #endregion
    }
}
