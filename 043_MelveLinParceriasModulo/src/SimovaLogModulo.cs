/*
 * Builds the filter options for the Simova log screen, queries the SIM_LOG table with those
 * filters, and writes new log rows for Simova requests. ObterParametroLog bundles the three fixed
 * option lists with a default holding the company and dealer from ParametrizacaoSimova.
 * ConsultaLog turns a FiltroLogSimovaModel into one SQL query, and its entity codes match the Ids
 * listed in ObterOpcaoEntidade. Both GravaLog overloads first insert the row through Conexao and
 * then store the request and response JSON through DbContext, in separate updates keyed by the new
 * Id. If any step in that chain throws, the details go to CNPUtils.GravaLogRequest instead.
 */
using MelveLin.DTO.Models.Parcerias;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;

namespace MelveLin.Parcerias.Modulo
{
    public class SimovaLogModulo : SimovaBaseModulo
    {
        /// <summary>
        /// Only forwards to SimovaBaseModulo, which supplies the ParametrizacaoSimova and DbContext
        /// members used below.
        /// </summary>
        public SimovaLogModulo(int empresa, int revenda) : base(empresa, revenda)
        {
        }

        /// <summary>
        /// Also only forwards to the base class, here starting from an already loaded parameter
        /// model instead of a company and dealer pair.
        /// </summary>
        public SimovaLogModulo(ParametroIntegracaoConsultaSimovaModel parametros) : base(parametros)
        {
        }

        /// <summary>
        /// Options for the success filter. ConsultaLog compares "S" and "N" with SL.SUCESSO, and
        /// "T" adds no condition on that column.
        /// </summary>
        private List<OpcaoLogSimovaModel> ObterOpcaoSucesso()
        {
            return
                new List<OpcaoLogSimovaModel>
                {
                    new OpcaoLogSimovaModel{ Id = "S", Descricao = "Sim" },
                    new OpcaoLogSimovaModel{ Id = "N", Descricao = "Não" },
                    new OpcaoLogSimovaModel{ Id = "T", Descricao = "Todos" }
                };
        }

        /// <summary>
        /// Options for the synchronization or integration filter, matched against
        /// SL.SINCRONIZACAO_INTEGRACAO in ConsultaLog. "T" again adds no condition.
        /// </summary>
        private List<OpcaoLogSimovaModel> ObterOpcaoTipo()
        {
            return
                new List<OpcaoLogSimovaModel>
                {
                    new OpcaoLogSimovaModel{ Id = "S", Descricao = "Sincronização" },
                    new OpcaoLogSimovaModel{ Id = "I", Descricao = "Integração" },
                    new OpcaoLogSimovaModel{ Id = "T", Descricao = "Todos" }
                };
        }

        private List<OpcaoLogSimovaModel> ObterOpcaoEntidade()
        {
            List<OpcaoLogSimovaModel> lOpcaoLogSimova = new List<OpcaoLogSimovaModel>();
            // The default is read once from a single instance, so all six entries that use it
            // share the same text.
            string descricaoChave = new OpcaoPadraoSimovaLogModel().DescricaoChave;

            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "T", Descricao = "Todos", DescricaoChave = null });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "7", Descricao = "Cliente", DescricaoChave = "Cliente" });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "15", Descricao = "Encerramento CDT", DescricaoChave = descricaoChave });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "5", Descricao = "Equipamento", DescricaoChave = "Chassi" });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "6", Descricao = "Funcionário", DescricaoChave = "Mecânico" });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "14", Descricao = "Grupo de Serviço", DescricaoChave = "Grupo de Serviço" });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "4", Descricao = "Modelo de Equipamento", DescricaoChave = "Modelo" });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "10", Descricao = "Ordem de Serviço", DescricaoChave = descricaoChave });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "11", Descricao = "Ordem de Serviço x Serviço", DescricaoChave = descricaoChave });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "12", Descricao = "Ordem de Serviço x Peça", DescricaoChave = descricaoChave });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "13", Descricao = "Ordem de Serviço x Funcionário", DescricaoChave = descricaoChave });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "O", Descricao = "Ordem de Serviço (todos)", DescricaoChave = descricaoChave });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "2", Descricao = "Parada", DescricaoChave = "Motivo" });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "9", Descricao = "Peça", DescricaoChave = "Código Pub." });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "8", Descricao = "Serviço", DescricaoChave = "Serviço" });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "3", Descricao = "Tipo de Equipamento", DescricaoChave = "Família" });
            lOpcaoLogSimova.Add(new OpcaoLogSimovaModel { Id = "1", Descricao = "Token", DescricaoChave = null });

            return lOpcaoLogSimova;
        }

        /// <summary>
        /// Gathers everything the log filter needs into one object. Each call builds new lists and
        /// a new default.
        /// </summary>
        public ParametroLogSimovaModel ObterParametroLog()
        {
            return
                new ParametroLogSimovaModel
                {
                    OpcaoSucesso = this.ObterOpcaoSucesso(),
                    OpcaoTipo = this.ObterOpcaoTipo(),
                    OpcaoEntidade = this.ObterOpcaoEntidade(),
                    OpcaoPadrao = this.ObterParametroDefaultLog()
                };
        }

        /// <summary>
        /// Only Empresa and Revenda are set here, from the current Simova parametrization. Every
        /// other member keeps its initializer, including the DescricaoChave that ObterOpcaoEntidade
        /// reads.
        /// </summary>
        public OpcaoPadraoSimovaLogModel ObterParametroDefaultLog()
        {
            return
                new OpcaoPadraoSimovaLogModel
                {
                    Empresa = this.ParametrizacaoSimova.Empresa,
                    Revenda = this.ParametrizacaoSimova.Revenda,
                };
        }

        /// <summary>
        /// Returns the log rows of one company and dealer whose DTA_LOG lies between DataInicio and
        /// DataFim, ordered oldest first. BETWEEN includes both bounds. Each optional filter is a
        /// string fragment that stays empty when its value is null or "T". In text values every
        /// single quote is doubled, so the value stays inside the SQL literal.
        /// </summary>
        public List<RegistroLogSimovaModel> ConsultaLog(FiltroLogSimovaModel filtro)
        {
            string sqlParadaMotivo = string.Empty;
            string sqlEntidade = string.Empty;

            // Example: Sucesso "N" gives " and SL.SUCESSO = 'N'", while null or "T" adds nothing.
            string sqlSucesso = filtro.Sucesso != null && filtro.Sucesso != "T" ?
                                $" and SL.SUCESSO = '{filtro.Sucesso.Replace("'", "''")}'" :
                                string.Empty;

            string sqlSincronizacaoIntegracao = filtro.SincronizacaoIntegracao != null && filtro.SincronizacaoIntegracao != "T" ?
                                                $" and SL.SINCRONIZACAO_INTEGRACAO = '{filtro.SincronizacaoIntegracao.Replace("'", "''")}'" :
                                                string.Empty;

            // The entity block, including the key filter, runs only when an entity is chosen. With
            // "T" or null, any Chave that was sent is ignored.
            if (filtro.Entidade != null && filtro.Entidade != "T")
            {
                if(filtro.Entidade == "O")
                {
                    // Option "O" from ObterOpcaoEntidade covers the four service order entities at
                    // once.
                    sqlEntidade = " and SL.ENTIDADE in (10, 11, 12, 13)";
                }
                else
                {
                    // Any other value must be numeric. For example, "12" gives " and SL.ENTIDADE =
                    // 12", while non-numeric text makes Convert.ToInt32 throw a FormatException
                    // that leaves this method.
                    sqlEntidade = $" and SL.ENTIDADE = {Convert.ToInt32(filtro.Entidade)}"; 
                }

                // A null or empty key adds no condition. Otherwise the row's CHAVE must match
                // exactly, whichever entity was chosen.
                if (filtro.Chave != null && filtro.Chave != "")
                {
                    sqlParadaMotivo = $" and SL.CHAVE = '{filtro.Chave.Replace("'", "''")}' ";
                }
            }

            // Columns are aliased to RegistroLogSimovaModel member names. Sucesso and
            // RegistroEspecifico come back as Sim or Não, so anything other than 'S' reads as Não.
            // ENTIDADE comes back as its description, which is null for a code outside 1 to 15
            // because the CASE has no ELSE. Empresa and Revenda are inlined from the filter. The
            // dates are rendered by CNPUtils.DataHoraPSql for the database reported by
            // Conexao.BancoDados().
            string sql = $" Select  ID Id,\n" +
                         $"                                            EMPRESA Empresa,\n" +
                         $"                                            REVENDA Revenda,\n" +
                         $"                                            Case when SUCESSO = 'S' then 'Sim' else 'Não' end Sucesso,\n" +
                         $"                                            DTA_LOG,\n" +
                         $"                                            URL_REQUISICAO UrlRequest,\n" +
                         $"                                            TOKEN Token,\n" +
                         $"                                            Case when \n" +
                         $"                                                ENTIDADE = 1 then 'Token'\n" +
                         $"                                                when ENTIDADE = 2 then 'Parada'\n" +
                         $"                                                when ENTIDADE = 3 then 'Tipo de Equipamento'\n" +
                         $"                                                when ENTIDADE = 4 then 'Modelo de Equipamento'\n" +
                         $"                                                when ENTIDADE = 5 then 'Equipamento'\n" +
                         $"                                                when ENTIDADE = 6 then 'Funcionário'\n" +
                         $"                                                when ENTIDADE = 7 then 'Cliente'\n" +
                         $"                                                when ENTIDADE = 8 then 'Serviço'\n" +
                         $"                                                when ENTIDADE = 9 then 'Peça'\n" +
                         $"                                                when ENTIDADE = 10 then 'Ordem de Serviço'\n" +
                         $"                                                when ENTIDADE = 11 then 'Ordem de Serviço x Serviço'\n" +
                         $"                                                when ENTIDADE = 12 then 'Ordem de Serviço x Peça'\n" +
                         $"                                                when ENTIDADE = 13 then 'Ordem de Serviço x Funcionário'\n" +
                         $"                                                when ENTIDADE = 14 then 'Grupo de Serviço'\n" +
                         $"                                                when ENTIDADE = 15 then 'Encerramento CDT'\n" +
                         $"                                            end Entidade,\n" +
                         $"                                            Case when REGISTRO_ESPECIFICO = 'S' then 'Sim' else 'Não' end RegistroEspecifico,\n" +
                         $"                                            SINCRONIZACAO_INTEGRACAO SincronizacaoIntegracao,\n" +
                         $"                                            MENSAGEM_ERRO MensagemErro,\n" +
                         $"                                            JSON_REQUEST JsonRequest,\n" +
                         $"                                            JSON_RESPONSE JsonResponse\n" +
                         $"                                    From SIM_LOG SL\n" +
                         $"                                    Where SL.EMPRESA = {filtro.Empresa}\n" +
                         $"                                        and SL.REVENDA = {filtro.Revenda}\n" +
                         $"                                        and SL.DTA_LOG Between {CNPUtils.DataHoraPSql(filtro.DataInicio, Conexao.BancoDados())} and {CNPUtils.DataHoraPSql(filtro.DataFim, Conexao.BancoDados())}" +
                                                                     $"{sqlSucesso}" +
                                                                     $"{sqlSincronizacaoIntegracao}" +
                                                                     $"{sqlEntidade}" +
                                                                     $"{sqlParadaMotivo}" +
                         $" Order By SL.DTA_LOG ASC";

            // ObterLista maps each result row onto the model through the aliases above.
            return Conexao.GetInstance().ObterLista<RegistroLogSimovaModel>(sql);
        }

        /// <summary>
        ///  Grava log da requisição da Simova
        /// </summary>
        public void GravaLog(string nomeRequisicao, bool registroEspecifico, bool sucesso, bool sincronizacao, SimovaEntidadeEnum entidade, object requisicao, RetornoSimovaModel resposta, string chave, string token, string mensagemErro = null)
        {
            // Serialization happens before the try so that the fallback in the catch can still log
            // both JSON texts. A null request or response stays null and its column is never
            // written. An exception thrown by serialization itself is not caught here.
            string jsonRequest = requisicao != null ? Newtonsoft.Json.JsonConvert.SerializeObject(requisicao) : null;
            string jsonResponse = resposta != null ? Newtonsoft.Json.JsonConvert.SerializeObject(resposta) : null;

            try
            {
                // The Id comes from FuncoesGerais.BuscaProximoNumero for SIM_LOG.ID and is reused
                // by the JSON updates below. MensagemErro takes resposta.msg when a response
                // exists and the call failed, and takes the mensagemErro argument otherwise.
                // Example: sucesso false with a response whose msg is "x" stores "x", even if
                // mensagemErro was also passed.
                SimovaLogModel log = new SimovaLogModel
                {
                    Id = new FuncoesGerais().BuscaProximoNumero(1, 1, "SIM_LOG", "ID", 1),
                    Empresa = this.ParametrizacaoSimova.Empresa,
                    Revenda = this.ParametrizacaoSimova.Revenda,
                    Sucesso = sucesso,
                    DtaLog = DateTime.Now,
                    UrlRequest = nomeRequisicao,
                    Token = token,
                    Entidade = (int)entidade,
                    RegistroEspecifico = registroEspecifico,
                    Sincronizacao = sincronizacao,
                    MensagemErro = resposta != null && sucesso == false ? resposta.msg : mensagemErro,
                    JsonRequest = jsonRequest,
                    JsonResponse = jsonResponse,
                    Chave = chave
                };

                // The insert binds the model's SucessoSql, RegistroEspecificoSql and
                // SincronizacaoSql members rather than its bool members. It leaves out the JSON
                // columns, which are written afterwards.
                Conexao.GetInstance().Execute<SimovaLogModel>(
                    @"Insert into SIM_LOG (
                                                               Id,
                                                               Empresa,
                                                               Revenda,
                                                               Sucesso,
                                                               Dta_Log,
                                                               Url_Requisicao,
                                                               Token,
                                                               Entidade,
                                                               Registro_Especifico,
                                                               Sincronizacao_Integracao,
                                                               Mensagem_Erro,
                                                               Chave
                                                               )
                                                           Values (
                                                               :Id,
                                                               :Empresa,
                                                               :Revenda,
                                                               :SucessoSql,
                                                               :DtaLog,
                                                               :UrlRequest,
                                                               :Token,
                                                               :Entidade,
                                                               :RegistroEspecificoSql,
                                                               :SincronizacaoSql,
                                                               :MensagemErro,
                                                               :Chave
                                                               )", log);


                // These updates must follow the insert because they find the row by log.Id. Each
                // one is committed on its own through DbContext.
                if (log.JsonRequest != null)
                {
                    AtualizaJsonRequest(log.Id, log.JsonRequest);
                }
                if (log.JsonResponse != null)
                {
                    AtualizaJsonResponse(log.Id, log.JsonResponse);
                }
            }
            catch (Exception ex)
            {
                // Any failure while numbering, inserting or updating ends here. The exception
                // message, and then the request name with both JSON texts, go to
                // CNPUtils.GravaLogRequest under IntegracaoSimova. The caller never sees the
                // exception.
                CNPUtils.GravaLogRequest("Erro - Log Simova", ex.Message, "", "", "IntegracaoSimova");
                CNPUtils.GravaLogRequest(nomeRequisicao, jsonRequest, jsonResponse, "", "IntegracaoSimova");
            }
        }

       

        /// <summary>
        /// Grava log da requisição da Simova para lista de registros. (Atualmente utilizado para as solicitações da simova, que solicitam o envio de todos os produtos)
        /// </summary>
        public void GravaLog<T>(string nomeRequisicao, bool sucesso, bool sincronizacao, SimovaEntidadeEnum entidade, object requisicao, List<T> resposta, string token, string mensagemErro = null)
        {
            // Variant for responses that are lists, with the same flow as the other overload. The
            // differences: RegistroEspecifico is always false, Chave is always null, and
            // MensagemErro is only the mensagemErro argument, because no response message is read.
            // T is used only for serialization.
            string jsonRequest = requisicao != null ? Newtonsoft.Json.JsonConvert.SerializeObject(requisicao) : null;
            string jsonResponse = resposta != null ? Newtonsoft.Json.JsonConvert.SerializeObject(resposta) : null;

            try
            {
                // The numbering and the company and dealer source are the same as in the
                // single-record overload, combined with the fixed values described above.
                SimovaLogModel log = new SimovaLogModel
                {
                    Id = new FuncoesGerais().BuscaProximoNumero(1, 1, "SIM_LOG", "ID", 1),
                    Empresa = this.ParametrizacaoSimova.Empresa,
                    Revenda = this.ParametrizacaoSimova.Revenda,
                    Sucesso = sucesso,
                    DtaLog = DateTime.Now,
                    UrlRequest = nomeRequisicao,
                    Token = token,
                    Entidade = (int)entidade,
                    RegistroEspecifico = false,
                    Sincronizacao = sincronizacao,
                    MensagemErro = mensagemErro,
                    JsonRequest = jsonRequest,
                    JsonResponse = jsonResponse,
                    Chave = null
                };

                Conexao.GetInstance().Execute<SimovaLogModel>(
                    @"Insert into SIM_LOG (
                                                               Id,
                                                               Empresa,
                                                               Revenda,
                                                               Sucesso,
                                                               Dta_Log,
                                                               Url_Requisicao,
                                                               Token,
                                                               Entidade,
                                                               Registro_Especifico,
                                                               Sincronizacao_Integracao,
                                                               Mensagem_Erro,
                                                               Chave
                                                               )
                                                           Values (
                                                               :Id,
                                                               :Empresa,
                                                               :Revenda,
                                                               :SucessoSql,
                                                               :DtaLog,
                                                               :UrlRequest,
                                                               :Token,
                                                               :Entidade,
                                                               :RegistroEspecificoSql,
                                                               :SincronizacaoSql,
                                                               :MensagemErro,
                                                               :Chave
                                                               )", log);
                // As above, the JSON updates need the Id of the row just inserted, so they come
                // after the insert.
                if (log.JsonRequest != null)
                {
                    AtualizaJsonRequest(log.Id, log.JsonRequest);
                }
                if (log.JsonResponse != null)
                {
                    AtualizaJsonResponse(log.Id, log.JsonResponse);
                }
            }
            catch (Exception ex)
            {
                // Same fallback as the single-record overload, so failures never reach the caller.
                CNPUtils.GravaLogRequest("Erro - Log Simova", ex.Message, "", "", "IntegracaoSimova");
                CNPUtils.GravaLogRequest(nomeRequisicao, jsonRequest, jsonResponse, "", "IntegracaoSimova");
            }
        }

        /// <summary>
        /// The JSON is bound to :json, wrapped in a DbContextClobParameter, while the id is written
        /// into the SQL text. Begin, execute and commit happen in that order for this single
        /// update. An exception from Execute propagates to the catch in GravaLog.
        /// </summary>
        private void AtualizaJsonRequest(int id, string json)
        {
            var transaction = DbContext.BeginTrasaction();
            DbContext.Execute($@"Update SIM_LOG set JSON_REQUEST = :json where ID = {id} ", new { json = new DbContextClobParameter(json) }, transaction: transaction, executeUnchange: false);
            DbContext.CommitTransaction();
        }

        /// <summary>
        /// Same steps as AtualizaJsonRequest, but for the JSON_RESPONSE column.
        /// </summary>
        private void AtualizaJsonResponse(int id, string json)
        {
            var transaction = DbContext.BeginTrasaction();
            DbContext.Execute($@"Update SIM_LOG set JSON_RESPONSE = :json where ID = {id} ", new { json = new DbContextClobParameter(json) }, transaction: transaction, executeUnchange: false);
            DbContext.CommitTransaction();
        }
    }
}
