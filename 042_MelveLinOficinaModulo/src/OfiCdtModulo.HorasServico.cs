/*
 * Reads and updates rows of OFI_CDT for one company, dealer (REVENDA) and mechanic, keyed by start
 * time (DTA_INICIO) and service-order data. Each method that filters by date asks
 * DbContext.IsSqlServer() for the dialect name and passes it to CNPUtils.DataHoraPSql, which
 * writes the date straight into the SQL text. All other values are bound as named parameters from
 * an anonymous object or a DadosCdtModel. Most methods accept an optional transaction, so a caller
 * can run a read and the zeroing updates in the same unit of work. ObterHoraServicoCdt and
 * AtualizaHoraServicoCdt use the same WHERE window, so the first reads exactly the rows the second
 * zeroes.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Returns the open entry (SITUACAO 'A') of this mechanic that starts exactly at DataInicio
        /// and yields its end date and real hours. The start time must match to the full date and
        /// time written by DataHoraPSql.
        /// </summary>
        public InclusaoCdtModel ObterDadosCdtAberto(int Empresa, int Revenda, int Mecanico, DateTime DataInicio, IDbTransaction dbTransaction = null)
        {
            // Any context that is not SQL Server is treated as Oracle, so the date literal is
            // always formatted for one of these two dialects.
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            string sqlquery = $@" SELECT DTA_ENCERRAMENTO DataEncerramento,
                                HORA_REAL HoraReal
                         FROM OFI_CDT
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND MECANICO = :Mecanico
                           AND DTA_INICIO = {CNPUtils.DataHoraPSql(DataInicio, banco)}
                           AND SITUACAO = 'A' ";

            return DbContext.Obter<InclusaoCdtModel>(sqlquery, new { Empresa, Revenda, Mecanico, DataInicio }, dbTransaction);
        }

        public List<InclusaoCdtModel> ObterListaDadosCdt(DadosCdtModel Filtro, IDbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            // The sequence filter is added only for a positive Sequencia. For example, Sequencia 2
            // returns only sequence 2 at that start time, while 0 or a negative value returns
            // every sequence starting then.
            var sequencia = Filtro.Sequencia > 0 ? " AND SEQUENCIA = :Sequencia " : "";

            string sqlquery = $@" SELECT EMPRESA Empresa,
                                 REVENDA Revenda,
                                 MECANICO Mecanico,
                                 SEQUENCIA Sequencia,
                                 NRO_OS NroOs,
                                 NRO_LANCAMENTO NroLancamento,
                                 SECAO_OFICINA SecaoOficina,
                                 SERVICO Servico,
                                 TIPO_SERVICO TipoServico,
                                 EXECUTADO_SECAO ExecutadoSecao,
                                 HORA_PADRAO HoraPadrao,
                                 HORA_COBRADA HoraCobrada,
                                 HORA_MAQUINA HoraMaquina         
                          FROM OFI_CDT
                          WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND DTA_INICIO = {CNPUtils.DataHoraPSql(Filtro.DataInicio, banco)} 
                            {sequencia} ";

            // The whole Filtro is the parameter object, so its Empresa, Revenda, Mecanico and
            // Sequencia properties fill the matching :names in the query.
            return DbContext.ObterLista<InclusaoCdtModel>(sqlquery, Filtro, dbTransaction);
        }

        /// <summary>
        /// Returns hours for this mechanic and OS in a time window. The window opens at the
        /// DTA_INICIO_SERVICO of the OFI_SERVICO_OS row for NroLancamento, inclusive, and closes at
        /// Filtro.DataInicio, exclusive. If the subquery finds no service row, the comparison is
        /// null and no CDT row matches.
        /// </summary>
        public InclusaoCdtModel ObterHoraServicoCdt(DadosCdtModel Filtro, IDbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            string sqlquery = $@" SELECT HORA_COBRADA HoraCobrada,
                                 HORA_REAL HoraReal
                         FROM OFI_CDT
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND MECANICO = :Mecanico
                           AND NRO_OS = :NroOs
                           AND DTA_INICIO < {CNPUtils.DataHoraPSql(Filtro.DataInicio, banco)}
                           AND DTA_INICIO >= (SELECT DTA_INICIO_SERVICO
                                              FROM OFI_SERVICO_OS
                                              WHERE EMPRESA = :Empresa
                                                AND REVENDA = :Revenda
                                                AND NRO_OS = :NroOs
                                                AND NRO_LANCAMENTO = :NroLancamento) ";

            return DbContext.Obter<InclusaoCdtModel>(sqlquery, Filtro, dbTransaction);
        }

        /// <summary>
        /// Zeroes standard and charged hours, but not HORA_REAL, for exactly the rows that
        /// ObterHoraServicoCdt selects with the same filter. This means the charged hours read
        /// there are no longer counted on those earlier entries.
        /// </summary>
        public void AtualizaHoraServicoCdt(DadosCdtModel Filtro, IDbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            string sqlquery = $@" UPDATE OFI_CDT SET
                            HORA_PADRAO = 0,
                            HORA_COBRADA = 0
                          WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND MECANICO = :Mecanico
                           AND NRO_OS = :NroOs
                           AND DTA_INICIO < {CNPUtils.DataHoraPSql(Filtro.DataInicio, banco)}
                           AND DTA_INICIO >= (SELECT DTA_INICIO_SERVICO
                                              FROM OFI_SERVICO_OS
                                              WHERE EMPRESA = :Empresa
                                                AND REVENDA = :Revenda
                                                AND NRO_OS = :NroOs
                                                AND NRO_LANCAMENTO = :NroLancamento) ";

            DbContext.Execute(sqlquery, Filtro, dbTransaction);
        }

        public void AtualizaHoraCdtBase(DadosCdtModel Filtro, IDbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            // Builds a text key from NRO_OS, NRO_LANCAMENTO and SERVICO so one IN test can match
            // all three columns. SQL Server needs the casts because + on numbers would add them;
            // Oracle's || converts to text. For example, NRO_OS 12, NRO_LANCAMENTO 3 and SERVICO
            // 45 give '12|3|45'. The fragment leaves the subquery open; its FROM, WHERE and closing
            // parenthesis come from the statement below.
            var retornoCdt = DbContext.IsSqlServer() ? @" (cast(NRO_OS as varchar)+'|'+cast(NRO_LANCAMENTO as varchar)+'|'+cast(SERVICO as varchar)) in
                                                              (Select cast(NRO_OS as varchar)+'|'+cast(NRO_LANCAMENTO as varchar)+'|'+cast(SERVICO as varchar) " 
                                                            : @" (NRO_OS||'|'||NRO_LANCAMENTO||'|'||SERVICO) in
                                                            (Select NRO_OS||'|'||NRO_LANCAMENTO||'|'||SERVICO ";

            // Zeroes hours on this mechanic's entries that started before DataInicio, but only
            // where the same OS, lancamento and service also appear in an entry of the same
            // mechanic starting at or after DataInicio. For example, an entry for '12|3|45' at
            // 08:00 is zeroed when DataInicio is 10:00 and a 10:00 entry also has '12|3|45'. An
            // earlier entry for '12|3|46' is left as it is.
            string sqlquery = $@" UPDATE OFI_CDT SET
                            HORA_PADRAO = 0,
                            HORA_COBRADA = 0
                          WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND MECANICO = :Mecanico
                           AND DTA_INICIO < {CNPUtils.DataHoraPSql(Filtro.DataInicio, banco)}
                           AND {retornoCdt}
                               FROM OFI_CDT 
                               WHERE EMPRESA = :Empresa
                                 AND REVENDA = :Revenda
                                 AND MECANICO = :Mecanico
                                 AND DTA_INICIO >= {CNPUtils.DataHoraPSql(Filtro.DataInicio, banco)}) ";

            DbContext.Execute(sqlquery, Filtro, dbTransaction);
        }

        public List<InclusaoCdtModel> ObterCdtServicoOs(DadosCdtModel Filtro, IDbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";
            // The CDT alias is needed here because both joined tables have a SEQUENCIA-free but
            // otherwise overlapping key. The filter again applies only for a positive Sequencia.
            var sequencia = Filtro.Sequencia > 0 ? " AND CDT.SEQUENCIA = :Sequencia " : "";

            // The mechanic is read from the service row (OSO), not from the CDT row, so it can
            // differ from the :Mecanico used in the filter. Rows only appear when the entry's OS
            // and lancamento exist in OFI_SERVICO_OS.
            string sqlquery = $@" SELECT CDT.EMPRESA Empresa,
                                 OSO.MECANICO Mecanico,
                                 CDT.NRO_LANCAMENTO NroLancamento,
                                 CDT.SEQUENCIA Sequencia
                          FROM OFI_CDT CDT
                          INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = CDT.EMPRESA
                                                        AND OSO.REVENDA = CDT.REVENDA
                                                        AND OSO.NRO_OS = CDT.NRO_OS
                                                        AND OSO.NRO_LANCAMENTO = CDT.NRO_LANCAMENTO)
                          WHERE CDT.EMPRESA = :Empresa
                            AND CDT.REVENDA = :Revenda
                            AND CDT.MECANICO = :Mecanico
                            AND CDT.DTA_INICIO = {CNPUtils.DataHoraPSql(Filtro.DataInicio, banco)} 
                            {sequencia} ";

            return DbContext.ObterLista<InclusaoCdtModel>(sqlquery, Filtro, dbTransaction);
        }

        /// <summary>
        /// Retorna a hora cobrada pelo servico da OS do CDT.
        /// </summary>
        public double RetornaHoraCobrada(DadosCdtModel Filtro, IDbTransaction dbTransaction = null)
        {
            // Sums charged hours over every entry of this mechanic for the OS and lancamento,
            // whatever the start date or status. Rows already zeroed by the update methods add
            // nothing.
            string sqlquery = @" SELECT SUM(HORA_COBRADA)
                                                      FROM OFI_CDT
                                                      WHERE EMPRESA = :Empresa
                                                       AND REVENDA = :Revenda
                                                       AND NRO_OS = :NroOs
                                                       AND MECANICO = :Mecanico
                                                       AND NRO_LANCAMENTO = :NroLancamento";

            return DbContext.ObterScalar<double>(sqlquery, Filtro, dbTransaction);
        }

        /// <summary>
        /// Altera o servico pai das horas cobradas e zera a hora padrao e cobrada pois o cdt passou a ser do serviço pai.
        /// </summary>
        public void AlteraServicoHoraPadrao(int empresa, int revenda, int nroOs, int nroLancamento, int? servico, double horaPadrao)
        {
            // Only OS and lancamento are filtered, so every mechanic's entries for that service
            // get the new SERVICO and HORA_PADRAO. A null servico is bound as a null parameter
            // value.
            string sqlquery = @"Update OFI_CDT set SERVICO = :servico,
                                         HORA_PADRAO = :horaPadrao
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda
                                           and NRO_OS  = :nroOs
                                           and NRO_LANCAMENTO = :nroLancamento ";

            // Runs without a transaction argument, so this update is not tied to a transaction
            // that the caller may hold for the other methods.
            DbContext.Execute(sqlquery, new { empresa, revenda, nroOs, nroLancamento, servico, horaPadrao });
        }

    }
}
