/*
 * Reads and writes the service rows of SCA_OFI_SERVICO_OS and looks up related data through the
 * send tables (SCA_OS_ENVIAR, SCA_OS_ENVIAR_SERVICO), attendance, solicitation and
 * requested-service tables. Each method builds one SQL text with colon-prefixed named parameters
 * and passes it, with a parameter object and the optional transaction, to DbContext.Obter,
 * ObterLista, Execute or ToDictionary from BaseModulo. The lookups by send sequence connect the
 * send record to the attendance through EMPRESA, REVENDA and CONTATO, then reach the solicitation
 * and service rows through NRO_SOLICITACAO and NRO_LANCAMENTO. AtualizaLabourId combines an
 * existence query with either an update or a call to CriaRegistroScaOfiServicoOs, which depends on
 * the caller passing the same transaction to keep those steps in one unit of work.
 */
using MelveLin.DTO.Results.Fabrica.Scania;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Contém os métodos, propriedades e ações relacionadas ao processamento do objeto de persistência ServicoModel
    /// </summary>
    public class ScaServicoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the injecting constructor with null, so BaseModulo receives a null context and
        /// decides how to handle it.
        /// </summary>
        public ScaServicoModulo() : this(null) { }

        /// <summary>
        /// Construtor padrão
        /// </summary>
        public ScaServicoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Método para selecionar os dados de um atendimento pelos dados do serviço
        /// </summary>
        /// <param name="sequencia">Sequencia</param>
        /// <param name="transaction">Transação do banco de dados</param>
        /// <returns></returns>
        public ScaServicoModel SelecionaDadosServico(long sequencia, IDbTransaction transaction = null)
        {
            // The send row and its send-service rows are inner-joined, so no row comes back unless
            // the sequence exists and has at least one send-service row. The later joins are left
            // joins, so solicitation, service and labour fields can come back null while
            // SeqAtendimento is still filled. NroLancamento is read from the send-service row, not
            // from SCA_OFI_SERVICO_OS, so it is present even when no service row matches.
            var sql = @"select sa.SEQ_ATENDIMENTO as SeqAtendimento,
                                sos.SEQ_SOLICITACAO as SeqSolicitacao,
                                ss.SEQ_SERVICO as SeqServico,
                                oss.DESCRICAO as Descricao,
                                oss.QUANTIDADE as Quantidade,
                                ss.MAINGROUP as MainGroup,
                                ss.SUBGROUP as SubGroup,
                                os.MAODEOBRA as MaoDeObra,
                                ses.NRO_LANCAMENTO as NroLancamento,
                                ss.LABOUR_ID as LabourId,
                                sos.JOB_ID as JobId
                           from SCA_OS_ENVIAR e
                          inner join SCA_OS_ENVIAR_SERVICO ses on (ses.SEQUENCIA = e.SEQUENCIA)
                          inner join SCA_OFI_ATENDIMENTO sa on (sa.EMPRESA = e.EMPRESA
                                                            and sa.REVENDA = e.REVENDA
                                                            and sa.CONTATO = e.CONTATO)
                           left join SCA_OFI_SOLICITACAO sos on (sos.SEQ_ATENDIMENTO = sa.SEQ_ATENDIMENTO
                                                             and sos.NRO_SOLICITACAO = ses.NRO_SOLICITACAO)
                           left join SCA_OFI_SERVICO_OS ss on (ss.SEQ_ATENDIMENTO = sos.SEQ_ATENDIMENTO
                                                           and ss.SEQ_SOLICITACAO = sos.SEQ_SOLICITACAO
                                                           and ss.NRO_LANCAMENTO = ses.NRO_LANCAMENTO)
                           left join OFI_SERVICO_SOLICITADO oss on (oss.EMPRESA = e.EMPRESA
                                                                and oss.REVENDA = e.REVENDA
                                                                and oss.CONTATO = e.CONTATO
                                                                and oss.NRO_SOLICITACAO = ses.NRO_SOLICITACAO
                                                                and oss.NRO_LANCAMENTO  = ses.NRO_LANCAMENTO)
                           left join OFI_SERVICO os on (os.EMPRESA = oss.EMPRESA
                                                    and os.SERVICO = oss.SERVICO)
                          where e.SEQUENCIA = :sequencia";
            // Only one model is returned even though a sequence with several send-service rows
            // yields several result rows. Callers that need every service should use
            // SelecionaDadosServicoPorSeq.
            var retorno = DbContext.Obter<ScaServicoModel>(sql, new { Sequencia = sequencia }, transaction);
            return retorno;
        }

        /// <summary>
        /// Método para selecionar os dados de um atendimento pelos dados do serviço
        /// </summary>
        /// <param name="seqAtendimento">Seq. Atendimento</param>
        /// <param name="seqSolicitacao">Seq. Solicitacao</param>
        /// <param name="transaction">Transação do banco de dados</param>
        /// <returns></returns>
        public List<ScaServicoModel> SelecionaDadosServicoPorSeq(long seqAtendimento, int seqSolicitacao, IDbTransaction transaction = null)
        {
            // Every join is an inner join, so a service appears only when its solicitation,
            // SCA_OFI_SERVICO_OS row, requested-service row and OFI_SERVICO row all exist. Unlike
            // SelecionaDadosServico, NroLancamento here comes from SCA_OFI_SERVICO_OS.
            var sql = @"select oa.SEQ_ATENDIMENTO as SeqAtendimento,
                                sos.SEQ_SOLICITACAO as SeqSolicitacao,
                                ss.SEQ_SERVICO as SeqServico,
                                oss.DESCRICAO as Descricao,
                                oss.QUANTIDADE as Quantidade,
                                ss.MAINGROUP as MainGroup,
                                ss.SUBGROUP as SubGroup,
                                os.MAODEOBRA as MaoDeObra,
                                ss.NRO_LANCAMENTO as NroLancamento,
                                ss.LABOUR_ID as LabourId,
                                sos.JOB_ID as JobId
                           from SCA_OFI_ATENDIMENTO oa 
                          inner join SCA_OFI_SOLICITACAO sos on (sos.SEQ_ATENDIMENTO = oa.SEQ_ATENDIMENTO)
                          inner join SCA_OFI_SERVICO_OS ss on (ss.SEQ_ATENDIMENTO = sos.SEQ_ATENDIMENTO
                                                           and ss.SEQ_SOLICITACAO = sos.SEQ_SOLICITACAO)
                          inner join OFI_SERVICO_SOLICITADO oss on (oss.EMPRESA = oa.EMPRESA
                                                                and oss.REVENDA = oa.REVENDA
                                                                and oss.CONTATO = oa.CONTATO
                                                                and oss.NRO_SOLICITACAO = sos.NRO_SOLICITACAO
                                                                and oss.NRO_LANCAMENTO  = ss.NRO_LANCAMENTO)
                          inner join OFI_SERVICO os on (os.EMPRESA = oss.EMPRESA
                                                    and os.SERVICO = oss.SERVICO)
                          where sos.SEQ_ATENDIMENTO = :SeqAtendimento
                            and sos.SEQ_SOLICITACAO = :SeqSolicitacao";
            // The property names SeqAtendimento and SeqSolicitacao of the anonymous object must
            // match the :SeqAtendimento and :SeqSolicitacao placeholders for binding.
            var retorno = DbContext.ObterLista<ScaServicoModel>(sql, new { SeqAtendimento = seqAtendimento, SeqSolicitacao = seqSolicitacao }, transaction);
            return retorno;
        }

        /// <summary>
        /// Métdoo para selecioanr o JobId
        /// </summary>
        /// <param name="sequencia">Seq. Atendimento</param>
        /// <param name="transaction">Transação do banco de dados</param>
        /// <returns></returns>
        public string SelecionaJobId(long sequencia, IDbTransaction transaction = null)
        {
            // The solicitation join is an inner join, so a send record whose NRO_SOLICITACAO has
            // no solicitation for the attendance returns no JOB_ID row at all.
            var sql = @"select so.JOB_ID as JobId 
                           from SCA_OS_ENVIAR e
                          inner join SCA_OS_ENVIAR_SERVICO oes on (oes.SEQUENCIA = e.SEQUENCIA)
                          inner join SCA_OFI_ATENDIMENTO sa on (sa.EMPRESA = e.EMPRESA
                                                            and sa.REVENDA = e.REVENDA
                                                            and sa.CONTATO = e.CONTATO)
                          inner join SCA_OFI_SOLICITACAO so on (so.SEQ_ATENDIMENTO = sa.SEQ_ATENDIMENTO
                                                            and so.NRO_SOLICITACAO = oes.NRO_SOLICITACAO)
                          where e.SEQUENCIA = :sequencia";
            // The single JobId column is read directly as a string instead of being mapped to a
            // model.
            var retorno = DbContext.Obter<string>(sql, new { Sequencia = sequencia }, transaction);
            return retorno;
        }

        /// <summary>
        /// Returns LABOUR_ID for the service linked to a send sequence, following the same join
        /// path as SelecionaDadosServico.
        /// </summary>
        public string SelecionaLabourId(long sequencia, IDbTransaction transaction = null)
        {

			// Because solicitation and service are left joins, a row can exist with a null
			// LABOUR_ID. That case cannot be told apart from "no row" by the string result alone.
			var sql = @"select ss.LABOUR_ID as LabourId
						   from SCA_OS_ENVIAR e
                          inner join SCA_OS_ENVIAR_SERVICO oes on (oes.SEQUENCIA = e.SEQUENCIA)
                          inner join SCA_OFI_ATENDIMENTO sa on (sa.EMPRESA = e.EMPRESA
                                                            and sa.REVENDA = e.REVENDA
                                                            and sa.CONTATO = e.CONTATO)
                           left join SCA_OFI_SOLICITACAO sos on (sos.SEQ_ATENDIMENTO = sa.SEQ_ATENDIMENTO
                                                             and sos.NRO_SOLICITACAO = oes.NRO_SOLICITACAO)
                           left join SCA_OFI_SERVICO_OS ss on (ss.SEQ_ATENDIMENTO = sos.SEQ_ATENDIMENTO
                                                           and ss.SEQ_SOLICITACAO = sos.SEQ_SOLICITACAO
                         	                               and ss.NRO_LANCAMENTO = oes.NRO_LANCAMENTO)
                          where e.SEQUENCIA = :sequencia";
            // Like SelecionaJobId, it maps the one column straight to a string.
            var retorno = DbContext.Obter<string>(sql, new { Sequencia = sequencia }, transaction);
            return retorno;
        }


        #region CRUD SCA_OFI_SERVICO_OS - 27/10/2023 08:31
        /// <summary>
        /// Busca uma lista de registros da tabela SCA_OFI_SERVICO_OS.
        /// </summary>
        /// <param name="transaction">Transação com o banco de dados</param>
        /// <returns>Retorna uma lista de registros</returns>
        public List<ScaOfiServicoOsModel> ObterListaScaOfiServicoOs(IDbTransaction transaction = null)
        {
            // There is no WHERE clause, so every row of the table is loaded. The column aliases
            // must match the ScaOfiServicoOsModel property names for mapping.
            var sql = @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               SEQ_SOLICITACAO SeqSolicitacao,
                               SEQ_SERVICO SeqServico,
                               NRO_LANCAMENTO NroLancamento,
                               LABOUR_ID LabourId,
                               MAINGROUP Maingroup,
                               SUBGROUP Subgroup
                          FROM SCA_OFI_SERVICO_OS ";

            // An empty anonymous object is passed because the query has no parameters.
            var dados = DbContext.ObterLista<ScaOfiServicoOsModel>(sql, new { }, transaction);

            return dados;
        }
 
        /// <summary>
        /// Busca um registro específico com chave baseado na tabela SCA_OFI_SERVICO_OS.
        /// </summary>
        /// <param name="identificadorRegistro">Chave que representa o identificador do registro a busca</param>
        /// <param name="transaction">Transação com o banco de dados</param>
        /// <returns></returns>
        public ScaOfiServicoOsModel ObterRegistroScaOfiServicoOs(ScaOfiServicoOsBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Looks up by the three-column key SEQ_ATENDIMENTO, SEQ_SOLICITACAO and SEQ_SERVICO.
            // That is the same key AlteraRegistroScaOfiServicoOs and ExcluiRegistroScaOfiServicoOs
            // use to target a row.
            var sql = @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               SEQ_SOLICITACAO SeqSolicitacao,
                               SEQ_SERVICO SeqServico,
                               NRO_LANCAMENTO NroLancamento,
                               LABOUR_ID LabourId,
                               MAINGROUP Maingroup,
                               SUBGROUP Subgroup
                          FROM SCA_OFI_SERVICO_OS
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                           AND SEQ_SOLICITACAO = :SeqSolicitacao
					       AND SEQ_SERVICO = :SeqServico";

            // The key model itself is the parameter object, so its SeqAtendimento, SeqSolicitacao
            // and SeqServico properties supply the three placeholders.
            var dados = DbContext.Obter<ScaOfiServicoOsModel>(sql, identificadorRegistro, transaction);

            return dados;
        }

        /// <summary>
        /// Busca um registro específico com chave baseado na tabela SCA_OFI_SERVICO_OS.
        /// </summary>
        /// <param name="seqAtendimento">int64 - Seq. Atendimento</param>
        /// <param name="seqSolicitacao">int32 - Seq. Solicitacao</param>
        /// <param name="labourId">string - Labour Id</param>
        /// <param name="transaction">Transação com o banco de dados</param>
        /// <returns></returns>
        public ScaOfiServicoOsModel ObterRegistroScaOfiServicoOs(long seqAtendimento, int seqSolicitacao, string labourId, IDbTransaction transaction = null)
        {
            // This overload replaces SEQ_SERVICO with LABOUR_ID in the filter. Nothing here keeps
            // LABOUR_ID unique within an attendance and solicitation, so more than one row can
            // match.
            var sql = @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               SEQ_SOLICITACAO SeqSolicitacao,
                               SEQ_SERVICO SeqServico,
                               NRO_LANCAMENTO NroLancamento,
                               LABOUR_ID LabourId,
                               MAINGROUP Maingroup,
                               SUBGROUP Subgroup
                          FROM SCA_OFI_SERVICO_OS
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                           AND SEQ_SOLICITACAO = :SeqSolicitacao
					       AND LABOUR_ID = :LabourId";

            // The labourId value is compared with exact equality. A null labourId binds a null
            // parameter, and an equality test against null matches no rows in SQL.
            var dados = DbContext.Obter<ScaOfiServicoOsModel>(sql, new {SeqAtendimento = seqAtendimento, SeqSolicitacao = seqSolicitacao, LabourId = labourId }, transaction);

            return dados;
        }
 
        /// <summary>
        /// Cria registro  na tabela SCA_OFI_SERVICO_OS.
        /// </summary>
        /// <param name="registro">Registro a ser criado</param>
        /// <param name="transaction">Transação com o banco de dados</param>
        /// <returns>string - Descrição da finalização da criação do registro</returns>
        public string CriaRegistroScaOfiServicoOs(ScaOfiServicoOsModel registro, IDbTransaction transaction = null)
        {
            // Every column comes from the model, including SeqServico. The caller must already
            // have chosen it, as AtualizaLabourId does before calling this.
            var sql = @"INSERT INTO SCA_OFI_SERVICO_OS (SEQ_ATENDIMENTO,
                                                        SEQ_SOLICITACAO,
                                                        SEQ_SERVICO,
                                                        NRO_LANCAMENTO,
                                                        LABOUR_ID,
                                                        MAINGROUP,
                                                        SUBGROUP)
                                                VALUES (:SeqAtendimento,
                                                        :SeqSolicitacao,
                                                        :SeqServico,
                                                        :NroLancamento,
                                                        :LabourId,
                                                        :Maingroup,
                                                        :Subgroup)";

            // Execute returns the affected row count, and that count decides between the two
            // branches below.
            var retorno = DbContext.Execute(sql, registro, transaction);
            // A successful insert affects one row; zero means nothing was written.
            if (retorno > 0)
            {
                // The only non-exception result is this fixed message, which AtualizaLabourId
                // passes on unchanged to its own caller.
                return "Registro gravado com sucesso";
            }
            else
            {
                // A zero count is treated as an error here, whereas ExcluiRegistroScaOfiServicoOs
                // returns a message when nothing is affected.
                throw new MelveLin.ExceptionManager.BeltaroException("Não gravou registro na SCA_OFI_SERVICO_OS");
            }
        }

        /// <summary>
        /// Altera registro na tabela SCA_OFI_SERVICO_OS.
        /// </summary>
        /// <param name="registro"></param>
        /// <param name="identificadorRegistro"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public string AlteraRegistroScaOfiServicoOs(ScaOfiServicoOsModel registro, ScaOfiServicoOsBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // SET rewrites all columns, including the three key columns, so this can move a row to
            // a new key. The WHERE uses the Original* placeholders so the old key still finds the
            // row.
            var sql = @"UPDATE SCA_OFI_SERVICO_OS SET SEQ_ATENDIMENTO = :SeqAtendimento,
                                                      SEQ_SOLICITACAO = :SeqSolicitacao,
                                                      SEQ_SERVICO = :SeqServico,
                                                      NRO_LANCAMENTO = :NroLancamento,
                                                      LABOUR_ID = :LabourId,
                                                      MAINGROUP = :Maingroup,
                                                      SUBGROUP = :Subgroup
                         WHERE SEQ_ATENDIMENTO = :OriginalSeqAtendimento
                           AND SEQ_SOLICITACAO = :OriginalSeqSolicitacao
                           AND SEQ_SERVICO = :OriginalSeqServico";

            // ScaOfiServicoOsUpdateModel merges the new values from registro with the old key from
            // identificadorRegistro. It has to expose both the plain names and the Original*
            // names, or binding fails.
            var retorno = DbContext.Execute(sql, new ScaOfiServicoOsUpdateModel(registro, identificadorRegistro), transaction);
            // A zero count means no row had the original key, so nothing was updated.
            if (retorno > 0)
            {
                return "Registro atualizado com sucesso";
            }
            else
            {
                // Zero rows updated raises an exception instead of returning a message, matching
                // the insert's behaviour.
                throw new MelveLin.ExceptionManager.BeltaroException("Não atualizou registro na SCA_OFI_SERVICO_OS");
            }
        }

        /// <summary>
        /// Exclui registro na tabela SCA_OFI_SERVICO_OS.
        /// </summary>
        /// <param name="SeqAtendimento"></param>
        /// <param name="SeqSolicitacao"></param>
        /// <param name="SeqServico"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public string ExcluiRegistroScaOfiServicoOs(long SeqAtendimento, int SeqSolicitacao, int SeqServico, IDbTransaction transaction = null)
        {
            // Deletes by the full three-column key, so at most the rows sharing that exact key are
            // removed.
            var sql = @"DELETE FROM SCA_OFI_SERVICO_OS
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                           AND SEQ_SOLICITACAO = :SeqSolicitacao
                           AND SEQ_SERVICO = :SeqServico";

            // The try wraps only the Execute call and its result, so only database errors reach
            // the catch below.
            try
            {
                // A ScaOfiServicoOsModel carries just the three key values as parameters. The
                // other properties stay at their defaults and are not referenced by the SQL.
                var retorno = DbContext.Execute(sql, new ScaOfiServicoOsModel() {SeqAtendimento = SeqAtendimento,SeqSolicitacao = SeqSolicitacao,SeqServico = SeqServico }, transaction);
                // Checks the affected row count returned by Execute.
                if (retorno > 0)
                {
                    // The count is put at the front of the message, for example 1 gives
                    // "1registro(s) excluído(s) com sucesso".
                    return retorno.ToString() + "registro(s) excluído(s) com sucesso";
                }

                // Deleting a key that does not exist is not an error here; the caller only gets
                // this message.
                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Any exception is wrapped in BeltaroException with code 412 and the full text of
                // the original exception appended to the message.
                throw new MelveLin.ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'SCA_OFI_SERVICO_OS'." + ex.ToString(), (System.Diagnostics.StackTrace)null, 412, "", null);
            }
        }
        #endregion CRUD SCA_OFI_SERVICO_OS - 27/10/2023 08:31

        /// <summary>
        /// Atualiza os códigos LabourId.
        /// </summary>
        /// <param name="servico">DTO</param>
        /// <param name="transaction">Transação</param>
        /// <returns></returns>
        public string AtualizaLabourId(ScaOfiServicoOsModel servico, IDbTransaction transaction = null)
        {
            // One WHERE fragment is shared by the existence check and the update, so both are
            // guaranteed to address the same three-column key.
            var where = @" WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                              AND SEQ_SOLICITACAO = :SeqSolicitacao
					          AND SEQ_SERVICO = :SeqServico";
            // Selects the constant 1 only to find out whether a row with the key exists; no column
            // values are needed.
            var cmdSql = $@"select 1
                        from SCA_OFI_SERVICO_OS {where}";
            // Copies only the key from servico, giving a separate object that serves both as the
            // query parameters and as the original-key part of the update model.
            var chave = new ScaOfiServicoOsModel() {
                SeqAtendimento=servico.SeqAtendimento, 
                SeqSolicitacao = servico.SeqSolicitacao, 
                SeqServico = servico.SeqServico 
            };
            // ToDictionary runs the check; the result counts as "exists" only when it is non-null
            // and has at least one entry.
            var existe = DbContext.ToDictionary(cmdSql, chave, transaction);
            // Existing key: only LABOUR_ID is changed. Missing key: a new row is inserted with a
            // newly assigned SeqServico.
            if (existe != null && existe.Count > 0)
            {
                // Only LABOUR_ID is set, so NRO_LANCAMENTO, MAINGROUP and SUBGROUP keep their
                // stored values even if servico carries different ones.
                cmdSql = $@"update SCA_OFI_SERVICO_OS
                        set LABOUR_ID = :LabourId {where}";
                // The try covers only the update; errors from the existence check above and from
                // the insert branch are not wrapped here.
                try
                {
                    // The same update model as AlteraRegistroScaOfiServicoOs is used, with chave
                    // as the original key. The SQL binds only LabourId and the three plain key
                    // names.
                    var retorno = DbContext.Execute(cmdSql, new ScaOfiServicoOsUpdateModel(servico, chave), transaction);
                    // Checks the affected row count returned by Execute.
                    if (retorno > 0)
                    {
                        return "Registro atualizado com sucesso";
                    }

                    // Unlike AlteraRegistroScaOfiServicoOs, zero rows updated returns a message
                    // instead of throwing.
                    return "Nenhum registro foi atualizado";
                }
                catch (Exception ex)
                {
                    // Wraps the database error with a hint about table use or foreign keys, plus
                    // the original exception text. No error code is passed, unlike the delete
                    // methods.
                    throw new MelveLin.ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'SCA_OFI_SERVICO_OS'." +
                        "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
                }
            }
            else
            {
                // Overwrites servico.SeqServico with the value from BuscaProximoNumero, called
                // with the table name and the attendance number as text. The caller's object is
                // changed as a side effect, and any SeqServico it passed in is discarded.
                servico.SeqServico = new MelveLin.Geral.FuncoesGerais().BuscaProximoNumero(1, 1, "SCA_OFI_SERVICO_OS", servico.SeqAtendimento.ToString(), 1, "", 0);
                // Inserts the row with the new SeqServico; a zero-row insert throws from
                // CriaRegistroScaOfiServicoOs.
                return CriaRegistroScaOfiServicoOs(servico, transaction);

            }
        }

        /// <summary>
        /// Busca o serviço passando o seq solicitação.
        /// </summary>
        /// <param name="seqAtendimento"></param>
        /// <param name="seqSolicitacao"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public List<ScaOfiServicoOsModel> ObterRegistroScaOfiServicoOsPorSeq(long seqAtendimento, int seqSolicitacao, IDbTransaction transaction = null)
        {
            // Filters on only two of the three key columns, so it returns every service of one
            // attendance and solicitation.
            var sql = @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               SEQ_SOLICITACAO SeqSolicitacao,
                               SEQ_SERVICO SeqServico,
                               NRO_LANCAMENTO NroLancamento,
                               LABOUR_ID LabourId,
                               MAINGROUP Maingroup,
                               SUBGROUP Subgroup
                          FROM SCA_OFI_SERVICO_OS
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                           AND SEQ_SOLICITACAO = :SeqSolicitacao ";

            // The result is a list, possibly with several services for the one solicitation.
            var dados = DbContext.ObterLista<ScaOfiServicoOsModel>(sql, new { SeqAtendimento = seqAtendimento, SeqSolicitacao = seqSolicitacao }, transaction);

            return dados;
        }

        /// <summary>
        /// Busca serviço pela descrição.
        /// </summary>
        /// <param name="seqAtendimento"></param>
        /// <param name="seqSolicitacao"></param>
        /// <param name="servico"></param>
        /// <param name="descricao"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        public ScaOfiServicoOsModel ObterRegistroScaOfiServicoOsPorServicoDescricao(long seqAtendimento, int seqSolicitacao, int servico, string descricao, IDbTransaction transaction = null)
        {
            // Starts from the attendance and goes through the solicitation and the service row to
            // the requested-service row. That row is matched on EMPRESA, REVENDA, CONTATO,
            // NRO_SOLICITACAO and the service's NRO_LANCAMENTO, so the service code and
            // description filters can reach SCA_OFI_SERVICO_OS.
            var sql = @"SELECT SOSO.SEQ_ATENDIMENTO SeqAtendimento,
                               SOSO.SEQ_SOLICITACAO SeqSolicitacao,
                               SOSO.SEQ_SERVICO SeqServico,
                               SOSO.NRO_LANCAMENTO NroLancamento,
                               SOSO.LABOUR_ID LabourId,
                               SOSO.MAINGROUP Maingroup,
                               SOSO.SUBGROUP Subgroup
                          FROM SCA_OFI_ATENDIMENTO SOA
                         INNER JOIN SCA_OFI_SOLICITACAO SOS ON (SOS.SEQ_ATENDIMENTO = SOA.SEQ_ATENDIMENTO)
                         INNER JOIN SCA_OFI_SERVICO_OS SOSO ON (SOSO.SEQ_ATENDIMENTO = SOS.SEQ_ATENDIMENTO
                                                            AND SOSO.SEQ_SOLICITACAO = SOS.SEQ_SOLICITACAO)
                         INNER JOIN OFI_SERVICO_SOLICITADO OSS ON (OSS.EMPRESA = SOA.EMPRESA
                                                               AND OSS.REVENDA = SOA.REVENDA
                                                               AND OSS.CONTATO = SOA.CONTATO
                                                               AND OSS.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO
                                                               AND OSS.NRO_LANCAMENTO  = SOSO.NRO_LANCAMENTO)
                         WHERE SOSO.SEQ_ATENDIMENTO = :SeqAtendimento
                           AND SOSO.SEQ_SOLICITACAO = :SeqSolicitacao
                           AND OSS.SERVICO = :Servico
                           AND OSS.DESCRICAO = :Descricao";

            // The description is compared by exact equality, so any difference in case or spacing
            // means no match. Only one model is returned even if several services share the code
            // and description.
            var dados = DbContext.Obter<ScaOfiServicoOsModel>(sql, new {
                SeqAtendimento = seqAtendimento, 
                SeqSolicitacao = seqSolicitacao,
                Servico = servico,
                Descricao = descricao
            }, transaction);

            return dados;
        }

    } // fecha classe
} // fecha namespace
