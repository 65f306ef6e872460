/*
 * Reads and writes the workshop service-request links kept in SCA_OFI_SOLICITACAO and answers
 * related lookups over the send queue (SCA_OS_ENVIAR), attendances, service requests and work
 * orders. Every method builds one SQL statement with named ":" parameters and hands it, with an
 * anonymous or model object supplying those parameters, to the DbContext inherited from
 * BaseModulo. Most writers and readers accept an optional transaction that is passed straight
 * through, so a caller can group several calls into one unit. AtualizaJobId chains an existence
 * query with either an update or a call to CriaRegistroScaOfiSolicitacao. Writers report success
 * as a message string and signal failure with BeltaroException.
 */
using MelveLin.DTO.Enum;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Infra;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaSolicitacaoModulo : MelveLin.Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Passes null as the database context, so any query method called on an instance built
        /// this way has no DbContext to run against unless the base class supplies one.
        /// </summary>
        public ScaSolicitacaoModulo() :
                base(null)
        { }

        /// <summary>
        /// Shared FROM/WHERE fragment that SelecionaIdSolicitacao appends to its select list. Both
        /// SCA joins are left joins, so a queued request with no matching attendance or
        /// SCA_OFI_SOLICITACAO row still yields a row, with null columns.
        /// </summary>
        readonly string sqlFromJob = @"from SCA_OS_ENVIAR e
                                      inner join SCA_OS_ENVIAR_SOLICITACAO es on (es.SEQUENCIA = e.SEQUENCIA)
                                       left join SCA_OFI_ATENDIMENTO sa on (sa.EMPRESA = e.EMPRESA
                                                                        and sa.REVENDA = e.REVENDA
                                                                        and sa.CONTATO = e.CONTATO)
                                       left join SCA_OFI_SOLICITACAO so on (so.SEQ_ATENDIMENTO = sa.SEQ_ATENDIMENTO
                                                                        and so.NRO_SOLICITACAO = es.NRO_SOLICITACAO)
                                      where e.SEQUENCIA  = :sequencia";

        public ScaSolicitacaoModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext dbContext) :
                base(dbContext)
        { }


        /// <summary>
        /// Returns the JOB_ID for the queue entry identified by sequencia. Because of the left
        /// joins in sqlFromJob, the result is null when the request has not yet been linked in
        /// SCA_OFI_SOLICITACAO.
        /// </summary>
        public string SelecionaIdSolicitacao(long sequencia)
        {
            string sql = "select so.JOB_ID " + sqlFromJob;
            return this.DbContext.Obter<string>(sql, new { sequencia });
        }

        public List<ScaSolicitacaoAlteraRequest> SelecionaDatasSolicitacao(ScaOsEnviarPendente OSenviar)
        {
            // The aliases must match the property names of ScaSolicitacaoAlteraRequest for the
            // mapping to fill them. The left join to OFI_PROGRAMACAO_OFICINA means requests with
            // no workshop schedule still appear, with null start and end times.
            string sql = @"select opo.DTA_AGENDAMENTO as ActualStartTime, 
                                opo.DTA_ENCERRAMENTO as ActualEndTime,
                                os.DES_SOLICITACAO  as Description
                           from SCA_OS_ENVIAR soe 
                          inner join SCA_OS_ENVIAR_SOLICITACAO soes on (soe.SEQUENCIA = soes.SEQUENCIA)
                          inner join OFI_SOLICITACAO os on (os.EMPRESA = soe.EMPRESA
                                                        and os.REVENDA = soe.REVENDA
                                                        and os.CONTATO = soe.CONTATO
                                                        and os.NRO_SOLICITACAO = soes.NRO_SOLICITACAO) 
                           left join OFI_PROGRAMACAO_OFICINA opo on (os.EMPRESA = opo.EMPRESA
                                                                 and os.REVENDA = opo.REVENDA
                                                                 and os.CONTATO = opo.CONTATO
                                                                 and os.NRO_SOLICITACAO = opo.NRO_SOLICITACAO)
                          WHERE SOE.SEQUENCIA = :sequencia";

            // The anonymous object exposes the property Sequencia, which is what binds the
            // :sequencia placeholder. One item is returned per request attached to the queue
            // entry.
            return this.DbContext.ObterLista<ScaSolicitacaoAlteraRequest>(sql, new { OSenviar.Sequencia });
        }

        public ScaPlanningRequest SelecionaDatasPlanning(ScaOsEnviarPendente OSenviar)
        {
            // Reads only the planned start date of the work order, keyed by company, dealer and
            // order number taken from the pending queue entry.
            string sql = @"select os.DTA_PREVISTA_INI_SERVICO as PlannedStartTime
                         from OFI_ORDEM_SERVICO os  	
                         where
                             os.EMPRESA = :Empresa and
                             os.REVENDA = :Revenda and
                             os.NRO_OS = :NroOs";

            return this.DbContext.Obter<ScaPlanningRequest>(sql, new { OSenviar.Empresa, OSenviar.Revenda, OSenviar.NroOs });
        }

        public ScaSolicitacaoCreateModel SelecionaSolicitacaoCreateRequest(long sequencia)
        {
            // The inner join to SCA_OFI_ATENDIMENTO requires the contact to already have an
            // attendance (work order id). The left join to SCA_OFI_SOLICITACAO lets requests that
            // have not been created yet come back with null SeqSolicitacao and JobId. COALESCE
            // turns a missing group into '00'; for example, a request with no SOS row gets
            // MainGroup "00" and SubGroup "00".
            string sql = @"select SOA.WORKORDER_ID as WorkOrderId,
                                SOA.SEQ_ATENDIMENTO as SeqAtendimento,
                                SOS.SEQ_SOLICITACAO as SeqSolicitacao,
                                SOS.JOB_ID as JobId,
                                COALESCE(SOS.MAINGROUP, '00') as MainGroup,
                                COALESCE(SOS.SUBGROUP, '00') as SubGroup, 
                                OS.DES_SOLICITACAO as DesSolicitacao,
                                SOES.NRO_SOLICITACAO as NroSolicitacao
                           from SCA_OS_ENVIAR SOE
                          inner join SCA_OS_ENVIAR_SOLICITACAO SOES on (SOES.SEQUENCIA = SOE.SEQUENCIA)
                          inner join SCA_OFI_ATENDIMENTO SOA on (SOA.EMPRESA = SOE.EMPRESA
                                                             and SOA.REVENDA = SOE.REVENDA
                                                             and SOA.CONTATO = SOE.CONTATO)
                           left join SCA_OFI_SOLICITACAO SOS on (SOS.SEQ_ATENDIMENTO = SOA.SEQ_ATENDIMENTO
                                                             and SOS.NRO_SOLICITACAO = SOES.NRO_SOLICITACAO)
                          inner join OFI_SOLICITACAO OS on (OS.EMPRESA = SOE.EMPRESA
                                                        and OS.REVENDA = SOE.REVENDA
                                                        and OS.CONTATO = SOE.CONTATO
                                                        and OS.NRO_SOLICITACAO = SOES.NRO_SOLICITACAO)
                          where SOE.SEQUENCIA = :sequencia";

            // NroSolicitacao comes from the queue's own request link (SOES), so it is filled even
            // when no SCA_OFI_SOLICITACAO row exists.
            return this.DbContext.Obter<ScaSolicitacaoCreateModel>(sql, new { sequencia });
        }

        public List<ScaSolicitacaoCreateModel> SelecionaSolicitacaoCreateRequest(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = null)
        {
            // Unlike the single-sequence overload, this joins SCA_OFI_SOLICITACAO with an inner
            // join, so it returns only requests already linked to an attendance. It keeps only
            // rows with TIPO 'V' or 'R' and skips requests whose OFI_SOLICITACAO.SITUACAO is 8.
            string sql = @"select SOA.WORKORDER_ID as WorkOrderId,
                                SOA.SEQ_ATENDIMENTO as SeqAtendimento,
                                SOS.SEQ_SOLICITACAO as SeqSolicitacao,
                                SOS.JOB_ID as JobId,
                                COALESCE(SOS.MAINGROUP, '00') as MainGroup,
                                COALESCE(SOS.SUBGROUP, '00') as SubGroup, 
                                OS.DES_SOLICITACAO as DesSolicitacao,
                                SOS.NRO_SOLICITACAO as NroSolicitacao
                           from SCA_OFI_ATENDIMENTO SOA
                          inner join SCA_OFI_SOLICITACAO SOS on (SOS.SEQ_ATENDIMENTO = SOA.SEQ_ATENDIMENTO)
                          inner join OFI_SOLICITACAO OS on (OS.EMPRESA = SOA.EMPRESA
                                                        and OS.REVENDA = SOA.REVENDA
                                                        and OS.CONTATO = SOA.CONTATO
                                                        and OS.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO)
                          where SOA.EMPRESA = :Empresa
                            and SOA.REVENDA = :Revenda
                            and SOA.CONTATO = :Contato
                            and SOS.TIPO in ('V','R')
                            and OS.SITUACAO <> 8";

            // All rows for the contact are returned, one per linked request, inside the caller's
            // transaction when one is given.
            return this.DbContext.ObterLista<ScaSolicitacaoCreateModel>(sql, new { empresa, revenda, contato }, transaction: transaction);
        }

        /// <summary>
        /// Obtem uma lista de SCA_OFI_SOLICITACAO.
        /// </summary>
        /// <returns>Lista de itens da tabela SCA_OFI_SOLICITACAO</returns>
        public List<ScaOfiSolicitacaoModel> ObterListaScaOfiSolicitacao(System.Data.IDbTransaction transaction = null)
        {
            // Has no WHERE clause, so it loads every row of the table.
            string sql = @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
					SEQ_SOLICITACAO SeqSolicitacao,
					NRO_SOLICITACAO NroSolicitacao,
					JOB_ID JobId,
					MAINGROUP Maingroup,
					SUBGROUP Subgroup,
					REFERENCE Reference,
					TIPO Tipo,
					MODULECATEGORY Modulecategory,
					MODULECODE Modulecode,
					MODULEVERSION Moduleversion,
					PROGRAMCODE Programcode FROM SCA_OFI_SOLICITACAO ";

            // An empty anonymous object is passed because the statement has no parameters.
            return this.DbContext.ObterLista<ScaOfiSolicitacaoModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Obtem um registro de SCA_OFI_SOLICITACAO.
        /// </summary>
        /// <param name="identificadorRegistro">Identificador do registro</param>
        /// <returns>Retorna o item da tabela SCA_OFI_SOLICITACAO</returns>
        public ScaOfiSolicitacaoModel ObterRegistroScaOfiSolicitacao(ScaOfiSolicitacaoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // Looks up a single row by the composite key (SEQ_ATENDIMENTO, SEQ_SOLICITACAO).
            string sql = @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
					SEQ_SOLICITACAO SeqSolicitacao,
					NRO_SOLICITACAO NroSolicitacao,
					JOB_ID JobId,
					MAINGROUP Maingroup,
					SUBGROUP Subgroup,
					REFERENCE Reference,
					TIPO Tipo,
					MODULECATEGORY Modulecategory,
					MODULECODE Modulecode,
					MODULEVERSION Moduleversion,
					PROGRAMCODE Programcode FROM SCA_OFI_SOLICITACAO WHERE SEQ_ATENDIMENTO = :SeqAtendimento
					AND SEQ_SOLICITACAO = :SeqSolicitacao";

            // identificadorRegistro itself is the parameter object, so its SeqAtendimento and
            // SeqSolicitacao properties fill the two placeholders.
            return this.DbContext.Obter<ScaOfiSolicitacaoModel>(sql, identificadorRegistro, transaction);
        }

        public ScaOfiSolicitacaoModel ObterRegistroScaOfiSolicitacao(long seqAtendimento, string jobId, System.Data.IDbTransaction transaction = null)
        {
            // Finds a request by attendance and external job id, not by its sequence key. Used
            // when only the job id returned for a request is known.
            string sql = @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               SEQ_SOLICITACAO SeqSolicitacao,
                               NRO_SOLICITACAO NroSolicitacao,
                               JOB_ID JobId,
                               MAINGROUP Maingroup,
                               SUBGROUP Subgroup,
                               REFERENCE Reference,
                               TIPO Tipo,
                               MODULECATEGORY Modulecategory,
                               MODULECODE Modulecode,
                               MODULEVERSION Moduleversion,
                               PROGRAMCODE Programcode
                          FROM SCA_OFI_SOLICITACAO
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                           AND JOB_ID = :JobId";

            return this.DbContext.Obter<ScaOfiSolicitacaoModel>(sql, new { seqAtendimento, jobId }, transaction);
        }

        /// <summary>
        /// Cria um registro de SCA_OFI_SOLICITACAO.
        /// </summary>
        /// <param name="registro">Registro a ser incluído.</param>
        /// <returns>Mensagem de sucesso, caso a execução do método não gere exceções.</returns>
        public string CriaRegistroScaOfiSolicitacao(ScaOfiSolicitacaoModel registro,System.Data.IDbTransaction transaction = null)
        {
            // Inserts every column from the model. The caller must have already set
            // SeqSolicitacao, as AtualizaJobId does before calling this.
            string sql = @"INSERT INTO SCA_OFI_SOLICITACAO (SEQ_ATENDIMENTO,
					SEQ_SOLICITACAO,
					NRO_SOLICITACAO,
					JOB_ID,
					MAINGROUP,
					SUBGROUP,
					REFERENCE,
					TIPO,
					MODULECATEGORY,
					MODULECODE,
					MODULEVERSION,
					PROGRAMCODE) VALUES (:SeqAtendimento,
					:SeqSolicitacao,
					:NroSolicitacao,
					:JobId,
					:Maingroup,
					:Subgroup,
					:Reference,
					:Tipo,
					:Modulecategory,
					:Modulecode,
					:Moduleversion,
					:Programcode)";

            // Zero affected rows is treated as failure and raises BeltaroException. Errors thrown
            // by Execute itself propagate unwrapped.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                throw new ExceptionManager.BeltaroException("Não gravou registro na SCA_OFI_SOLICITACAO");
        }

        /// <summary>
        /// Altera um registro de SCA_OFI_SOLICITACAO.
        /// </summary>
        /// <param name="registro">Registro a ser alterado</param>
        /// <returns>Mensagem de sucesso, caso a execução do método não gere exceções.</returns>
        public string AlteraRegistroScaOfiSolicitacao(ScaOfiSolicitacaoModel registro, ScaOfiSolicitacaoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // Rewrites every column, including the key columns, so a row can be moved to a new
            // key. The WHERE clause locates the row through the separate :OriginalSeqAtendimento
            // and :OriginalSeqSolicitacao parameters rather than through the new values.
            string sql = @"UPDATE SCA_OFI_SOLICITACAO SET SEQ_ATENDIMENTO = :SeqAtendimento,
					SEQ_SOLICITACAO = :SeqSolicitacao,
					NRO_SOLICITACAO = :NroSolicitacao,
					JOB_ID = :JobId,
					MAINGROUP = :Maingroup,
					SUBGROUP = :Subgroup,
					REFERENCE = :Reference,
					TIPO = :Tipo,
					MODULECATEGORY = :Modulecategory,
					MODULECODE = :Modulecode,
					MODULEVERSION = :Moduleversion,
					PROGRAMCODE = :Programcode WHERE SEQ_ATENDIMENTO = :OriginalSeqAtendimento
					AND SEQ_SOLICITACAO = :OriginalSeqSolicitacao";

            // The combined update model built from the new values and the identifier is the single
            // parameter source for both the SET list and the WHERE key. When no row matches,
            // BeltaroException is thrown.
            if (DbContext.Execute(sql, new ScaOfiSolicitacaoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                return "Registro atualizado com sucesso";
            else
                throw new ExceptionManager.BeltaroException("Não atualizou registro na SCA_OFI_SOLICITACAO");
        }

        /// <summary>
        /// Exclui um registro de SCA_OFI_SOLICITACAO.
        /// </summary>
        /// <param name="SeqAtendimento">Chave primária do campo SeqAtendimento</param>
        ///<param name="SeqSolicitacao">Chave primária do campo SeqSolicitacao</param>
        /// <returns>Mensagem de sucesso, caso a execução do método não gere exceções.</returns>
        public string ExcluiRegistroScaOfiSolicitacao(long SeqAtendimento, int SeqSolicitacao, System.Data.IDbTransaction transaction = null)
        {
            // Deletes by the full composite key, so at most the rows sharing that key pair are
            // removed.
            string sql = @"DELETE FROM SCA_OFI_SOLICITACAO WHERE SEQ_ATENDIMENTO = :SeqAtendimento
					AND SEQ_SOLICITACAO = :SeqSolicitacao";

            try
            {
                // The key values are carried in a ScaOfiSolicitacaoModel so that its property
                // names bind to :SeqAtendimento and :SeqSolicitacao. The long argument is cast to
                // int to fit that model's property.
                int linhasAfetadas = DbContext.Execute(sql, new ScaOfiSolicitacaoModel { SeqAtendimento = (int)SeqAtendimento, SeqSolicitacao = SeqSolicitacao }, transaction);

                // Unlike the create and update methods, deleting nothing is not an error and only
                // returns a message.
                if (linhasAfetadas > 0)
                    return linhasAfetadas + "registro(s) excluído(s) com sucesso";
                return "Nenhum registro foi excluído.";
            }
	        catch(Exception e)
            {
                // Any database error is rethrown as BeltaroException, with the full text of the
                // original exception appended to the message.
                throw new ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'SCA_OFI_SOLICITACAO'." + e.ToString());
            }
        }

        /// <summary>
        /// Upsert keyed by job.SeqAtendimento and job.SeqSolicitacao. If that row exists, only
        /// JOB_ID, TIPO and REFERENCE are overwritten. Otherwise a new sequence number is generated
        /// and the whole record is inserted.
        /// </summary>
        public string AtualizaJobId(ScaOfiSolicitacaoModel job, System.Data.IDbTransaction transaction = null)
        {
            // The same WHERE fragment is reused by the existence check and the update, so both
            // address exactly the same row.
            string where = @" WHERE SEQ_ATENDIMENTO = :SeqAtendimento
					          AND SEQ_SOLICITACAO = :SeqSolicitacao";

            string sql = "select 1\n" +
                        "from SCA_OFI_SOLICITACAO " + where;

            // The parameter object carries only the two key values, and it is also used later as
            // the identifier for the update model.
            var prm = new ScaOfiSolicitacaoModel { SeqAtendimento = job.SeqAtendimento, SeqSolicitacao = job.SeqSolicitacao };

            // A result that is non-null and non-empty means the row exists; for example, a Count
            // of 0 sends the call to the insert branch.
            var d = DbContext.ToDictionary(sql, prm, transaction);
            if (d != null && d.Count > 0)
            {
                sql = "update SCA_OFI_SOLICITACAO\n" +
                        "set JOB_ID = :JobId,\n" +
                            "TIPO = :Tipo,\n" +
                            "REFERENCE = :Reference" + where;

                try
                {
                    // Zero updated rows returns a message instead of throwing, which differs from
                    // AlteraRegistroScaOfiSolicitacao.
                    if (DbContext.Execute(sql, new ScaOfiSolicitacaoUpdateModel(job, prm), transaction) > 0)
                        return "Registro atualizado com sucesso";
                    return "Nenhum registro foi atualizado";
                }
                catch (Exception e)
                {
                    throw new ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'SCA_OFI_SOLICITACAO'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
                }
            }
            else
            {
                // Overwrites job.SeqSolicitacao with the next number obtained from
                // BuscaProximoNumero, with the attendance sequence passed as text, so the insert
                // does not reuse the key that was just found missing.
                job.SeqSolicitacao = new Geral.FuncoesGerais().BuscaProximoNumero(1, 1, "SCA_OFI_SOLICITACAO", Convert.ToString(job.SeqAtendimento), 1, "");
                // Delegates to the insert, which throws BeltaroException when no row is written.
                return CriaRegistroScaOfiSolicitacao(job, transaction);
            }
        }

        /// <summary>
        /// Obtem uma lista de SCA_OFI_SOLICITACAO.
        /// </summary>
        /// <returns>Lista de itens da tabela SCA_OFI_SOLICITACAO</returns>
        public List<ScaOfiSolicitacaoModel> ObterListaScaOfiSolicitacaoPorSeq(long seqAtendimento, System.Data.IDbTransaction transaction = null)
        {
            // Returns the attendance's linked requests, dropping any whose
            // OFI_SOLICITACAO.SITUACAO is 8. The inner joins also drop links that have no matching
            // workshop request.
            string sql = @"SELECT 
						SOS.SEQ_ATENDIMENTO SeqAtendimento,
						SOS.SEQ_SOLICITACAO SeqSolicitacao,
						SOS.NRO_SOLICITACAO NroSolicitacao,
						SOS.JOB_ID JobId,
						SOS.MAINGROUP Maingroup,
						SOS.SUBGROUP Subgroup,
						SOS.REFERENCE Reference,
						SOS.TIPO Tipo,
						SOS.MODULECATEGORY Modulecategory,
						SOS.MODULECODE Modulecode,
						SOS.MODULEVERSION Moduleversion,
						SOS.PROGRAMCODE Programcode
					FROM SCA_OFI_ATENDIMENTO SOA 
					INNER JOIN SCA_OFI_SOLICITACAO SOS on (SOS.SEQ_ATENDIMENTO = SOA.SEQ_ATENDIMENTO)
					INNER JOIN OFI_SOLICITACAO OS on (OS.EMPRESA = SOA.EMPRESA
                                                        and OS.REVENDA = SOA.REVENDA
                                                        and OS.CONTATO = SOA.CONTATO
                                                        and OS.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO)
					WHERE SOS.SEQ_ATENDIMENTO = :SeqAtendimento AND 
						OS.SITUACAO <> 8 ";
            // The anonymous property seqAtendimento binds the :SeqAtendimento placeholder.
            return this.DbContext.ObterLista<ScaOfiSolicitacaoModel>(sql, new { seqAtendimento }, transaction);
        }

        /// <summary>
        /// Obtem um registro de SCA_OFI_SOLICITACAO com Tipo e Descrição igual ao informado.
        /// </summary>
        /// <returns>Item da tabela SCA_OFI_SOLICITACAO com Tipo e Descrição igual ao informado.</returns>
        public ScaOfiSolicitacaoModel ObterScaOfiSolicitacaoPorTipoDescricao(long seqAtendimento, string tipoServico, string desSolicitacao, System.Data.IDbTransaction transaction = null)
        {
            // Matches a linked request by the service type and description of its workshop
            // request. This is useful when no request number or job id is available, but it relies
            // on that pair being distinctive within the attendance.
            string sql = @"SELECT SOS.SEQ_ATENDIMENTO SeqAtendimento,
                                SOS.SEQ_SOLICITACAO SeqSolicitacao,
                                SOS.NRO_SOLICITACAO NroSolicitacao,
                                SOS.JOB_ID JobId,
                                SOS.MAINGROUP Maingroup,
                                SOS.SUBGROUP Subgroup,
                                SOS.REFERENCE Reference,
                                SOS.TIPO Tipo,
                                SOS.MODULECATEGORY Modulecategory,
                                SOS.MODULECODE Modulecode,
                                SOS.MODULEVERSION Moduleversion,
                                SOS.PROGRAMCODE Programcode
                           FROM SCA_OFI_ATENDIMENTO SOA
                          INNER JOIN SCA_OFI_SOLICITACAO SOS ON (SOS.SEQ_ATENDIMENTO = SOA.SEQ_ATENDIMENTO)
                          INNER JOIN OFI_SOLICITACAO OS ON (OS.EMPRESA = SOA.EMPRESA
                                                        AND OS.REVENDA = SOA.REVENDA
                                                        AND OS.CONTATO = SOA.CONTATO
                                                        AND OS.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO)
                          WHERE SOS.SEQ_ATENDIMENTO = :SeqAtendimento
                            AND OS.TIPO_SERVICO = :TipoServico
                            AND OS.DES_SOLICITACAO = :DesSolicitacao";
            // Obter returns a single model, so when several requests share the same type and
            // description only one result is produced.
            return this.DbContext.Obter<ScaOfiSolicitacaoModel>(sql, new { seqAtendimento, tipoServico, desSolicitacao }, transaction);
        }

        /// <summary>
        /// Checks the status of the work order tied to an attendance's workorder id. It joins
        /// through company, dealer and contact, so the status read is that of a service order
        /// belonging to the same contact.
        /// </summary>
        public bool TemOsCancelada(int empresa, int revenda, string workOrderId, System.Data.IDbTransaction transaction = null)
        {
            // Reads SITUACAO_OS as a nullable scalar, which lets a missing order be represented as
            // null.
            string sql = @"select oos.SITUACAO_OS as Situacao
                          from SCA_OFI_ATENDIMENTO soa
						 inner join OFI_ORDEM_SERVICO oos on (oos.EMPRESA  = soa.EMPRESA
                                                          and oos.REVENDA = soa.REVENDA
                                                          and oos.CONTATO = soa.CONTATO)
                         where oos.EMPRESA = :empresa
                           and oos.REVENDA = :revenda
                           and soa.WORKORDER_ID = :workOrderId";

            var ret = this.DbContext.ObterScalar<int?>(sql, new { empresa, revenda, workOrderId }, transaction: transaction);
            // Returns true only when the status equals 7. For example, a value of 7 gives true, 3
            // gives false, and null (no matching order) gives false because a null int? never
            // equals 7.
            return (ret == 7);
        }

    }
}
