/*
 * Stores the asynchronous return of a REINF withholding batch in EFD_EVTRET, together with its
 * XML, the linked event IDs and any reported occurrences. GravarRetornoAssincrono validates the
 * request and keeps it in the thread-static ModelGravar, which every private method reads. It then
 * looks up an existing EFD_EVTRET row by the sending protocol. Inside one transaction it either
 * updates that row or inserts a new one with its XML and event links, and in both cases it appends
 * the occurrences. Failures deeper down roll back and surface as BeltaroException, which the entry
 * point turns into an Erro 9 response instead of throwing.
 */
using MelveLin.DTO.Interfaces.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo.EFDReinf
{
    /// <summary>
    /// Each instance owns its log writer and the _funcao helper that supplies the next free
    /// ID_EVTRET, SEQLOTE and SEQ_EVENTO values, while the request itself lives in the static
    /// ModelGravar.
    /// </summary>
    public class FatEFDReinfGravarRetornoAssincronoFonteModulo : BaseModulo, IFatEFDReinfGravarRetornoAssincronoBaseModulo
    {
        /// <summary>
        /// Responsável por realizar a gravação de operações log
        /// </summary>
        private readonly FatEFDReinfLogs GravarLog;

        /// <summary>
        /// Model de entrada do JSON
        /// </summary>
        public static FatEvtRetencoesFonteRequest ModelGravar { get => _modelGravar; set => _modelGravar = value; }

        /// <summary>
        /// ThreadStatic gives each thread its own copy, so requests on different threads do not
        /// overwrite one another. The value is visible only to code running on the thread that set
        /// it in GravarRetornoAssincrono, and is null on any other thread.
        /// </summary>
        [ThreadStatic]
        private static FatEvtRetencoesFonteRequest _modelGravar;

        /// <summary>
        /// Funcionalidades Gerais
        /// </summary>
        private readonly FuncoesGerais _funcao = new FuncoesGerais();

        /// <summary>
        /// Insert para INS_EFD_REGOCORLOTE
        /// </summary>
        private const string INS_EFD_REGOCORLOTE = @"insert into EFD_REGOCORLOTE
                                                                 (IDLOTE,
                                                                  SEQLOTE,
                                                                  TPOCORR,
                                                                  LOCALERROAVISO,
                                                                  CODRESP,
                                                                  DSCRESP)
                                                            values 
                                                                 (:idEvtRet,
                                                                  :seqLote,
                                                                  :Tipo,
                                                                  :localizacao,
                                                                  :Codigo,
                                                                  :descricao)";

        /// <summary>
        /// ATU_EFD_EVTRET - Update EFD_EVTRET
        /// </summary>
        private const string ATU_EFD_EVTRET = @"update EFD_EVTRET set 
                                                       ID_LOTE = :IdLote, 
                                                       DHRECEPCAO = :dhRecepcao,
                                                       VERSAOPROCESSAMENTOLOTE = :VersaoProcessamentoLote,
                                                       STATUS = :statusEvtret,
                                                       CDRESPOSTA = :CdResposta,
                                                       DESCRESPOSTA = :descResposta,
                                                       PER_APUR = :PerApur
                                                 where ID_EVTRET = :IdEvtRet
                                                   and PROTOCOLO_ENVIO = :ProtocoloEnvio";

        /// <summary>
        /// INS_EFD_EVTRET - Insert EFD_EVTRET
        /// </summary>
        private const string INS_EFD_EVTRET = @"insert into EFD_EVTRET
                                                            (ID_EVTRET,
                                                             ID_LOTE,
                                                             TPINSC,
                                                             NRINSC,
                                                             DHRECEPCAO,
                                                             VERSAOAPLICATIVORECEPCAO,
                                                             PROTOCOLO_ENVIO,
                                                             CDRESPOSTA,
                                                             DESCRESPOSTA,
                                                             VERSAOPROCESSAMENTOLOTE,
                                                             STATUS,
                                                             PER_APUR)
                                                        values 
                                                            (:idEvtRet,
                                                             :IdLote,
                                                             :TpInsc,
                                                             :NrInsc,
                                                             :dhRecepcao,
                                                             :VersaoAplicativoRecepcao,
                                                             :ProtocoloEnvio,
                                                             :CdResposta,
                                                             :descResposta,
                                                             :VersaoProcessamentoLote,
                                                             :statusEvtret,
                                                             :PerApur)";

        /// <summary>
        /// INS_EFD_XML - insert EFD_XML
        /// </summary>
        private const string INS_EFD_XML = @"insert into EFD_XML
                                                         (IDLOTE,
                                                          XMLENV,
                                                          XMLRET)
                                                    values 
                                                         (:IdLote,
                                                          :xmlEnv,
                                                          :xmlRet)";

        /// <summary>
        /// INS_EFD_EVTRETTPEVENTOS - Insert EFD_EVTRETTPEVENTOS
        /// </summary>
        private const string INS_EFD_EVTRETTPEVENTOS = @"insert into EFD_EVTRETTPEVENTOS
                                                                     (ID_EVTRET,
                                                                      ID_EVENTO,
                                                                      PROTOCOLO_ENVIO,
                                                                      SEQ_EVENTO)
                                                                values 
                                                                     (:idEvtRet,
                                                                      :id_Evento,
                                                                      :ProtocoloEnvio,
                                                                      :seqEvento)";

        /// <summary>
        /// Função para criar objeto de entrada de dados
        /// </summary>
        public FatEFDReinfGravarRetornoAssincronoFonteModulo()
        {
            GravarLog = new FatEFDReinfLogs();
        }

        /// <summary>
        /// Responsável por consumir os dados da requisição e processar as informações
        /// </summary>
        /// <returns>FatEFDReinfRespostaResponse</returns>
        public FatEFDReinfRespostaResponse GravarRetornoAssincrono(FatEvtRetencoesFonteRequest request)
        {
            try
            {
                // The raw request is logged before any check, so even a null request leaves a log
                // entry.
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "000-Request GravarRetornoAssincrono");

                // A null request returns Erro 9 without touching ModelGravar or the database.
                if (request == null)
                {
                    string mensagem = "Lista de Eventos da GRAVAÇÃO está vazia";

                    GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "997-" + mensagem);

                    return new FatEFDReinfRespostaResponse
                    {
                        Erro = 9,
                        Mensagem = mensagem
                    };
                }

                // This assignment must come before the helpers run on the same thread, because
                // every private method below reads the request from here rather than from a
                // parameter.
                ModelGravar = request;

                // A missing NrInsc rejects the request with Erro 9; ModelGravar has already been
                // replaced at this point, although nothing has been written to the database.
                if (string.IsNullOrEmpty(request.NrInsc))
                {
                    string mensagem = "Estabelecimento não encontrado no Json";

                    GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "998-" + mensagem);

                    return new FatEFDReinfRespostaResponse
                    {
                        Erro = 9,
                        Mensagem = mensagem
                    };
                }

                // The protocol lookup and, for a new protocol, the ID allocation both happen
                // before the transaction is opened.
                VerificaSeExisteRegistros verificaSeExisteRegistro    = IdentificarIdEvtRet(ModelGravar.ProtocoloEnvio);
                #pragma warning disable CS8600 
                System.Data.IDbTransaction conn = DbContext.BeginTrasaction();

                // The event links come from request.IdEventos. Any failure inside is rolled back
                // there and comes back as a BeltaroException.
                AtualizarOuGravarRegistros(conn!, verificaSeExisteRegistro, request.IdEventos);

                // The commit runs only after every insert or update has completed without
                // throwing.
                DbContext.CommitTransaction();

                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "900-Gravado com sucesso");
                // A default-constructed response is the success result.
                return new FatEFDReinfRespostaResponse();
            }
            catch (Exception ex)
            {
                // Every exception, including the wrapped REINF0003 error, is returned as Erro 9
                // with its message, and nothing is rethrown to the caller.
                return new FatEFDReinfRespostaResponse
                {
                    Erro = 9,
                    Mensagem = ex.Message
                };
            }
        }

        /// <summary>
        /// Responsável por identificar se já existe o retorno do evento pelo protocolo de envio
        /// </summary>
        /// <param name="protocoloEnvio"></param>
        /// <returns>retorno</returns>
        private VerificaSeExisteRegistros IdentificarIdEvtRet(string protocoloEnvio)
        {
            // ExisteRegEvtRet is the constant 1 whenever any EFD_EVTRET row carries the protocol,
            // and the left joins keep that row even when it has no linked events.
            // ExisteRegEfdEventos is 1 only when a linked event also exists in EFD_EVENTOS.
            string sql = @"select ERET.ID_EVTRET as IdEvtRet, 1 as ExisteRegEvtRet,
                             case when EEV.IDEVENTO IS NOT NULL  then 1 else 0 end as ExisteRegEfdEventos
                           from EFD_EVTRET ERET 
                           left join EFD_EVTRETTPEVENTOS ERTP on (ERET.ID_EVTRET = ERTP.ID_EVTRET)
                           left join EFD_EVENTOS EEV ON (EEV.IDEVENTO = ERTP.ID_EVENTO)
                         where ERET.PROTOCOLO_ENVIO = :protocoloEnvio";

            GravarLog.GravarLogSQLeJSON(sql, "001-9005 IdentificarIdEvtRet");

            VerificaSeExisteRegistros? retorno = DbContext.Obter<VerificaSeExisteRegistros>(sql, new { protocoloEnvio });

            // No row means the protocol is new: a fresh ID_EVTRET is allocated and ExisteRegEvtRet
            // keeps its default, which sends AtualizarOuGravarRegistros down the insert path. For
            // example, the first return for a protocol gets the next EFD_EVTRET number and is
            // inserted. A second return for the same protocol finds that row and updates it.
            if (retorno == null)
            {
                retorno = new VerificaSeExisteRegistros
                {
                    IdEvtRet = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRET", "ID_EVTRET")
                };
            }

            return retorno;
        }

        /// <summary>
        /// Responsável por gravar as informações na tabela pai
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void AtualizarOuGravarRegistros(IDbTransaction transaction, VerificaSeExisteRegistros retornoVerificaSeExisteRegistro, List<IdEvento> idEventos)
        {
            try
            {
                // The update path changes only the EFD_EVTRET status columns; XML and event links
                // are written only when the row is first inserted.
                if (retornoVerificaSeExisteRegistro.ExisteRegEvtRet)
                {
                    AtualizaEFDEvtRet(transaction, retornoVerificaSeExisteRegistro);
                }
                else
                {
                    // The parent EFD_EVTRET row is inserted before the XML and link rows that
                    // refer to its lot and ID.
                    InserirEFDEvtRet(transaction, retornoVerificaSeExisteRegistro.IdEvtRet);
                    InserirEFDXml(transaction);
                    
                    // Each event ID gets its own link row under the same ID_EVTRET.
                    foreach (var idEvento in idEventos)
                    {
                        InserirEFDEvtRetTpEventos(transaction, retornoVerificaSeExisteRegistro.IdEvtRet, idEvento.Id);
                    }
                }

                // Occurrences are appended on both paths, so repeated returns for the same
                // protocol add more EFD_REGOCORLOTE rows under the same ID.
                if (ModelGravar.Ocorrencias != null && ModelGravar.Ocorrencias.Count > 0)
                {
                    InserirEFDOcorLote(transaction, retornoVerificaSeExisteRegistro.IdEvtRet, ModelGravar.Ocorrencias);
                }
            }
            catch (Exception exception)
            {

                // The rollback uses the transaction passed in and runs before logging, so no
                // partial write from this request is committed.
                DbContext.RollbackTransaction(transaction);

                // This is an exact type comparison: only a BeltaroException itself logs its error
                // object, while any other type, including a subclass, takes the generic message
                // branch.
                if (exception.GetType() == typeof(BeltaroException))
                {
                    BeltaroException? exceptionGerenciada = (BeltaroException)exception;

                    GravarLog.GravarLogErro(exceptionGerenciada.GetErrorObject().ToString(), "Erro ao gravar dados em tabela.", exception.Message, "1", "1", "FatEFDReinfGravarRetornoAssincronoFonteModulo");
                }
                else
                {
#pragma warning disable CS8604

                    GravarLog.GravarLogErro($"[Erro REINF0003] Falha ao gravar os registros para o ID [{""}]. Erro completo: [{exception.Message}].", "Erro ao gravar dados em tabela.", exception.Message, "1", "1", "FatEFDReinfGravarRetornoAssincronoFonteModulo");
                }

                // Both branches rethrow a single BeltaroException with the REINF0003 text and the
                // original message, which GravarRetornoAssincrono turns into an Erro 9 response.
                throw new BeltaroException($"[Erro REINF0003] Falha ao gravar os registros para o ID [{""}]. Erro completo: [{exception.Message}].", "", null);
            }
        }

        /// <summary>
        /// Responsável por inserir dados na EFD_REGOCORLOTE
        /// </summary>
        /// <param name="transaction">Dados da conexão do Banco</param>
        private void InserirEFDOcorLote(IDbTransaction transaction, int idEvtRet, List<Ocorrencia> ocorrencias)
        {
            // Each occurrence is inserted with a SEQLOTE of its own. In INS_EFD_REGOCORLOTE the
            // IDLOTE column receives idEvtRet, because placeholders bind by property name from the
            // anonymous object.
            foreach (var ocorrencia in ocorrencias)
            {
                string seq = _funcao.BuscaProximoNumero(1, 1, "EFD_REGOCORLOTE", "SEQLOTE").ToString();

                // As colunas do banco aceitam até 2048 caracteres, por isso os textos são truncados
                string localizacao  = StringExtensionMethods.Truncate(ocorrencia.Localizacao, 2048);
                string descricao    = StringExtensionMethods.Truncate(ocorrencia.Descricao, 2048);

                // Unlike the delete helpers elsewhere, each statement here is logged before it
                // runs, so a failing insert still appears in the log.
                GravarLog.GravarLogSQLeJSON(INS_EFD_REGOCORLOTE, "002-InserirEFDOcorLote");
                DbContext.Execute(INS_EFD_REGOCORLOTE, new
                {
                    idEvtRet,
                    seqLote = seq,
                    ocorrencia.Tipo,
                    localizacao,
                    ocorrencia.Codigo,
                    descricao

                }, transaction, true);
            }
        }

        /// <summary>
        /// Retorno de Eventos do REINF - ATUALIZA EFDEvtRet
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void AtualizaEFDEvtRet(IDbTransaction transaction, VerificaSeExisteRegistros retornoVerificaSeExisteRegistro)
        {
            // The status comes from the response code through FatEfdReinfUtils, the description is
            // cut to 2048 characters and the reception time to 20. The update matches only when
            // both the ID and ProtocoloEnvio agree, and it leaves TpInsc, NrInsc and
            // VersaoAplicativoRecepcao unchanged.
            string statusEvtret = FatEfdReinfUtils.ValidarStatusEvtRet(ModelGravar!.CdResposta);
            string descResposta = StringExtensionMethods.Truncate(ModelGravar.DescResposta, 2048);
            string dhRecepcao = StringExtensionMethods.Truncate(ModelGravar.DhRecepcao, 20);

            GravarLog.GravarLogSQLeJSON(ATU_EFD_EVTRET, "004-AtualizaEFDEvtRet");
            DbContext.Execute(ATU_EFD_EVTRET, new
            {
                retornoVerificaSeExisteRegistro.IdEvtRet,
                ModelGravar.IdLote,
                dhRecepcao,
                ModelGravar.VersaoProcessamentoLote,
                ModelGravar.ProtocoloEnvio,
                statusEvtret,
                ModelGravar.CdResposta,
                descResposta,
                ModelGravar.PerApur
            }, transaction, true);
        }

        /// <summary>
        /// Retorno de Eventos do REINF - INSERE EFDEvtRet
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        /// <param name="idEvtRet">ID Proximo</param>
        private void InserirEFDEvtRet(IDbTransaction transaction, int idEvtRet)
        {
            // Uses the same derived status and truncation as the update, and also fills the
            // columns that only the insert sets: TpInsc, NrInsc and VersaoAplicativoRecepcao.
            string descResposta = StringExtensionMethods.Truncate(ModelGravar.DescResposta, 2048);
            string dhRecepcao = StringExtensionMethods.Truncate(ModelGravar.DhRecepcao, 20);
            string statusEvtret = FatEfdReinfUtils.ValidarStatusEvtRet(ModelGravar.CdResposta);

            GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRET, "300-InserirEFDEvtRet");
            DbContext.Execute(INS_EFD_EVTRET, new
            {
                idEvtRet,
                ModelGravar.IdLote,
                ModelGravar.TpInsc,
                ModelGravar.NrInsc,
                dhRecepcao,
                ModelGravar.VersaoAplicativoRecepcao,
                ModelGravar.ProtocoloEnvio,
                ModelGravar.CdResposta,
                descResposta,
                ModelGravar.VersaoProcessamentoLote,
                statusEvtret,
                ModelGravar.PerApur
            }, transaction, true);
        }

        /// <summary>
        /// Retorno de Eventos do REINF - INSERE EFDXml
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void InserirEFDXml(IDbTransaction transaction)
        {
            // XML is stored only when both IdLote and XmlEnv are non-blank, while XmlRet may still
            // be empty. Both bodies are wrapped in DbContextClobParameter instead of being passed
            // as plain strings.
            if (!string.IsNullOrWhiteSpace(ModelGravar!.IdLote) && !string.IsNullOrWhiteSpace(ModelGravar.XmlEnv))
            {
                GravarLog.GravarLogSQLeJSON(INS_EFD_XML, "008-InserirEFDXml");
                DbContext.Execute(INS_EFD_XML, new
                {
                    ModelGravar.IdLote,
                    xmlEnv = new DbContextClobParameter(ModelGravar.XmlEnv),
                    xmlRet = new DbContextClobParameter(ModelGravar.XmlRet)
                }, transaction, true);
            }
        }

        /// <summary>
        /// Retorno de Eventos do REINF - INSERE EFDEvtRetTpEventos
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void InserirEFDEvtRetTpEventos(IDbTransaction transaction, int idEvtRet, string id_Evento)
        {
            // The sequence is fetched once per call, so a request with three event IDs draws three
            // SEQ_EVENTO values that share one ID_EVTRET and protocol.
            var seqEvento = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTPEVENTOS", "SEQ_EVENTO").ToString();

            GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRETTPEVENTOS, "003-InserirEFDEvtRetTpEventos");
            DbContext.Execute(INS_EFD_EVTRETTPEVENTOS, new
            {
                idEvtRet,
                id_Evento,
                ModelGravar.ProtocoloEnvio,
                seqEvento
            }, transaction, true);
        }
    }
}
