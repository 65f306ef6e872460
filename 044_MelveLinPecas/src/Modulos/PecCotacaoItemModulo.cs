/*
 * Provides SQL access to PEC_COTACAO_ITEM rows, each identified by EMPRESA, REVENDA, COTACAO and
 * ITEM_ESTOQUE, through the DbContext inherited from BaseModulo. Each method builds a fixed SQL
 * text with colon-prefixed placeholders filled by name from the object passed in. Each method also
 * takes an optional transaction, so a caller can run several of these calls as one unit. The
 * insert, update and delete methods report their result as Portuguese message strings, so a change
 * that touches zero rows returns a message rather than failing.
 */
using MelveLin.DTO.Models.Base;
using MelveLin.DTO.Models.Pecas.Cotacao;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Pecas.Modulos
{
    public class PecCotacaoItemModulo : BaseModulo
	{
		/// <summary>
		/// Passes a null context to the base constructor; what happens with that null is decided in
		/// BaseModulo.
		/// </summary>
		public PecCotacaoItemModulo() : this(null) { }

		public PecCotacaoItemModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }

        #region Métodos

		#region ObterListaPecCotacaoItem

		/// <summary>
		/// Lists every item of one quotation. Because of the INNER JOIN, an item whose ITEM_ESTOQUE
		/// has no row in PEC_ITEM_ESTOQUE is left out, so the list can be shorter than the
		/// quotation's rows.
		/// </summary>
		public List<PecCotacaoItemListaModel> ObterListaPecCotacaoItem(int empresa,
		     int revenda,
		     int cotacao,
				IDbTransaction transaction = null)
        {
			var sql = $@"SELECT CI.EMPRESA Empresa,
							   CI.REVENDA Revenda,
							   CI.COTACAO Cotacao,
							   CI.ITEM_ESTOQUE ItemEstoque,
					           CI.QUANTIDADE Quantidade,
							   IE.DES_ITEM_ESTOQUE DesItemEstoque,
							   IE.ITEM_EDICAO ItemEdicao
						  FROM PEC_COTACAO_ITEM CI
					     INNER JOIN PEC_ITEM_ESTOQUE IE ON (CI.ITEM_ESTOQUE = IE.ITEM_ESTOQUE)
					     WHERE CI.EMPRESA = :empresa 
                           AND CI.REVENDA = :revenda 
						   AND CI.COTACAO = :cotacao ";

			// The anonymous object's member names must match the lowercase :empresa, :revenda and
			// :cotacao placeholders.
			return DbContext.ObterLista<PecCotacaoItemListaModel>(sql, new
			{
				empresa, revenda,
				cotacao,
			}, transaction);
        }

        #endregion

        #region ObterRegistroPecCotacaoItem

        /// <summary>
        /// Fetches a single row by its full four-column key; the Empresa, Revenda, Cotacao and
        /// ItemEstoque properties of identificadorRegistro fill the placeholders.
        /// </summary>
        public PecCotacaoItemModel ObterRegistroPecCotacaoItem(PecCotacaoItemBaseModel identificadorRegistro,
				IDbTransaction transaction = null)
        {
			var sql = $@" SELECT EMPRESA Empresa,
								REVENDA Revenda,
								COTACAO Cotacao,
								ITEM_ESTOQUE ItemEstoque,
								QUANTIDADE Quantidade 
						   FROM PEC_COTACAO_ITEM
                          WHERE EMPRESA = :Empresa
							AND REVENDA = :Revenda
							AND COTACAO = :Cotacao
							AND ITEM_ESTOQUE = :ItemEstoque";
			return DbContext.Obter<PecCotacaoItemModel>(sql, identificadorRegistro, transaction);
        }

        #endregion

        #region CriaRegistroPecCotacaoItem

        public string CriaRegistroPecCotacaoItem(PecCotacaoItemModel registro,
				IDbTransaction transaction = null)
        {
			var sql = $@"INSERT INTO PEC_COTACAO_ITEM (EMPRESA,
					REVENDA,
					COTACAO,
					ITEM_ESTOQUE,
					QUANTIDADE) VALUES (:Empresa,
					:Revenda,
					:Cotacao,
					:ItemEstoque,
					:Quantidade)";

			// There is no try/catch here, so a database error such as a duplicate key reaches the
			// caller as the raw exception, unlike in the update and delete methods.
			if (DbContext.Execute(sql, registro, transaction, true) > 0)
            {
				return "Registro gravado com sucesso";
            }

			return "Nenhum registro foi gravado";
        }

        #endregion

        #region AlteraRegistroPecCotacaoItem

        public string AlteraRegistroPecCotacaoItem(PecCotacaoItemModel registro,
			   PecCotacaoItemBaseModel identificadorRegistro,
				IDbTransaction transaction = null)
        {
			// Every key column is in SET, so this can move an item to a new key. Because the WHERE
			// reads the Original-prefixed placeholders, the object passed must carry both the new
			// values and the old key.
			var sql = $@"UPDATE PEC_COTACAO_ITEM SET EMPRESA = :Empresa,
					                                REVENDA = :Revenda,
													COTACAO = :Cotacao,
													ITEM_ESTOQUE = :ItemEstoque,
													QUANTIDADE = :Quantidade
                         WHERE EMPRESA = :OriginalEmpresa
					       AND REVENDA = :OriginalRevenda
						   AND COTACAO = :OriginalCotacao
						   AND ITEM_ESTOQUE = :OriginalItemEstoque ";

            try
            {
			    // A change that matches no row is not an error: it returns the "not updated"
			    // message, and only a database exception becomes BeltaroException with code 412.
			    if (DbContext.Execute(sql, new PecCotacaoItemUpdateModel(registro, identificadorRegistro), transaction, true) > 0)
			    {
				    return "Registro atualizado com sucesso";
			    }

			    return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
				// The full ex.ToString(), including the inner stack trace, is appended to the
				// message text.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_COTACAO_ITEM'."
					+ "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
            }

        }

        #endregion

        #region ExcluiRegistroPecCotacaoItem

        public string ExcluiRegistroPecCotacaoItem(int Empresa, int Revenda, int Cotacao, int ItemEstoque,
				IDbTransaction transaction = null)
        {
			var sql = $@"DELETE FROM PEC_COTACAO_ITEM WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND COTACAO = :Cotacao
					AND ITEM_ESTOQUE = :ItemEstoque";

            try
            {
			    // Only the four key properties are set; Quantidade keeps its default, which the
			    // DELETE never reads.
			    int rowsAffected = DbContext.Execute(sql, new PecCotacaoItemModel() 
			    { 
			        Empresa = Empresa, 
			        Revenda = Revenda, 
			        Cotacao = Cotacao, 
			        ItemEstoque = ItemEstoque 
			    }, transaction, true);

			    // The message includes the row count: deleting one row gives "1 registro(s)
			    // excluído(s) com sucesso".
			    if (rowsAffected > 0) return rowsAffected + " registro(s) excluído(s) com sucesso";

			    return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_COTACAO_ITEM'." + ex.ToString(), (StackTrace)null, 412);
            }
        }

        #endregion

        #endregion
	}
}
