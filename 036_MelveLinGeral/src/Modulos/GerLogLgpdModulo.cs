/*
 * Collects LGPD disclosure records in memory per integer key and persists each one as a header row
 * in GER_LOG_LGPD_CAPA plus an item row in GER_LOG_LGPD_ITEM that holds the details as JSON, both
 * sharing one SEQUENCIA. Callers open a batch with CriaLogLgpd, add records with AdicionaLogLgpd,
 * and flush with EnviaLogLgpd, which writes the batch and then discards it. Records without sent
 * data get it from FAT_CLIENTE at write time. BuscaLog reads headers and items back for a client
 * and an optional date range and pairs them by SEQUENCIA.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;

namespace MelveLin.Geral.Modulos
{
    public class GerLogLgpdModulo : BaseModulo
    {
        /// <summary>
        /// Batches keyed by an int chosen by the caller; the field is null until CriaLogLgpd runs
        /// and goes back to null when the last batch is sent.
        /// </summary>
        public Dictionary<int, GerLogLgpdFiltro> LogContainer;

        private void InsereCapa (GerLogLgpdCapaModel Capa, string Sql)
        {
            DbContext.Execute(Sql, Capa);
        }

        private void InsereItem (GerLogLgpdItemModel Item, string Sql)
        {
            DbContext.Execute(Sql, Item);
        }

        /// <summary>
        /// The header and the item receive the same SEQUENCIA, which is what lets BuscaLog join
        /// them again later.
        /// </summary>
        private void GravaLogLgpd(GerLogLgpdCapaModel Capa, GerLogLgpdInformacaoModel Info)
        {
            // COALESCE makes the first number 1 on an empty table; when the highest existing value
            // is 41, the new record gets 42.
            string Sql = @"SELECT COALESCE(MAX(SEQUENCIA), 0) + 1 FROM GER_LOG_LGPD_CAPA";
            string InsCapa = @"INSERT INTO GER_LOG_LGPD_CAPA 
                               (SEQUENCIA, EMPRESA, REVENDA, USUARIO, DTA_ENVIO_LOG, CLIENTE, PROCESSO) 
                               VALUES (:Sequencia, :Empresa, :Revenda, :Usuario, :DataEnvio, :Cliente, :Processo)";
            string InsItem = @"INSERT INTO GER_LOG_LGPD_ITEM (SEQUENCIA, INFORMACAO) 
                               VALUES (:Sequencia, :Informacao)";

            Capa.Sequencia = DbContext.ExecuteScalar<int>(Sql);

            // The whole information model, including the DadosEnviados list, is stored as one JSON
            // string in INFORMACAO.
            GerLogLgpdItemModel Item = new GerLogLgpdItemModel
            {
                Sequencia = Capa.Sequencia,
                Informacao = JsonConvert.SerializeObject(Info)
            };
            InsereCapa(Capa, InsCapa);
            InsereItem(Item, InsItem);
        }
        /// <summary>
        /// Builds the contact snapshot from FAT_CLIENTE. Each field prefers the delivery column and
        /// falls back to the billing column on its own, so one result can mix parts of both
        /// addresses. The phone number joins the area code and the number, preferring the mobile.
        /// </summary>
        private List<GerLogLgpdDadosEnviadosModel> BuscaDadosEnviados(int Cliente)
        {
            string Sql = @"SELECT 
                               FC.NOME AS Nome,
                               COALESCE(FC.LOGRADOURO_ENTREGA, FC.LOGRADOURO_COBRANCA) AS Endereco,
                               COALESCE(FC.MUNICIPIO_ENTREGA, FC.MUNICIPIO_COBRANCA) AS Cidade,
                               COALESCE(FC.BAIRRO_ENTREGA, FC.BAIRRO_COBRANCA) AS Bairro,
                               COALESCE(FC.UF_ENTREGA, FC.UF_COBRANCA) AS UF,
                               COALESCE(FC.CEP_ENTREGA, FC.CEP_COBRANCA) AS Cep,
                               (COALESCE(FC.DDD_CELULAR, FC.DDD_TELEFONE) || COALESCE(FC.CELULAR, FC.TELEFONE)) AS Telefone 
                            FROM FAT_CLIENTE FC WHERE FC.CLIENTE = :Cliente";

            return DbContext.Query<GerLogLgpdDadosEnviadosModel>(Sql, new { Cliente });
        }


        /// <summary>
        /// Records are written one at a time in list order, and each gets its DadosEnviados filled
        /// just before its own insert.
        /// </summary>
        public void GravaLog (List<GerLogLgpd> Info)
        {
            foreach (var item in Info)
            {
                // A list already filled from JSON in AdicionaLogLgpd skips this lookup.
                if (item.Item.DadosEnviados.Count <= 0)
                {
                    item.Item.DadosEnviados = BuscaDadosEnviados(item.Capa.Cliente);
                }
                GravaLogLgpd(item.Capa, item.Item);
            }

        }

        /// <summary>
        /// Both queries carry the same filters, so headers and items cover the same rows. dta_ini
        /// and dta_fim are always passed as parameters, even when the SQL does not use them.
        /// </summary>
        public GerLogLgpdFiltro BuscaLog (int Empresa, int Revenda, int Cliente, DateTime? dta_ini, DateTime? dta_fim)
        {
            string SqlCapa = @"SELECT 
                                  SEQUENCIA AS Sequencia,
                                  EMPRESA AS Empresa,
                                  REVENDA AS Revenda,
                                  USUARIO AS Usuario,
                                  DTA_ENVIO_LOG AS DataEnvio,
                                  CLIENTE AS Cliente,
                                  PROCESSO AS Processo
                               FROM GER_LOG_LGPD_CAPA
                               WHERE EMPRESA = :Empresa
                                AND REVENDA = :Revenda
                                and CLIENTE = :Cliente";
            string SqlItem = @"SELECT 
                                  GLLI.SEQUENCIA AS Sequencia,
                                  GLLI.INFORMACAO AS Informacao
                               FROM GER_LOG_LGPD_ITEM GLLI
                               INNER JOIN GER_LOG_LGPD_CAPA GLLC ON (GLLI.SEQUENCIA = GLLC.SEQUENCIA)
                               WHERE GLLC.EMPRESA = :Empresa 
                               AND GLLC.REVENDA = :Revenda 
                               AND GLLC.CLIENTE = :Cliente ";
            // Only the bounds that are given get added: a start alone adds >=, an end alone adds
            // <=, and both add an inclusive BETWEEN.
            if (dta_ini != null || dta_fim != null)
            {
                if (dta_ini != null && dta_fim == null)
                {
                    SqlCapa += " and DTA_ENVIO_LOG >= :dta_ini";
                    SqlItem += " and GLLC.DTA_ENVIO_LOG >= :dta_ini";
                }
                else if (dta_ini == null && dta_fim != null)
                {
                    SqlCapa += " and DTA_ENVIO_LOG <= :dta_fim";
                    SqlItem += " and GLLC.DTA_ENVIO_LOG <= :dta_fim";
                }
                else 
                {
                    SqlCapa += " and DTA_ENVIO_LOG between :dta_ini and :dta_fim";
                    SqlItem += " and GLLC.DTA_ENVIO_LOG between :dta_ini and :dta_fim";
                }
            }

            var ListaCapa = DbContext.Query<GerLogLgpdCapaModel>(SqlCapa, new { Empresa, Revenda, Cliente, dta_ini, dta_fim });

            var ListaItem = DbContext.Query<GerLogLgpdItemModel>(SqlItem, new { Empresa, Revenda, Cliente, dta_ini, dta_fim });

            List<GerLogLgpd> ListaRetorno = new List<GerLogLgpd>();
            foreach (var Capa in ListaCapa)
            {
                GerLogLgpd Log = new GerLogLgpd
                {
                    Capa = Capa
                };

                // Each header is expected to have an item with the same SEQUENCIA, as GravaLogLgpd
                // writes them in pairs. The matched item is removed so that later searches scan a
                // shorter list.
                var Item = ListaItem.Find(I => I.Sequencia == Capa.Sequencia);
                ListaItem.Remove(Item);

                // Rebuilds the information model from the JSON that GravaLogLgpd serialised.
                Log.Item = JsonConvert.DeserializeObject<GerLogLgpdInformacaoModel>(Item.Informacao);
                ListaRetorno.Add(Log);
            }

            return new GerLogLgpdFiltro(ListaRetorno);
        }

        /// <summary>
        /// Finds the client code by CPF through FAT_PESSOA_FISICA, which links a natural person to
        /// FAT_CLIENTE.
        /// </summary>
        public int BuscaCodCliente(string Cpf)
        {
            string Sql = @"SELECT FC.CLIENTE 
                            FROM FAT_CLIENTE FC INNER JOIN
                            FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
                            WHERE FPF.CPF = :Cpf";

            return DbContext.ExecuteScalar<int>(Sql, new { Cpf });
        }

        /// <summary>
        /// Creates the container on first use and adds an empty batch for the key; calling it again
        /// for an existing key keeps that batch untouched.
        /// </summary>
        public void CriaLogLgpd(int key)
        {
            if (LogContainer == null)
                LogContainer = new Dictionary<int, GerLogLgpdFiltro>();
            if (!LogContainer.ContainsKey(key))
                LogContainer.Add(key, new GerLogLgpdFiltro());
        }

        public void AdicionaLogLgpd(int key,
            int empresa,
            int revenda,
            int usuario,
            int cliente,
            string processo,
            string tipoDeInformacao,
            string instituicao,
            string cnpj,
            string JsonDadosEnviados = "")
        {
            GerLogLgpdDadosEnviadosModel DadosEnviados = null;
            // Records are silently dropped unless CriaLogLgpd has created the container; a missing
            // key is only added while the container exists.
            if (LogContainer == null)
                return;
            if (!LogContainer.ContainsKey(key))
                CriaLogLgpd(key);

            var Log = new GerLogLgpd
            {
                Capa = new GerLogLgpdCapaModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    Usuario = usuario,
                    DataEnvio = DateTime.Now,
                    Cliente = cliente,
                    Processo = processo
                }
            };

            //Caso venha vazio, o mesmo será criado mais para frente.
            if (!String.IsNullOrEmpty(JsonDadosEnviados))
                try
                {
                    // Malformed JSON is swallowed and treated like an empty value, so the snapshot
                    // will come from FAT_CLIENTE when the batch is sent.
                    DadosEnviados = JsonConvert.DeserializeObject<GerLogLgpdDadosEnviadosModel>(JsonDadosEnviados);
                }
                catch 
                {
                    DadosEnviados = null;
                }

            Log.Item = new GerLogLgpdInformacaoModel
            {
                Instituicao = instituicao,
                Cnpj = cnpj,
                TipoDeInformacao = tipoDeInformacao,

            };

            // Only a parsed snapshot is added; a list left empty triggers the FAT_CLIENTE lookup
            // in GravaLog.
            if (DadosEnviados != null)
                Log.Item.DadosEnviados.Add(DadosEnviados);

            // A batch made by CriaLogLgpd may have no list yet, so the list is created on the
            // first add.
            if (LogContainer[key].Filtro == null)
                LogContainer[key].Filtro = new List<GerLogLgpd>();

            LogContainer[key].Filtro.Add(Log);
        }

        /// <summary>
        /// Returns true only when the key exists and GravaLog finishes without an exception; any
        /// error is turned into false.
        /// </summary>
        public bool EnviaLogLgpd(int key)
        {
            bool sucesso = false;

            if (LogContainer != null && LogContainer.ContainsKey(key) )
            {
                try
                {
                    GravaLog(LogContainer[key].Filtro);
                    sucesso = true;
                }
                catch
                {
                    sucesso = false;
                }
                finally
                {
                    // The batch is removed whether the write succeeded or failed, so a failed
                    // batch cannot be sent again. Once the container is empty it goes back to
                    // null, and AdicionaLogLgpd then ignores records until CriaLogLgpd runs again.
                    LogContainer.Remove(key);
                    if (LogContainer.Count == 0)
                        LogContainer = null;
                }
            }
            return sucesso;
        }

    }
}
