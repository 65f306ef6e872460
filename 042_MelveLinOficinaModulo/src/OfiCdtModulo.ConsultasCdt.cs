/*
 * Reads and writes rows of OFI_CDT, where each row ties a mechanic's time span to a service launch
 * on a service order, keyed by EMPRESA, REVENDA, MECANICO, DTA_INICIO and SEQUENCIA. Each method
 * builds one SQL statement and runs it through DbContext. Most methods accept a transaction so
 * they can join the caller's unit of work. Plain values are bound as named placeholders.
 * Date-times are usually written into the SQL text by CNPUtils.DataHoraPSql, using a database kind
 * taken from DbContext.IsSqlServer. Optional filters are string fragments that become empty when
 * their input is null, zero or blank, so one statement serves several query shapes.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Returns true only when a CDT row exists for the launch and the order's flag column that
        /// matches the service type letter is greater than 1. Any other letter, or no matching row,
        /// gives false.
        /// </summary>
        public bool VerificaOsFrenteCaixaFaturada(int Empresa, int Revenda, int NroOs, int NroLancamento, IDbTransaction dbTransaction = null)
        {
            // Stays false when the query finds no row.
            var osFaturada = false;

            // Joins the CDT row to its order, to the order's service launch and to that launch's
            // service type. This brings the type letter and the order's per-type service columns
            // back together in one row.
            const string sql = @" SELECT OTS.TIPO_SERVICO_OS TipoServicoOs,
                                 OOS.SERVICO_EXTERNO ServicoExterno,
                                 OOS.SERVICO_GARANTIA ServicoGarantia,
                                 OOS.SERVICO_INTERNO ServicoInterno,
                                 OOS.SERVICO_REVISAO ServicoRevisao, 
                                 OOS.SERVICO_PMS_SCANIA ServicoPmsScania
                          FROM OFI_CDT OCD
                          INNER JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = OCD.EMPRESA
                                                           AND OOS.REVENDA = OCD.REVENDA
                                                           AND OOS.NRO_OS  = OCD.NRO_OS)
                          INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OCD.EMPRESA
                                                        AND OSO.REVENDA = OCD.REVENDA
                                                        AND OSO.NRO_OS = OCD.NRO_OS
                                                        AND OSO.NRO_LANCAMENTO = OCD.NRO_LANCAMENTO)
                          INNER JOIN OFI_TIPO_SERVICO OTS ON (OTS.EMPRESA = OCD.EMPRESA
                                                          AND OTS.REVENDA = OCD.REVENDA
                                                          AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO)
                          WHERE OCD.EMPRESA = :Empresa
                            AND OCD.REVENDA = :Revenda
                            AND OCD.NRO_OS = :NroOs
                            AND OCD.NRO_LANCAMENTO = :NroLancamento ";

            // The anonymous object's property names match the :Empresa, :Revenda, :NroOs and
            // :NroLancamento placeholders. Passing dbTransaction lets the read see the caller's
            // uncommitted changes.
            var ordemServicoFC = DbContext.Obter<OsFrenteCaixaFaturadaModel>(sql, new { Empresa, Revenda, NroOs, NroLancamento }, dbTransaction);
            if (ordemServicoFC != null)
            {
                // The brand is looked up whenever a row is found, although only the 'C' branch
                // uses it.
                var modGerRevenda = new GerRevendaModulo();
                var marca = modGerRevenda.ObterMarca(Empresa, Revenda);
                // Worked cases: type 'G' with ServicoGarantia 2 gives true, and with
                // ServicoGarantia 1 gives false. Type 'C' with ServicoPmsScania 2 gives true only
                // when CNPMarcas.VerificaMarca accepts the brand for "SCA".
                osFaturada = (ordemServicoFC.TipoServicoOs == 'E' && ordemServicoFC.ServicoExterno > 1) ||
                            (ordemServicoFC.TipoServicoOs == 'G' && ordemServicoFC.ServicoGarantia > 1) ||
                            (ordemServicoFC.TipoServicoOs == 'I' && ordemServicoFC.ServicoInterno > 1) ||
                            (ordemServicoFC.TipoServicoOs == 'R' && ordemServicoFC.ServicoRevisao > 1) ||
                            (ordemServicoFC.TipoServicoOs == 'C' && ordemServicoFC.ServicoPmsScania > 1 && CNPMarcas.VerificaMarca(marca, "SCA"));
            }

            return osFaturada;
        }

        /// <summary>
        /// Counts the mechanic's entries whose start equals DtaInicio exactly, and returns 0 when
        /// there are none.
        /// </summary>
        public int VerificaSequenciaCdt(int Empresa, int Revenda, int Mecanico, DateTime DtaInicio, DbTransaction dbTransaction = null)
        {
            // Selects the date-literal dialect that CNPUtils.DataHoraPSql writes. Only "SqlServer"
            // and "Oracle" are produced.
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            // The start instant is written into the SQL text rather than bound. The comparison is
            // an equality, so only an identical instant is counted.
            var sql = $@" SELECT COUNT(SEQUENCIA)
                          FROM OFI_CDT
                          WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND DTA_INICIO = {CNPUtils.DataHoraPSql(DtaInicio, banco)} ";

            // DbContext takes an IDbTransaction. The 'as' cast keeps a null transaction null.
            var Sequencia = DbContext.ExecuteScalar<int>(sql, new { Empresa, Revenda, Mecanico, DtaInicio }, dbTransaction as IDbTransaction);

            return Sequencia;

        }

        /// <summary>
        /// Lists every entry of one mechanic on one order launch, holding the key columns and both
        /// time bounds.
        /// </summary>
        public List<DadosCdtModel> ObterListaCdt(int Empresa, int Revenda, int Mecanico, int NroOs, int NroLancamento, DbTransaction dbTransaction = null)
        {
            const string Sql = @" SELECT EMPRESA Empresa,
                                 REVENDA Revenda,
                                 DTA_INICIO DataInicio,
                                 DTA_ENCERRAMENTO DataEncerramento,
                                 NRO_OS NroOs,
                                 NRO_LANCAMENTO NroLancamento,
                                 MECANICO Mecanico
                          FROM OFI_CDT
                          WHERE EMPRESA = :Empresa 
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND NRO_OS = :NroOs
                            AND NRO_LANCAMENTO = :NroLancamento ";

            return DbContext.ObterLista<DadosCdtModel>(Sql, new { Empresa, Revenda, Mecanico, NroOs, NroLancamento }, dbTransaction, true);
        }
        /// <summary>
        /// Returns the mechanic's entries with SEQUENCIA 1 and TIPO_HORA 'N' whose start lies in
        /// the inclusive window from dtaHoraInicio to dtaHoraFim. There is no ORDER BY, so the row
        /// order is left to the database.
        /// </summary>
        public List<DadosEncerramentoCdtModel> ListarDadosCdtEncerramento(int empresa, int revenda, int mecanico, DateTime dtaHoraInicio, DateTime dtaHoraFim,
                                                                                     IDbTransaction transaction = null)
        {
            // Both window ends are bound parameters. An entry starting exactly at dtaHoraFim is
            // therefore included.
            const string Sql = @"SELECT EMPRESA Empresa,
                                 REVENDA Revenda,
                                 DTA_INICIO DataInicio,
                                 DTA_ENCERRAMENTO DataEncerramento,
                                 NRO_OS NroOs,
                                 NRO_LANCAMENTO NroLancamento,
                                 MECANICO Mecanico,
                                 SITUACAO Situacao,
                                 SERVICO Servico,
                                 TIPO_SERVICO TipoServico,
                                 SEQUENCIA Sequencia,
                                 EXECUTADO_SECAO ExecutadoSecao,
                                 TIPO_HORA TipoHora
                            FROM OFI_CDT
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND MECANICO = :mecanico
                             AND DTA_INICIO >= :dtaHoraInicio
                             AND DTA_INICIO <= :dtaHoraFim
                             AND SEQUENCIA = 1
                             AND TIPO_HORA = 'N'";

            return DbContext.ObterLista<DadosEncerramentoCdtModel>(Sql, new { empresa, revenda, mecanico, dtaHoraInicio, dtaHoraFim }, transaction, true);

        }

        /// <summary>
        /// Uses the same filter as ListarDadosCdtEncerramento, since BETWEEN is inclusive at both
        /// ends, but the rows come back sorted by start time. SEQUENCIA is not selected, so the
        /// model's Sequencia keeps its default value.
        /// </summary>
        public List<DadosEncerramentoCdtModel> ListarDadosCdtSalvarTempoParado(int empresa, int revenda, int mecanico,
                                                                                       DateTime dtaHoraInicio, DateTime dtaHoraFim,
                                                                                       IDbTransaction transaction = null)
        {
            const string SqlCdt = @"SELECT EMPRESA Empresa,
                                           REVENDA Revenda,
                                           DTA_INICIO DataInicio,
                                           DTA_ENCERRAMENTO DataEncerramento,
                                           NRO_OS NroOs,
                                           NRO_LANCAMENTO NroLancamento,
                                           MECANICO Mecanico,
                                           SITUACAO Situacao,
                                           SERVICO Servico,
                                           TIPO_SERVICO TipoServico,
                                           EXECUTADO_SECAO ExecutadoSecao,
                                           TIPO_HORA TipoHora
                                      FROM OFI_CDT
                                     WHERE EMPRESA = :empresa
                                       AND REVENDA = :revenda
                                       AND MECANICO = :mecanico
                                       AND DTA_INICIO BETWEEN :dtaHoraInicio AND :dtaHoraFim
                                       AND SEQUENCIA = 1
                                       AND TIPO_HORA = 'N'
                                  ORDER BY DTA_INICIO";

            return DbContext.ObterLista<DadosEncerramentoCdtModel>(SqlCdt, new { empresa, revenda, mecanico, dtaHoraInicio, dtaHoraFim }, transaction, true);
        }

        /// <summary>
        /// Returns one entry of the mechanic. When DtaFim is given, the start time may fall
        /// anywhere in the inclusive range DtaInicio to DtaFim; otherwise it must equal DtaInicio.
        /// A non-null Sequencia narrows the match further.
        /// </summary>
        public DadosCdtModel ObterDadosCdt(int Empresa, int Revenda, int Mecanico, DateTime DtaInicio, DateTime? DtaFim = null, int? Sequencia = null, IDbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            // Example: DtaInicio 08:00 with DtaFim 12:00 gives "BETWEEN <08:00> AND <12:00>". With
            // DtaFim null it gives "= <08:00>".
            var Between = DtaFim != null ? $@" BETWEEN {CNPUtils.DataHoraPSql(DtaInicio, banco)} 
                                                      AND {CNPUtils.DataHoraPSql(DtaFim, banco)} " : $@" = {CNPUtils.DataHoraPSql(DtaInicio, banco)} ";

            // The :Sequencia placeholder appears only when a sequence is supplied.
            var WhereSequencia = Sequencia != null ? @" AND SEQUENCIA = :Sequencia " : "";

            var Sql = $@" SELECT EMPRESA Empresa,
                                REVENDA Revenda,
                                DTA_INICIO DataInicio,
                                DTA_ENCERRAMENTO DataEncerramento,
                                NRO_OS NroOs,
                                NRO_LANCAMENTO NroLancamento,
                                MECANICO Mecanico,
                                SERVICO Servico,
                                SEQUENCIA Sequencia,
                                TIPO_SERVICO TipoServico,
                                EXECUTADO_SECAO ExecutadoSecao,
                                SECAO_OFICINA SecaoOficina,
                                HORA_PADRAO HoraPadrao,
                                HORA_COBRADA HoraCobrada
                         FROM OFI_CDT
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND MECANICO = :Mecanico
                           AND DTA_INICIO {Between}
                           {WhereSequencia} ";

            // The mechanic and company keys are bound. The dates are already written into the text
            // by the fragments above.
            return DbContext.Obter<DadosCdtModel>(Sql, new { Empresa, Revenda, Mecanico, DtaInicio, Sequencia }, dbTransaction);

        }

        /// <summary>
        /// Takes the latest closing time across all of the mechanic's entries. It always runs
        /// without a transaction.
        /// </summary>
        public DateTime UltCDTFecPorMecanico(int Empresa, int Revenda, int Mecanico)
        {

            const string SQL = @" SELECT MAX(DTA_ENCERRAMENTO) DTA_ENCERRAMENTO 
                                                        FROM OFI_CDT 
                                                        WHERE EMPRESA = :Empresa 
                                                          AND REVENDA = :Revenda 
                                                          AND MECANICO = :Mecanico ";

            return DbContext.ExecuteScalar<DateTime>(SQL, new { Empresa, Revenda, Mecanico }, null);
        }

        /// <summary>
        /// Latest closing time of the order's CDT entries, as text; null when the order has no
        /// closed entry.
        /// </summary>
        public string UltCDTFecPorOS(int Empresa, int Revenda, int NroOs)
        {
            const string SQL = @" SELECT MAX(DTA_ENCERRAMENTO) DTA_ENCERRAMENTO 
                                                        FROM OFI_CDT 
                                                        WHERE EMPRESA = :Empresa 
                                                          AND REVENDA = :Revenda 
                                                          AND NRO_OS = :NroOs ";

            // A nullable result lets the NULL that MAX returns for an order with no closed entry
            // come back as null.
            DateTime? ultimoEncerramento = DbContext.ExecuteScalar<DateTime?>(SQL, new { Empresa, Revenda, NroOs }, null);

            // DateTime.ToString() formats with the current culture, so the text layout depends on
            // the thread's culture settings.
            return ultimoEncerramento?.ToString();
        }

        /// <summary>
        /// True when the order's service launch has any CDT entry.
        /// </summary>
        public bool VerificaLancamentoServico(int empresa, int revenda, int nroOs, int nroLancamento, IDbTransaction transaction = null)
        {
            const string SQL = @" SELECT COUNT(*)
                                    FROM OFI_CDT
                                   WHERE EMPRESA = :empresa
                                     AND REVENDA = :revenda
                                     AND NRO_OS = :nroOs
                                     AND NRO_LANCAMENTO = :nroLancamento ";

            // Any count above zero gives true, so one entry is enough.
            return DbContext.ExecuteScalar<int>(SQL, new { empresa, revenda, nroOs, nroLancamento }, transaction) > 0;
        }

        /// <summary>
        /// True when the order's service launch has any CDT entry, so the service cannot be
        /// removed from the order.
        /// </summary>
        public bool ServicoOsPossuiLancamentoCDT(int empresa, int revenda, int nroOs, int nroLancamento, IDbTransaction transaction = null)
        {
            // Delegates so that this check and VerificaLancamentoServico always give the same
            // answer.
            return VerificaLancamentoServico(empresa, revenda, nroOs, nroLancamento, transaction);
        }

        /// <summary>
        /// True when the order still has a CDT entry open (SITUACAO 'A'), i.e. a service pending
        /// its end time.
        /// </summary>
        public bool TemCDTAberto(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            const string SQL = @" SELECT COUNT(*)
                                    FROM OFI_CDT
                                   WHERE EMPRESA = :empresa
                                     AND REVENDA = :revenda
                                     AND NRO_OS = :nroOs
                                     AND SITUACAO = 'A' ";

            // Only rows with SITUACAO 'A' are counted. Closed entries do not make this true.
            return DbContext.ExecuteScalar<int>(SQL, new { empresa, revenda, nroOs }, transaction) > 0;
        }

        /// <summary>
        /// Moves the CDT entries of the request's services on the order to the new service type,
        /// when the request changes type. The entries are those whose launch belongs to the
        /// request in OFI_SERVICO_OS.
        /// </summary>
        public void AlterarTipoServicoCDT(int empresa, int revenda, int nroOs, long contato, int nroSolicitacao, string tipoServico, IDbTransaction transaction = null)
        {
            // The subquery picks the launches of the order that carry the given CONTATO and
            // NRO_SOLICITACAO. CDT entries of the order's other launches are left unchanged.
            // Matching no row updates nothing and is not an SQL error.
            const string SQL = @" UPDATE OFI_CDT
                                     SET TIPO_SERVICO = :tipoServico
                                   WHERE EMPRESA = :empresa
                                     AND REVENDA = :revenda
                                     AND NRO_OS = :nroOs
                                     AND NRO_LANCAMENTO IN (SELECT SOS.NRO_LANCAMENTO
                                                              FROM OFI_SERVICO_OS SOS
                                                             WHERE SOS.EMPRESA = :empresa
                                                               AND SOS.REVENDA = :revenda
                                                               AND SOS.NRO_OS = :nroOs
                                                               AND SOS.CONTATO = :contato
                                                               AND SOS.NRO_SOLICITACAO = :nroSolicitacao) ";

            // The same named values feed both the outer statement and the subquery.
            DbContext.Execute(SQL, new { empresa, revenda, nroOs, contato, nroSolicitacao, tipoServico }, transaction);
        }

        /// <summary>
        /// Returns the earliest start among the launch's entries, or null when the launch has none,
        /// because MIN over no rows is NULL. It runs outside any transaction.
        /// </summary>
        public DateTime? DataInicioCdt(int Empresa, int Revenda, int NroOs, int NroLancamento)
        {

            const string SQL = @" SELECT MIN(DTA_INICIO) DTA_INICIO
                                                        FROM OFI_CDT 
                                                        WHERE EMPRESA = :Empresa 
                                                          AND REVENDA = :Revenda 
                                                          AND NRO_OS = :NroOs
                                                          AND NRO_LANCAMENTO = :NroLancamento ";

            return DbContext.ExecuteScalar<DateTime?>(SQL, new { Empresa, Revenda, NroOs, NroLancamento }, null);
        }


        /// <summary>
        /// Returns true when DataCdt falls inside some entry of the mechanic, counting both ends.
        /// Example: an entry from 08:00 to 10:00 matches 10:00 but not 10:01. An entry with a NULL
        /// DTA_ENCERRAMENTO never matches, because BETWEEN against NULL is not true.
        /// </summary>
        public bool VerificaCdt(int Empresa, int Revenda, int Mecanico, DateTime DataCdt, DbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            var Sql = @"SELECT SITUACAO 
                        FROM OFI_CDT 
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda 
                          AND MECANICO = :Mecanico
                          AND " + CNPUtils.DataHoraPSql(DataCdt, banco) + " BETWEEN DTA_INICIO AND DTA_ENCERRAMENTO ";

            // Only the first returned SITUACAO value is read.
            var situacao = DbContext.ExecuteScalar<string>(Sql, new { Empresa, Revenda, Mecanico }, dbTransaction);

            // A found row whose SITUACAO is null or empty also reads as false.
            return !string.IsNullOrEmpty(situacao) ? true : false;

        }

        /// <summary>
        /// Sums HORA_REAL for one service on the order across all mechanics and sequences.
        /// </summary>
        public decimal VerificaTempoCdt(int Empresa, int Revenda, int NroOs, long Servico, DbTransaction dbTransaction = null)
        {
            var Sql = @"SELECT SUM(HORA_REAL)
                        FROM OFI_CDT 
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda 
                          AND NRO_OS = :NroOs
                          AND SERVICO = :Servico ";

            return DbContext.ObterScalar<decimal>(Sql, new { Empresa, Revenda, NroOs, Servico }, null);
        }

        /// <summary>
        /// Inserts one full entry. Every placeholder is bound from the model property of the same
        /// name, so the caller must fill all eighteen values, including SEQUENCIA and both time
        /// bounds.
        /// </summary>
        public void InsereCdt(InclusaoCdtModel InsereCdt, IDbTransaction dbTransaction = null)
        {
            var sql = @" INSERT INTO OFI_CDT(EMPRESA, REVENDA, MECANICO, DTA_INICIO, SEQUENCIA,NRO_OS, 
                                             NRO_LANCAMENTO, SECAO_OFICINA, SERVICO, TIPO_SERVICO, 
                                             EXECUTADO_SECAO, HORA_REAL, DTA_ENCERRAMENTO,
                                             TIPO_HORA, HORA_PADRAO, SITUACAO, HORA_MAQUINA, HORA_COBRADA)
                          VALUES (:Empresa, :Revenda, :Mecanico, :DataInicio, :Sequencia, :NroOs,
                                  :NroLancamento, :SecaoOficina, :Servico, :TipoServico,
                                  :ExecutadoSecao, :HoraReal, :DataEncerramento,
                                  :TipoHora, :HoraPadrao, :Situacao, :HoraMaquina, :HoraCobrada) ";

            DbContext.Execute(sql, InsereCdt, dbTransaction);
        }

        /// <summary>
        /// Returns true when another entry of the mechanic starts after this entry's start and
        /// either contains the proposed closing time or has already closed before it. Entries that
        /// start or end exactly at that closing time are excluded. Example: start 08:00 and
        /// proposed close 11:00: an entry from 09:00 to 10:00 gives true, and one from 11:00 to
        /// 12:00 is excluded.
        /// </summary>
        public bool ValidaDataAlteracaoCdt(DadosCdtModel dadosCdt, DbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            // DataInicio is read through the OfiCdtModel view of the model. The model itself is
            // the parameter object for the :Empresa, :Revenda and :Mecanico placeholders.
            var Sql = $@"SELECT SITUACAO 
                        FROM OFI_CDT 
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda 
                          AND MECANICO = :Mecanico
                          AND DTA_INICIO > {CNPUtils.DataHoraPSql(((OfiCdtModel)dadosCdt).DataInicio, banco)}
                          AND ({CNPUtils.DataHoraPSql(dadosCdt.DataEncerramento, banco)} BETWEEN DTA_INICIO AND DTA_ENCERRAMENTO 
                            OR DTA_ENCERRAMENTO < {CNPUtils.DataHoraPSql(dadosCdt.DataEncerramento, banco)}) 
                          AND DTA_INICIO <> {CNPUtils.DataHoraPSql(dadosCdt.DataEncerramento, banco)}  
                          AND DTA_ENCERRAMENTO <> {CNPUtils.DataHoraPSql(dadosCdt.DataEncerramento, banco)} ";

            var situacao = DbContext.ExecuteScalar<string>(Sql, dadosCdt, dbTransaction);

            return !string.IsNullOrEmpty(situacao) ? true : false;

        }

        /// <summary>
        /// Sums HORA_REAL over entries whose service type is marked PRODUTIVO 'S'. Each filter is
        /// added only when its input is set. With Mecanico 0 and NroOs 0, every productive entry of
        /// the company and dealer is summed.
        /// </summary>
        public decimal TempoHorasCdt(DadosCdtModel DadosCdt, bool UsaRateio, DbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            // The IN list is built by funcoesGerais.SeparaCodigos from the TipoServico text. A
            // null or empty TipoServico drops the type filter.
            var whereTipoServico = DadosCdt.TipoServico != null && DadosCdt.TipoServico.Length > 0 ? " AND CDT.TIPO_SERVICO IN (" + funcoesGerais.SeparaCodigos("MARCAS", DadosCdt.TipoServico, ",") + ") " : "";

            // A positive mechanic also limits the rows to entries starting between the model's
            // DataInicio and DataEncerramento, both included.
            var whereMecanico = ((OfiCdtModel)DadosCdt).Mecanico > 0 ? $@" AND CDT.MECANICO = :Mecanico 
                                                 AND CDT.DTA_INICIO BETWEEN {CNPUtils.DataHoraPSql(((OfiCdtModel)DadosCdt).DataInicio, banco)} 
                                                                        AND {CNPUtils.DataHoraPSql(DadosCdt.DataEncerramento, banco)} " : "";

            // A null NroOs compares as false here, so the order filter is left out.
            var whereNroOs = DadosCdt.NroOs > 0 ? " AND CDT.NRO_OS = :NroOs " : "";
            // Without apportioning, only SEQUENCIA 1 rows count. Example: an entry split into
            // sequences 1 and 2 contributes only its first row's hours.
            var whereUsaRateio = !UsaRateio ? " AND CDT.SEQUENCIA = 1 " : "";

            var Sql = $@"SELECT SUM(CDT.HORA_REAL)
                        FROM OFI_CDT CDT
                        INNER JOIN OFI_TIPO_SERVICO TP ON (TP.EMPRESA = CDT.EMPRESA
                                                       AND TP.REVENDA = CDT.REVENDA
                                                       AND TP.TIPO_SERVICO = CDT.TIPO_SERVICO)
                        WHERE CDT.EMPRESA = :Empresa
                          AND CDT.REVENDA = :Revenda
                          AND TP.PRODUTIVO = 'S'
                          {whereMecanico}
                          {whereNroOs}
                          {whereUsaRateio} 
                          {whereTipoServico} ";

            return DbContext.ObterScalar<decimal>(Sql, DadosCdt, dbTransaction);
        }

        /// <summary>
        /// Sums the standard hours of the matched entries. When an entry has no positive
        /// HORA_PADRAO, the service's UNIDADE_TEMPO is used in its place. The ValidacaoTpr flag
        /// chooses between two SELECTs that differ in deduplication.
        /// </summary>
        public decimal TotalTprCdt(DadosCdtModel DadosCdt, bool ValidacaoTpr, DbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            var whereTipoServico = DadosCdt.TipoServico != null && DadosCdt.TipoServico.Length > 0 ? " AND CDT.TIPO_SERVICO IN (" + funcoesGerais.SeparaCodigos("MARCAS", DadosCdt.TipoServico, ",") + ") " : "";

            // When ValidacaoTpr is true, every row counts. When it is false, DISTINCT collapses
            // rows with the same order, launch and hours. Example: two entries on one launch, each
            // with 1.5 hours, sum to 3.0 in the first case and 1.5 in the second.
            var sqlSelect = ValidacaoTpr ? @" SELECT CDT.NRO_OS NroOs, CDT.NRO_LANCAMENTO NroLancamento,
                                                       (CASE WHEN COALESCE(CDT.HORA_PADRAO, 0) = 0 THEN OSE.UNIDADE_TEMPO
                                                             ELSE HORA_PADRAO 
                                                        END) HoraPadrao " : @" SELECT DISTINCT CDT.NRO_OS NroOs, CDT.NRO_LANCAMENTO NroLancamento,
                                                       CASE WHEN CDT.HORA_PADRAO > 0 THEN CDT.HORA_PADRAO
                                                            ELSE (SELECT UNIDADE_TEMPO 
                                                                  FROM OFI_SERVICO
                                                                  WHERE EMPRESA = CDT.EMPRESA 
                                                                  AND SERVICO = CDT.SERVICO)
                                                       END HoraPadrao ";

            // NroOs is tested for null here before the positive check, so a null order number
            // leaves the order filter out.
            var whereNroOs = DadosCdt.NroOs != null && DadosCdt.NroOs > 0 ? " AND CDT.NRO_OS = :NroOs " : "";

            // The mechanic and date-window filter applies only when no order number is given. A
            // positive NroOs therefore takes priority over Mecanico.
            var whereMecanico = ((OfiCdtModel)DadosCdt).Mecanico > 0 && (DadosCdt.NroOs == null || DadosCdt.NroOs == 0) ? $@" AND CDT.MECANICO = :Mecanico 
                                                 AND CDT.DTA_INICIO BETWEEN {CNPUtils.DataHoraPSql(((OfiCdtModel)DadosCdt).DataInicio, banco)} 
                                                                        AND {CNPUtils.DataHoraPSql(DadosCdt.DataEncerramento, banco)} " : "";

            var Sql = $@" {sqlSelect}
                        FROM OFI_CDT CDT
                        INNER JOIN OFI_SERVICO OSE ON (OSE.EMPRESA = CDT.EMPRESA
                                                  AND OSE.SERVICO = CDT.SERVICO)
                        WHERE CDT.EMPRESA = :Empresa
                          AND CDT.REVENDA = :Revenda
                          {whereMecanico}
                          {whereNroOs} 
                          {whereTipoServico} ";

            // Rows are read as InclusaoCdtModel and viewed as DadosCdtModel to reach HoraPadrao. A
            // null HoraPadrao adds 0.
            return DbContext.ObterLista<InclusaoCdtModel>(Sql, DadosCdt, dbTransaction, true).Sum(x => ((DadosCdtModel)x).HoraPadrao ?? 0);
        }

        /// <summary>
        /// Sums OFI_SERVICO_OS.QUANTIDADE for launches that have CDT entries. The shape of the
        /// query depends on whether an order number is given.
        /// </summary>
        public decimal TempoVendidoCdt(DadosCdtModel DadosCdt, DbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            // Two copies of the type filter exist because the order branch filters on the OSO
            // alias and the mechanic branch filters on the CDT alias.
            var whereTipOsPend = DadosCdt.TipoServico != null && DadosCdt.TipoServico.Length > 0 ? " AND OSO.TIPO_SERVICO IN (" + funcoesGerais.SeparaCodigos("MARCAS", DadosCdt.TipoServico, ",") + ") " : "";
            var whereTipOscdt = DadosCdt.TipoServico != null && DadosCdt.TipoServico.Length > 0 ? " AND CDT.TIPO_SERVICO IN (" + funcoesGerais.SeparaCodigos("MARCAS", DadosCdt.TipoServico, ",") + ") " : "";

            // With a positive NroOs, each launch of the order that has at least one CDT entry
            // counts once, through EXISTS. Otherwise the launches are joined to the mechanic's
            // entries that start in the window. Only each launch's latest start inside that window
            // is kept, so a launch worked several times is not multiplied.
            var whereNroOs = DadosCdt.NroOs > 0 ? $@" WHERE OSO.EMPRESA = :Empresa
                                                        AND OSO.REVENDA = :Revenda
                                                        AND OSO.NRO_OS = :NroOs 
                                                        {whereTipOsPend}
                                                        AND EXISTS (SELECT NRO_OS 
                                                                  FROM OFI_CDT CDT
                                                                  WHERE CDT.EMPRESA = OSO.EMPRESA
                                                                    AND CDT.REVENDA = OSO.REVENDA
                                                                    AND CDT.NRO_OS  = OSO.NRO_OS
                                                                    AND CDT.NRO_LANCAMENTO = OSO.NRO_LANCAMENTO) " :
                                                        $@" INNER JOIN OFI_CDT CDT ON (CDT.EMPRESA = OSO.EMPRESA
                                                                              AND CDT.REVENDA = OSO.REVENDA
                                                                              AND CDT.NRO_OS  = OSO.NRO_OS
                                                                              AND CDT.NRO_LANCAMENTO = OSO.NRO_LANCAMENTO) 
                                                      WHERE CDT.EMPRESA = :Empresa
                                                        AND CDT.REVENDA = :Revenda
                                                        AND CDT.MECANICO = :Mecanico
                                                        {whereTipOscdt}
                                                        AND CDT.DTA_INICIO BETWEEN {CNPUtils.DataHoraPSql(((OfiCdtModel)DadosCdt).DataInicio, banco)} 
                                                                               AND {CNPUtils.DataHoraPSql(DadosCdt.DataEncerramento, banco)}
                                                        AND CDT.DTA_INICIO = (SELECT MAX(DTA_INICIO) 
                                                                              FROM OFI_CDT 
                                                                              WHERE EMPRESA = CDT.EMPRESA
                                                                                AND REVENDA = CDT.REVENDA
                                                                                AND NRO_OS  = CDT.NRO_OS
                                                                                AND NRO_LANCAMENTO = CDT.NRO_LANCAMENTO
                                                                                AND MECANICO = CDT.MECANICO
                                                                                AND DTA_INICIO BETWEEN {CNPUtils.DataHoraPSql(((OfiCdtModel)DadosCdt).DataInicio, banco)} 
                                                                                                   AND {CNPUtils.DataHoraPSql(DadosCdt.DataEncerramento, banco)} )";
            // The chosen fragment holds the entire rest of the FROM clause, either a WHERE or a
            // JOIN followed by a WHERE.
            var Sql = $@" SELECT SUM(OSO.QUANTIDADE)
                          FROM OFI_SERVICO_OS OSO
                          {whereNroOs} ";

            // The model supplies :Empresa, :Revenda, :NroOs and :Mecanico through its property
            // names.
            return DbContext.ObterScalar<decimal>(Sql, DadosCdt, dbTransaction);

        }

        /// <summary>
        /// Writes the closing fields of the single entry identified by mechanic, start instant and
        /// sequence. When no row has that key, nothing is changed.
        /// </summary>
        public void AtualizaCdt(InclusaoCdtModel DadosCdt, DbTransaction dbTransaction = null)
        {
            var banco = DbContext.IsSqlServer() ? "SqlServer" : "Oracle";

            // The closing time is written into the text from DataEncerramento, reached through
            // DadosCdtModel. The start key comes from DataInicio, reached through OfiCdtModel. All
            // other values are bound from the model.
            var sql = $@"Update OFI_CDT 
                         SET SECAO_OFICINA = :SecaoOficina,
                             EXECUTADO_SECAO = :ExecutadoSecao,
                             TIPO_SERVICO = :TipoServico,
                             TIPO_HORA = :TipoHora,
                             SITUACAO = :Situacao,
                             HORA_REAL = :HoraReal,
                             DTA_ENCERRAMENTO = {CNPUtils.DataHoraPSql(((DadosCdtModel)DadosCdt).DataEncerramento, banco)}                             
                          WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND MECANICO = :Mecanico
                            AND DTA_INICIO = {CNPUtils.DataHoraPSql(((OfiCdtModel)DadosCdt).DataInicio, banco)} 
                            AND SEQUENCIA = :Sequencia ";

            DbContext.Execute(sql, DadosCdt, dbTransaction);
        }

        /// <summary>
        /// Returns the start of the mechanic's entry on the launch that has the given SITUACAO.
        /// There is no ORDER BY, so when several entries match, the value returned depends on the
        /// database.
        /// </summary>
        public DateTime? RetornaDtaInicio(int empresa, int revenda, int mecanico, int nroOs, int nroLancamento, char situacao)
        {
            var sql = @"select DTA_INICIO
                          from OFI_CDT 
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                          and MECANICO = :mecanico
                          and NRO_OS = :nroOs
                          and NRO_LANCAMENTO = :nroLancamento
                          and SITUACAO = :situacao ";

            return DbContext.ObterScalar<DateTime?>(sql, new { empresa, revenda, mecanico, nroOs, nroLancamento, situacao });
        }

        /// <summary>
        /// Returns the mechanic of an entry on the launch. When several mechanics worked it, the
        /// choice is up to the database, since the query has no ORDER BY.
        /// </summary>
        public int RetornaMecanicoOS(int empresa, int revenda, int nroOS, int nroLancamento)
        {
            const string sql = @" Select MECANICO from OFI_CDT
                 where EMPRESA = :empresa
                   and REVENDA = :revenda
                   and NRO_OS  = :nroOS
                   and NRO_LANCAMENTO = :nroLancamento";

            return DbContext.ObterScalar<int>(sql, new { empresa, revenda, nroOS, nroLancamento });
        }


        /// <summary>
        /// Runs ValidacoesPreModalInicioCdt first and passes its result to DadosModalInicioCdt,
        /// which needs it as input. The two steps must therefore stay in this order.
        /// </summary>
        public DadosModalInicioCdt IniciaModalCdt(ValidacoesIniciaCdt request)
        {
            var retorno = ValidacoesPreModalInicioCdt(request);
            return DadosModalInicioCdt(retorno);
        }


    }
}
