/*
 * Pulls leads from an external REST service for every configured company and dealer, stores them
 * in TOY_LEADS_ENTRADA, and later lets users complete them and turn them into CRM contact records
 * ("fichas"). The import path is GravaToyLeads, then GetToyLeads for all parameter rows, then
 * GetToyLeads per row. The per-row call hits the API, logs an event through GravaEventoLead, maps
 * each lead and checks its colors in AjustaModeloKatashiki. GravaLead then inserts each lead and
 * skips ids already stored. The MensagemErro property collects errors across dealers and is thrown
 * once at the end. ObtemListaLeads feeds the review screen, and ProcessarLeads applies the user's
 * edits or generates a ficha, one transaction per lead. RegistrarEntradaModulo inserts single
 * leads that arrive from campaign responses.
 */
using MelveLin.CRM.Modulo;
using MelveLin.Geral.Compartilhado.Modulos.Cadastro;
using MelveLin.Utils;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Fabrica.Selrozo.Campanhas;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Responses.Fabrica.Selrozo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Selrozo.Modulos.Campanhas;
using MelveLin.Geral.Modulos;
using Newtonsoft.Json;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Utils.Extensions;
using MelveLin.Veiculo.Modulo;
using System.Text.RegularExpressions;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// Two data paths are mixed here. DbContext, supplied by BaseModulo, binds named parameters and
    /// accepts transactions. Conexao.GetInstance() runs SQL text assembled in code and is never
    /// given a transaction in this class. Only UpdateFicha, TravarFicha, VerificaExistenciaFicha
    /// and ManutencaoLead take part in the ProcessarLeads transaction.
    /// </summary>
    public class ToyLeadsEntradaModulo : BaseModulo
    {
        public ToyLeadsEntradaModulo() { }
        /// <summary>
        /// Passes the context to BaseModulo so the DbContext-based queries and the transactional
        /// methods use it.
        /// </summary>
        public ToyLeadsEntradaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Collects error text from every dealer processed in one run. It is cleared only by the
        /// all-companies GetToyLeads overload and read by GravaToyLeads.
        /// </summary>
        private string MensagemErro { get; set; }

        /// <summary>
        /// Resgate de Leads (invocação direta do método (sem passar parâmetros) por accelerator para teste manual)
        /// </summary>
        public void ResgateContatos()
        {
            // Fetches the leads of all companies starting after the highest stored LeadId, then
            // inserts them. A null processing date makes each lead use DateTime.Now. Unlike
            // GravaToyLeads, this neither counts inserts nor throws on collected errors.
            foreach (ToyLeadsDatabaseModel item in GetToyLeads(null, true))
            {
                GravaLead(item);
            }
        }
        /// <summary>
        /// The dealer filter covers the requested dealer plus its 2S dealers. For revenda 1 with 2S
        /// dealers 3 and 5, inRevendas becomes "1,3,5".
        /// </summary>
        public List<ToyLeadsModel> ObtemListaLeads(int empresa, int revenda, long? ficha = null)
        {
            List<ToyParametroRevenda2SModel> revendas2s = new ToyParametroModulo(empresa, revenda).ObterRevendas2S();
            string inRevendas = revenda.ToString();
            foreach (var rev in revendas2s)
            {
                inRevendas += $",{rev.Revenda}";
            }

            // The constant columns ('' Modelo, 0 TempoSolicitacao, null enable flags, -1
            // VendedorEncaminhado, '' Filial) are placeholders so ObterLista can map them onto
            // ToyLeadsModel. The loop below fills them. The aliases must keep matching the model's
            // property names.
            var query = $@"SELECT TLE.LEAD_ID LeadId,
                                   TLE.DATA_INSERCAO DataInsercao,
                                   '' Modelo,
                                   '' Familia,
                                   '' DesModelo,
                                   TLE.ANO_MODELO AnoModelo,
                                   '' DesCorExterna,
                                   '' DesCorInterna,
                                   TLE.ESTADO Estado,
                                   TLE.CIDADE Cidade,
                                   TLE.NOME Nome,
                                   TLE.EMAIL Email,
                                   TLE.TELEFONE Telefone,
                                   case when TLE.USADO_FORMA_PAGAMENTO = '1' then 'Sim' else 'Não' end as CarroUsadoComoFormaDePagamento,
                                   TLE.COMENTARIO Comentarios,
                                   TLE.FORMA_CONTATO FormaContato,
                                   CFC.DES_FORMA_CONTATO DesFormaContato,
                                   TLE.ORIGEM_TRAFEGO OrigemTrafego,
                                   COT.DES_ORIGEM_TRAFEGO DesOrigemTrafego,
                                   TLE.CLIENTE_SELROZO ClienteSelrozo,
                                   TLE.EMPRESA Empresa,
                                   TLE.REVENDA Revenda,
                                   TLE.MODELO_KATASHIKI ModeloKatashiki,
                                   TLE.MODELO_SUFIXO ModeloSufixo,
                                   TLE.COR_EXTERNA CorExterna,
                                   TLE.COR_INTERNA CorInterna,
                                   TLE.CONCESSIONARIA_INTERESSE Concessionaria,
                                   TLE.DATA_INCLUSAO_DMS DataInclusaoDms,
                                   TLE.CONTATO_GERADO ContatoGerado,
                                   TLE.FICHA NumeroDaFicha,
                                   0  as TempoSolicitacao,
                                   null NomeEnable,
                                   null ModeloEnable,
                                   null CorExternaEnable,
                                   null CorInternaEnable,
                                   -1 VendedorEncaminhado,
                                   '' Filial 
                              from TOY_LEADS_ENTRADA TLE
                              left join CAC_FORMA_CONTATO CFC on (CFC.EMPRESA = TLE.EMPRESA and
                                                                  CFC.FORMA_CONTATO = TLE.FORMA_CONTATO)
                              left join CAC_ORIGEM_TRAFEGO COT on (COT.EMPRESA = TLE.EMPRESA and
                                                                   COT.ORIGEM_TRAFEGO = TLE.ORIGEM_TRAFEGO)
                             where TLE.EMPRESA = {empresa}
                               and TLE.REVENDA in ({inRevendas})";

            // With a positive ficha, only that converted lead is returned. Otherwise only leads
            // not yet converted are returned, meaning CONTATO_GERADO is null because UpdateFicha
            // has not yet set it to 'S'. A null ficha makes the lifted comparison false, so it
            // takes the pending-leads branch.
            if (ficha > 0)
                query += $" and TLE.FICHA = {ficha} ";
            else
                query += " and TLE.CONTATO_GERADO is null ";

            List<ToyLeadsModel> lista = Conexao.GetInstance().ObterLista<ToyLeadsModel>(query, true);
            VeiModeloCorModulo _modeloCorModulo = new VeiModeloCorModulo();
            VeiModeloCorInternaModulo _modeloCorInternaModulo = new VeiModeloCorInternaModulo();

            foreach (ToyLeadsModel model in lista)
            {
                // The lead's age uses DataInsercao and falls back to DataInclusaoDms. If both are
                // null, DateTime.MinValue makes it count as older than 20 minutes.
                DateTime data = model.DataInsercao ?? model.DataInclusaoDms.GetValueOrDefault();

                // TempoSolicitacao stays 0 under 10 minutes, becomes 1 between 10 and 20 minutes,
                // and 2 beyond that. A lead inserted 15 minutes ago is past the 10-minute mark but
                // not the 20-minute one, so it gets 1.
                if (data.AddMinutes(20) < DateTime.Now)
                    model.TempoSolicitacao = 2;
                else if (data.AddMinutes(10) < DateTime.Now)
                    model.TempoSolicitacao = 1;

                // The internal model code is never stored on the lead. It is derived again on
                // every read from katashiki, suffix, year and the traffic origin's media type.
                if (!string.IsNullOrEmpty(model.ModeloKatashiki))
                    model.Modelo = ObterModeloPeloModeloKatashiki(model.Empresa, model.ModeloKatashiki, model.ModeloSufixo, model.OrigemTrafego.GetValueOrDefault(), model.AnoModelo.GetValueOrDefault());

                // Without a resolved model, colors cannot be checked against VEI_MODELO_COR, so
                // both are dropped and the user must choose them.
                if (string.IsNullOrEmpty(model.Modelo))
                {
                    model.CorExterna = null;
                    model.CorInterna = null;
                }
                else
                {
                    ObterFamiliaDesModelo(model.Empresa, model.Modelo, out int? Famlilia, out string DesModelo);
                    model.Familia = Famlilia;
                    model.DesModelo = DesModelo;

                    // If the external color is not registered for the model, both colors are
                    // dropped. If the external color is valid but the internal one is not, the
                    // internal color is replaced by the model's only internal color for that
                    // external color, or by null when there are zero or several.
                    if (!_modeloCorModulo.ExisteModeloCor(model.Empresa, model.Modelo, model.CorExterna))
                    {
                        model.CorExterna = null;
                        model.CorInterna = null;
                    }
                    else if (!_modeloCorInternaModulo.ExisteModeloCorInterna(model.Empresa, model.Modelo, model.CorExterna, model.CorInterna))
                        model.CorInterna = ObterModeloCorInterna(model.Empresa, model.Modelo, model.CorExterna);

                    VeiCorModulo _corModulo = new VeiCorModulo();
                    if (!string.IsNullOrEmpty(model.CorExterna))
                        model.DesCorExterna = _corModulo.ObterDescricaoVeiCor(model.Empresa, model.CorExterna);
                    if (!string.IsNullOrEmpty(model.CorInterna))
                        model.DesCorInterna = _corModulo.ObterDescricaoVeiCorInterna(model.Empresa, model.CorInterna);
                }

                // Each flag is true when the field is still empty and the screen must let the user
                // fill it. ManutencaoLead later writes only fields whose flag is true.
                model.NomeEnable = string.IsNullOrEmpty(model.Nome);
                model.ModeloEnable = string.IsNullOrEmpty(model.Modelo);
                model.CorExternaEnable = string.IsNullOrEmpty(model.CorExterna);
                model.CorInternaEnable = string.IsNullOrEmpty(model.CorInterna);

                // A known model with a missing color is reopened entirely when the model has no
                // internal colors for that external color, or no colors at all. The user then has
                // to pick a model that actually offers colors.
                if (!model.ModeloEnable.Value)
                {
                    if (model.CorExternaEnable.Value || model.CorInternaEnable.Value)
                    {
                        if (_modeloCorInternaModulo.QtdModeloCorInterna(model.Empresa, model.Modelo, model.CorExterna) <= 0 ||
                            _modeloCorModulo.QtdModeloCor(model.Empresa, model.Modelo) <= 0)
                        {
                            model.ModeloEnable = true;
                            model.CorExternaEnable = true;
                            model.CorInternaEnable = true;
                        }
                    }
                }

                // Forwarding to a salesperson is allowed only when name, model and both colors are
                // already filled. ProcessarLeads requires this flag before generating a ficha.
                model.VendedorEncaminhadoEnable = !(model.NomeEnable.Value || model.ModeloEnable.Value || model.CorExternaEnable.Value || model.CorInternaEnable.Value);
                // Shows the dealer as "empresa.revenda - razão social", for example "1.3 - "
                // followed by the dealer's registered name.
                model.Filial = $"{(model.Empresa)}.{model.Revenda} - {new GerRevendaModulo().RetornaRazaoSocial(model.Empresa, model.Revenda)}";
            }

            return lista;
        }
        /// <summary>
        /// Checks whether any row already exists for the company, dealer and lead id. GravaLead
        /// uses it to keep re-imported leads from being inserted twice.
        /// </summary>
        public bool LeadIdJaGravado(int Empresa, int Revenda, int LeadId)
        {
            var query = $@"SELECT LEAD_ID FROM TOY_LEADS_ENTRADA
                                WHERE EMPRESA = {Empresa} AND REVENDA = {Revenda}
                                AND LEAD_ID = {LeadId} ";

            DataSet dt = Conexao.GetInstance().GetData(query, null);
            return dt.Tables.Count > 0 && dt.Tables[0].Rows.Count > 0;
        }
        /// <summary>
        /// Returns the highest stored LeadId for the dealer, or 0 when there is none, through
        /// COALESCE. A value that cannot be parsed also yields 0. The value is sent to the API as
        /// the starting id and is used to allocate the next id in RegistrarEntradaModulo.
        /// </summary>
        public int GetMaxLeadId(int Empresa, int Revenda)
        {
            var query = $@"SELECT COALESCE((SELECT MAX(LEAD_ID) FROM TOY_LEADS_ENTRADA
                                WHERE EMPRESA = {Empresa} AND REVENDA = {Revenda}
                                ), 0) LEAD_ID FROM GER_DBVERSAO";

            return int.TryParse(
                    Conexao.GetInstance().GetData(query, null).Tables[0].Rows[0]["LEAD_ID"].ToString(),
                out int result) ? result : 0;
        }
        /// <summary>
        /// Builds the column list and the value list from the same sequence of null checks, so each
        /// non-null field adds one column and one value in matching positions. Both if-chains must
        /// keep the same order. DATA_INCLUSAO_DMS is always the last column. It returns false for
        /// an already stored lead and true when the insert affected a row.
        /// </summary>
        private bool GravaLead(ToyLeadsDatabaseModel lead)
        {
            if (LeadIdJaGravado(lead.Empresa, lead.Revenda, lead.LeadId))
                return false;

            var query = @"INSERT INTO TOY_LEADS_ENTRADA (EMPRESA, REVENDA, LEAD_ID, NEW_LEAD_ID";

            if (lead.DataInsercao != null)
                query += ", DATA_INSERCAO";
            if (lead.ModeloKatashiki != null)
                query += ", MODELO_KATASHIKI";
            if (lead.ModeloSufixo != null)
                query += ", MODELO_SUFIXO";
            if (lead.AnoModelo != null)
                query += ", ANO_MODELO";
            if (lead.CorInterna != null)
                query += ", COR_INTERNA";
            if (lead.CorExterna != null)
                query += ", COR_EXTERNA";
            if (lead.Estado != null)
                query += ", ESTADO";
            if (lead.Cidade != null)
                query += ", CIDADE";
            if (lead.Concessionaria != null)
                query += ", CONCESSIONARIA_INTERESSE";
            if (lead.Nome != null)
                query += ", NOME";
            if (lead.Email != null)
                query += ", EMAIL";
            if (lead.Telefone != null)
                query += ", TELEFONE";
            if (lead.CarroUsadoComoFormaDePagamento != null)
                query += ", USADO_FORMA_PAGAMENTO";
            if (lead.Comentarios != null)
                query += ", COMENTARIO";
            if (lead.ClienteSelrozo != null)
                query += ", CLIENTE_SELROZO";
            if (lead.FormaContato != null)
                query += ", FORMA_CONTATO";
            if (lead.OrigemTrafego != null)
                query += ", ORIGEM_TRAFEGO";
            if (lead.ContatoGerado != null)
                query += ", CONTATO_GERADO";
            if (lead.NumeroDaFicha != null)
                query += ", FICHA";

            query += $", DATA_INCLUSAO_DMS) VALUES ({lead.Empresa}, {lead.Revenda}, {lead.LeadId}, '" + EscapaSql(lead.NewLeadId) + "'";

            if (lead.DataInsercao != null)
                query += ", " + CNPUtils.DataHoraPSql(lead.DataInsercao, Conexao.BancoDados());
            if (lead.ModeloKatashiki != null)
                query += ", '" + EscapaSql(lead.ModeloKatashiki) + "'";
            if (lead.ModeloSufixo != null)
                query += ", '" + EscapaSql(lead.ModeloSufixo) + "'";
            if (lead.AnoModelo != null)
                query += $", {lead.AnoModelo.Value}";
            if (lead.CorInterna != null)
                query += ", '" + EscapaSql(lead.CorInterna) + "'";
            if (lead.CorExterna != null)
                query += ", '" + EscapaSql(lead.CorExterna) + "'";
            if (lead.Estado != null)
                query += ", '" + EscapaSql(lead.Estado) + "'";
            if (lead.Cidade != null)
                query += ", '" + EscapaSql(lead.Cidade) + "'";
            if (lead.Concessionaria != null)
                query += ", '" + EscapaSql(lead.Concessionaria) + "'";
            if (lead.Nome != null)
                query += ", '" + EscapaSql(lead.Nome) + "'";
            if (lead.Email != null)
                query += ", '" + EscapaSql(lead.Email) + "'";
            if (lead.Telefone != null)
                query += ", '" + EscapaSql(lead.Telefone) + "'";
            if (lead.CarroUsadoComoFormaDePagamento != null)
                query += ", '" + EscapaSql(lead.CarroUsadoComoFormaDePagamento) + "'";
            // Comments are cut to 500 characters before the quotes are doubled, so the stored text
            // stays within 500 characters.
            if (lead.Comentarios != null)
                query += ", '" + EscapaSql(lead.Comentarios.Truncate(500)) + "'";
            if (lead.ClienteSelrozo != null)
                query += ", '" + EscapaSql(lead.ClienteSelrozo) + "'";
            // FormaContato, OrigemTrafego and NumeroDaFicha are numeric values and are written
            // quoted without escaping.
            if (lead.FormaContato != null)
                query += $", '{lead.FormaContato}'";
            if (lead.OrigemTrafego != null)
                query += $", '{lead.OrigemTrafego}'";
            if (lead.ContatoGerado != null)
                query += ", '" + EscapaSql(lead.ContatoGerado) + "'";
            if (lead.NumeroDaFicha != null)
                query += $", '{lead.NumeroDaFicha}'";

            // Without a DMS inclusion date, the database's own clock is used: SYSDATE when
            // Conexao.BancoDados() reports "ORACLE", GETDATE() otherwise.
            if (lead.DataInclusaoDms != null)
                query += ", " + CNPUtils.DataHoraPSql(lead.DataInclusaoDms, Conexao.BancoDados()) + ") ";
            else if (Conexao.BancoDados() == "ORACLE")
                query += ", SYSDATE) ";
            else
                query += ", GETDATE()) ";

            return Conexao.GetInstance().ManipulasiData(query) > 0;
        }
        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal, so "it's" becomes
        /// "it''s". A null value is returned as null.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            return valor?.Replace("'", "''");
        }
        /// <summary>
        /// Marks the lead as converted by storing the ficha number and setting CONTATO_GERADO to
        /// 'S', which removes it from the pending list in ObtemListaLeads. REVENDA_FICHA falls back
        /// to the lead's own dealer when RevendaFicha is null. The update runs in the caller's
        /// transaction and returns the affected row count.
        /// </summary>
        public int UpdateFicha(ToyLeadsUpdateModel updateModel, DbTransaction transaction = null)
        {
            var query = $@"UPDATE TOY_LEADS_ENTRADA
                            SET FICHA = {updateModel.NumeroDaFicha},
                                REVENDA_FICHA = {(updateModel.RevendaFicha ?? updateModel.Revenda)},
                                CONTATO_GERADO = 'S'
                     WHERE EMPRESA = {updateModel.Empresa}
                       AND REVENDA = {updateModel.Revenda}
                       AND LEAD_ID = {updateModel.LeadId}
                    ";

            return DbContext.Execute(query, null, transaction);
        }
        /// <summary>
        /// Processa e retorna registros de Leads
        /// </summary>
        public List<ToyLeadsDatabaseModel> GetToyLeads(ToyParametroLeadsModel integracaoLeads, DateTime? dataProcessamento, bool useMaxId = false)
        {
            // integracaoLeads must not be null here, since its fields are read directly. The id
            // sent to the API is 0 unless useMaxId asks for the dealer's highest stored LeadId.
            int idSolicita = 0;
            if (useMaxId)
                idSolicita = GetMaxLeadId(integracaoLeads.Empresa, integracaoLeads.Revenda);

            ResultToyLeadsEntradaModel resultadoApiExterna = ToyLeadRestApiModulo.GetLeads(integracaoLeads.UrlLeads, integracaoLeads.ChaveLeads, integracaoLeads.NumeroDN,
                                                                                           idSolicita.ToString());
            // The event is logged before any result check, so every call, successful or not,
            // leaves an "LEA" event.
            GravaEventoLead(integracaoLeads, resultadoApiExterna, idSolicita);

            // PROCESSA
            List<ToyLeadsDatabaseModel> listaLeadsDatabaseModel = new();

            // On a transport-level error, MensagemErroRetorno is appended to the run's error text
            // on a new line, and no leads are returned for this dealer.
            if (!string.IsNullOrEmpty(resultadoApiExterna.MensagemErro))
            {
                if (string.IsNullOrEmpty(MensagemErro))
                    MensagemErro = resultadoApiExterna.MensagemErroRetorno;
                else
                    MensagemErro = MensagemErro + Environment.NewLine + resultadoApiExterna.MensagemErroRetorno;
                return listaLeadsDatabaseModel;
            }

            // A missing leads list returns an empty result without recording any error.
            if (resultadoApiExterna.Leads.leads == null)
                return listaLeadsDatabaseModel;

            // A response flagged as unsuccessful records a message naming the dealer number and
            // the API's error text, appended to any earlier messages.
            if (!resultadoApiExterna.Leads.success)
            {
                if (string.IsNullOrEmpty(MensagemErro))
                    MensagemErro = $"Falha ao importar Leads do Dealer: [{integracaoLeads.NumeroDN}] Erro: [{resultadoApiExterna.Leads.error}].";
                else
                    MensagemErro += Environment.NewLine + $"Falha ao importar Leads do Dealer: [{integracaoLeads.NumeroDN}] Erro: [{resultadoApiExterna.Leads.error}].";

                return listaLeadsDatabaseModel;
            }

            if (resultadoApiExterna.Leads.leads.Count == 0)
                return listaLeadsDatabaseModel;

            CacFormaContatoModulo _formaContato = new();
            CacOrigemTrafegoModulo _origemTrafego = new();

            // Each API lead is mapped with the processing date, or the current time when none is
            // given. Contact form and traffic origin are translated from the API's text fields
            // into company codes. AjustaModeloKatashiki then checks the colors.
            foreach (ToyLeadsRestApiModel lead in resultadoApiExterna.Leads.leads)
            {
                ToyLeadsDatabaseModel leadDatabaseModel = new ToyLeadsDatabaseInitModel(lead, integracaoLeads, dataProcessamento.GetValueOrDefault(DateTime.Now))
                {
                    FormaContato = _formaContato.ObterFormaContato(integracaoLeads.Empresa, lead.contact_form),
                    OrigemTrafego = _origemTrafego.ObterOrigemTrafego(integracaoLeads.Empresa, lead.attracting_media)
                };
                listaLeadsDatabaseModel.Add(AjustaModeloKatashiki(leadDatabaseModel));
            }

            // Sorts ascending by LeadId so GravaLead inserts in id order. For ids 7 and 3, 7 - 3 =
            // 4 is positive, so 7 is placed after 3.
            listaLeadsDatabaseModel.Sort(delegate (ToyLeadsDatabaseModel item1, ToyLeadsDatabaseModel item2)
            {

                return item1.LeadId - item2.LeadId;

            });

            return listaLeadsDatabaseModel;
        }
        /// <summary>
        /// Processa e retorna registros de Leads - Todas as empresas
        /// </summary>
        public List<ToyLeadsDatabaseModel> GetToyLeads(DateTime? dataProcessamento, bool useMaxId = false)
        {
            // Clears errors from any previous run on this instance, then queries each dealer
            // configured for lead search and concatenates the results.
            MensagemErro = null;
            List<ToyParametroLeadsModel> parametrosEmpresas = ToyParametroModulo.RetornaParametrosEmpresasBuscaLeads();
            List<ToyLeadsDatabaseModel> listaLeadsDatabaseModel = new();

            foreach (ToyParametroLeadsModel integracaoLeads in parametrosEmpresas)
            {
                var retornoGetToyLeads = GetToyLeads(integracaoLeads, dataProcessamento, useMaxId);
                listaLeadsDatabaseModel.AddRange(retornoGetToyLeads);
            }
            return listaLeadsDatabaseModel;
        }
        /// <summary>
        /// Processa Leads executando inserts no banco de dados - Todas as empresas
        /// </summary>
        public int GravaToyLeads(DateTime? dataProcessamento)
        {
            // Inserts every fetched lead and counts only real inserts, since duplicates return
            // false. Collected errors are thrown only after all inserts, so leads from working
            // dealers are saved even when another dealer failed.
            List<ToyLeadsDatabaseModel> lista = GetToyLeads(dataProcessamento, true);
            int total = 0;
            foreach (ToyLeadsDatabaseModel lead in lista)
            {
                if (GravaLead(lead))
                    total++;
            }

            if (!string.IsNullOrEmpty(MensagemErro))
                throw new SystemException(MensagemErro);

            return total;
        }
        /// <summary>
        /// Records one "LEA" event per API call. Status is "E" with the transport error or the
        /// API's error text, and "O" otherwise. The request and response are stored in the XML
        /// table under the new event id. The response is the serialized Leads payload when present,
        /// or the error message otherwise.
        /// </summary>
        private void GravaEventoLead(ToyParametroLeadsModel integracaoLeads, ResultToyLeadsEntradaModel resultadoApiExterna, int LeadId)
        {
            string status = "O";
            string mensagemErro = null;

            if (!string.IsNullOrEmpty(resultadoApiExterna.MensagemErro))
            {
                status = "E";
                mensagemErro = resultadoApiExterna.MensagemErro;
            }
            else if (!resultadoApiExterna.Leads.success)
            {
                status = "E";
                mensagemErro = resultadoApiExterna.Leads.error;
            }

            ToyListaEventosModel listaEventosModel = new()
            {
                Empresa = integracaoLeads.Empresa,
                Revenda = integracaoLeads.Revenda,
                Evento = "LEA",
                DtaEvento = DateTime.Now,
                DtaPrimeiroEnvio = DateTime.Now,
                DtaUltimoEnvio = DateTime.Now,
                Status = status,
                Tentativas = 1,
                CodErro = null,
                DescErro = mensagemErro
            };

            ToyListaEventosModulo _listaEventosModulo = new(null);
            int eventoId = _listaEventosModulo.GravarToyListaEventos(listaEventosModel);

            ToyListaEventosXMLModel listaEventosXMLModel = new()
            {
                IdEvento = eventoId,
                Request = $"EVENTO SEM XML. Dealer number: {integracaoLeads.NumeroDN} Último Lead: {LeadId}",
                Response = resultadoApiExterna.Leads != null ? JsonConvert.SerializeObject(resultadoApiExterna.Leads) : resultadoApiExterna.MensagemErro
            };

            new ToyListaEventosXMLModulo().GravarToyListaEventosXML(listaEventosXMLModel);

            // Only a successful call passes its new event id to AtualizaStatusEventosAnteriores
            // for earlier events of the same company, dealer and event type.
            if (listaEventosModel.Status == "O")
            {
                ToyListaEventosAtualizaStatusModel listaEventosAtualizaStatusModel = new()
                {
                    Empresa = (int)listaEventosModel.Empresa,
                    Revenda = (int)listaEventosModel.Revenda,
                    Evento = listaEventosModel.Evento,
                    Id = eventoId
                };

                _listaEventosModulo.AtualizaStatusEventosAnteriores(listaEventosAtualizaStatusModel);
            }
        }
        /// <summary>
        /// Dealers using Tdos campaign leads take the newest DATA_INSERCAO of stored leads. All
        /// others take the newest "LEA" event date, which GravaEventoLead writes for failed calls
        /// too. It returns null when nothing is found. Failures are rethrown with only the inner
        /// message attached.
        /// </summary>
        public DateTime? ObterDataUltimaSincronizacaoLead(int Empresa, int Revenda)
        {
            try
            {
                string query = "";
                if (new ToyLeadsTDosCampanhasModulo().UtilizaLeadsTdos(Empresa, Revenda))
                {
                    query = "SELECT max(DATA_INSERCAO) as DATA_INSERCAO FROM TOY_LEADS_ENTRADA WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";
                }
                else
                {
                    query = "select max(DTA_EVENTO) as DTA_EVENTO from TOY_LISTA_EVENTOS where EMPRESA = :Empresa and REVENDA = :Revenda and EVENTO = 'LEA'";
                }

                return DbContext.ExecuteScalar<DateTime?>(query, new { Empresa, Revenda });
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao obter data da última sincronização de Lead. " + ex.Message);
            }
        }
        /// <summary>
        /// Checks colors against the resolved model at import time without storing the model
        /// itself. With no model, both colors are cleared. If the external color is valid but the
        /// internal one is not, the internal color becomes the model's only internal color, or
        /// null. If the external color is not registered for the model, both colors are kept as
        /// received.
        /// </summary>
        private ToyLeadsDatabaseModel AjustaModeloKatashiki(ToyLeadsDatabaseModel Lead)
        {
            string modelo = ObterModeloPeloModeloKatashiki(Lead.Empresa, Lead.ModeloKatashiki, Lead.ModeloSufixo, Lead.OrigemTrafego.GetValueOrDefault(), Lead.AnoModelo.GetValueOrDefault());

            if (string.IsNullOrEmpty(modelo))
            {
                Lead.CorExterna = null;
                Lead.CorInterna = null;
                return Lead;
            }

            VeiModeloCorModulo _modeloCorModulo = new();

            if (_modeloCorModulo.ExisteModeloCor(Lead.Empresa, modelo, Lead.CorExterna))
            {
                VeiModeloCorInternaModulo _modeloCorInternaModulo = new();

                if (!_modeloCorInternaModulo.ExisteModeloCorInterna(Lead.Empresa, modelo, Lead.CorExterna, Lead.CorInterna))
                    Lead.CorInterna = ObterModeloCorInterna(Lead.Empresa, modelo, Lead.CorExterna);
            }

            return Lead;
        }
        /// <summary>
        /// AnoModelo is read as four digits: the first two give the build year and the last two the
        /// model year. For media type "IS", the value is always split. Otherwise it is split only
        /// above 100, and values 1 to 100 give just a model year. A value of 0 adds no year filter.
        /// </summary>
        public string ObterModeloPeloModeloKatashiki(int Empresa, string ModeloKatashiki, string ModeloSufixo, int OrigemTrafego, int AnoModelo)
        {
            string anoAjustado = AnoModelo.ToString().PadLeft(4,'0');
            int buildYear = 0;
            int modelYear = 0;
            string sufixo = new CacOrigemTrafegoModulo().ObterTipoMidia(Empresa, OrigemTrafego);
            // Examples: 1920 gives build year 2019 and model year 2020. 520 pads to "0520", giving
            // 2005 and 2020. Outside "IS", 21 gives model year 2021 only. With "IS", 21 pads to
            // "0021", giving no build year and model year 2021.
            if (AnoModelo > 0)
            {
                if (sufixo == "IS")
                {
                    buildYear = anoAjustado.Substring(0, 2).ToInt();
                    modelYear = anoAjustado.Substring(2, 2).ToInt();

                    if (buildYear > 0)
                        buildYear += 2000;
                    if (modelYear > 0)
                        modelYear += 2000;
                }
                else if(AnoModelo > 100)
                {
                    buildYear = anoAjustado.Substring(0, 2).ToInt();
                    modelYear = anoAjustado.Substring(2, 2).ToInt();

                    if (buildYear > 0)
                        buildYear += 2000;
                    if (modelYear > 0)
                        modelYear += 2000;
                }
                else
                    modelYear = AnoModelo + 2000;
            }

            // Year filters are added only for years above 0. Ordering by build year descending
            // puts the newest matching model first for the scalar read.
            string query = $@"select VM.MODELO
                       from VEI_MODELO VM
                      where VM.EMPRESA = {Empresa}
                        and VM.MODELO_KATASHIKI = '{EscapaSql(ModeloKatashiki)}'
                        and VM.MODELO_SUFIXO = '{EscapaSql(ModeloSufixo)}'
                        {(buildYear > 0 ? $" and VM.BUILD_YEAR = {buildYear}" : "")}
                        {(modelYear > 0 ? $" and VM.MODEL_YEAR = {modelYear}" : "")}
                      order by VM.BUILD_YEAR desc";

            string modelo = Conexao.GetInstance().GetScalar<string>(query);
            // When the year-filtered lookup finds nothing, non-"IS" media repeat it on katashiki
            // and suffix alone, so a lead with an unknown year still maps to the newest model.
            // "IS" media never fall back.
            if (string.IsNullOrEmpty(modelo) && sufixo != "IS")
            {
                query = $@"select VM.MODELO
                           from VEI_MODELO VM
                          where VM.EMPRESA = {Empresa}
                            and VM.MODELO_KATASHIKI = '{EscapaSql(ModeloKatashiki)}'
                            and VM.MODELO_SUFIXO = '{EscapaSql(ModeloSufixo)}'
                          order by VM.BUILD_YEAR desc";

                modelo = Conexao.GetInstance().GetScalar<string>(query);
            }
            return modelo;
        }
        /// <summary>
        /// Returns the internal color only when exactly one is registered for the model and
        /// external color. With zero or several, it returns null so the user has to choose.
        /// </summary>
        public string ObterModeloCorInterna(int Empresa, string Modelo, string CorExterna)
        {
            string corInterna = null;
            string query = $@"select VMI.COR
                              from VEI_MODELO_COR_INTERNA VMI
                             where VMI.EMPRESA = {Empresa}
                               and VMI.MODELO = '{EscapaSql(Modelo)}'
                               and VMI.COR_EXTERNA = '{EscapaSql(CorExterna)}'";

            DataSet dsResult = Conexao.GetInstance().GetData(query);
            if (dsResult.Tables.Count > 0 && dsResult.Tables[0].Rows.Count == 1)
                corInterna = dsResult.Tables[0].Rows[0]["COR"].ToString();

            return corInterna;
        }
        /// <summary>
        /// Reads the family and description from the first VEI_MODELO row for the model code. The
        /// family goes through ToInt.
        /// </summary>
        public void ObterFamiliaDesModelo(int Empresa, string Modelo, out int? Famlilia, out string DesModelo)
        {
            string query = $@"select VM.FAMILIA,
                                   VM.DES_MODELO
                              from VEI_MODELO VM
                             where VM.EMPRESA = {Empresa}
                               and VM.MODELO = '{EscapaSql(Modelo)}'";

            DataSet dsResult = Conexao.GetInstance().GetData(query);
            if (dsResult.Tables.Count > 0)
            {
                Famlilia = dsResult.Tables[0].Rows[0]["FAMILIA"].ToString().ToInt();
                DesModelo = dsResult.Tables[0].Rows[0]["DES_MODELO"].ToString();
            }
            else
            {
                Famlilia = null;
                DesModelo = null;
            }
        }
        /// <summary>
        /// Each lead gets its own transaction, committed before the next lead starts. If one lead
        /// fails, only its transaction is rolled back, earlier leads stay committed, later leads
        /// are not processed, and the error is rethrown with context.
        /// </summary>
        public void ProcessarLeads(FiltrosProcessarToyLeadsModel Filtros)
        {
            DbTransaction transaction = null;

            try
            {
                foreach (ToyLeadsModel Lead in Filtros.Leads)
                {
                    transaction = DbContext.BeginTrasaction();

                    // A ficha is generated only when a salesperson is chosen (a value above 0,
                    // with -1 when unset), the lead is complete (VendedorEncaminhadoEnable), and
                    // no ficha exists yet. In every other case only the user's edits are saved.
                    if (Lead.VendedorEncaminhado.GetValueOrDefault(-1) > 0)
                    {
                        if (Lead.VendedorEncaminhadoEnable.GetValueOrDefault(false) && !VerificaExistenciaFicha(Lead.LeadId, Lead.Empresa, Lead.Revenda, transaction))
                            GerarFichaAPartirDeLead(Lead, Filtros.Empresa, Filtros.Revenda, Filtros.Usuario, transaction);
                        else
                            ManutencaoLead(Lead, transaction);
                    }
                    else
                        ManutencaoLead(Lead, transaction);

                    DbContext.CommitTransaction(transaction);
                }
            }
            catch (Exception ex)
            {
                if(transaction != null)
                    DbContext.RollbackTransaction(transaction);
                throw new Exception("Falha ao processar Leads. " + ex.Message);
            }
        }
        /// <summary>
        /// Runs a no-op update (NOME = NOME) so the lead's row is locked inside the transaction. A
        /// concurrent run on the same lead then waits until commit instead of generating a second
        /// ficha.
        /// </summary>
        public void TravarFicha(int LeadId, int Empresa, int Revenda, System.Data.IDbTransaction transaction)
        {
            var SQLTravaFicha = @"UPDATE TOY_LEADS_ENTRADA
                                  SET NOME = NOME
                                  WHERE LEAD_ID = :LeadId
                                  AND EMPRESA = :Empresa
                                  AND REVENDA = :Revenda";

            DbContext.ExecuteScalar<int>(SQLTravaFicha, new { LeadId, Empresa, Revenda }, transaction);
        }
        /// <summary>
        /// Locks the row first, then counts non-null FICHA values, so true means the lead already
        /// has a ficha.
        /// </summary>
        public bool VerificaExistenciaFicha(int LeadId, int Empresa, int Revenda, System.Data.IDbTransaction transaction)
        {
            TravarFicha(LeadId, Empresa, Revenda, transaction);

            var SQLVerificaExistenciaFicha = @"SELECT COUNT(FICHA)
                                        FROM TOY_LEADS_ENTRADA
                                        WHERE LEAD_ID = :LeadId
                                        AND EMPRESA = :Empresa
                                        AND REVENDA = :Revenda";

            return DbContext.ObterScalar<int>(SQLVerificaExistenciaFicha, new { LeadId, Empresa, Revenda }, transaction) > 0;
        }
        /// <summary>
        /// Builds the SET clause only from fields the screen enabled and the user filled.
        /// SQLDELIMITER stays empty until the first assignment and then becomes ",". When nothing
        /// qualifies, no UPDATE runs.
        /// </summary>
        public void ManutencaoLead(ToyLeadsModel Lead, DbTransaction transaction = null)
        {
            try
            {
                string SQLUpdate = "";
                string SQLDELIMITER = "";
                if (Lead.NomeEnable.GetValueOrDefault(false) && !string.IsNullOrEmpty(Lead.Nome))
                {
                    SQLUpdate += SQLDELIMITER + " NOME = '" + EscapaSql(Lead.Nome) + "'";
                    SQLDELIMITER = ",";
                }
                // A chosen model is stored as its katashiki, suffix and two-digit years, because
                // the model code itself has no column here. It is applied only when all four parts
                // exist and both years have four digits.
                if (Lead.ModeloEnable.GetValueOrDefault(false) && !string.IsNullOrEmpty(Lead.Modelo))
                {
                    VeiModeloKatashikiModel ModeloObject = new VeiModeloModulo().ObterVeiModeloKatashiki(Lead.Empresa, Lead.Modelo);
                    if (ModeloObject != null && !string.IsNullOrEmpty(ModeloObject.ModeloKatashiki) && !string.IsNullOrEmpty(ModeloObject.ModeloSufixo) && ModeloObject.BuildYear > 999 && ModeloObject.ModelYear > 999)
                    {
                        if (ModeloObject.ModeloKatashiki != Lead.ModeloKatashiki)
                        {
                            SQLUpdate += SQLDELIMITER + " MODELO_KATASHIKI = '" + EscapaSql(ModeloObject.ModeloKatashiki) + "'";
                            SQLDELIMITER = ",";
                        }
                        if (ModeloObject.ModeloSufixo != Lead.ModeloSufixo)
                        {
                            SQLUpdate += SQLDELIMITER + " MODELO_SUFIXO = '" + EscapaSql(ModeloObject.ModeloSufixo) + "'";
                            SQLDELIMITER = ",";
                        }
                        // Joins the last two digits of the build and model years. For 2019 and
                        // 2020 this gives "1920", which is compared with the stored AnoModelo and
                        // written only if different.
                        var anoModelo = ModeloObject.BuildYear.ToString().Substring(2, 2) + ModeloObject.ModelYear.ToString().Substring(2, 2);
                        var numericAno = anoModelo.ToInt();
                        if (numericAno != Lead.AnoModelo)
                        {
                            SQLUpdate += SQLDELIMITER + " ANO_MODELO = " + anoModelo;
                            SQLDELIMITER = ",";
                        }

                        // When something has already been set, enabled colors the user left empty
                        // are cleared. This keeps old colors from lingering on a lead whose model
                        // changed.
                        if (!string.IsNullOrEmpty(SQLUpdate))
                        {
                            if (Lead.CorExternaEnable.GetValueOrDefault(false) && string.IsNullOrEmpty(Lead.CorExterna))
                            {
                                SQLUpdate += SQLDELIMITER + " COR_EXTERNA = null ";
                                SQLDELIMITER = ",";
                            }
                            if (Lead.CorInternaEnable.GetValueOrDefault(false) && string.IsNullOrEmpty(Lead.CorInterna))
                            {
                                SQLUpdate += SQLDELIMITER + " COR_INTERNA = null ";
                            }
                        }
                    }
                }
                if (Lead.CorExternaEnable.GetValueOrDefault(false) && !string.IsNullOrEmpty(Lead.CorExterna))
                {
                    SQLUpdate += SQLDELIMITER + " COR_EXTERNA = '" + EscapaSql(Lead.CorExterna) + "'";
                    SQLDELIMITER = ",";
                }
                if (Lead.CorInternaEnable.GetValueOrDefault(false) && !string.IsNullOrEmpty(Lead.CorInterna))
                {
                    SQLUpdate += SQLDELIMITER + " COR_INTERNA = '" + EscapaSql(Lead.CorInterna) + "'";
                }

                if (!string.IsNullOrEmpty(SQLUpdate))
                {

                    var SQLMontaUpdate = $@"UPDATE TOY_LEADS_ENTRADA SET {SQLUpdate}
                          WHERE EMPRESA = {Lead.Empresa}
                            AND REVENDA = {Lead.Revenda}
                            AND LEAD_ID = {Lead.LeadId}";

                    DbContext.Execute(SQLMontaUpdate, null, transaction);
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with context. Inside ProcessarLeads, this causes that
                // lead's transaction to roll back.
                throw new Exception("Falha ao atualizar Lead. " + ex.Message);
            }
        }
        /// <summary>
        /// Reduces the phone to digits. Fewer than 11 digits are treated as a landline: the first
        /// two digits are the area code (DDD) and the rest is the number. With 11 or more, the
        /// first two are the DDD and the next nine are the mobile number.
        /// </summary>
        public int GerarFichaAPartirDeLead(ToyLeadsModel Lead, int Empresa, int Revenda, int Usuario, System.Data.Common.DbTransaction transaction = null)
        {
            int Ficha = 0;

            if (string.IsNullOrEmpty(Lead.Telefone))
                Lead.Telefone = "";

            if (string.IsNullOrEmpty(Lead.Email))
                Lead.Email = "";

            string sTelefone = RegexExtensions.Replace(Lead.Telefone, @"\D", "", RegexOptions.IgnoreCase, null);
            int? iDDDFixo = null;
            int? iFixo = null;
            int? iDDDCelular = null;
            int? iCelular = null;

            // Examples: "(11) 3333-4444" becomes "1133334444" with 10 digits, giving DDD 11 and
            // landline 33334444. "(11) 98765-4321" becomes "11987654321", giving DDD 11 and mobile
            // 987654321. sTelefone keeps only the number without the DDD for the client search.
            if (sTelefone.Length > 0)
            {
                if (sTelefone.Length < 11)
                {
                    iDDDFixo = sTelefone.Substring(0, 2).ToInt();
                    iFixo = sTelefone.Substring(2, sTelefone.Length - 2).ToInt();
                    sTelefone = iFixo.ToString();
                }
                else
                {
                    iDDDCelular = sTelefone.Substring(0, 2).ToInt();
                    iCelular = sTelefone.Substring(2, 9).ToInt();
                    sTelefone = iCelular.ToString();
                }
            }

            // Reuses an existing client matched by name, e-mail and phone. Otherwise it registers
            // a simplified client with uppercased name and e-mail and no CPF/CNPJ requirement. The
            // Nome call expects a filled name, which the VendedorEncaminhadoEnable rule guarantees
            // on the ProcessarLeads path.
            var codCliente = new FatClienteModulo()
                .ObterCliente(Lead.Nome, Lead.Email, sTelefone);
            if (codCliente <= 0)
            {
                var cadastroCliente = new ClienteSimplificadoModulo();
                ParametrosCadastrarCliente parametrosCliente = new ParametrosCadastrarCliente
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Nome = Lead.Nome.ToUpper(),
                    DDD = iDDDFixo,
                    Telefone = iFixo,
                    DDDCelular = iDDDCelular,
                    Celular = iCelular,
                    TipoPessoa = 0,
                    ObrigaCPFCNPJ = false,
                    EmailCasa = Lead.Email.ToUpper(),
                    BPVCategoria = false,
                    VerificaTelefone = false,
                    Tipo = 'P'
                };

                codCliente = cadastroCliente.CadastrarClienteSimplificado(parametrosCliente).Cliente;
            }

            // With a client code, it opens the contact through CacContatoModulo. The salesperson,
            // contact form and traffic origin must all be set because of the .Value reads. The
            // lead is then marked with the new ficha in the caller's transaction. If no client
            // could be found or created, it returns 0.
            if (codCliente > 0)
            {
                FiltroCacContatoModel filtro = new FiltroCacContatoModel
                {
                    cliente = codCliente,
                    clienteMarca = "N",
                    marcaVeiculoCliente = -1,
                    modeloVeiculoCliente = null,
                    interessePor = 0,
                    familiaVeiculoInteresse = Lead.Familia.ToString(),
                    modeloVeiculoInteresse = Lead.Modelo,
                    descricao = Lead.Comentarios,
                    vendedorEncaminhado = Lead.VendedorEncaminhado.Value,
                    formaContato = Lead.FormaContato.Value,
                    origemTrafego = Lead.OrigemTrafego.Value,
                    corExterna = Lead.CorExterna,
                    corInterna = Lead.CorInterna,
                    codigoLead = Lead.LeadId,
                    codigoUsuario = Usuario,
                    empresa = Empresa,
                    revenda = Revenda,
                    revendaLead = Lead.Revenda
                };
                var depto = new FatVendedorModulo().ObterDepartamento(filtro.empresa, filtro.revenda, filtro.vendedorEncaminhado, null);
                CacContatoModulo contatoModulo = new CacContatoModulo();
                contatoModulo.ValidaParametros(filtro, new VeiFamiliaModulo().VerificaFamiliaCBU(filtro.empresa, filtro.familiaVeiculoInteresse.ToInt()), false);
                var contatoFicha = contatoModulo.RegistrarAtendimento(filtro, depto, true, 1, "N");
                Ficha = (int)contatoFicha.Ficha;

                // The lead is updated under its own dealer (revendaLead), while REVENDA_FICHA
                // records the dealer of the user who generated the ficha.
                ToyLeadsUpdateModel updateModel = new ToyLeadsUpdateModel
                {
                    Empresa = filtro.empresa,
                    Revenda = filtro.revendaLead ?? filtro.revenda,
                    LeadId = filtro.codigoLead.Value,
                    RevendaFicha = filtro.revenda,
                    NumeroDaFicha = (int)contatoFicha.Ficha
                };

                UpdateFicha(updateModel, transaction);
            }

            return Ficha; // para eventual geração do comprovante de visita assim que a ficha é gerada
        }
        /// <summary>
        /// Turns one campaign response into a lead row using only the first vehicle. The traffic
        /// origin comes from the vehicle's media text, or from the dealer's parameter when that
        /// text is empty. The contact form always comes from the parameter.
        /// </summary>
        public void RegistrarEntradaModulo(int empresa, int revenda, ToyGetLeadTdosResponse campanha)
        {
            CacOrigemTrafegoModulo _origemTrafego = new();
            int origemTrafego;

            if (!string.IsNullOrEmpty(campanha.Veiculos.ListaVeiculos[0].MidiaAtracao))
                origemTrafego = _origemTrafego.ObterOrigemTrafego(empresa, campanha.Veiculos.ListaVeiculos[0].MidiaAtracao);
            else
                origemTrafego = OrigemTrafegoLeadTdos(empresa, revenda);

            int formaContato = FormaContatoLeadTdos(empresa, revenda);

            st(campanha, out string corInterna, out string corExterna);

            var txtClienteSelrozo = campanha.ClienteSelrozo ? "Cliente Selrozo: Sim" : "Cliente Selrozo: Não";
            var txtQueroFinanciar = campanha.Veiculos.ListaVeiculos[0].QueroFinanciar ? "Quero Financiar: Sim" : "Quero Financiar: Não";
            var txtUsadoNaTroca = campanha.Veiculos.ListaVeiculos[0].UsadoNaTroca ? "Usado na Troca: Sim" : "Usado na Troca: Não";
            var txtQueroAgendarTestDrive = campanha.Veiculos.ListaVeiculos[0].QueroAgendarTestDrive ? "Agendar Test Drive: Sim" : "Agendar Test Drive: Não";
            // txtOferta is null when there is no offer detail, so it appears as empty text in the
            // summary below.
            var txtOferta = !string.IsNullOrEmpty(campanha.Ofertas?.ListaOfertas?.FirstOrDefault()?.DetalhesCampanha) ? " Oferta: " + campanha.Ofertas.ListaOfertas[0].DetalhesCampanha : null;

            // Uses the first campaign comment as the description. When there is none, it builds a
            // summary of model, version, color, offer and the yes/no answers.
            var descricao = string.IsNullOrEmpty(campanha.Comentarios?.ListaComentarios?.FirstOrDefault()?.Comentario)
                ? $"Modelo: {campanha.Veiculos.ListaVeiculos[0].Modelo} {campanha.Veiculos.ListaVeiculos[0].Versao}; Cor {campanha.Veiculos.ListaVeiculos[0].CorExterna}; {txtOferta}; {txtQueroFinanciar}; {txtClienteSelrozo}; {txtUsadoNaTroca}; {txtQueroAgendarTestDrive}"
                : campanha.Comentarios?.ListaComentarios[0].Comentario;

            string telefone = string.Empty;

            // Keeps only digits and, when more than 11 remain, only the last 11. For example, "+55
            // (11) 98765-4321" gives "5511987654321", which is cut to "11987654321".
            if (!string.IsNullOrEmpty(campanha.Telefone))
            {
                string telefoneDb = RegexExtensions.Replace(campanha.Telefone, "[^0-9]", "", RegexOptions.None, null);

                if (!string.IsNullOrEmpty(telefoneDb) && telefoneDb.Length > 11)
                {
                    telefone = telefoneDb.Substring(telefoneDb.Length - 11);
                }
                else
                {
                    telefone = telefoneDb;
                }
            }

            // The LeadId is allocated locally as the highest stored id plus one, while the
            // campaign's own id goes to NEW_LEAD_ID.
            ToyLeadsDatabaseModel modelDataBase = new()
            {
                Empresa = empresa,
                Revenda = revenda,
                LeadId = GetMaxLeadId(empresa, revenda) + 1,
                NewLeadId = campanha.Id,
                DataInsercao = campanha.DataCriacao.ToDateTime(),
                ModeloKatashiki = campanha.Veiculos.ListaVeiculos[0]?.CodigoKatashiki,
                ModeloSufixo = campanha.Veiculos.ListaVeiculos[0]?.Sufixo,
                AnoModelo = campanha.Veiculos.ListaVeiculos[0].AnoModelo,
                CorInterna = corInterna,
                CorExterna = corExterna,
                Cidade = campanha.Endereco?.Cidade,
                Concessionaria = campanha.Fornecedor,
                Nome = campanha.NomeCompleto,
                Email = campanha.Email,
                Telefone = telefone,
                CarroUsadoComoFormaDePagamento = campanha.Veiculos.ListaVeiculos[0].UsadoNaTroca ? "1" : "0",
                Comentarios = descricao.Truncate(500),
                //Se nao encontrar a origem o codigo fica 0
                FormaContato = formaContato,
                OrigemTrafego = origemTrafego
            };
            // GravaLead returns false if the allocated id already exists. That result is not
            // checked here, so such a campaign lead is not stored and no error is raised.
            GravaLead(modelDataBase);
        }
        /// <summary>
        /// Tells whether a lead of the company and dealer already carries the given ficha number.
        /// </summary>
        public bool ExisteCampanha(int empresa, int revenda, long idFicha)
        {
            string sql = "SELECT COUNT(*) FROM TOY_LEADS_ENTRADA WHERE EMPRESA = :empresa AND REVENDA = :revenda AND FICHA = :idFicha";

            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, idFicha }) > 0;
        }
        /// <summary>
        /// Obter o parâmetro cadastrado na empresa para FormaContato - Lead Tdos Campanhas
        /// </summary>
        public int FormaContatoLeadTdos(int empresa, int revenda)
        {
            // Reads the contact form configured for API/Tdos campaign leads in the dealer's
            // TOY_PARAMETRO row.
            string queryFormaContato = @"SELECT TPR.LEAD_API_FORMA_CONTATO
                        FROM
	                        TOY_PARAMETRO TPR                                               
                        WHERE TPR.EMPRESA = :empresa
                        AND TPR.REVENDA = :revenda";

            return DbContext.ObterScalar<int>(queryFormaContato, new
            {
                empresa,
                revenda
            });
        }
        /// <summary>
        /// Obter o parâmetro cadastrado na empresa para OrigemTrafego - Lead Tdos Campanhas
        /// </summary>
        private int OrigemTrafegoLeadTdos(int empresa, int revenda)
        {
            // Reads the traffic origin configured for API/Tdos campaign leads. It is used when a
            // campaign vehicle has no media text.
            string queryFormaContato = @"SELECT TPR.LEAD_API_ORIGEM_TRAFEGO
                        FROM
	                        TOY_PARAMETRO TPR                                               
                        WHERE TPR.EMPRESA = :empresa
                        AND TPR.REVENDA = :revenda";

            return DbContext.ObterScalar<int>(queryFormaContato, new
            {
                empresa,
                revenda
            });
        }

        /// <summary>
        /// Keeps the text before the first hyphen of each color of the first vehicle, so "ABC -
        /// Name" becomes "ABC " with the trailing space kept. The pattern can match empty text, so
        /// any non-empty input succeeds. Empty or null input yields string.Empty, which GravaLead
        /// still inserts because it is not null.
        /// </summary>
        internal static void st(ToyGetLeadTdosResponse campanha, out string corInterna, out string corExterna)
        {
            corInterna = string.Empty;
            corExterna = string.Empty;

            if (!string.IsNullOrEmpty(campanha.Veiculos.ListaVeiculos[0].CorInterna))
            {
                var corInternaFormatted = RegexExtensions.Match(campanha.Veiculos.ListaVeiculos[0].CorInterna, @"^[^-]*", RegexOptions.IgnoreCase, null);

                if (corInternaFormatted.Success)
                {
                    corInterna = corInternaFormatted.Value;
                }
            }

            if (!string.IsNullOrEmpty(campanha.Veiculos.ListaVeiculos[0].CorExterna))
            {
                var corExternaFormatted = RegexExtensions.Match(campanha.Veiculos.ListaVeiculos[0].CorExterna, @"^[^-]*", RegexOptions.IgnoreCase, null);

                if (corExternaFormatted.Success)
                {
                    corExterna = corExternaFormatted.Value;
                }
            }
        }
    }
}
