/*
 * Reads and writes tool movements in OFI_MOVIMENTO_FERRAMENTA, where a requisition row ('R')
 * records how many units a mechanic took and how many of them came back, and adjusts the matching
 * OFI_FERRAMENTA totals. Queries list outstanding requisitions as QUANTIDADE minus QTD_DEVOLVIDA,
 * select movements by key or by filters, and feed a romaneio (tool slip) report. The report
 * follows a fixed order: ObterListaFerramentasRomaneio reads the rows, then PosImpressao stamps
 * the same range as emitted. Writes that take a transaction argument pass it to every statement,
 * so several changes can be committed or rolled back together.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System;
using RestSharp.Extensions;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Every row of OFI_MOVIMENTO_FERRAMENTA is addressed here by EMPRESA, REVENDA, FERRAMENTA and
    /// DTA_MOVIMENTO, which every single-row read, update and delete below matches on.
    /// </summary>
    public class OfiMovimentoFerramentaModulo : BaseModulo
    {
        private readonly OfiFerramentaModulo ofiFerramentaModulo;
        private readonly OfiOrdemServicoModulo ofiOrdemServicoModulo;
        private readonly OfiMecanicoModulo ofiMecanicoModulo;

        #region SELECT AND UPDATE STRINGS

        /// <summary>
        /// Column list mapping OFI_MOVIMENTO_FERRAMENTA columns onto the movement model's property
        /// names, with no WHERE clause.
        /// </summary>
        public const string GetSelectString = @"select EMPRESA as Empresa,
                            REVENDA as Revenda,
                            FERRAMENTA as Ferramenta,
                            DTA_MOVIMENTO as DtaMovimento,
                            TIPO_TRANSACAO as TipoTransacao,
                            MECANICO as Mecanico,
                            NRO_OS as NroOs,
                            QUANTIDADE as Quantidade,
                            QTD_REAL_ANT as QtdRealAnt,
                            QTD_ALOCADA_ANT as QtdAlocadaAnt,
                            QTD_DEVOLVIDA as QtdDevolvida,
                            ROMANEIO_EMITIDO as RomaneioEmitido,
                            OBSERVACAO as Observacao,
                            COND_FERRAMENTA as CondFerramenta
                       from OFI_MOVIMENTO_FERRAMENTA";

        /// <summary>
        /// Update of the editable movement columns with no WHERE clause; any caller must append its
        /// own key filter.
        /// </summary>
        public const string GetUpdateString = @"Update OFI_MOVIMENTO_FERRAMENTA
                        set TIPO_TRANSACAO = :TipoTransacao,
                            MECANICO = :Mecanico,
                            NRO_OS = :NroOs,
                            QUANTIDADE = :Quantidade,
                            OBSERVACAO = :Observacao,
                            COND_FERRAMENTA = :CondFerramenta";
        #endregion

        /// <summary>
        /// Chains to the other constructor with a null context, so construction goes through a
        /// single path.
        /// </summary>
        public OfiMovimentoFerramentaModulo() : this(null) {}

        /// <summary>
        /// OfiFerramentaModulo gets this module's DbContext; the order-service and mechanic modules
        /// are built with their parameterless constructors.
        /// </summary>
        public OfiMovimentoFerramentaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.ofiFerramentaModulo = new OfiFerramentaModulo(DbContext);
            this.ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            this.ofiMecanicoModulo = new OfiMecanicoModulo();
        }

        /// <summary>
        /// Lists the tools a mechanic still holds: requisition rows whose returned count is below
        /// the quantity taken, joined to the tool table for the description.
        /// </summary>
        public List<GetMovimentoFerramentaResponseModel> GetMovimentoFerramenta(GetMovimentoFerramentaRequestModel pFiltro)
        {
            // Company, store and mechanic are required; a zero in any of them raises
            // BeltaroException with status 412 before any SQL runs.
            if (pFiltro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412); 
            }

            if (pFiltro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }

            if (pFiltro.Mecanico == 0)
            {
                throw new BeltaroException("Nenhum Mecânico informado!", null, 412);
            }

            var cmdSqlSelecao = "";
            // Qtd is the outstanding amount, for example 5 taken minus 2 returned gives 3, and
            // rows with nothing outstanding are left out.
            cmdSqlSelecao = @"SELECT M.FERRAMENTA Ferramenta
									,F.DES_FERRAMENTA DesFerramenta
									,(M.QUANTIDADE - M.QTD_DEVOLVIDA) Qtd
								FROM OFI_MOVIMENTO_FERRAMENTA M
									,OFI_FERRAMENTA F
								WHERE M.EMPRESA = F.EMPRESA
									AND M.REVENDA = F.REVENDA
									AND M.FERRAMENTA = F.FERRAMENTA
									AND M.EMPRESA = :Empresa
									AND M.REVENDA = :Revenda
									AND M.MECANICO = :Mecanico
									AND M.TIPO_TRANSACAO = 'R'
									AND M.QTD_DEVOLVIDA < M.QUANTIDADE";

            // The filter text becomes a prefix match by appending "%" to the caller's own object:
            // "CH" becomes "CH%" and matches every code starting with CH.
            if (!string.IsNullOrWhiteSpace(pFiltro.Ferramenta))
            {
                pFiltro.Ferramenta = pFiltro.Ferramenta + "%";
                cmdSqlSelecao += " AND M.FERRAMENTA LIKE :Ferramenta";
            }

            // Same prefix rule for the description, also written back into pFiltro.
            if (!string.IsNullOrWhiteSpace(pFiltro.DesFerramenta))
            {
                pFiltro.DesFerramenta = pFiltro.DesFerramenta + "%";
                cmdSqlSelecao += " AND F.DES_FERRAMENTA LIKE :DesFerramenta";
            }

            cmdSqlSelecao += " ORDER BY M.FERRAMENTA";

            // pFiltro is the parameter object, so only the properties named in the SQL (Empresa,
            // Revenda, Mecanico and the optional filters) are bound.
            return DbContext.ObterLista<GetMovimentoFerramentaResponseModel>(cmdSqlSelecao, pFiltro);
        }

        /// <summary>
        /// Adds qtde to the returned count of one movement, so a row with QTD_DEVOLVIDA 1 and qtde
        /// 2 ends at 3; the passed transaction lets this join a larger return operation.
        /// </summary>
        public void AtualizarQtdeDevolvidaNoMovimento(int empresa, int revenda, string ferramenta, DateTime dtaMovimento, int qtde, DbTransaction dbTransaction = null)
        {
            var sql = @"Update OFI_MOVIMENTO_FERRAMENTA set QTD_DEVOLVIDA = QTD_DEVOLVIDA + :qtde
                          where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and FERRAMENTA = :ferramenta
                            and DTA_MOVIMENTO = :dtaMovimento";

            DbContext.Execute(sql, new { empresa, revenda, ferramenta, dtaMovimento, qtde }, dbTransaction);
        }

        /// <summary>
        /// Rewrites type, mechanic, OS, quantity, note and condition of one movement found by its
        /// key. Only the movement row is touched.
        /// </summary>
        public void AlterarRequisicao(OfiMovimentoFerramentaUpdateModel request)
        {
            var sql = @"Update OFI_MOVIMENTO_FERRAMENTA
                        set TIPO_TRANSACAO = :TipoTransacao,
                            MECANICO = :Mecanico,
                            NRO_OS = :NroOs,
                            QUANTIDADE = :Quantidade,
                            OBSERVACAO = :Observacao,
                            COND_FERRAMENTA = :CondFerramenta where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and FERRAMENTA = :Ferramenta
                           and DTA_MOVIMENTO = :DtaMovimento";

            DbContext.Execute(sql, request);
        }

        /// <summary>
        /// Removes a movement in three steps on the given transaction: undo its returned count on
        /// the requisition rows, correct the tool totals, then delete the row itself.
        /// </summary>
        public void ProcessaExclusaoRequisicao(OfiMovimentoFerramentaModel movimento, IDbTransaction transaction = null)
        {
            // Subtracts QtdDevolvida from every open requisition of this tool for the same
            // company, store and mechanic that also matches the OS.
            var sql = @"Update OFI_MOVIMENTO_FERRAMENTA
                               set QTD_DEVOLVIDA  = QTD_DEVOLVIDA - :QtdDevolvida
                             where EMPRESA        = :Empresa
                               and REVENDA        = :Revenda
                               and FERRAMENTA     = :Ferramenta
                               and MECANICO       = :Mecanico
                               and TIPO_TRANSACAO = 'R'";

            // A null OS needs IS NULL, because "NRO_OS = null" is never true in SQL and would
            // match nothing.
            if (movimento.NroOs == null)
            { sql += " and NRO_OS is null"; }
            else
            { sql += " and NRO_OS = :NroOs"; }

            DbContext.Execute(sql, new
            {
                movimento.Empresa,
                movimento.Revenda,
                movimento.Ferramenta,
                movimento.Mecanico,
                movimento.NroOs,
                movimento.QtdDevolvida
            }, transaction);

            var setQtdAlocada = string.Empty;

            // A requisition being removed frees its units: QTD_ALOCADA drops by Quantidade. Any
            // other type adds QtdDevolvida back to QTD_ALOCADA instead.
            if (movimento.TipoTransacao == 'R')
            { setQtdAlocada = " QTD_ALOCADA = QTD_ALOCADA - :Quantidade"; }
            else
            {
                setQtdAlocada = " QTD_ALOCADA = QTD_ALOCADA + :QtdDevolvida";

                // For a return in condition 'D' the damaged count also drops; COALESCE makes a
                // null count act as 0, so a return of 3 leaves QTD_DANIFICADA at -3 from null.
                if (movimento.CondFerramenta == 'D')
                { setQtdAlocada += ", QTD_DANIFICADA = COALESCE(QTD_DANIFICADA, 0) - :QtdDevolvida"; }
            }

            sql = @"Update OFI_FERRAMENTA
                            set " + setQtdAlocada + @"
                          where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and FERRAMENTA = :Ferramenta";

            // Quantidade and QtdDevolvida are both bound because the SET text holds only one of
            // them, depending on the branch above.
            DbContext.Execute(sql, new { movimento.Empresa, movimento.Revenda, movimento.Ferramenta, movimento.Quantidade, movimento.QtdDevolvida }, transaction);

            // The delete runs last, after both totals use the movement's values, and is keyed by
            // date.
            sql = @" Delete from OFI_MOVIMENTO_FERRAMENTA
                          where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and FERRAMENTA = :Ferramenta
                            and DTA_MOVIMENTO = :DtaMovimento";

            DbContext.Execute(sql, new { movimento.Empresa, movimento.Revenda, movimento.Ferramenta, movimento.DtaMovimento }, transaction);
        }

        /// <summary>
        /// Forwards the four key fields of the request to ObterMovimentoFerramenta.
        /// </summary>
        public OfiMovimentoFerramentaModel ObterRequisicao(GetMovimentoFerramenta request)
        { return ObterMovimentoFerramenta(request.Empresa, request.Revenda, request.Ferramenta, request.DtaMovimento); }

        /// <summary>
        /// Reads one movement by its key.
        /// </summary>
        public OfiMovimentoFerramentaModel ObterMovimentoFerramenta(int empresa, int revenda, string ferramenta, DateTime dtaMovimento)
        {
            var sql = @"select EMPRESA as Empresa,
                            REVENDA as Revenda,
                            FERRAMENTA as Ferramenta,
                            DTA_MOVIMENTO as DtaMovimento,
                            TIPO_TRANSACAO as TipoTransacao,
                            MECANICO as Mecanico,
                            NRO_OS as NroOs,
                            QUANTIDADE as Quantidade,
                            QTD_REAL_ANT as QtdRealAnt,
                            QTD_ALOCADA_ANT as QtdAlocadaAnt,
                            QTD_DEVOLVIDA as QtdDevolvida,
                            ROMANEIO_EMITIDO as RomaneioEmitido,
                            OBSERVACAO as Observacao,
                            COND_FERRAMENTA as CondFerramenta
                       from OFI_MOVIMENTO_FERRAMENTA  where EMPRESA = :empresa
                            and REVENDA = :revenda
                            and FERRAMENTA = :ferramenta
                            and DTA_MOVIMENTO = :dtaMovimento";

            return DbContext.Obter<OfiMovimentoFerramentaModel>(sql, new { empresa, revenda, ferramenta, dtaMovimento });
        }

        /// <summary>
        /// Rows for the tool slip of one mechanic, transaction type and date range, with the tool's
        /// description and location.
        /// </summary>
        public List<OfiMovimentoFerramentaRequisitadaModel> ObterListaFerramentasRomaneio(ImpressaoRomaneioRequestModel parametro)
        {
            string sql = @"select M.FERRAMENTA Ferramenta, 
                               F.DES_FERRAMENTA DesFerramenta, 
                               M.DTA_MOVIMENTO DtaMovimento,
                               SUM(M.QUANTIDADE) Quantidade, 
                               M.NRO_OS NroOs, 
                               F.LOCACAO Locacao, 
                               M.OBSERVACAO Observacao
                          from OFI_MOVIMENTO_FERRAMENTA M, 
                               OFI_FERRAMENTA F
                         where M.EMPRESA = F.EMPRESA
                           and M.REVENDA = F.REVENDA
                           and M.FERRAMENTA = F.FERRAMENTA
                           and M.EMPRESA = :Empresa
                           and M.REVENDA = :Revenda
                           and M.MECANICO = :Mecanico
                           and M.TIPO_TRANSACAO = :TipoRomaneio
                           and M.DTA_MOVIMENTO between :DataInicial
                           and :DataFinal";

            // Reimpressao 'N' keeps only rows not yet emitted; any other value also returns rows
            // already printed.
            if (parametro.Reimpressao == 'N')
            { sql += @" and M.ROMANEIO_EMITIDO = 'N'"; }

            // M.QUANTIDADE is in the GROUP BY, so SUM only merges rows equal in every listed
            // column: two identical rows of 2 become one row of 4, while rows of 2 and 3 stay
            // apart.
            sql += " group by M.FERRAMENTA, F.DES_FERRAMENTA, M.DTA_MOVIMENTO, M.QUANTIDADE, M.NRO_OS, F.LOCACAO, M.OBSERVACAO " +
                       "order by M.FERRAMENTA";

            return DbContext.ObterLista<OfiMovimentoFerramentaRequisitadaModel>(sql, 
                                                                new {parametro.Empresa, 
                                                                     parametro.Revenda, 
                                                                     parametro.Mecanico, 
                                                                     parametro.TipoRomaneio, 
                                                                     parametro.DataInicial, 
                                                                     parametro.DataFinal });
        }

        /// <summary>
        /// Marks as emitted ('S') the rows that the unprinted slip query selects for the same
        /// parameters, so the next slip without reprint skips them.
        /// </summary>
        public void PosImpressao(ImpressaoRomaneioRequestModel parametro)
        {
            string sql = @"Update OFI_MOVIMENTO_FERRAMENTA
                           set ROMANEIO_EMITIDO = 'S'
                         where EMPRESA = :Empresa
                           and REVENDA = :Revenda
                           and MECANICO = :Mecanico
                           and TIPO_TRANSACAO = :TipoRomaneio
                           and DTA_MOVIMENTO between :DataInicial 
                           and :DataFinal
                           and ROMANEIO_EMITIDO = 'N'";

            DbContext.Execute(sql, new 
                                    { parametro.Empresa, 
                                    parametro.Revenda, 
                                    parametro.Mecanico, 
                                    parametro.TipoRomaneio, 
                                    parametro.DataInicial, 
                                    parametro.DataFinal });
        }

        /// <summary>
        /// Searches movements of a company and store, optionally by date range, tool code or
        /// description prefix, and damaged returns.
        /// </summary>
        public List<OfiMovimentoFerramentaListaModel> ObterListaRequisicaoFerramenta(ConsultaRequisicaoFerramentasRequestModel request)
        {
            var sql = @"
                select 
                    mf.EMPRESA as Empresa,
                    mf.REVENDA as Revenda,
                    mf.FERRAMENTA as Ferramenta,
                    f.DES_FERRAMENTA as DesFerramenta,
                    mf.DTA_MOVIMENTO as DtaMovimento,
                    mf.TIPO_TRANSACAO as TipoTransacao,
                    mf.MECANICO as Mecanico,
                    mf.NRO_OS as NroOs,
                    mf.QUANTIDADE as Quantidade,
                    mf.QTD_REAL_ANT as QtdRealAnt,
                    mf.QTD_ALOCADA_ANT as QtdAlocadaAnt,
                    mf.QTD_DEVOLVIDA as QtdDevolvida,
                    mf.ROMANEIO_EMITIDO as RomaneioEmitido,
                    mf.OBSERVACAO as Observacao,
                    mf.COND_FERRAMENTA as CondFerramenta
                from 
                    OFI_MOVIMENTO_FERRAMENTA mf
                join 
                    OFI_FERRAMENTA f on (mf.EMPRESA = f.EMPRESA AND mf.REVENDA = f.REVENDA and mf.FERRAMENTA = f.FERRAMENTA)
                where 
                    mf.EMPRESA = :Empresa
                    and mf.REVENDA = :Revenda";

            // The start date is moved to 00:00:01 of its day and the end date to 23:59:00 of its
            // day, and both are written back into the request.
            if (request.DataInicial != null)
                request.DataInicial = new DateTime(request.DataInicial.Value.Year, request.DataInicial.Value.Month, request.DataInicial.Value.Day, 0, 0, 1);

            if (request.DataFinal != null)
                request.DataFinal = new DateTime(request.DataFinal.Value.Year, request.DataFinal.Value.Month, request.DataFinal.Value.Day, 23, 59, 00);

            // One bound gives an open range and two give a closed one; in every case rows with a
            // null DTA_MOVIMENTO are also kept by the OR.
            if (request.DataInicial != null || request.DataFinal != null) 
            { 
                string condicional = string.Empty;

                if (request.DataInicial != null && request.DataFinal != null)
                    condicional = @"(mf.DTA_MOVIMENTO >= :DataInicial and mf.DTA_MOVIMENTO <= :DataFinal)";
                else
                    condicional = request.DataInicial != null ? @"mf.DTA_MOVIMENTO >= :DataInicial" : @"mf.DTA_MOVIMENTO <= :DataFinal";

                sql = sql + " and ( " + condicional + " or mf.DTA_MOVIMENTO IS NULL)";
            }

            // Prefix match as in GetMovimentoFerramenta: "%" is appended to the request's own
            // field.
            if (request.Ferramenta.HasValue())
            {
                request.Ferramenta += "%";
                sql += " and mf.FERRAMENTA like :Ferramenta";
            }

            if (request.Descricao.HasValue())
            {
                request.Descricao += "%";
                sql += " and f.DES_FERRAMENTA like :Descricao";
            }

            // A null DevolucaoFerramentasDanificadas is treated as false. When
            // true, only returns of damaged tools ('D' / 'D') are listed.
            if (request.DevolucaoFerramentasDanificadas == true)
            {
                sql += @" and mf.TIPO_TRANSACAO = 'D'
                          and mf.COND_FERRAMENTA = 'D'";
            }

            // Sorting by tool and then date groups each tool's movements in time order.
            sql += @" order by mf.FERRAMENTA, mf.DTA_MOVIMENTO";

            return DbContext.ObterLista<OfiMovimentoFerramentaListaModel>(sql,
                    new { request.Empresa, 
                        request.Revenda, 
                        request.DataInicial, 
                        request.DataFinal, 
                        request.Ferramenta, 
                        request.Descricao });
        }

        /// <summary>
        /// Inserts a movement with all fourteen columns taken from the model's properties of the
        /// same names; dbTransaction lets it share the caller's transaction.
        /// </summary>
        public void InserirMovimento(OfiMovimentoFerramentaModel movimento, DbTransaction dbTransaction = null)
        {
            var sql = @"Insert into OFI_MOVIMENTO_FERRAMENTA (
                                     EMPRESA,
                                     REVENDA,
                                     FERRAMENTA,
                                     DTA_MOVIMENTO,
                                     TIPO_TRANSACAO,
                                     MECANICO,
                                     NRO_OS,
                                     QUANTIDADE,
                                     QTD_REAL_ANT,
                                     QTD_ALOCADA_ANT,
                                     QTD_DEVOLVIDA,
                                     ROMANEIO_EMITIDO,
                                     OBSERVACAO,
                                     COND_FERRAMENTA) values (
                                     :Empresa,
                                     :Revenda,
                                     :Ferramenta,
                                     :DtaMovimento,
                                     :TipoTransacao,
                                     :Mecanico,
                                     :NroOs,
                                     :Quantidade,
                                     :QtdRealAnt,
                                     :QtdAlocadaAnt,
                                     :QtdDevolvida,
                                     :RomaneioEmitido,
                                     :Observacao,
                                     :CondFerramenta)";
            DbContext.Execute(sql, movimento, dbTransaction);
        }
		
        /// <summary>
        /// Like GetMovimentoFerramenta without the text filters or validation, adding date, OS and
        /// note; Quantidade here is already the outstanding amount.
        /// </summary>
        public List<OfiMovimentoFerramentaRequisitadaModel> ObterFerramentasRequisitadas(int empresa, int revenda, int mecanico)
        {
            string sql = @"Select M.FERRAMENTA as Ferramenta, 
                                F.DES_FERRAMENTA as DesFerramenta, 
                                M.DTA_MOVIMENTO as DtaMovimento, 
                               (M.QUANTIDADE - M.QTD_DEVOLVIDA) as Quantidade, 
                                M.NRO_OS as NroOs, 
                                M.OBSERVACAO as Observacao
                           from OFI_MOVIMENTO_FERRAMENTA M, OFI_FERRAMENTA F 
                          where M.EMPRESA = F.EMPRESA 
                            and M.REVENDA = F.REVENDA 
                            and M.FERRAMENTA = F.FERRAMENTA 
                            and M.EMPRESA = :empresa
                            and M.REVENDA = :revenda
                            and M.MECANICO = :mecanico
                            and M.TIPO_TRANSACAO = 'R' 
                            and M.QTD_DEVOLVIDA < M.QUANTIDADE 
                          order by M.FERRAMENTA";

            return DbContext.ObterLista<OfiMovimentoFerramentaRequisitadaModel>(sql, new { empresa, revenda, mecanico });
        }

        /// <summary>
        /// Returns a tool code from a requisition on this OS that still has units out. COALESCE
        /// counts a null returned amount as 0, so a row with quantity 2 and no returns matches.
        /// </summary>
        public string ObtemFerramentaPorOs(int nroOs, IDbTransaction transaction = null)
        {
            return DbContext.Obter<string>(@"SELECT FERRAMENTA
                                               from OFI_MOVIMENTO_FERRAMENTA
                                              where NRO_OS = :nroOs
                                                and TIPO_TRANSACAO = 'R'
                                                and QUANTIDADE <> COALESCE(QTD_DEVOLVIDA, 0)", new { nroOs }, transaction);
        }
        /// <summary>
        /// Returns quantity minus returned for a movement of the given type on this OS.
        /// QTD_DEVOLVIDA is not passed through COALESCE, so a row where it is null fails the
        /// &lt;&gt; test and is not matched.
        /// </summary>
        public int ObterQtdNaoDevolvida(int nroOs, char tipoTransacao = 'R')
        {
            var sql = @" select QUANTIDADE - QTD_DEVOLVIDA
                               from OFI_MOVIMENTO_FERRAMENTA
                              where NRO_OS = :nroOs
                                and TIPO_TRANSACAO = :tipoTransacao
                                and QUANTIDADE <> QTD_DEVOLVIDA ";

            return DbContext.ObterScalar<int>(sql, new { nroOs, tipoTransacao });
        }
    }
}
