/*
 * Reads and writes rows of SCA_OFI_PECA_OS, the part and labour lines tied to an attendance
 * (SEQ_ATENDIMENTO) and a solicitation (SEQ_SOLICITACAO). Some reads also join
 * SCA_OFI_ATENDIMENTO, SCA_OFI_SOLICITACAO, SCA_OS_ENVIAR/SCA_OS_ENVIAR_PECA or
 * OFI_PECA_SOLICITADA. Every method builds SQL with colon-prefixed bind parameters and runs it
 * through the DbContext inherited from BaseModulo. Each method also takes an optional transaction,
 * so callers can group several calls into one unit of work. AtualizaPartId works as an upsert: it
 * probes by key, then either updates the ids or numbers a new SeqPeca and calls
 * CriaRegistroScaOfiPecaOs. Write methods return Portuguese status strings, but they differ on
 * zero affected rows: some return a message and others throw BeltaroException.
 */
using MelveLin.DTO.Models.Oficina;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos;

public class ScaPecaModulo : BaseModulo
{
    /// <summary>
    /// Passes null on to the other constructor, so the context this module uses depends on how
    /// BaseModulo handles a null argument.
    /// </summary>
    public ScaPecaModulo()
        : this(null)
    {
    }

    /// <summary>
    /// The context handed to BaseModulo is the DbContext that every query in this class runs
    /// against.
    /// </summary>
    public ScaPecaModulo(IMelveLinDbContext dbContext)
        : base(dbContext)
    {
    }

    /// <summary>
    /// Loads part data for one SCA_OS_ENVIAR entry. Item, quantity and launch number come from
    /// SCA_OS_ENVIAR_PECA. Job, part and labour fields come from left-joined tables, so they are
    /// null when no matching solicitation or SCA_OFI_PECA_OS row exists. The join to
    /// SCA_OS_ENVIAR_PECA can return several rows for one sequencia, but Obter yields a single
    /// object.
    /// </summary>
    public ScaPecaDados SelecionaPecaDados(long sequencia, IDbTransaction transaction = null)
    {
        // The attendance is linked to the send entry by EMPRESA, REVENDA and CONTATO, not by a
        // sequence column. The part row must also match the send entry's NRO_LANCAMENTO.
        var sql = @"select ep.DES_ITEM_ESTOQUE as DesItemEstoque,
                                ep.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                                ep.QUANTIDADE as Quantidade,
                                ep.NRO_LANCAMENTO as NroLancamento,
                                os.JOB_ID as JobId,
                                os.SEQ_ATENDIMENTO as SeqAtendimento,
                                os.SEQ_SOLICITACAO as SeqSolicitacao,
                                op.SEQ_PECA as SeqPeca,
                                op.PART_ID as PartId,
                                op.LABOUR_ID as LabourId,
                                op.LABOUR_DESCRIPTION as LabourDescription,
                                op.PART_FLUIDO as PartFluido,
                                op.PART_DESCRIPTION as PartDescription
                           from SCA_OS_ENVIAR e
                          inner join SCA_OS_ENVIAR_PECA ep on (ep.SEQUENCIA = e.SEQUENCIA)
                          inner join SCA_OFI_ATENDIMENTO oa on (oa.EMPRESA = e.EMPRESA
                                                            and oa.REVENDA = e.REVENDA
                                                            and oa.CONTATO = e.CONTATO)
                           left join SCA_OFI_SOLICITACAO os on (os.SEQ_ATENDIMENTO = oa.SEQ_ATENDIMENTO
                                                            and os.NRO_SOLICITACAO = ep.NRO_SOLICITACAO)
                           left join SCA_OFI_PECA_OS op on (op.SEQ_ATENDIMENTO = os.SEQ_ATENDIMENTO
                                                        and op.SEQ_SOLICITACAO = os.SEQ_SOLICITACAO
                        	                            and op.NRO_LANCAMENTO = ep.NRO_LANCAMENTO)
                          where e.SEQUENCIA = :sequencia";

        // The anonymous object's property name binds the :sequencia placeholder.
        return DbContext.Obter<ScaPecaDados>(
            sql
            , new { sequencia },
            transaction);
    }

    /// <summary>
    /// Unlike SelecionaPecaDados, item description, code and quantity are taken from
    /// SCA_OFI_PECA_OS itself, and all joins are inner. A part row is returned only if
    /// OFI_PECA_SOLICITADA has a row with the same company, dealer, contact, solicitation number
    /// and launch number.
    /// </summary>
    public List<ScaPecaDados> SelecionaPecaDadosPorSeq(long seqAtendimento, int seqSolicitacao, IDbTransaction transaction = null)
    {
        var sql = @"select op.DES_ITEM_ESTOQUE as DesItemEstoque,
                                op.ITEM_ESTOQUE_PUB as ItemEstoquePub,
                                op.QUANTIDADE as Quantidade,
                                op.NRO_LANCAMENTO as NroLancamento,
                                os.JOB_ID as JobId,
                                os.SEQ_ATENDIMENTO as SeqAtendimento,
                                os.SEQ_SOLICITACAO as SeqSolicitacao,
                                op.SEQ_PECA as SeqPeca,
                                op.PART_ID as PartId,
                                op.LABOUR_ID as LabourId,
                                op.LABOUR_DESCRIPTION as LabourDescription,
                                op.PART_FLUIDO as PartFluido,
                                op.PART_DESCRIPTION as PartDescription
                           from SCA_OFI_ATENDIMENTO soa
                          inner join SCA_OFI_SOLICITACAO os on (os.SEQ_ATENDIMENTO = soa.SEQ_ATENDIMENTO)
                          inner join SCA_OFI_PECA_OS op on (op.SEQ_ATENDIMENTO = os.SEQ_ATENDIMENTO
                                                        and op.SEQ_SOLICITACAO = os.SEQ_SOLICITACAO)
                          inner join OFI_PECA_SOLICITADA ops on (ops.EMPRESA = soa.EMPRESA
                                                             and ops.REVENDA = soa.REVENDA
                                                             and ops.CONTATO = soa.CONTATO
                                                             and ops.NRO_SOLICITACAO = os.NRO_SOLICITACAO
                                                             and ops.NRO_LANCAMENTO = op.NRO_LANCAMENTO)
                          where os.SEQ_ATENDIMENTO = :SeqAtendimento
                            and os.SEQ_SOLICITACAO = :SeqSolicitacao";

        // The property names SeqAtendimento and SeqSolicitacao must match the placeholders in the
        // query text.
        return DbContext.ObterLista<ScaPecaDados>(
            sql
            , new { SeqAtendimento = seqAtendimento, SeqSolicitacao = seqSolicitacao },
            transaction);
    }

    /// <summary>
    /// Sets PART_ID and LABOUR_ID on the row keyed by peca's SeqAtendimento, SeqSolicitacao and
    /// SeqPeca. If that row does not exist, it inserts a full new row instead. Returns a status
    /// message either way.
    /// </summary>
    public string AtualizaPartId(ScaOfiPecaOsModel peca,  IDbTransaction transaction = null)
    {
        #region clausula - where

        // One shared WHERE clause keeps the existence probe and the update aimed at the same
        // three-column key.
        string clausulaWhere = @" WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                              AND SEQ_SOLICITACAO = :SeqSolicitacao
					          AND SEQ_PECA = :SeqPeca";

        #endregion clausula - where


        // "select 1" only tests whether the row exists; no column values are needed.
        string sql = @"select 1
                        from SCA_OFI_PECA_OS " + clausulaWhere;

        // A key-only model supplies exactly the three values the WHERE clause binds.
        var parameters = new ScaOfiPecaOsBaseModel
                         {
                             SeqAtendimento = peca.SeqAtendimento,
                             SeqSolicitacao = peca.SeqSolicitacao,
                             SeqPeca = peca.SeqPeca
                         };
        // A null dictionary and an empty one both count as "not found" and send control to the
        // insert branch.
        var dic = DbContext.ToDictionary(sql, parameters, transaction);
        if (dic != null && dic.Count > 0)
        {
            //Atualizando
            sql = @"update SCA_OFI_PECA_OS
                        set PART_ID = :PartId,
                            LABOUR_ID = :LabourId " + clausulaWhere;
            try
            {
                // The update model pairs the new ids from peca with the key in parameters. Only
                // PART_ID and LABOUR_ID change; every other column keeps its stored value.
                var retorno = DbContext.Execute(sql,
                    new ScaOfiPecaOsUpdateModel(peca, parameters), transaction);
                // Zero affected rows returns a message here, while AlteraRegistroScaOfiPecaOs
                // throws in the same case.
                if (retorno > 0)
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
                // Any failure becomes a BeltaroException whose text includes the full
                // e.ToString(). The caught exception is not attached as an inner exception.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_OFI_PECA_OS'." +
                                        "Verifique se a tabela está em uso, ou se há alguma FK vinculada." +
                                        e.ToString());
            }
        }
        else
        {
            // The caller's SeqPeca is overwritten with a number from BuscaProximoNumero, scoped by
            // the table name and the attendance number as a string. Because peca itself is
            // changed, the caller sees the new SeqPeca after the call.
            peca.SeqPeca =
                new Geral.FuncoesGerais().BuscaProximoNumero(1, 1, "SCA_OFI_PECA_OS",
                    peca.SeqAtendimento.ToString(), 1);

            // The insert writes all twelve columns from peca. Fields other than the ids therefore
            // need to be filled before calling, or they are stored with whatever values the model
            // holds.
            return CriaRegistroScaOfiPecaOs(peca, transaction);

        }
    }

    /// <summary>
    /// Returns every row in the table with no filter. The empty anonymous object means there are no
    /// parameters to bind.
    /// </summary>
    public List<ScaOfiPecaOsModel> ObterListaScaOfiPecaOs(IDbTransaction transaction = null)
    {
        var sql = @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               SEQ_SOLICITACAO SeqSolicitacao,
                               SEQ_PECA SeqPeca,
                               NRO_LANCAMENTO NroLancamento,
                               PART_ID PartId,
                               DES_ITEM_ESTOQUE DesItemEstoque,
                               ITEM_ESTOQUE_PUB ItemEstoquePub,
                               QUANTIDADE Quantidade, 
                               LABOUR_ID LabourId,
                               LABOUR_DESCRIPTION LabourDescription,
                               PART_FLUIDO PartFluido,
                               PART_DESCRIPTION PartDescription
                          FROM SCA_OFI_PECA_OS ";

        return DbContext.ObterLista<ScaOfiPecaOsModel>(sql, new { }, transaction);
    }

    /// <summary>
    /// Looks up by the full key. identificadorRegistro is bound directly, so its SeqAtendimento,
    /// SeqSolicitacao and SeqPeca properties fill the placeholders.
    /// </summary>
    public ScaOfiPecaOsModel ObterRegistroScaOfiPecaOs(ScaOfiPecaOsBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        var sql =
            @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               SEQ_SOLICITACAO SeqSolicitacao,
                               SEQ_PECA SeqPeca,
                               NRO_LANCAMENTO NroLancamento,
                               PART_ID PartId,
                               DES_ITEM_ESTOQUE DesItemEstoque,
                               ITEM_ESTOQUE_PUB ItemEstoquePub,
                               QUANTIDADE Quantidade,
                               LABOUR_ID LabourId,
                               LABOUR_DESCRIPTION LabourDescription,
                               PART_FLUIDO PartFluido,
                               PART_DESCRIPTION PartDescription
                          FROM SCA_OFI_PECA_OS 
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                           AND SEQ_SOLICITACAO = :SeqSolicitacao
                           AND SEQ_PECA = :SeqPeca";

        return DbContext.Obter<ScaOfiPecaOsModel>(sql, identificadorRegistro, transaction);
    }

    /// <summary>
    /// PART_ID is not part of the key, so several rows of one solicitation may match. Obter decides
    /// which single row is returned.
    /// </summary>
    public ScaOfiPecaOsModel ObterRegistroScaOfiPecaOs(long seqAtendimento, int seqSolicitacao, string partId, IDbTransaction transaction = null)
    {
        var sql =
            @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               SEQ_SOLICITACAO SeqSolicitacao,
                               SEQ_PECA SeqPeca,
                               NRO_LANCAMENTO NroLancamento,
                               PART_ID PartId,
                               DES_ITEM_ESTOQUE DesItemEstoque,
                               ITEM_ESTOQUE_PUB ItemEstoquePub,
                               QUANTIDADE Quantidade,
                               LABOUR_ID LabourId,
                               LABOUR_DESCRIPTION LabourDescription,
                               PART_FLUIDO PartFluido,
                               PART_DESCRIPTION PartDescription
                          FROM SCA_OFI_PECA_OS 
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                           AND SEQ_SOLICITACAO = :SeqSolicitacao
                           AND PART_ID = :PartId";

        return DbContext.Obter<ScaOfiPecaOsModel>(sql, new { SeqAtendimento = seqAtendimento, SeqSolicitacao = seqSolicitacao, PartId = partId }, transaction);
    }

    /// <summary>
    /// Same lookup as the PART_ID overload, but matched on LABOUR_ID. Duplicates within a
    /// solicitation are resolved the same way, by Obter.
    /// </summary>
    public ScaOfiPecaOsModel ObterRegistroScaOfiPecaOsLabourId(long seqAtendimento, int seqSolicitacao, string labourId, IDbTransaction transaction = null)
    {
        var sql =
            @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               SEQ_SOLICITACAO SeqSolicitacao,
                               SEQ_PECA SeqPeca,
                               NRO_LANCAMENTO NroLancamento,
                               PART_ID PartId,
                               DES_ITEM_ESTOQUE DesItemEstoque,
                               ITEM_ESTOQUE_PUB ItemEstoquePub,
                               QUANTIDADE Quantidade,
                               LABOUR_ID LabourId,
                               LABOUR_DESCRIPTION LabourDescription,
                               PART_FLUIDO PartFluido,
                               PART_DESCRIPTION PartDescription
                          FROM SCA_OFI_PECA_OS 
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                           AND SEQ_SOLICITACAO = :SeqSolicitacao
                           AND LABOUR_ID = :LabourId";

        return DbContext.Obter<ScaOfiPecaOsModel>(sql, new { SeqAtendimento = seqAtendimento, SeqSolicitacao = seqSolicitacao, LabourId = labourId }, transaction);
    }

    /// <summary>
    /// Inserts a full row, with each placeholder taken from the registro property of the same name.
    /// </summary>
    public string CriaRegistroScaOfiPecaOs(ScaOfiPecaOsModel registro, IDbTransaction transaction = null)
    {
        var sql =
            @"INSERT INTO SCA_OFI_PECA_OS (SEQ_ATENDIMENTO,
                                                     SEQ_SOLICITACAO,
                                                     SEQ_PECA,
                                                     NRO_LANCAMENTO,
                                                     PART_ID,
                                                     DES_ITEM_ESTOQUE,
                                                     ITEM_ESTOQUE_PUB,
                                                     QUANTIDADE,
                                                     LABOUR_ID,
                                                     LABOUR_DESCRIPTION,
                                                     PART_FLUIDO,
                                                     PART_DESCRIPTION) 
                                             VALUES (:SeqAtendimento,
                                                     :SeqSolicitacao,
                                                     :SeqPeca,
                                                     :NroLancamento,
                                                     :PartId,
                                                     :DesItemEstoque,
                                                     :ItemEstoquePub,
                                                     :Quantidade,
                                                     :LabourId,
                                                     :LabourDescription,
                                                     :PartFluido,
                                                     :PartDescription)";

        // Zero affected rows throws, so callers that get a return value know a row was written.
        if (DbContext.Execute(sql, registro, transaction) > 0)
            return "Registro gravado com sucesso";
        else
            throw new BeltaroException("Não gravou registro na SCA_OFI_PECA_OS");
    }

    /// <summary>
    /// Rewrites every column, key columns included, so a row can be moved to a new SeqAtendimento,
    /// SeqSolicitacao or SeqPeca. The row to change is located through the Original-prefixed
    /// placeholders, which are bound from the update model built with identificadorRegistro.
    /// </summary>
    public string AlteraRegistroScaOfiPecaOs(ScaOfiPecaOsModel registro, ScaOfiPecaOsBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
        var sql =
            @"UPDATE SCA_OFI_PECA_OS SET 
                               SEQ_ATENDIMENTO = :SeqAtendimento,
                               SEQ_SOLICITACAO = :SeqSolicitacao,
                               SEQ_PECA = :SeqPeca,
                               NRO_LANCAMENTO = :NroLancamento,
                               PART_ID = :PartId,
                               DES_ITEM_ESTOQUE = :DesItemEstoque,
                               ITEM_ESTOQUE_PUB = :ItemEstoquePub,
                               QUANTIDADE = :Quantidade,
                               LABOUR_ID = :LabourId,
                               LABOUR_DESCRIPTION = :LabourDescription,
                               PART_FLUIDO = :PartFluido,
                               PART_DESCRIPTION = :PartDescription
                         WHERE SEQ_ATENDIMENTO = :OriginalSeqAtendimento
                           and SEQ_SOLICITACAO = :OriginalSeqSolicitacao
                           AND SEQ_PECA = :OriginalSeqPeca";

        // An update that matches no row throws rather than returning a message. This is the
        // opposite of the update branch in AtualizaPartId.
        if (DbContext.Execute(sql, new ScaOfiPecaOsUpdateModel(registro, identificadorRegistro), transaction) > 0)
            return "Registro atualizado com sucesso";
        else
            throw new BeltaroException("Não atualizou registro na SCA_OFI_PECA_OS");
    }

    /// <summary>
    /// Deletes the single row identified by the three key values.
    /// </summary>
    public string ExcluiRegistroScaOfiPecaOs(long SeqAtendimento, int SeqSolicitacao, int SeqPeca, IDbTransaction transaction = null)
    {
        var sql =
            @"DELETE FROM SCA_OFI_PECA_OS 
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                           AND SEQ_SOLICITACAO = :SeqSolicitacao
					       AND SEQ_PECA = :SeqPeca";

        try
        {
            // The long SeqAtendimento is cast to int to fit the model. In an unchecked context, a
            // value outside the int range is not passed unchanged.
            var dados = DbContext.Execute(sql, new ScaOfiPecaOsModel
                                      {
                                          SeqAtendimento = (int)SeqAtendimento,
                                          SeqSolicitacao = SeqSolicitacao,
                                          SeqPeca = SeqPeca
                                      }, transaction);

            // The affected row count is put into the message; for example, 1 deleted row gives "1
            // registro(s) excluído(s) com sucesso".
            if (dados > 0)
                return dados + " registro(s) excluído(s) com sucesso";
            else
                return "Nenhum registro foi excluído.";
        }
        catch (Exception e)
        {
            // As in AtualizaPartId, the original exception text is appended to the message rather
            // than kept as an inner exception.
            throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_OFI_PECA_OS'." + e.ToString());
        }

    }

    /// <summary>
    /// Returns all part rows of one solicitation straight from SCA_OFI_PECA_OS. Unlike
    /// SelecionaPecaDadosPorSeq, no row is dropped for lacking an OFI_PECA_SOLICITADA match.
    /// </summary>
    public List<ScaOfiPecaOsModel> ObterRegistroScaOfiPecaOsPorSeq(long seqAtendimento, int seqSolicitacao, IDbTransaction transaction = null)
    {
        var sql =
            @"SELECT SEQ_ATENDIMENTO SeqAtendimento,
                               SEQ_SOLICITACAO SeqSolicitacao,
                               SEQ_PECA SeqPeca,
                               NRO_LANCAMENTO NroLancamento,
                               PART_ID PartId,
                               DES_ITEM_ESTOQUE DesItemEstoque,
                               ITEM_ESTOQUE_PUB ItemEstoquePub,
                               QUANTIDADE Quantidade,
                               LABOUR_ID LabourId,
                               LABOUR_DESCRIPTION LabourDescription,
                               PART_FLUIDO PartFluido,
                               PART_DESCRIPTION PartDescription
                          FROM SCA_OFI_PECA_OS 
                         WHERE SEQ_ATENDIMENTO = :SeqAtendimento
                           AND SEQ_SOLICITACAO = :SeqSolicitacao ";

        return DbContext.ObterLista<ScaOfiPecaOsModel>(sql, new { SeqAtendimento = seqAtendimento, SeqSolicitacao = seqSolicitacao }, transaction);
    }

    /// <summary>
    /// Finds a requested part by its public item code and exact quantity. The OFI_PECA_SOLICITADA
    /// inner join applies the same company, dealer, contact, solicitation and launch-number match
    /// as SelecionaPecaDadosPorSeq. QUANTIDADE is compared with "=", so the double passed in must
    /// equal the stored value exactly; a value of 2.0 does not match a stored 2.0001.
    /// </summary>
    public ScaOfiPecaOsModel ObterRegistroScaOfiPecaOsPorCodigoQuantidade(long seqAtendimento, int seqSolicitacao, string itemEstoquePub, double quantidade, IDbTransaction transaction = null)
    {
        var sql =
            @"select SOPO.SEQ_ATENDIMENTO SeqAtendimento,
                                SOPO.SEQ_SOLICITACAO SeqSolicitacao,
                                SOPO.SEQ_PECA SeqPeca,
                                SOPO.NRO_LANCAMENTO NroLancamento,
                                SOPO.PART_ID PartId,
                                SOPO.DES_ITEM_ESTOQUE DesItemEstoque,
                                SOPO.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                SOPO.QUANTIDADE Quantidade, 
                                SOPO.LABOUR_ID LabourId,
                                SOPO.LABOUR_DESCRIPTION LabourDescription,
                                SOPO.PART_FLUIDO PartFluido,
                                SOPO.PART_DESCRIPTION PartDescription
                           FROM SCA_OFI_ATENDIMENTO SOA
                          INNER JOIN SCA_OFI_SOLICITACAO SOS ON (SOS.SEQ_ATENDIMENTO = SOA.SEQ_ATENDIMENTO)
                          INNER JOIN SCA_OFI_PECA_OS SOPO ON (SOPO.SEQ_ATENDIMENTO = SOS.SEQ_ATENDIMENTO
                                                          AND SOPO.SEQ_SOLICITACAO = SOS.SEQ_SOLICITACAO)
                          INNER JOIN OFI_PECA_SOLICITADA OPS ON (OPS.EMPRESA = SOA.EMPRESA
                                                             AND OPS.REVENDA = SOA.REVENDA
                                                             AND OPS.CONTATO = SOA.CONTATO
                                                             AND OPS.NRO_SOLICITACAO = SOS.NRO_SOLICITACAO
                                                             AND OPS.NRO_LANCAMENTO = SOPO.NRO_LANCAMENTO)
                          WHERE SOPO.SEQ_ATENDIMENTO = :SeqAtendimento
                            AND SOPO.SEQ_SOLICITACAO = :SeqSolicitacao
                            AND SOPO.ITEM_ESTOQUE_PUB = :ItemEstoquePub
                            AND SOPO.QUANTIDADE = :Quantidade";

        // When more than one row matches, Obter decides which one is returned.
        return DbContext.Obter<ScaOfiPecaOsModel>(sql, new { SeqAtendimento = seqAtendimento, SeqSolicitacao = seqSolicitacao, ItemEstoquePub = itemEstoquePub, Quantidade = quantidade }, transaction);
    }
}
