/*
 * Maintains the RENNOTIA_SG_ITEM rows of a service order: each row takes a quantity of a part
 * already requested on the order in OFI_PECA_OS and files it under a line, numbered by a sequence
 * within that line. Create and update first check the required fields and the causing-part count
 * on the line, and keep the selected total per part within the requested total; create then takes
 * the next sequence on the line. Delete closes the gap by shifting down the later sequences of
 * that line, and moving a row to another line is a delete plus a create. Every non-constructor
 * method takes an optional transaction and hands it to DbContext, so calls can be chained in one
 * unit of work.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using System.Collections.Generic;
using System.Data.Common;
using System;
using MelveLin.ExceptionManager;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// This class reads and writes RENNOTIA_SG_ITEM rows, keyed by company, dealer, service order,
    /// line and sequence.
    /// </summary>
    public class RennotiaSgItemModulo : BaseModulo
    {
        #region CONSTRUTORES
        public RennotiaSgItemModulo() : this(null)
        {
        }
        public RennotiaSgItemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }
        #endregion

        #region OBTER
        /// <summary>
        /// Returns all rows of one service order across every line, ordered by line and then
        /// sequence. The column aliases match the model's property names so the rows map onto
        /// RennotiaSgItemModel.
        /// </summary>
        public List<RennotiaSgItemModel> ObterListaRennotiaSgItem(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						SEQUENCIA Sequencia,
						PECA_CAUSADORA PecaCausadora,
						ITEM_ESTOQUE ItemEstoque,
						QTD_OS QtdOs,
						QTD_SG QtdSg,
						VAL_UNITARIO ValUnitario
					FROM RENNOTIA_SG_ITEM
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :nroOs
                    ORDER BY LINHA, SEQUENCIA";
            return DbContext.ObterLista<RennotiaSgItemModel>(sql, new { empresa, revenda, nroOs }, transaction);
        }

        /// <summary>
        /// The named parameters :Empresa through :Sequencia are read from the matching properties
        /// of identificadorRegistro, so the full five-part key must be set on it to select the
        /// single row.
        /// </summary>
        public RennotiaSgItemModel ObterRegistroRennotiaSgItem(RennotiaSgItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						SEQUENCIA Sequencia,
						PECA_CAUSADORA PecaCausadora,
						ITEM_ESTOQUE ItemEstoque,
						QTD_OS QtdOs,
						QTD_SG QtdSg,
						VAL_UNITARIO ValUnitario
					FROM RENNOTIA_SG_ITEM 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha
					AND SEQUENCIA = :Sequencia";
            return DbContext.Obter<RennotiaSgItemModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Runs every validation before writing anything, then overwrites registro.Sequencia with a
        /// new value, so any sequence the caller sets is ignored.
        /// </summary>
        public string CriaRegistroRennotiaSgItem(RennotiaSgItemModel registro, IDbTransaction transaction = null)
        {
            #region VALIDAÇÕES

            if (registro.Linha == 0)
                throw new BeltaroException("O campo Linha deve ser preenchido.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            if (registro.ItemEstoque == 0)
                throw new BeltaroException("O campo Peça deve ser preenchido.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            // A null QtdSg passes this check, because a lifted comparison with null is false, and
            // then fails at QtdSg.Value below with InvalidOperationException.
            if (registro.QtdSg <= 0)
                throw new BeltaroException("Quantidade selecionada deve ser maior do que zero.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            // The count covers rows already stored on this line with PECA_CAUSADORA = 1 and does
            // not include the row being inserted, so the error is raised only when two or more
            // such rows already exist.
            if (ConsisteMaisDeUmaPecaCausadora(registro.Empresa, registro.Revenda, registro.NroOs, registro.Linha, transaction) > 1)
                throw new BeltaroException("Não é permitido selecionar mais de uma peça causadora por defeito.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            // Both totals are summed over the whole service order for this part, on every line.
            // Example: the order requests 10 units and the existing rows select 7, so a new QtdSg
            // of 3 passes (7 + 3 = 10) and 4 is rejected (11 > 10).
            double qtdItemOs = ObterQtdItemOs(registro.Empresa, registro.Revenda, registro.NroOs, registro.ItemEstoque, transaction);
            double qtdItemSg = ObterQtdItemSg(registro.Empresa, registro.Revenda, registro.NroOs, registro.ItemEstoque, transaction);
            if (qtdItemSg + registro.QtdSg.Value > qtdItemOs)
                throw new BeltaroException("Quantidade informada não pode ser maior que a quantidade requisitada na O.S.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            #endregion

            // The next sequence is the line's highest plus one. Example: a line holding sequences
            // 1, 2 and 5 gives 6, and an empty line gives COALESCE 0, so 1.
            registro.Sequencia = UltimoRegistroSgItem(registro.Empresa, registro.Revenda, registro.NroOs, registro.Linha, transaction);
            registro.Sequencia++;

            string sql = @"INSERT INTO RENNOTIA_SG_ITEM (
					EMPRESA,
					REVENDA,
					NRO_OS,
					LINHA,
					SEQUENCIA,
					PECA_CAUSADORA,
					ITEM_ESTOQUE,
					QTD_OS,
					QTD_SG,
					VAL_UNITARIO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:Linha,
					:Sequencia,
					:PecaCausadora,
					:ItemEstoque,
					:QtdOs,
					:QtdSg,
					:ValUnitario)";

            // Execute returns the affected row count, and a count above zero becomes the success
            // message.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Returns the highest sequence on one line of the order, or 0 through COALESCE when the
        /// line has no rows.
        /// </summary>
        private int UltimoRegistroSgItem(int empresa, int revenda, int nroOs, int linha, IDbTransaction transaction = null)
        {
            string sql = @"SELECT COALESCE(MAX(MSI.SEQUENCIA), 0) 
								   FROM RENNOTIA_SG_ITEM MSI 
								  WHERE MSI.EMPRESA = :empresa 
								    AND MSI.REVENDA = :revenda 
								    AND MSI.NRO_OS = :nroOs
								    AND MSI.LINHA = :linha";
            return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, nroOs, linha }, transaction);
        }

        /// <summary>
        /// registro carries the new values and identificadorRegistro the key of the row as it is
        /// stored now. When the line changes, the row's key changes too, and the path taken depends
        /// on that.
        /// </summary>
        public string AlteraRegistroRennotiaSgItem(RennotiaSgItemModel registro, RennotiaSgItemBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            #region VALIDAÇÕES
            // novaLinha starts as the stored line and becomes the requested line when they differ,
            // so the causing-part check counts rows on the line the row will end up on.
            int novaLinha = identificadorRegistro.Linha;

            if (registro.Linha == 0)
                throw new BeltaroException("O campo Linha deve ser preenchido.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            if (registro.ItemEstoque == 0)
                throw new BeltaroException("O campo Peças deve ser preenchido.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            if (registro.QtdSg <= 0)
                throw new BeltaroException("Quantidade selecionada deve ser maior do que zero.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            if (registro.Linha != identificadorRegistro.Linha)
            {
                novaLinha = registro.Linha;
            }

            if (ConsisteMaisDeUmaPecaCausadora(registro.Empresa, registro.Revenda, registro.NroOs, novaLinha, transaction) > 1)
                throw new BeltaroException("Não é permitido selecionar mais de uma peça causadora por defeito.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            double qtdItemOs = ObterQtdItemOs(registro.Empresa, registro.Revenda, registro.NroOs, registro.ItemEstoque, transaction);
            double qtdItemSg = ObterQtdItemSg(registro.Empresa, registro.Revenda, registro.NroOs, registro.ItemEstoque, transaction);
            // The row's own stored quantity is taken out of the total so it is not counted twice.
            // Example: requested 10, selected 7 of which this row holds 2, new value 5 gives (7 -
            // 2) + 5 = 10, which passes.
            double qtdItemSgQueEstaAlterando = ObterQtdItemSgQueEstaAlterando(identificadorRegistro.Empresa, identificadorRegistro.Revenda, identificadorRegistro.NroOs, identificadorRegistro.Linha, identificadorRegistro.Sequencia, transaction);
            if ((qtdItemSg - qtdItemSgQueEstaAlterando) + registro.QtdSg.Value > qtdItemOs)
                throw new BeltaroException("Quantidade informada não pode ser maior que a quantidade requisitada na O.S.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);

            #endregion

            #region SE A LINHA SELECIONADA FOI ALTERADA, O REGISTRO SEU DE LÁ E SERÁ CRIADO O NOVO REGISTRO SGITEM NA LINHA SELECIONADA.
            // Moving to another line is done as a delete followed by an insert, not an UPDATE. The
            // insert takes the next sequence on the target line, and the delete shifts down the
            // sequences left on the old line.
            if (registro.Linha != identificadorRegistro.Linha)
            {
                // A transaction is opened here only when the caller gave none; with a caller's
                // transaction, commit and rollback are left to the caller.
                var transMover = transaction == null ? DbContext.BeginTrasaction() : null;
                var transAtualMover = transaction ?? transMover;
                try
                {
                    // The delete and the insert share one transaction, so both are kept or both are undone.
                    ExcluiRegistroRennotiaSgItem(identificadorRegistro.Empresa, identificadorRegistro.Revenda, identificadorRegistro.NroOs, identificadorRegistro.Linha, identificadorRegistro.Sequencia, transAtualMover);
                    // CriaRegistroRennotiaSgItem runs its validations again after the delete, so
                    // the moved row's old quantity is no longer in the stored total, and it gives
                    // the row the next sequence on the new line.
                    CriaRegistroRennotiaSgItem(registro, transAtualMover);
                    if (transMover != null)
                        DbContext.CommitTransaction(transMover);
                }
                catch
                {
                    if (transMover != null)
                        DbContext.RollbackTransaction(transMover);
                    // The original exception is rethrown unchanged after the rollback, including
                    // any BeltaroException from the validations inside the create.
                    throw;
                }
                return "Registro atualizado com sucesso";
            }
            #endregion

            string sql = @"UPDATE RENNOTIA_SG_ITEM SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						LINHA = :Linha,
						SEQUENCIA = :Sequencia,
						PECA_CAUSADORA = :PecaCausadora,
						ITEM_ESTOQUE = :ItemEstoque,
						QTD_OS = :QtdOs,
						QTD_SG = :QtdSg,
						VAL_UNITARIO = :ValUnitario
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND LINHA = :OriginalLinha
					AND SEQUENCIA = :OriginalSequencia";

            try
            {
                // RennotiaSgItemUpdateModel supplies the new values and the Original* key, so an
                // update can also change key columns.
                if (DbContext.Execute(sql, new RennotiaSgItemUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any failure of the UPDATE is wrapped in a BeltaroException whose message ends
                // with the full text of the original exception.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_SG_ITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
        }

        /// <summary>
        /// Sums the quantity requested for one part on the service order. Because of GROUP BY
        /// ITEM_ESTOQUE, a part that is not on the order yields no row at all instead of a zero
        /// sum.
        /// </summary>
        private double ObterQtdItemOs(int empresa, int revenda, int nroOs, int? itemEstoque, IDbTransaction transaction = null)
        {
            string sql = @"SELECT sum(COALESCE(OPO.QUANTIDADE, 0))
                           FROM OFI_PECA_OS OPO
                          WHERE OPO.EMPRESA = :empresa
                            AND OPO.REVENDA = :revenda
                            AND OPO.NRO_OS = :nroOs
                            AND OPO.ITEM_ESTOQUE = :itemEstoque
                          GROUP BY OPO.ITEM_ESTOQUE";
            return DbContext.ObterScalar<double>(sql, new { empresa, revenda, nroOs, itemEstoque }, transaction);
        }

        /// <summary>
        /// Sums the quantity already selected for one part on the service order across all lines.
        /// </summary>
        private double ObterQtdItemSg(int empresa, int revenda, int nroOs, int? itemEstoque, IDbTransaction transaction = null)
        {
            string sql = @"SELECT sum(COALESCE(MSI.QTD_SG, 0))
                           FROM RENNOTIA_SG_ITEM MSI
                          WHERE MSI.EMPRESA = :empresa
                            AND MSI.REVENDA = :revenda
                            AND MSI.NRO_OS = :nroOs
                            AND MSI.ITEM_ESTOQUE = :itemEstoque";
            return DbContext.ObterScalar<double>(sql, new { empresa, revenda, nroOs, itemEstoque }, transaction);
        }

        /// <summary>
        /// Reads the selected quantity of the single row being edited, addressed by its full stored
        /// key.
        /// </summary>
        private double ObterQtdItemSgQueEstaAlterando(int empresa, int revenda, int nroOs, int linha, int sequencia, IDbTransaction transaction = null)
        {
            string sql = @"SELECT sum(COALESCE(MSI.QTD_SG, 0)) 
                           FROM RENNOTIA_SG_ITEM MSI
                          WHERE MSI.EMPRESA = :empresa
                            AND MSI.REVENDA = :revenda
                            AND MSI.NRO_OS = :nroOs
                            AND MSI.LINHA = :linha
                            AND MSI.SEQUENCIA = :sequencia";
            return DbContext.ObterScalar<double>(sql, new { empresa, revenda, nroOs, linha, sequencia }, transaction);
        }

        /// <summary>
        /// Counts the rows on one line of the order that are flagged with PECA_CAUSADORA = 1.
        /// </summary>
        private int ConsisteMaisDeUmaPecaCausadora(int empresa, int revenda, int nroOs, int linha, IDbTransaction transaction = null)
        {
            string sql = @"SELECT COUNT(MSI.ITEM_ESTOQUE)
								   FROM RENNOTIA_SG_ITEM MSI
								  WHERE MSI.EMPRESA = :empresa
								    AND MSI.REVENDA = :revenda
								    AND MSI.NRO_OS = :nroOs
									AND MSI.LINHA = :linha
									AND MSI.PECA_CAUSADORA = 1 ";
            return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, nroOs, linha }, transaction);
        }

        #endregion OBTER

        #region DELETAR
        /// <summary>
        /// Deletes one row by its full key and then renumbers the later rows on the same line.
        /// </summary>
        public string ExcluiRegistroRennotiaSgItem(int Empresa, int Revenda, int NroOs, int Linha, int Sequencia, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM RENNOTIA_SG_ITEM WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha
					AND SEQUENCIA = :Sequencia";

            // The delete runs in the transaction passed in, or in one opened at this point when none is given.
            var trans = transaction == null ? DbContext.BeginTrasaction() : null;
            var transAtual = transaction ?? trans;
            try
            {
                // The key values go in through a RennotiaSgItemModel so the named parameters
                // :Empresa through :Sequencia bind to its properties.
                int linhasAfetadas = DbContext.Execute(sql, new RennotiaSgItemModel()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    NroOs = NroOs,
                    Linha = Linha,
                    Sequencia = Sequencia
                }, transAtual);

                // Renumbering runs whether or not the delete matched a row, and it runs inside the
                // same transaction as the delete.
                RenumeraSequenciaItem(Empresa, Revenda, NroOs, Linha, Sequencia, transAtual);

                if (trans != null)
                    DbContext.CommitTransaction(trans);
                // The message reports the deleted row count that Execute returned.
                if (linhasAfetadas > 0)
                    return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                if (trans != null)
                    DbContext.RollbackTransaction(trans);
                // With a caller's transaction no rollback happens here, so the caller must roll
                // back after catching this exception.
                throw new BeltaroException("Erro ao excluir registro na tabela 'RENNOTIA_SG_ITEM'." + ex.ToString(), null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }
        }
        #endregion

        #region COMANDOS_ADICIONAIS

        /// <summary>
        /// Shifts every row on the line whose sequence is above the deleted one down by one.
        /// Example: with sequences 1, 2, 3 and 4, deleting 2 turns 3 into 2 and then 4 into 3.
        /// </summary>
        private string RenumeraSequenciaItem(int Empresa, int Revenda, int NroOs, int Linha, int Sequencia, IDbTransaction transaction = null)
        {
            var registro = new RennotiaSgItemModel();
            var identificadorRegistro = new RennotiaSgItemBaseModel();
            string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						SEQUENCIA Sequencia,
						PECA_CAUSADORA PecaCausadora,
						ITEM_ESTOQUE ItemEstoque,
						QTD_OS QtdOs,
						QTD_SG QtdSg,
						VAL_UNITARIO ValUnitario
					FROM RENNOTIA_SG_ITEM
						 WHERE EMPRESA = :Empresa 
                           AND REVENDA = :Revenda 
                           AND NRO_OS = :NroOs
                           AND LINHA = :Linha
                           and SEQUENCIA > :Sequencia
                    ORDER BY LINHA, SEQUENCIA";

            // Rows are processed in ascending sequence, so each new number is the one freed just
            // before. The registro and identificadorRegistro objects are reused for every row, and
            // only their key fields and Sequencia are used.
            DbContext.ObterLista<RennotiaSgItemModel>(sql, new { Empresa, Revenda, NroOs, Linha, Sequencia }, transaction).ForEach(item =>
            {
                identificadorRegistro.Empresa = item.Empresa;
                identificadorRegistro.Revenda = item.Revenda;
                identificadorRegistro.NroOs = item.NroOs;
                identificadorRegistro.Linha = item.Linha;
                identificadorRegistro.Sequencia = item.Sequencia;
                registro.Sequencia = item.Sequencia - 1;

                sql = @"UPDATE RENNOTIA_SG_ITEM SET 
						SEQUENCIA = :NovaSequencia
					WHERE
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha
					AND SEQUENCIA = :Sequencia";

                // The row is matched by its current sequence and set to that value minus one.
                DbContext.Execute(sql, new { NovaSequencia = registro.Sequencia, identificadorRegistro.Empresa, identificadorRegistro.Revenda, identificadorRegistro.NroOs, identificadorRegistro.Linha, identificadorRegistro.Sequencia }, transaction);
            });

            // Returns this fixed message no matter how many rows were renumbered, including none.
            return "Sequencia foi renumerada.";
        }
        #endregion

        /// <summary>
        /// Returns the rows of a single line of the order, ordered by sequence.
        /// </summary>
        public List<RennotiaSgItemModel> ObterRennotiaSgItem(int empresa, int revenda, int nroOs, int linha, IDbTransaction transaction = null)
        {
            var sql = @"Select EMPRESA Empresa,
						       REVENDA Revenda,
						       NRO_OS NroOs,
						       LINHA Linha,
						       SEQUENCIA Sequencia,
						       PECA_CAUSADORA PecaCausadora,
						       ITEM_ESTOQUE ItemEstoque,
						       QTD_OS QtdOs,
						       QTD_SG QtdSg,
						       VAL_UNITARIO ValUnitario
					      from RENNOTIA_SG_ITEM 
					     where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and NRO_OS = :nroOs
					       and LINHA  = :linha
					     order by SEQUENCIA";

            return DbContext.ObterLista<RennotiaSgItemModel>(sql, new { empresa, revenda, nroOs, linha }, transaction);
        }

    }
}
