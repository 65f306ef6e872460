/*
 * Stores and reads the action-plan entries a dealer branch keeps against factory KPIs in
 * RENNOTIA_KPI_REVENDA, where each entry is keyed by company, branch, cycle number (COD_KPI_REV)
 * and factory KPI (COD_KPI_FAB). The list, lookup, insert, update and delete methods all run
 * through the shared DbContext, and each accepts an optional transaction. FecharKpi closes a
 * cycle: it validates the cycle's entries, copies them into a new cycle and stamps the old rows
 * with a closing date, all in one transaction. It then builds an XLS plan from those rows and the
 * summary counts of ObterResumoPlanoAcao, and emails it.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using System.Data.Common;
using MelveLin.Geral.Modulos;
using MelveLin.Geral;
using System.Data;
using MelveLin.Utils.CNPComponentes;
using System.Net;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Utils.Excel;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.ExceptionManager;

namespace MelveLin.Oficina.Gestao.Modulos
{
    /// <summary>
    /// Database module over RENNOTIA_KPI_REVENDA; every query goes through the DbContext held by
    /// BaseModulo.
    /// </summary>
    public class RennotiaKpiRevendaModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, so whatever BaseModulo does without a
        /// context applies here.
        /// </summary>
        public RennotiaKpiRevendaModulo() : this(null)
        {
        }

        public RennotiaKpiRevendaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Returns every entry of the company and branch across all cycles, open or closed, with
        /// columns aliased to the model's property names.
        /// </summary>
        public List<RennotiaKpiRevendaModel> ObterListaRennotiaKpiRevenda(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string query = @"SELECT EMPRESA Empresa,
                                  REVENDA Revenda,
                                  COD_KPI_REV CodKpiRev,
                                  COD_KPI_FAB CodKpiFab,
                                  DTA_INCLUSAO DtaInclusao,
                                  DTA_PRAZO DtaPrazo,
                                  STATUS Status,
                                  DTA_INICIO DtaInicio,
                                  DTA_FIM DtaFim,
                                  DTA_FECHAMENTO DtaFechamento,
                                  EMAIL_ENVIADO EmailEnviado
                             FROM RENNOTIA_KPI_REVENDA
                            WHERE EMPRESA = :empresa AND REVENDA = :revenda";

            return DbContext.ObterLista<RennotiaKpiRevendaModel>(query, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Returns only the open entries (no closing date), each with its PROBLEMA text read from
        /// RENNOTIA_KPI_FABRICA by a correlated subquery. After FecharKpi stamps a cycle, that
        /// cycle's rows no longer appear here.
        /// </summary>
        public List<RennotiaKpiRevendaDetalhadaModel> ObterListaDetalhadaRennotiaKpiRevenda(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string query = @"select  EMPRESA Empresa,
                                   REVENDA Revenda,
                                   COD_KPI_REV CodKpiRev,
                                   COD_KPI_FAB CodKpiFab,
                                   DTA_INCLUSAO DtaInclusao,
                                   DTA_PRAZO DtaPrazo,
                                   STATUS Status,
                                   DTA_INICIO DtaInicio,
                                   DTA_FIM DtaFim,
                                   DTA_FECHAMENTO DtaFechamento,
                                   EMAIL_ENVIADO EmailEnviado,
                                  (select PROBLEMA from RENNOTIA_KPI_FABRICA MKF where MKF.COD_KPI_FAB = MKR.COD_KPI_FAB) Problema
                             from RENNOTIA_KPI_REVENDA MKR
                            where MKR.EMPRESA = :empresa AND MKR.REVENDA = :revenda
                              and MKR.DTA_FECHAMENTO is null";

            return DbContext.ObterLista<RennotiaKpiRevendaDetalhadaModel>(query, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Looks up one entry by all four key columns; the key object binds :Empresa, :Revenda,
        /// :CodKpiRev and :CodKpiFab by property name.
        /// </summary>
        public RennotiaKpiRevendaModel ObterRegistroRennotiaKpiRevenda(RennotiaKpiRevendaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"SELECT EMPRESA Empresa,
                                  REVENDA Revenda,
                                  COD_KPI_REV CodKpiRev,
                                  COD_KPI_FAB CodKpiFab,
                                  DTA_INCLUSAO DtaInclusao,
                                  DTA_PRAZO DtaPrazo,
                                  STATUS Status,
                                  DTA_INICIO DtaInicio,
                                  DTA_FIM DtaFim,
                                  DTA_FECHAMENTO DtaFechamento,
                                  EMAIL_ENVIADO EmailEnviado
                             FROM RENNOTIA_KPI_REVENDA 
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND COD_KPI_REV = :CodKpiRev
                              AND COD_KPI_FAB = :CodKpiFab";
                            
            return DbContext.Obter<RennotiaKpiRevendaModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts one entry with every column taken from the model, including a null closing date
        /// if it was left unset. It reports the outcome as a message string rather than a count, so
        /// callers that need to know whether a row was written have to compare the text.
        /// </summary>
        public string CriaRegistroRennotiaKpiRevenda(RennotiaKpiRevendaModel registro, IDbTransaction transaction = null)
        {
            string query = @"INSERT INTO RENNOTIA_KPI_REVENDA (EMPRESA,
                                                        REVENDA,
                                                        COD_KPI_REV,
                                                        COD_KPI_FAB,
                                                        DTA_INCLUSAO,
                                                        DTA_PRAZO,
                                                        STATUS,
                                                        DTA_INICIO,
                                                        DTA_FIM,
                                                        DTA_FECHAMENTO,
                                                        EMAIL_ENVIADO)
                                                VALUES (:Empresa,
                                                        :Revenda,
                                                        :CodKpiRev,
                                                        :CodKpiFab,
                                                        :DtaInclusao,
                                                        :DtaPrazo,
                                                        :Status,
                                                        :DtaInicio,
                                                        :DtaFim,
                                                        :DtaFechamento,
                                                        :EmailEnviado)";
            
            if (DbContext.Execute(query, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// Updates an entry that may have its key changed. The query binds Original* names to
        /// locate the current row and plain names for the new values, so the combined update model
        /// passed to Execute has to supply both sets.
        /// </summary>
        public string AlteraRegistroRennotiaKpiRevenda(RennotiaKpiRevendaModel registro, RennotiaKpiRevendaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string query = @"UPDATE RENNOTIA_KPI_REVENDA SET EMPRESA = :Empresa,
                                                      REVENDA = :Revenda,
                                                      COD_KPI_REV = :CodKpiRev,
                                                      COD_KPI_FAB = :CodKpiFab,
                                                      DTA_INCLUSAO = :DtaInclusao,
                                                      DTA_PRAZO = :DtaPrazo,
                                                      STATUS = :Status,
                                                      DTA_INICIO = :DtaInicio,
                                                      DTA_FIM = :DtaFim,
                                                      DTA_FECHAMENTO = :DtaFechamento,
                                                      EMAIL_ENVIADO = :EmailEnviado
                                                WHERE EMPRESA = :OriginalEmpresa
                                                  AND REVENDA = :OriginalRevenda
                                                  AND COD_KPI_REV = :OriginalCodKpiRev
                                                  AND COD_KPI_FAB = :OriginalCodKpiFab";

            // A start date later than the end date is rejected; the check applies only when both
            // dates are present.
            if (registro.DtaInicio != null)
            {
                if (registro.DtaFim != null)
                {
                    if (registro.DtaInicio.Value > registro.DtaFim.Value)
                        throw new BeltaroException("Data Início não pode ser maior que a Data Fim.");
                }
            }

            // Any progress above zero needs a start date. A null Status compares as false here, so
            // no start date is required for it.
            if (registro.Status > 0)
            {
                if (registro.DtaInicio == null)
                    throw new BeltaroException ("Data Inicial não foi preenchida.");
            }
            
            // A completed entry (100) needs both dates. For example, Status 100 with DtaFim
            // missing throws.
            if (registro.Status == 100)
            {
                if (registro.DtaInicio == null || registro.DtaFim == null)
                    throw new BeltaroException ("Todas as datas devem ser preenchidas.");
            }

            // A null Status counts as 0 here, so an entry without status, or one below 100, must
            // not carry an end date. For example, Status 50 with DtaFim set throws. Together with
            // the previous check, this means only Status 100 allows an end date.
            if (registro.Status.GetValueOrDefault() < 100)
            {
                if (registro.DtaFim != null)
                    throw new BeltaroException ("Status inferior a 100% não pode conter Data final");
            }

            // Only the database call is wrapped, so the validation exceptions above reach the
            // caller unchanged.
            try
            {
                if (DbContext.Execute(query, new RennotiaKpiRevendaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                // The original exception text is appended to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_KPI_REVENDA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "");
            }
        }

        /// <summary>
        /// Deletes by the four key values and reports how many rows went.
        /// </summary>
        public string ExcluiRegistroRennotiaKpiRevenda(int empresa, int revenda, int codkpirev,int codkpifab, IDbTransaction transaction = null)
        {
            string query = @"DELETE FROM RENNOTIA_KPI_REVENDA 
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND COD_KPI_REV = :CodKpiRev
                                   AND COD_KPI_FAB = :CodKpiFab";

            try
            {
                // The model only carries the four key values; its other properties are not
                // referenced by the DELETE.
                int registros = DbContext.Execute(query, new RennotiaKpiRevendaModel
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    CodKpiRev = codkpirev,
                    CodKpiFab = codkpifab
                }, transaction);

                if (registros > 0)
                {
                    // For example, one deleted row gives "1 registro(s) excluído(s) com sucesso".
                    return registros.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'RENNOTIA_KPI_REVENDA'." + e.ToString());
            }
        }

        /// <summary>
        /// Builds a single-choice record picker listing each cycle number with its closing date,
        /// and runs it before returning it.
        /// </summary>
        public SelRegistro SelRegistro(int empresa, int revenda)
        {
            // DISTINCT works on the cycle and closing-date pair. FecharKpi gives every row of a
            // cycle the same timestamp, so such a cycle shows as one line, and an open cycle shows
            // as one line with an empty date.
            string query = $"SELECT DISTINCT COD_KPI_REV, DTA_FECHAMENTO FROM RENNOTIA_KPI_REVENDA where EMPRESA = {empresa} and REVENDA = {revenda} ";

            SelRegistro selRegistro = new SelRegistro()
            {
                fChaveTipoString = false,
                fCaption = "Selecione um registro",
                fCampoChave = "Cód.",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = query,
                Colunas = new[] { "Cód.", "Dt. Fechamento" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = ""
            };

            selRegistro.execute();

            return selRegistro;
        }

        /// <summary>
        /// Returns one cycle's entries joined to their factory KPI text and stage description.
        /// Because the joins are inner, an entry whose factory KPI, KPI or stage row is missing is
        /// left out, even though no KPI column is selected. DiasResolucao is the end date minus the
        /// start date, computed in the database, and is null when either date is null.
        /// </summary>
        public List<RennotiaKpiRevendaPlanoAcaoModel> ObterListaPlanoAcao(int empresa, int revenda, int codkpirev, IDbTransaction transaction = null)
        {
            string query = @"select MKR.COD_KPI_REV CodKpiRev,
                                  MKF.COD_KPI_FAB CodKpiFab,
                                  ME.DES_ETAPA DesEtapa,
                                  MKF.PROBLEMA Problema,
                                  MKF.SOLUCAO Solucao,
                                  MKF.COMO Como,
                                  MKF.RESPONSAVEL Responsavel,
                                  MKF.COD_KPI CodKpi,
                                  MKR.DTA_PRAZO DtaPrazo,
                                  MKR.STATUS Status,
                                  MKR.DTA_INICIO DtaInicio,
                                  MKR.DTA_FIM DtaFim,
                                  (MKR.DTA_FIM - MKR.DTA_INICIO) DiasResolucao,
                                  MKR.DTA_FECHAMENTO DtaFechamento,
                                  MKR.DTA_INCLUSAO DtaInclusao,
                                  MKR.EMAIL_ENVIADO EmailEnviado
                             from RENNOTIA_KPI_REVENDA MKR inner join RENNOTIA_KPI_FABRICA MKF on (MKR.COD_KPI_FAB = MKF.COD_KPI_FAB)
                                                      inner join RENNOTIA_KPI KPI on (MKF.COD_KPI = KPI.COD_KPI)
                                                      inner join RENNOTIA_ETAPA ME on (MKF.COD_ETAPA = ME.COD_ETAPA)
                            where MKR.EMPRESA = :empresa
                              and MKR.REVENDA = :revenda
                              and MKR.COD_KPI_REV = :codkpirev";

            return DbContext.ObterLista<RennotiaKpiRevendaPlanoAcaoModel>(query, new { empresa, revenda, codkpirev }, transaction);
        }

        /// <summary>
        /// Closes a KPI cycle and mails its plan. The steps run in this order: validation with no
        /// writes, then the transactional copy-and-close, then the spreadsheet, then the email.
        /// Once the commit has happened, a failure in the later steps does not undo the closing.
        /// </summary>
        public String FecharKpi(RennotiaKpiRevendaFechaKpiModel request)
        {
            #region Variáveis
            // Taken before anything is written, for the cycle being closed. The counts still match
            // after closing, because closing changes only the closing date.
            RennotiaKpiRevendaResumoPlanoAcaoModel resumoPlanoAcao = ObterResumoPlanoAcao(request.Empresa, request.Revenda, request.CodKpiRev, null);

            FuncoesGerais funcoes = new();

            GerRevendaModulo revendaModulo = new();
            DbTransaction transaction;
            RennotiaKpiRevendaModel registro, registroUpdate;
            RennotiaKpiRevendaBaseModel identificadorRegistro;

            int codKpiRev = 0;

            const string subjectPadrao = "Fechamento de KPI’s";
            // Dated with the DataHoraBD value, formatted as day/month/year.
            string bodyPadrao = $"Fechamento de KPI’s" +
                    $" referente ao dia {(funcoes.DataHoraBD(null)).ToString("dd/MM/yyyy")}";

            List<RennotiaKpiRevendaPlanoAcaoModel> dados;

            DateTime dataFechamento;

            RetornaPlanilhaExcel retorno;
            #endregion Variáveis

            #region Validações

            // All three email fields are required, and this check runs before anything else is
            // read or written.
            if (string.IsNullOrEmpty(request.CoordenadorOap) || string.IsNullOrEmpty(request.GestorConcessao) ||
                    string.IsNullOrEmpty(request.EmailDestino))
            {
                throw new BeltaroException("Todos os campos para envio de e-mail devem ser preenchidos.");
            }

            dados = ObterListaPlanoAcao(request.Empresa, request.Revenda, request.CodKpiRev);

            MelveLin.Utils.Geral.ExceptionList messageList = new();

            // Every entry is checked and all messages are collected, so the user sees every
            // problem at once rather than one per attempt. The rules mirror those in
            // AlteraRegistroRennotiaKpiRevenda, except that a missing deadline is also reported here.
            foreach (RennotiaKpiRevendaPlanoAcaoModel plano in dados)
            {
                // The placeholder receives the specific problem, for example "Erro KPI Nº: 7 -
                // Prazo não foi preenchido.".
                string errorMsgPadrao = "Erro KPI Nº: " + plano.CodKpiFab + " - {0}";

                if (plano.Status == null)
                {
                    messageList.AddMessage(string.Format(errorMsgPadrao, "Status não foi preenchido."));
                }
                if (plano.DtaPrazo == null)
                {
                    messageList.AddMessage(string.Format(errorMsgPadrao, "Prazo não foi preenchido."));
                }
                // An entry with null Status already produced the message above and is skipped
                // here, because the comparison is false.
                if (plano.Status > 0)
                {
                    if (plano.DtaInicio == null)
                        messageList.AddMessage(string.Format(errorMsgPadrao, "Data de Início não foi preenchida."));
                }
                if (plano.Status == 100)
                {
                    if (plano.DtaFim == null)
                        messageList.AddMessage(string.Format(errorMsgPadrao, "Data de Fim não foi preenchida."));
                }
            }

            // All collected messages are handed over together with HTTP 412 (Precondition Failed),
            // still before any database write.
            messageList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

            #endregion Validações

            #region Repetição de registro KPI
            // The inserts and updates for every entry commit together. Any exception inside,
            // including a validation failure from AlteraRegistroRennotiaKpiRevenda, rolls all of
            // them back and is replaced by one generic message.
            transaction = DbContext.BeginTrasaction();
            try
            {
                dataFechamento = funcoes.DataHoraBD(null);
                // The new cycle number is one above the highest cycle of the company and branch,
                // not of this cycle alone. For example, with cycles 1 to 3 present, closing cycle
                // 2 opens cycle 4. The request supplies :Empresa and :Revenda by property name.
                codKpiRev = DbContext.ExecuteScalar<int>("select (max(COD_KPI_REV) + 1) from RENNOTIA_KPI_REVENDA where EMPRESA = :Empresa and REVENDA = :Revenda", request, transaction);

                foreach (RennotiaKpiRevendaPlanoAcaoModel plano in dados)
                {
                    // The copy keeps the factory KPI, dates and status under the new cycle number.
                    // Its closing date is never assigned, so the copy starts as an open entry.
                    registro = new()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        CodKpiRev = codKpiRev
                    };

                    if (plano.DtaInclusao.HasValue)
                        registro.DtaInclusao = plano.DtaInclusao;
                    if (plano.DtaPrazo.HasValue)
                        registro.DtaPrazo = plano.DtaPrazo;
                    if (plano.DtaInicio.HasValue)
                        registro.DtaInicio = plano.DtaInicio;
                    if (plano.DtaFim.HasValue)
                        registro.DtaFim = plano.DtaFim;
                    registro.CodKpiFab = plano.CodKpiFab;

                    registro.Status = plano.Status;
                    // Marked as not yet emailed.
                    registro.EmailEnviado = 'N';

                    // The insert runs before the old row is closed, inside the same transaction.
                    CriaRegistroRennotiaKpiRevenda(registro, transaction);

                    // Identifies the old row by the cycle being closed (plano.CodKpiRev), not the
                    // new number.
                    identificadorRegistro = new()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        CodKpiRev = plano.CodKpiRev,
                        CodKpiFab = plano.CodKpiFab
                    };

                    // Re-read inside the transaction so the update writes back the row's current
                    // values with only the closing date changed.
                    registroUpdate = ObterRegistroRennotiaKpiRevenda(identificadorRegistro, transaction);

                    // All entries of the closed cycle receive the same timestamp, taken once
                    // before the loop. ObterListaDetalhadaRennotiaKpiRevenda filters on a null closing
                    // date, so these rows drop out of the open list.
                    registroUpdate.DtaFechamento = dataFechamento;

                    // The update reruns the date and status rules on the old row. If one fails,
                    // the whole closing rolls back.
                    AlteraRegistroRennotiaKpiRevenda(registroUpdate, identificadorRegistro, transaction);
                }

                DbContext.CommitTransaction();
            }
            catch
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Erro ao realizar fechamento do KPI!");
            }
            #endregion

            #region Planilha
            try
            {
                // Each cell is given as row, column, value; the merge ranges confirm the order.
                // Header labels are merged across columns 2 to 4 with their values in column 5.
                // The KPI legend sits in column 7, the status counts in rows 5 and 6 of columns 9
                // to 12, and the table header in row 10.
                List<InformacaoPlanilha> informacoesPlanilha = new()
                {
                    new InformacaoPlanilha(1, 6, "Plano de Ações OAP", null),

                    new InformacaoPlanilha(3, 2, "Data da Última Atualização", new ExcelMergeCellClass {
                        FirstCol = 2,
                        FirstRow = 3,
                        LastCol = 4,
                        LastRow = 3
                    }),
                    new InformacaoPlanilha(3, 5, dataFechamento, "dd/MM/yyyy"),

                    new InformacaoPlanilha(4, 2, "Conta:", new ExcelMergeCellClass {
                        FirstCol = 2,
                        FirstRow = 4,
                        LastCol = 4,
                        LastRow = 4
                    }),
                    new InformacaoPlanilha(4, 5, resumoPlanoAcao.ContaConcessao),

                    new InformacaoPlanilha(5, 2, "Concessão / Cidade / UF:", new ExcelMergeCellClass {
                        FirstCol = 2,
                        FirstRow = 5,
                        LastCol = 4,
                        LastRow = 5
                    }),
                    new InformacaoPlanilha(5, 5, resumoPlanoAcao.ConcessaoCidadeUF),

                    new InformacaoPlanilha(6, 2, "Coordenador OAP:", new ExcelMergeCellClass {
                        FirstCol = 2,
                        FirstRow = 6,
                        LastCol = 4,
                        LastRow = 6
                    }),
                    new InformacaoPlanilha(6, 5, request.CoordenadorOap),

                    new InformacaoPlanilha(7, 2, "Gestor Concessão:", new ExcelMergeCellClass {
                        FirstCol = 2,
                        FirstRow = 7,
                        LastCol = 4,
                        LastRow = 7
                    }),
                    new InformacaoPlanilha(7, 5, request.GestorConcessao),

                    new InformacaoPlanilha(2, 7, "KPIs"),

                    new InformacaoPlanilha(3, 7, "1-Faturamento Mão de Obra"),
                    new InformacaoPlanilha(4, 7, "2-Faturamento Peças"),
                    new InformacaoPlanilha(5, 7, "3-Eficiência"),
                    new InformacaoPlanilha(6, 7, "4-Produtividade"),
                    new InformacaoPlanilha(7, 7, "5-Disponibilidade de Peças"),
                    new InformacaoPlanilha(8, 7, "6-CSI"),

                    new InformacaoPlanilha(5, 9, "Em Atraso"),
                    new InformacaoPlanilha(6, 9, resumoPlanoAcao.Status.EmAtraso, true),
                    new InformacaoPlanilha(5, 10, "No Prazo"),
                    new InformacaoPlanilha(6, 10, resumoPlanoAcao.Status.NoPrazo, true),
                    new InformacaoPlanilha(5, 11, "Concluídas"),
                    new InformacaoPlanilha(6, 11, resumoPlanoAcao.Status.Concluidas, true),

                    new InformacaoPlanilha(5, 12, "Total"),
                    new InformacaoPlanilha(6, 12, resumoPlanoAcao.Status.Total, true),

                    new InformacaoPlanilha(10, 2, "Nº", new ExcelMergeCellClass {
                        FirstCol = 2,
                        FirstRow = 10,
                        LastCol = 3,
                        LastRow = 10
                    }),
                    new InformacaoPlanilha(10, 4, "Etapa"),
                    new InformacaoPlanilha(10, 5, "Problema"),
                    new InformacaoPlanilha(10, 6, "Solução"),
                    new InformacaoPlanilha(10, 7, "Como"),
                    new InformacaoPlanilha(10, 8, "Responsável"),
                    new InformacaoPlanilha(10, 9, "KPI"),
                    new InformacaoPlanilha(10, 10, "Prazo"),
                    new InformacaoPlanilha(10, 11, "Status (%)"),
                    new InformacaoPlanilha(10, 12, "Data Início"),
                    new InformacaoPlanilha(10, 13, "Data Fim"),
                    new InformacaoPlanilha(10, 14, "Dias p/ Resolução")
                };

                // Entry rows start at 11, right under the table header. The lambda captures inc
                // and advances it once per entry, so three entries fill rows 11, 12 and 13.
                int inc = 11;
                int qtdAtraso = 0;

                dados.ForEach(reg =>
                {
                    // The number spans columns 2 and 3, matching the merged "Nº" header.
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 2, reg.CodKpiFab.ToString(), new ExcelMergeCellClass
                    {
                        FirstCol = 2,
                        FirstRow = inc,
                        LastCol = 3,
                        LastRow = inc
                    }));
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 4, reg.DesEtapa));
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 5, reg.Problema));
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 6, reg.Solucao));
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 7, reg.Como));
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 8, reg.Responsavel));
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 9, reg.CodKpi));
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 10, reg.DtaPrazo, "dd/MM/yyyy"));
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 11, reg.Status));
                    // Counts every entry below 100 regardless of its deadline. A null Status
                    // compares as false and is not counted.
                    if (reg.Status < 100)
                        qtdAtraso++;
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 12, reg.DtaInicio, "dd/MM/yyyy"));
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 13, reg.DtaFim, "dd/MM/yyyy"));
                    // Whole days between start and end, blank when either date is missing. For
                    // example, a start on the 1st and an end on the 11th of the same month gives
                    // 10.
                    informacoesPlanilha.Add(new InformacaoPlanilha(inc, 14, (reg.DtaFim - reg.DtaInicio)?.Days));

                    inc++;
                });

                // For example, statuses 100, 40 and null give "1 de 3".
                informacoesPlanilha.Add(new InformacaoPlanilha(9, 13, $"{qtdAtraso} de {dados.Count}"));

                // Built from the concession account and the closing date formatted day/month/year.
                string nomeArquivo = $"Plano_Acao_{resumoPlanoAcao.ContaConcessao}_{dataFechamento.ToString("dd/MM/yyyy")}.xls";

                // Produces a single sheet named "Plan1" in XLS format. Any exception while
                // building it becomes one generic spreadsheet error.
                retorno = new()
                {
                    nomeArquivo = nomeArquivo,
                    arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(new PlanilhaExcel(ExcelFileExtension.XLS, new PlanilhaModel("Plan1", informacoesPlanilha)))
                };
            }
            catch
            {
                throw new BeltaroException("Erro na geração da planilha!");
            }
            #endregion Planilha

            #region Envio Email
            try
            {
                // The workbook goes as an attachment with MIME type application/vnd.ms-excel.
                var resultado = revendaModulo.EnviaEmail(request.Empresa, request.Revenda, request.EmailDestino, subjectPadrao, bodyPadrao,
                                                        retorno.nomeArquivo, false, retorno.arquivoExcel, new MimeKit.ContentType("application", "vnd.ms-excel"));

                // Success is read from the returned text, which must contain both the destination
                // address and "Email enviado"; otherwise that text is raised as the error.
                if (!resultado.Contains(request.EmailDestino) || !resultado.Contains("Email enviado"))
                {
                    throw new BeltaroException(resultado);
                }
            }
            catch (Exception ex)
            {
                // This also catches the exception thrown just above, so its text ends up after
                // "Erro:".
                throw new BeltaroException($"Erro ao realizar envio da planilha por e-mail! - Erro: {ex.Message}");
            }
            #endregion Envio Email

            // Reached only when closing, spreadsheet and email have all succeeded.
            return "Fechamento do KPI realizado com sucesso!";
        }

        /// <summary>
        /// Gathers the spreadsheet header data for one cycle. It reads the latest closing date, the
        /// concession account from the RENNOTIA parameters, the dealer name, city and state from
        /// GER_REVENDA, and three status counts built by appending filters to one count query.
        /// </summary>
        public RennotiaKpiRevendaResumoPlanoAcaoModel ObterResumoPlanoAcao(int empresa, int revenda, int codkpirev, IDbTransaction transaction = null)
        {
            RENNOTIAParametroModulo rennotiaRennotiaParametroModulo = new();
            RennotiaParametroModel parametrosModel;
            var funcoes = new FuncoesGerais();

            System.Data.DataSet dsResultado = null;


            // Null while the cycle has no closed rows.
            string queryMaxDataFechamento = @" select max(DTA_FECHAMENTO) 
                                               from RENNOTIA_KPI_REVENDA 
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and COD_KPI_REV = :codkpirev ";

            string queryCount = @" select count(COD_KPI_REV) 
                                    from RENNOTIA_KPI_REVENDA 
                                   where EMPRESA = :empresa 
                                     and REVENDA = :revenda 
                                     and COD_KPI_REV = :codkpirev ";

            // Overdue means the deadline falls before the date literal from
            // PreparaSqlGravaData(null) and the entry is not finished. The on-time filter below
            // uses >= on the same literal, so the two do not overlap.
            string queryMenorData = @" and DTA_PRAZO < " + 
                                      Utils.CNPComponentes.CNPUtils.PreparaSqlGravaData(null) +
                                      " and STATUS < 100 ";


            string queryMaiorIgualData = @" and DTA_PRAZO >= " + 
                                           Utils.CNPComponentes.CNPUtils.PreparaSqlGravaData(null) +
                                           " and STATUS < 100 ";

            // Finished entries are exactly 100; the first two filters take only entries below 100.
            string statusData = @" and STATUS = 100 ";

            RennotiaKpiRevendaResumoPlanoAcaoModel response = new();
            response.DtaUltimaAtualizacao = DbContext.ExecuteScalar<DateTime?>(queryMaxDataFechamento, new { empresa, revenda, codkpirev }, transaction);
            RennotiaParametroBaseModel rennotiaParametroBaseModel = new RennotiaParametroBaseModel();
            rennotiaParametroBaseModel.Empresa = empresa;
            rennotiaParametroBaseModel.Revenda = revenda;
            parametrosModel = rennotiaRennotiaParametroModulo.ObterRegistroRennotiaParametro(rennotiaParametroBaseModel, null);

            response.ContaConcessao = parametrosModel.ContaConcessao;

            // The filter is passed as finished SQL text. The lines below read the first returned
            // row, so a branch with no GER_REVENDA row would fail on Rows[0].
            dsResultado = funcoes.BuscaParametros(new String[] { "RAZAO_SOCIAL","CIDADE","UF" }, "GER_REVENDA", new String[] { $" EMPRESA = {empresa} and REVENDA = {revenda}" });

            // Joined with slashes as name/city/state.
            response.ConcessaoCidadeUF = dsResultado.Tables[0].Rows[0]["RAZAO_SOCIAL"] + "/" +
                                    dsResultado.Tables[0].Rows[0]["CIDADE"] + "/" +
                                    dsResultado.Tables[0].Rows[0]["UF"];

            response.Status.EmAtraso = DbContext.ExecuteScalar<int>(queryCount + queryMenorData, new { empresa, revenda, codkpirev }, transaction);
            response.Status.NoPrazo = DbContext.ExecuteScalar<int>(queryCount + queryMaiorIgualData, new { empresa, revenda, codkpirev }, transaction);
            response.Status.Concluidas = DbContext.ExecuteScalar<int>(queryCount + statusData, new { empresa, revenda, codkpirev }, transaction);
            // Total is the sum of the three counts, not a row count. Entries with null status or
            // null deadline fall in no group, so five entries with one null status give a Total of
            // 4.
            response.Status.Total = response.Status.EmAtraso + response.Status.NoPrazo + response.Status.Concluidas;

            return response;
        }
    }
}
