/*
 * Reads and maintains monthly sales targets and per-seller working-day calendars for one
 * Empresa/Revenda pair. It can read a summary across all sellers, read one seller's target and
 * calendar, create a seller calendar for a month, and update a day type, a day observation or the
 * target itself. A month is identified by the yyyyMM integer from ConverteDataParaBanco. Date
 * bounds go into the SQL as literals from CNPUtils.DataPSql, built for SQL Server or Oracle. Every
 * write opens a transaction through DbContext, commits it or rolls it back, and turns any failure
 * into a BeltaroException with HTTP 412. It then returns a fresh ObtemMetaCalendarioVendedor
 * result, so the caller always sees what was stored.
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Application.VEP.Modulo
{
    public class DefinicaoDeMetasModulo : BaseModulo
    {
        /// <summary>
        /// Returns the sellers that have function 'V' and a department whose identification is 'B'
        /// or 'T'. It also returns the month's summed targets for those same sellers and the count
        /// of working days from the general calendar. When the user lacks permission 522 it throws
        /// instead, before any query runs.
        /// </summary>
        public DefinicaoDeMetasResumoVendedoresModel ObtemDefinicaoDeMetasResumoVendedores(RequestMetaEVendedoresModel request)
        {
            // Selects the date literal syntax for CNPUtils.DataPSql; any provider that is not SQL
            // Server is given the Oracle form.
            var tipoBancoQueries = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            var funcoesGerais = new FuncoesGerais();

            // The permission result alone decides between the whole read path and the 412
            // exception at the end of the method.
            var permissaoUser = funcoesGerais.PermissaoFuncao(request.Usuario, 522);


            if (permissaoUser)
            {
                DefinicaoDeMetasResumoVendedoresModel response = new();

                // A missing date falls back to today, and the time part is dropped in both cases,
                // so the month key and the month bounds come from the day alone.
                var dataProcessamento = request.DataProcessamento.HasValue ? request.DataProcessamento.Value.Date : DateTime.Now.Date;

                // The key is the year times 100 plus the month, so any day in March yields the
                // year followed by 03, which is the form compared with ANO_MES.
                var anoMes = ConverteDataParaBanco(dataProcessamento);

                var sqlVendedores = @"SELECT
                              FV.VENDEDOR AS Vendedor,
                              FV.NOME AS Nome
                            FROM
                              FAT_VENDEDOR FV
                              INNER JOIN GER_DEPARTAMENTO GD ON(
                                GD.EMPRESA = FV.EMPRESA
                                AND GD.REVENDA = FV.REVENDA
                                AND GD.DEPARTAMENTO = FV.DEPARTAMENTO
                              )
                            WHERE
                              FV.EMPRESA = :Empresa
                              AND FV.REVENDA = :Revenda
                              AND FV.FUNCAO = 'V'
                              AND GD.IDENTIFICACAO IN('B', 'T')";

                // The whole request is passed as the parameter object, but only Empresa and
                // Revenda appear in the SQL. The seller filter is the same as in the summary query
                // below, so the totals cover exactly the listed sellers.
                response.Vendedores = DbContext.ObterLista<VendedorModel>(sqlVendedores, request);

                // An aggregate without GROUP BY always returns exactly one row. Obter therefore
                // gets a row even for a month with no targets, and in that case every sum is NULL.
                var sqlResumoMeta = @"SELECT
                          sum(
                            FAT_OBJETIVO_VENDEDOR.VAL_OBJETIVO
                          ) AS VendaObjetivo,
                          sum(
                            FAT_OBJETIVO_VENDEDOR.LUC_OBJETIVO_VALOR
                          ) AS LucroObjetivoValor,
                          sum(
                            FAT_OBJETIVO_VENDEDOR.META_MENSAL_CONTATOS
                          ) AS QuantidadeContatos
                        FROM
                          FAT_OBJETIVO_VENDEDOR FAT_OBJETIVO_VENDEDOR
                          INNER JOIN FAT_VENDEDOR FV ON (
                            FV.VENDEDOR = FAT_OBJETIVO_VENDEDOR.VENDEDOR
                            AND FV.EMPRESA = FAT_OBJETIVO_VENDEDOR.EMPRESA
                            AND FV.REVENDA = FAT_OBJETIVO_VENDEDOR.REVENDA
                          )
                          INNER JOIN GER_DEPARTAMENTO GD ON(
                            GD.EMPRESA = FV.EMPRESA
                            AND GD.REVENDA = FV.REVENDA
                            AND GD.DEPARTAMENTO = FV.DEPARTAMENTO
                          )
                        WHERE
                          FAT_OBJETIVO_VENDEDOR.EMPRESA = :Empresa
                          AND FAT_OBJETIVO_VENDEDOR.REVENDA = :Revenda
                          AND GD.IDENTIFICACAO IN ('B', 'T')
                          AND FV.FUNCAO = 'V'
                          AND FAT_OBJETIVO_VENDEDOR.ANO_MES = :anoMes";

                // anoMes is bound by its own name, matching the :anoMes placeholder. The request
                // object is not used here because it has no such member.
                var param = new { request.Empresa, request.Revenda, anoMes };

                response.ResumoMetas = DbContext.Obter<ResumoMetasModel>(sqlResumoMeta, param);

                // The processed date is written back so the client knows which month the totals
                // refer to, including when it defaulted to today.
                response.ResumoMetas.Data = dataProcessamento;

                // These two bounds frame the inclusive BETWEEN range used by the calendar query
                // below.
                var firstDayMonth = dataProcessamento.PrimeiroDia();

                var lastDayMonth = dataProcessamento.UltimoDia();

                // Counts working days as 1 for type 'N' and 0.5 for types '1' and '2'. Any other
                // type matches no CASE branch and yields NULL, which SUM skips. For example, 20
                // 'N' days plus 2 '1' days give 21. The dates are embedded as literals, so only
                // Empresa and Revenda are bound.
                sqlResumoMeta = $@"SELECT
                           SUM (
                             CASE
                               WHEN TIPO_DA_DATA LIKE 'N' THEN 1
                               WHEN TIPO_DA_DATA LIKE '1' THEN 0.5
                               WHEN TIPO_DA_DATA LIKE '2' THEN 0.5
                             END
                           ) AS DiasUteisMes
                         FROM
                           GER_CALENDARIO GC
                         WHERE
                           EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND GC.DTA_CALENDARIO BETWEEN ({CNPUtils.DataPSql(firstDayMonth, tipoBancoQueries)})
                           AND ({CNPUtils.DataPSql(lastDayMonth, tipoBancoQueries)})";

                var paramCalendario = new { request.Empresa, request.Revenda };

                // ResumoMetasModel is reused only to carry DiasUteisMes. The value is copied into
                // the summary already loaded, and the other totals are left as they were.
                response.ResumoMetas.DiasUteisMes = DbContext.Obter<ResumoMetasModel>(sqlResumoMeta, paramCalendario).DiasUteisMes;

                return response;
            }
            else
            {
                throw new BeltaroException("O usuário não tem permissão para exibir as configurações", httpCode: 412);
            }

        }

        /// <summary>
        /// Loads one seller's target row for the month and that seller's calendar days for the same
        /// month. It then sets legend colours and totals the working days. Every write method
        /// returns through this call.
        /// </summary>
        public MetaCalendarioVendedorModel ObtemMetaCalendarioVendedor(VendedorCalendarioModel request)
        {
            var tipoBancoQueries = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            MetaCalendarioVendedorModel response = new();

            // The same date drives both the yyyyMM key of the target row and the month bounds of
            // the calendar, so both parts always describe the same month.
            var anoMes = ConverteDataParaBanco(request.DataProcessamento);

            var firstDayMonth = request.DataProcessamento.PrimeiroDia();

            var lastDayMonth = request.DataProcessamento.UltimoDia();


            var sqlMetaVendedor = @"SELECT
                          VAL_OBJETIVO AS VendaObjetivo,
                          META_MENSAL_CONTATOS AS QuantidadeContatos,
                          LUC_OBJETIVO_VALOR AS LucroObjetivoValor,
                          LUC_OBJETIVO AS LucroObjetivo,
                          VAL_TICKET_MEDIO AS ValorTicketMedio
                        FROM
                          FAT_OBJETIVO_VENDEDOR
                        WHERE
                          EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND VENDEDOR = :Vendedor
                          AND ANO_MES = :anoMes";

            // The target is read from FAT_OBJETIVO_VENDEDOR by seller and month only, so it
            // reflects whatever AlteraMetaVendedor last wrote or inserted.
            response.MetaVendedor = DbContext.Obter<MetaVendedorModel>(sqlMetaVendedor, new { request.Empresa, request.Revenda, request.Vendedor, anoMes });

            sqlMetaVendedor = SqlCalendarioVendedor(firstDayMonth, lastDayMonth, tipoBancoQueries);
            // The result is the seller's own calendar, not the general one, so it is empty until
            // CriarCalendarioVendedor has run for this month.
            response.CalendarioVendedor = DbContext.ObterLista<DiaCalendarioVendedorModel>(sqlMetaVendedor, new { request.Empresa, request.Revenda, request.Vendedor });

            // Colours are set in place on the loaded list, so they must be assigned before the
            // list goes back in the response.
            PopulaCorLegenda(response.CalendarioVendedor);

            // The count comes from the seller's calendar, so a day changed through AlteraTipoDia
            // changes this total but not the general count in the summary method.
            response.DiasUteisVendedor = CalculaDiaUtilVendedor(response.CalendarioVendedor);

            return response;
        }

        /// <summary>
        /// Creates the seller's calendar for the month by copying the general calendar. When the
        /// general calendar has no days in that range, it generates weekdays as 'N' and weekends as
        /// 'F' instead. If the seller already has any day in the month, it throws a 412 error
        /// rather than adding more.
        /// </summary>
        public MetaCalendarioVendedorModel CriarCalendarioVendedor(VendedorCalendarioModel request)
        {
            var tipoBancoQueries = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            var firstDayMonth = request.DataProcessamento.PrimeiroDia();

            var lastDayMonth = request.DataProcessamento.UltimoDia();

            var sqlMetaVendedor = SqlCalendarioVendedor(firstDayMonth, lastDayMonth, tipoBancoQueries);
            // The existence check reads outside the transaction opened next, and uses the same
            // query and bounds as ObtemMetaCalendarioVendedor.
            var calendarioVendedor = DbContext.ObterLista<DiaCalendarioVendedorModel>(sqlMetaVendedor, new { request.Empresa, request.Revenda, request.Vendedor });

            DbTransaction transaction = DbContext.BeginTrasaction();

            // Only an empty month is filled. A partially filled month counts as already started.
            if (!calendarioVendedor.Any())
            {
                try
                {
                    // Copies every general-calendar day in the month range, including its type and
                    // ULTIMO_DIA, and stamps each copy with the seller's code in one statement.
                    sqlMetaVendedor = $@"INSERT INTO
                               GER_CALENDARIO_VENDEDOR (
                                   EMPRESA,
                                   REVENDA,
                                   DTA_CALENDARIO,
                                   VENDEDOR,
                                   TIPO_DA_DATA,
                                   ULTIMO_DIA
                               )
                             SELECT
                               GC.EMPRESA,
                               GC.REVENDA,
                               GC.DTA_CALENDARIO,
                               :Vendedor,
                               GC.TIPO_DA_DATA,
                               GC.ULTIMO_DIA
                             FROM
                               GER_CALENDARIO GC
                             WHERE
                               GC.EMPRESA = :Empresa
                               AND GC.REVENDA = :Revenda
                               AND GC.DTA_CALENDARIO BETWEEN ({CNPUtils.DataPSql(firstDayMonth, tipoBancoQueries)})
                               AND ({CNPUtils.DataPSql(lastDayMonth, tipoBancoQueries)})";

                    // Zero affected rows means the general calendar holds no days for this branch
                    // and month. That is the only case that triggers the generated fallback.
                    if (DbContext.Execute(sqlMetaVendedor, new { request.Empresa, request.Revenda, request.Vendedor }, transaction) == 0)
                    {
                        char diaTipoDia;

                        // In the fallback every day gets 'N' for ULTIMO_DIA, since nothing here
                        // marks a last day.
                        char ultimoDia = 'N';

                        var d = firstDayMonth;

                        sqlMetaVendedor = @"INSERT INTO
                                  GER_CALENDARIO_VENDEDOR (
                                    EMPRESA,
                                    REVENDA,
                                    DTA_CALENDARIO,
                                    VENDEDOR,
                                    TIPO_DA_DATA,
                                    ULTIMO_DIA
                                  )
                                VALUES
                                  (
                                    :Empresa,
                                    :Revenda,
                                    :data,
                                    :Vendedor,
                                    :tipoData,
                                    :ultimoDia
                                  )";
                        // The loop includes lastDayMonth and adds one day at a time, so a 30-day
                        // month inserts 30 rows. Only the weekday decides the type, and holidays
                        // are not known here.
                        while (d <= lastDayMonth)
                        {
                            if (d.DayOfWeek == DayOfWeek.Saturday || d.DayOfWeek == DayOfWeek.Sunday)
                            {
                                diaTipoDia = 'F';
                            }
                            else
                            {
                                diaTipoDia = 'N';
                            }

                            // Each row is bound separately inside the same transaction, so a
                            // failure on any day lands in the catch and rolls back the days
                            // already inserted.
                            DbContext.Execute(sqlMetaVendedor, new { request.Empresa, request.Revenda, request.Vendedor, data = d, tipoData = diaTipoDia, ultimoDia }, transaction);

                            d = d.AddDays(1);
                        }
                    }

                    // The commit covers either the copied rows or the generated rows, never a mix,
                    // because the fallback runs only when the copy inserted nothing.
                    DbContext.CommitTransaction();
                }
                catch (Exception)
                {
                    DbContext.RollbackTransaction();
                    // The original exception is discarded, and the caller receives only the fixed
                    // message with HTTP 412.
                    throw new BeltaroException("Não foi possível criar o calendário do vendedor", httpCode: 412);
                }
                // Re-reading gives the caller the new days with their colours and working-day
                // count, and the seller's target for the month.
                return ObtemMetaCalendarioVendedor(request);
            }
            else
            {
                throw new BeltaroException("O vendedor já tem um calendário iniciado", httpCode: 412);
            }
        }

        /// <summary>
        /// Sets TIPO_DA_DATA for one day of the seller's calendar and returns the refreshed view.
        /// </summary>
        public MetaCalendarioVendedorModel AlteraTipoDia(RequestVendedorModel request)
        {
            var tipoBanco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            // The time part is removed so the date literal names the day itself when compared for
            // equality with DTA_CALENDARIO.
            request.DataProcessamento = request.DataProcessamento.Date;

            var transaction = DbContext.BeginTrasaction();

            // The date goes in as a literal. TipoDoDia, Empresa, Revenda and Vendedor are bound by
            // name from the request.
            var sqlMetaVendedor = @"UPDATE
                           GER_CALENDARIO_VENDEDOR
                         SET
                           TIPO_DA_DATA = :TipoDoDia
                         WHERE
                           EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND DTA_CALENDARIO = " + CNPUtils.DataPSql(request.DataProcessamento, tipoBanco) + @"
                           AND VENDEDOR = :Vendedor";

            try
            {
                // The affected-row count is not read. A date that is not in the seller's calendar
                // therefore changes nothing, and the method still commits and returns normally.
                DbContext.Execute(sqlMetaVendedor, request, transaction);
                DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Não foi possível atualizar o tipo do dia", httpCode: 412);
            }

            // The request goes through ObtemMetaCalendarioVendedor, so the returned month is the
            // one holding the updated day.
            return ObtemMetaCalendarioVendedor(request);
        }

        /// <summary>
        /// Sets the observation of one day in the seller's calendar, using the same matching rules
        /// as AlteraTipoDia, and returns the refreshed view.
        /// </summary>
        public MetaCalendarioVendedorModel EditaObservacao(RequestVendedorObservacaoModel request)
        {
            string tipoBanco = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            // As in AlteraTipoDia, dropping the time part keeps the equality match on the day
            // only.
            request.DataProcessamento = request.DataProcessamento.Date;

            DbTransaction transaction = DbContext.BeginTrasaction();

            var sqlMetaVendedor = @"UPDATE
                           GER_CALENDARIO_VENDEDOR
                         SET
                           OBSERVACAO = :Observacao
                         WHERE
                           EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND DTA_CALENDARIO = " + CNPUtils.DataPSql(request.DataProcessamento, tipoBanco) + @"
                           AND VENDEDOR = :Vendedor";

            try
            {
                // Observacao and the key columns are bound from the request. As with the day type,
                // an unmatched date updates nothing and still commits.
                DbContext.Execute(sqlMetaVendedor, request, transaction);
                DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Não foi possível editar a observação", httpCode: 412);
            }

            return ObtemMetaCalendarioVendedor(request);
        }

        /// <summary>
        /// Writes the seller's target for the month. It tries an update first and inserts a new row
        /// when none exists, both inside one transaction.
        /// </summary>
        public MetaCalendarioVendedorModel AlteraMetaVendedor(RequestAlteraMetaVendedor request)
        {
            DateTime dataProcessamento = request.DataProcessamento.Date;

            var anoMes = ConverteDataParaBanco(dataProcessamento);

            var double1 = request.VendaObjetivo;

            // LucroObjetivo is treated as a percentage. For example, VendaObjetivo 50000 with
            // LucroObjetivo 12.5 gives 50000 × 0.125 = 6250 for LUC_OBJETIVO_VALOR.
            var double2 = request.LucroObjetivo / 100;

            // This runs before the try block, so an exception from the arithmetic or the decimal
            // cast escapes without the 412 wrapping.
            decimal? lucroObjetivoValor = (decimal)(double1 * double2);

            DbTransaction transaction = DbContext.BeginTrasaction();

            var sqlMetaVendedor = @"UPDATE
                          FAT_OBJETIVO_VENDEDOR
                        SET
                          VAL_OBJETIVO = :VendaObjetivo,
                          LUC_OBJETIVO = :LucroObjetivo,
                          LUC_OBJETIVO_VALOR = :lucroObjetivoValor,
                          META_MENSAL_CONTATOS = :QuantidadeContatos,
                          VAL_TICKET_MEDIO = :ValorTicketMedio
                        WHERE
                          EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND VENDEDOR = :Vendedor
                          AND ANO_MES = :anoMes";

            try
            {
                // The derived profit value is sent together with the raw percentage, so both
                // columns stay consistent for the month.
                var result = DbContext.Execute(sqlMetaVendedor,
                                               new
                                               {
                                                   request.VendaObjetivo,
                                                   request.LucroObjetivo,
                                                   lucroObjetivoValor,
                                                   request.QuantidadeContatos,
                                                   request.ValorTicketMedio,
                                                   request.Empresa,
                                                   request.Revenda,
                                                   request.Vendedor, 
                                                   anoMes
                                               },
                                               transaction);

                // Zero updated rows means the seller has no target row for that month yet. The
                // insert reuses this transaction, so both statements commit or roll back together.
                if (result == 0)
                {
                    InsereMetaVendedor(request, anoMes, lucroObjetivoValor, transaction);
                }

                DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction();
                throw new BeltaroException("Não foi possível alterar as metas do vendedor", httpCode: 412);
            }

            return ObtemMetaCalendarioVendedor(request);
        }

        /// <summary>
        /// Builds the query for one seller's calendar days in an inclusive date range. The bounds
        /// are embedded as literals for the given provider, and Empresa, Revenda and Vendedor stay
        /// bound parameters.
        /// </summary>
        private string SqlCalendarioVendedor(DateTime primeiroDiaMes, DateTime ultimoDiaMes, string bancoDeDados)
        {
            return $@"SELECT
                        GCV.DTA_CALENDARIO AS DiaDoMes,
                        GCV.TIPO_DA_DATA AS TipoDoDia,
                        GCV.OBSERVACAO AS Observacao
                      FROM
                        GER_CALENDARIO_VENDEDOR GCV
                      WHERE
                        GCV.EMPRESA = :Empresa
                        AND GCV.REVENDA = :Revenda
                        AND GCV.VENDEDOR = :Vendedor
                        AND GCV.DTA_CALENDARIO BETWEEN ({CNPUtils.DataPSql(primeiroDiaMes, bancoDeDados)})
                        AND ({CNPUtils.DataPSql(ultimoDiaMes, bancoDeDados)})";
        }

        private int ConverteDataParaBanco(DateTime data)
        {
            // The yyyyMM format gives six digits, so parsing it always yields an integer key, such
            // as the year followed by 03 for March.
            return int.Parse(data.ToString("yyyyMM"));
        }

        /// <summary>
        /// Uses the same weights as the SQL CASE in the summary: 'N' counts 1, '1' and '2' count
        /// 0.5, and 'F' or any other code counts 0. An empty list returns 0.
        /// </summary>
        private double CalculaDiaUtilVendedor(List<DiaCalendarioVendedorModel> dias)
        {
            double diasUteisVendedor = 0;
            if (dias.Any())
            {
                foreach (DiaCalendarioVendedorModel dia in dias)
                {
                    if (dia.TipoDoDia == '1' || dia.TipoDoDia == '2')
                    {
                        diasUteisVendedor += 0.5;
                    }
                    else if (dia.TipoDoDia == 'N')
                    {
                        diasUteisVendedor++;
                    }
                }
            }

            return diasUteisVendedor;
        }

        /// <summary>
        /// Joins the caller's transaction when one is passed. Otherwise it opens its own and
        /// commits or rolls back only that one.
        /// </summary>
        private void InsereMetaVendedor(RequestAlteraMetaVendedor request, int anoMes, decimal? lucroObjetivoValor, DbTransaction transaction = null)
        {
            bool fazerCommitRollback = false;
            if (transaction == null)
            {
                transaction = DbContext.BeginTrasaction();
                fazerCommitRollback = true;
            }

            var sqlMetaVendedor = @"INSERT INTO
                          FAT_OBJETIVO_VENDEDOR (
                            EMPRESA,
                            REVENDA,
                            VENDEDOR,
                            ANO_MES,
                            VAL_OBJETIVO,
                            LUC_OBJETIVO,
                            LUC_OBJETIVO_VALOR,
                            META_MENSAL_CONTATOS,
                            VAL_TICKET_MEDIO
                          )
                        VALUES
                          (
                            :Empresa,
                            :Revenda,
                            :Vendedor,
                            :anoMes,
                            :VendaObjetivo,
                            :LucroObjetivo,
                            :lucroObjetivoValor,
                            :QuantidadeContatos,
                            :ValorTicketMedio
                          )";

            try
            {
                DbContext.Execute(sqlMetaVendedor,
                                  new
                                  {
                                      request.Empresa,
                                      request.Revenda,
                                      request.Vendedor,
                                      anoMes,
                                      request.VendaObjetivo,
                                      request.LucroObjetivo,                                      
                                      lucroObjetivoValor,
                                      request.QuantidadeContatos,
                                      request.ValorTicketMedio
                                  },
                                  transaction);
                // When the transaction belongs to the caller, committing is left to the caller.
                // AlteraMetaVendedor relies on this so its update and insert commit together.
                if (fazerCommitRollback)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception)
            {
                if (fazerCommitRollback)
                {
                    DbContext.RollbackTransaction();
                }
                // Rethrowing keeps the original exception, and the calling method decides how to
                // report it.
                throw;
            }
        }

        /// <summary>
        /// Sets a hex colour for each known day type: white for 'N', red for 'F', yellow for '1'
        /// and green for '2'. Any other code leaves NomeCorLegenda unchanged.
        /// </summary>
        private void PopulaCorLegenda(List<DiaCalendarioVendedorModel> dias)
        {
            foreach (DiaCalendarioVendedorModel dia in dias)
            {
                switch (dia.TipoDoDia)
                {

                    case 'N':
                        dia.NomeCorLegenda = "#FFFFFF";
                        break;
                    case 'F':
                        dia.NomeCorLegenda = "#FF0000";
                        break;
                    case '1':
                        dia.NomeCorLegenda = "#FFFF00";
                        break;
                    case '2':
                        dia.NomeCorLegenda = "#00FF00";
                        break;
                }
            }
        }
    }
}
