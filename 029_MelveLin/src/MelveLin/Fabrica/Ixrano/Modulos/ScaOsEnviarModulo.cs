/*
 * Reads and maintains the SCA_OS_ENVIAR queue, where each row, keyed by SEQUENCIA, records one
 * order event, its status, its attempt count and its next-attempt time. SelecionaOSEnviarPendentes
 * picks rows to process. AlteraRegistroScaOsEnviarTentativa records the outcome of an attempt.
 * AlteraTentativaStatusScaOsEnviar puts rows back to status 0 with zero attempts, which makes them
 * eligible on the next pending read. The remaining methods list, read, insert, update and delete
 * rows, and all accept an optional transaction that is passed through to DbContext. Update and
 * delete failures are rethrown with the original exception text appended.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaOsEnviarModulo : BaseModulo
    {
        /// <summary>
        /// Passes a null context to the other constructor, which hands it to BaseModulo.
        /// </summary>
        public ScaOsEnviarModulo() : this(null) { }

        public ScaOsEnviarModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Joins the queue row to SCA_OFI_ATENDIMENTO on Empresa, Revenda and NRO_OS to return that
        /// order's attendance data, including WORKORDER_ID. The sequence is written into the SQL
        /// text rather than bound.
        /// </summary>
        public ScaOfiAtendimentoModel SelecionaOSEnviar(long sequencia)
        {
            var sql = $@"select 
                            os.EMPRESA,
                            os.REVENDA,
                            os.NRO_OS,                    
                            os.WORKORDER_ID
                        from  SCA_OS_ENVIAR en
	                    inner join SCA_OFI_ATENDIMENTO os on
		                    os.EMPRESA = en.EMPRESA and
		                    os.REVENDA = en.REVENDA and
		                    os.NRO_OS = en.NRO_OS 
                        where en.SEQUENCIA  =  {sequencia}"
                ;
            return DbContext.Obter<ScaOfiAtendimentoModel>(sql);
        }

        /// <summary>
        /// A row is pending when its STATUS is 0, or when it is 2 with TENTATIVA at or below
        /// NVEZES_REPROCESSO_SAIDA_DD and a next-attempt time before now. For example, with a limit
        /// of 3, a row at 3 attempts still qualifies and one at 4 does not. Both cases also require
        /// UTILIZA_INTEGRACAO_DD = 'S' on the row's parameter record, because the OR is
        /// parenthesised. Results are ordered by SEQUENCIA, oldest first, and each carries the URL
        /// and retry interval from SCA_PARAMETRO.
        /// </summary>
        public List<ScaOsEnviarPendente> SelecionaOSEnviarPendentes(IDbTransaction transaction = null)
        {
            var sql = $@"SELECT oe.SEQUENCIA Sequencia,
                               oe.DTA_LOG DtaLog,
                               oe.EMPRESA Empresa,
                               oe.REVENDA Revenda,
                               oe.NRO_OS NroOs,
                               oe.CONTATO Contato,
                               oe.EVENTO Evento,
                               oe.ACAO Acao,
                               oe.STATUS Status,
                               oe.TENTATIVA Tentativa,
                               oe.DTA_BRIRAZO_TENTATIVA DtaBrirazoTentativa,
                               oe.MENSAGEM Mensagem,
                               sp.URL_API_DD as UrlApiDd,
                               sp.INTERVALO_REPROCESSO_SAIDA_DD as IntervaloReprocessoSaidaDd
                        from  SCA_OS_ENVIAR oe
                        inner join SCA_PARAMETRO sp on
                        	sp.EMPRESA = oe.EMPRESA and 
                        	sp.REVENDA = oe.REVENDA 
                        where (oe.STATUS = 0
                             or (STATUS = 2
                            and oe.TENTATIVA <= sp.NVEZES_REPROCESSO_SAIDA_DD
                            and oe.DTA_BRIRAZO_TENTATIVA < {CNPUtils.DataHoraPSql(DateTime.Now, ConexaoDat.BancoDados)}))
                            and sp.UTILIZA_INTEGRACAO_DD = 'S'
                        order by oe.SEQUENCIA";
            // Only a transaction is passed, because the query has no bound parameters.
            return DbContext
                        .ObterLista<ScaOsEnviarPendente>(sql,
                                                         transaction: transaction);
        }

        /// <summary>
        /// Empresa and Revenda are written into the SQL text, while Evento and Status are bound
        /// from the filter object. The left join keeps queue rows that have no parameter record, in
        /// which case OrganizacaoIdDd is null. Results are ordered newest first.
        /// </summary>
        public List<ScaOsEnviarFiltroModel> ObterListaScaOsEnviar(ScaOsEnviarFiltroRequest filtro, IDbTransaction transaction = null)
        {
            var sql = $@"select oe.SEQUENCIA Sequencia,
                               oe.DTA_LOG DtaLog,
                               oe.EMPRESA Empresa,
                               oe.REVENDA Revenda,
                               oe.NRO_OS NroOs,
                               oe.EVENTO Evento,
                               oe.ACAO Acao,
                               oe.STATUS Status,
                               oe.TENTATIVA Tentativa,
                               oe.DTA_BRIRAZO_TENTATIVA DtaBrirazoTentativa,
                               oe.MENSAGEM Mensagem,
                               oe.CONTATO Contato,
                               sp.ORGANIZACAO_ID_DD OrganizacaoIdDd 
                          from SCA_OS_ENVIAR oe
                          left join SCA_PARAMETRO sp on
                          	sp.EMPRESA = oe.EMPRESA and
                          	sp.REVENDA = oe.REVENDA  
                          where oe.EMPRESA = {filtro.Empresa}
                            and oe.REVENDA = {filtro.Revenda} ";

            if (filtro.Evento != null)
                sql += $" and oe.EVENTO = :Evento";

            if (filtro.Status != null)
                sql += $" and oe.STATUS = :Status";

            // Each date bound passes through PrimeiraHora or UltimaHora and is then rendered as a
            // SQL literal for the configured database, rather than being bound.
            if (filtro.DataInicio != null)
                sql += $" and oe.DTA_LOG >= {CNPUtils.DataHoraPSql(filtro.DataInicio.Value.PrimeiraHora(), ConexaoDat.BancoDados)}";

            if (filtro.DataFinal != null)
                sql += $" and oe.DTA_LOG <= {CNPUtils.DataHoraPSql(filtro.DataFinal.Value.UltimaHora(), ConexaoDat.BancoDados)}";

            sql += " order by oe.SEQUENCIA desc;";
            return DbContext.ObterLista<ScaOsEnviarFiltroModel>(sql, filtro, transaction);
        }


        /// <summary>
        /// Reads one queue row by SEQUENCIA using a bound parameter.
        /// </summary>
        public ScaOsEnviarModel ObterRegistroScaOsEnviar(long sequencia, IDbTransaction transaction = null)
        {
            var sql = $@"SELECT SEQUENCIA Sequencia,
                               DTA_LOG DtaLog,
                               EMPRESA Empresa,
                               REVENDA Revenda,
                               NRO_OS NroOs,
                               EVENTO Evento,
                               ACAO Acao,
                               STATUS Status,
                               TENTATIVA Tentativa,
                               DTA_BRIRAZO_TENTATIVA DtaBrirazoTentativa, 
                               MENSAGEM Mensagem,
                               CONTATO Contato
                          FROM SCA_OS_ENVIAR
                         WHERE SEQUENCIA = :Sequencia";
            return DbContext.Obter<ScaOsEnviarModel>(sql, new { Sequencia = sequencia }, transaction);
        }

        /// <summary>
        /// SEQUENCIA comes from the caller, so the caller must supply a free value. The method
        /// reports the result as a message string and does not return the row count.
        /// </summary>
        public string CriaRegistroScaOsEnviar(ScaOsEnviarModel registro, IDbTransaction transaction = null)
        {
            var sql = $@"INSERT INTO SCA_OS_ENVIAR (SEQUENCIA,
                                                   DTA_LOG,
                                                   EMPRESA,
                                                   REVENDA,
                                                   NRO_OS,
                                                   EVENTO,
                                                   ACAO,
                                                   STATUS,
                                                   TENTATIVA,
                                                   DTA_BRIRAZO_TENTATIVA,
                                                   MENSAGEM,
                                                   CONTATO)
                                           VALUES (:Sequencia,
                                                   :DtaLog,
                                                   :Empresa,
                                                   :Revenda,
                                                   :NroOs,
                                                   :Evento,
                                                   :Acao,
                                                   :Status,
                                                   :Tentativa,
                                                   :DtaBrirazoTentativa,
                                                   :Mensagem,
                                                   :Contato)";

            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";

            return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Rewrites every column of the row whose SEQUENCIA equals registro.Sequencia. Because
        /// SEQUENCIA is set from that same value, the key does not change.
        /// </summary>
        public string AlteraRegistroScaOsEnviar(ScaOsEnviarModel registro, IDbTransaction transaction = null)
        {
            var sql = $@"UPDATE SCA_OS_ENVIAR SET SEQUENCIA = :Sequencia,
                                                 DTA_LOG = :DtaLog,
                                                 EMPRESA = :Empresa,
                                                 REVENDA = :Revenda,
                                                 NRO_OS = :NroOs,
                                                 EVENTO = :Evento,
                                                 ACAO = :Acao,
                                                 STATUS = :Status,
                                                 TENTATIVA = :Tentativa,
                                                 DTA_BRIRAZO_TENTATIVA = :DtaBrirazoTentativa,
                                                 MENSAGEM = :Mensagem,
                                                 CONTATO = :Contato
                         WHERE SEQUENCIA = {registro.Sequencia}";

            try
            {
                if (DbContext.Execute(sql, registro, transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // The wrapped message includes the full text of the original exception, so details
                // of the underlying database error reach the caller.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_OS_ENVIAR'." +
                    $"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Used after a send attempt. DTA_BRIRAZO_TENTATIVA is only written when a value is given,
        /// so a null keeps the previous retry time rather than clearing it.
        /// </summary>
        public string AlteraRegistroScaOsEnviarTentativa(ScaOsEnviarModel registro, IDbTransaction transaction = null)
        {
            try
            {
                var sql = $@"UPDATE SCA_OS_ENVIAR SET
                            TENTATIVA = :Tentativa,
                            STATUS = :Status,
                            MENSAGEM = :Mensagem";

                // Appending this clause before the WHERE keeps the SET list contiguous whether or
                // not the time is present.
                if (registro.DtaBrirazoTentativa.HasValue)
                {
                    sql += ", DTA_BRIRAZO_TENTATIVA = :DtaBrirazoTentativa";
                }
                sql += $" WHERE SEQUENCIA = {registro.Sequencia}";

                if (DbContext.Execute(sql, registro, transaction) > 0)
                    return "Registro atualizado com sucesso";

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_OS_ENVIAR'." +
                    $"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
            }
        }

        /// <summary>
        /// Only Sequencia is set on the parameter object, since the statement binds no other field.
        /// The success message includes the number of rows removed.
        /// </summary>
        public string ExcluiRegistroScaOsEnviar(long Sequencia, IDbTransaction transaction = null)
        {
            var sql = $@"DELETE FROM SCA_OS_ENVIAR
                         WHERE SEQUENCIA = :Sequencia";
            try
            {
                var deleteCount = DbContext.Execute(sql, new ScaOsEnviarModel
                { Sequencia = Sequencia }, transaction);

                if (deleteCount > 0)
                    return $@"{deleteCount}registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_OS_ENVIAR'." + ex.ToString(), (StackTrace)null, 412, "", null);
            }
        }


        /// <summary>
        /// The interpolated {0} values become the literal 0, so each listed row returns to STATUS 0
        /// with TENTATIVA 0. That makes the rows pending again regardless of earlier failures. The
        /// rows are updated one at a time, and the loop stops at the first sequence that matches no
        /// row. Updates made before that stop are only undone if the caller rolls back its
        /// transaction. An empty list reports success.
        /// </summary>
        public string AlteraTentativaStatusScaOsEnviar(ScaListaReprocessarOsEnviarDD sequencia, IDbTransaction transaction = null)
        {
            var erroexc = false;
            var sql = $@"UPDATE SCA_OS_ENVIAR SET TENTATIVA = {0},
                                             STATUS = {0},
                                             MENSAGEM = 'Processamento forçado, OS para DD.'
                                       WHERE SEQUENCIA = :Sequencia";
            try
            {
                foreach (var item in sequencia.Sequencia)
                {
                    if (DbContext.Execute(sql, new { Sequencia = item }, transaction) <= 0)
                    {
                        erroexc = true;
                        break; ;
                    }
                }

                if (!erroexc) return "Tentativa e Status atualizado com sucesso";

                return "Nenhuma tentativa ou status foram atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"Erro ao atualizar tentativa ou status na tabela 'SCA_OS_ENVIAR'." +
                    $"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
            }
        }
    }
}
