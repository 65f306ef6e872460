/*
 * Reads, inserts, updates and deletes rows of the Pec_item_substituido table through the database
 * context inherited from BaseModulo. Each method takes an optional transaction, so callers can
 * group several calls into one unit. Rows are addressed in two ways: by company, stock item and
 * change date for reading and deleting a single record, and by company, stock item and previous
 * stock item for the "Anterior" read and update. Write methods report their outcome as a
 * Portuguese message built from the affected row count. Update and delete failures are rethrown as
 * BeltaroException with the underlying exception text appended.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
    public class PecItemSubstituidoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, leaving the choice of context to
        /// BaseModulo.
        /// </summary>
        public PecItemSubstituidoModulo() : this(null) { }

        public PecItemSubstituidoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Returns all rows of the given company. The column aliases match the model property
        /// names, so each column maps onto the PecItemSubstituidoModel property of the same name.
        /// </summary>
        public List<PecItemSubstituidoModel> ObterListaPecItemSubstituido(int empresa, IDbTransaction transaction = null)
        {
            #region SQL
            var sql = @"SELECT 
						EMPRESA	Empresa,
						ITEM_ESTOQUE	ItemEstoque,
						DTA_ALTERACAO	DtaAlteracao,
						USUARIO	Usuario,
						SITUACAO	Situacao,
						ITEM_ESTOQUE_ANT	ItemEstoqueAnt,
						ITEM_ESTOQUE_PUB	ItemEstoquePub
					FROM Pec_item_substituido
						 WHERE EMPRESA = :empresa ";
            #endregion
            {
                // The anonymous object supplies the :empresa bind value.
                return DbContext.ObterLista<PecItemSubstituidoModel>(sql, new { empresa }, transaction, true);
            }
        }
        /// <summary>
        /// Looks up one record by the key of company, stock item and change date. The three bind
        /// values come from the matching properties of identificadorRegistro.
        /// </summary>
        public PecItemSubstituidoModel ObterRegistroPecItemSubstituido(PecItemSubstituidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			#region SQL
			var sql = @"SELECT 
						EMPRESA	Empresa,
						ITEM_ESTOQUE	ItemEstoque,
						DTA_ALTERACAO	DtaAlteracao,
						USUARIO	Usuario,
						SITUACAO	Situacao,
						ITEM_ESTOQUE_ANT	ItemEstoqueAnt,
						ITEM_ESTOQUE_PUB	ItemEstoquePub
					FROM Pec_item_substituido 
					WHERE 
						EMPRESA = :Empresa
					AND ITEM_ESTOQUE = :ItemEstoque
					AND DTA_ALTERACAO = :DtaAlteracao";
			#endregion
			return DbContext.Obter<PecItemSubstituidoModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts all seven columns from the model's properties. A row count above zero returns
        /// the success message and zero returns the "nothing written" message, so an insert that
        /// writes no row is reported rather than thrown.
        /// </summary>
        public string CriaRegistroPecItemSubstituido(PecItemSubstituidoModel registro, IDbTransaction transaction = null)
        {
            #region SQL
            var sql = @"INSERT INTO Pec_item_substituido (
					EMPRESA,
					ITEM_ESTOQUE,
					DTA_ALTERACAO,
					USUARIO,
					SITUACAO,
					ITEM_ESTOQUE_ANT,
					ITEM_ESTOQUE_PUB)
					VALUES (
					:Empresa,
					:ItemEstoque,
					:DtaAlteracao,
					:Usuario,
					:Situacao,
					:ItemEstoqueAnt,
					:ItemEstoquePub)";
            #endregion
            
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Finds the row through the Original properties (company, stock item and previous stock
        /// item) and overwrites its other columns with the new values, so the company and the
        /// previous item can themselves change. ITEM_ESTOQUE is not in the SET list and keeps its
        /// current value.
        /// </summary>
        public string AlteraRegistroPecItemSubstituidoAnterior(AlteraPecItemSubstituidoAntModel registro, IDbTransaction transaction = null)
        {
            #region SQL
            var sql = @"UPDATE Pec_item_substituido SET 
						EMPRESA = :Empresa,
						DTA_ALTERACAO = :DtaAlteracao,
						USUARIO = :Usuario,
						SITUACAO = :Situacao,
						ITEM_ESTOQUE_ANT = :ItemEstoqueAnt,
						ITEM_ESTOQUE_PUB = :ItemEstoquePub
					WHERE
						EMPRESA = :EmpresaOriginal
					AND ITEM_ESTOQUE = :ItemEstoqueOriginal
					AND ITEM_ESTOQUE_ANT = :ItemEstoqueAntOriginal";
            #endregion
            try
            {
                if (DbContext.Execute(sql, registro, transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (System.Exception ex)
            {
                // Any database error becomes a BeltaroException whose message names the table and
                // appends the full text of the original exception.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'Pec_item_substituido'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
            }
        }

        /// <summary>
        /// Deletes by the same three-part key that ObterRegistroPecItemSubstituido uses. The
        /// arguments are packed into a model so that the named parameters bind to its properties.
        /// </summary>
        public string ExcluiRegistroPecItemSubstituido(int Empresa, int ItemEstoque, System.DateTime DtaAlteracao, IDbTransaction transaction = null)
        {
            #region SQL
			var sql = @"DELETE FROM Pec_item_substituido WHERE EMPRESA = :Empresa
					AND ITEM_ESTOQUE = :ItemEstoque
					AND DTA_ALTERACAO = :DtaAlteracao";
            #endregion
            try
			{
				var itensExcluidos = DbContext.Execute(sql, new PecItemSubstituidoModel
                {
                    Empresa = Empresa, ItemEstoque = ItemEstoque, DtaAlteracao = DtaAlteracao
                }, transaction);
                // Reports the count, so 2 deleted rows give "2 registro(s) excluído(s) com
                // sucesso" and zero rows give the "nothing deleted" message.
                if (itensExcluidos > 0)
                    return itensExcluidos.ToString() + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'Pec_item_substituido'." + ex.ToString());
            }
        }

        /// <summary>
        /// Finds a record by company, stock item and previous stock item instead of change date,
        /// which are the same columns AlteraRegistroPecItemSubstituidoAnterior matches on.
        /// </summary>
        public PecItemSubstituidoModel ObterRegistroPecItemSubstituidoAnterior(RetornaPecItemSubstituidoAntModel identificadorRegistro, IDbTransaction transaction = null)
        {
            #region SQL
            var sql = @"SELECT 
						EMPRESA	Empresa,
						ITEM_ESTOQUE	ItemEstoque,
						DTA_ALTERACAO	DtaAlteracao,
						USUARIO	Usuario,
						SITUACAO	Situacao,
						ITEM_ESTOQUE_ANT	ItemEstoqueAnt,
						ITEM_ESTOQUE_PUB	ItemEstoquePub
					FROM Pec_item_substituido 
					WHERE 
						EMPRESA = :Empresa
					AND ITEM_ESTOQUE = :ItemEstoque
					AND ITEM_ESTOQUE_ANT = :ItemEstoqueAnt";
            #endregion
            return DbContext.Obter<PecItemSubstituidoModel>(sql, identificadorRegistro, transaction);
        }

    }
}
