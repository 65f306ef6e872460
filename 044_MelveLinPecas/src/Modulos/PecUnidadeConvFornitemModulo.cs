/*
 * Manages per-client unit-of-measure conversion rows in PEC_UNIDADE_CONV_FORNITEM, keyed by
 * company, client and stock item. Listing joins each row to PEC_ITEM_ESTOQUE to attach the item's
 * public code. Insert and update both check through PecItemEstoqueModulo that the item exists
 * before they write, and treat zero affected rows as an error. Update and delete wrap any failure,
 * their own zero-row error included, in a BeltaroException that carries the original exception's
 * text.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.Pecas.Modulos
{
	public class PecUnidadeConvFornitemModulo : BaseModulo
	{
		public PecUnidadeConvFornitemModulo() : this(null) { }

		public PecUnidadeConvFornitemModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Filters on CLIENTE alone, so rows from every company for that client are returned,
		/// ordered by internal item number. Rows whose item has no PEC_ITEM_ESTOQUE match are
		/// dropped by the join.
		/// </summary>
		public List<PecUnidadeConvFornitemFabrica> ObterListaPecUnidadeConvFornitem(int cliente, IDbTransaction transaction = null)
		{
			string query = @"SELECT 
						PUC.EMPRESA Empresa,
						PUC.CLIENTE Cliente,
						PUC.ITEM_ESTOQUE ItemEstoque,
						PUC.UNIDADE_MEDIDA_CONVERSAO UnidadeMedidaConversao, 
                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePub
					FROM PEC_UNIDADE_CONV_FORNITEM PUC, PEC_ITEM_ESTOQUE PIE 
						  where PUC.CLIENTE = :cliente and  
                                PUC.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE   
                    order by PUC.ITEM_ESTOQUE ";
			return DbContext.ObterLista<PecUnidadeConvFornitemFabrica>(query, new { cliente }, transaction);
		}

        /// <summary>
        /// Returns the same public code unchanged when the lookup finds an item, and throws
        /// otherwise.
        /// </summary>
        public string ValidaExisteItem(int empresa, string itemEstoquePub)
        {
            if (new PecItemEstoqueModulo().GetPecItemEstoque(empresa, itemEstoquePub) == null)
                throw new BeltaroException("Item não encontrado");
            else return itemEstoquePub;
        }

        /// <summary>
        /// Treats both a null and an empty public code from the lookup as a missing item.
        /// </summary>
        public void ValidaExisteItem(int empresa, int itemEstoque)
        {
            if (string.IsNullOrEmpty(new PecItemEstoqueModulo().ObterItemEstoquePub(empresa, itemEstoque)))
                throw new BeltaroException("Item não encontrado");
        }

        public string CriaRegistroPecUnidadeConvFornitem(PecUnidadeConvFornitemModel registro, IDbTransaction transaction = null)
		{
            // Runs before the insert, so an unknown item stops the operation before anything is
            // written.
            ValidaExisteItem(registro.Empresa, registro.ItemEstoque);

            string query = @"INSERT INTO PEC_UNIDADE_CONV_FORNITEM (
					EMPRESA,
					CLIENTE,
					ITEM_ESTOQUE,
					UNIDADE_MEDIDA_CONVERSAO)
					VALUES (
					:Empresa,
					:Cliente,
					:ItemEstoque,
					:UnidadeMedidaConversao)";

			// Execute returns the count of affected rows; zero rows becomes an exception instead
			// of a success message.
			if (DbContext.Execute(query, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			else
				throw new BeltaroException("Nenhum registro foi gravado");
		}

		public string AlteraRegistroPecUnidadeConvFornitem(PecUnidadeConvFornitemModel registro, PecUnidadeConvFornitemBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
            ValidaExisteItem(registro.Empresa, registro.ItemEstoque);

            // All four columns, the key columns among them, are overwritten. The Original* values
            // from identificadorRegistro locate the existing row, so this update can also re-key
            // it.
            string query = @"UPDATE PEC_UNIDADE_CONV_FORNITEM SET 
						EMPRESA = :Empresa,
						CLIENTE = :Cliente,
						ITEM_ESTOQUE = :ItemEstoque,
						UNIDADE_MEDIDA_CONVERSAO = :UnidadeMedidaConversao
					WHERE
						EMPRESA = :OriginalEmpresa
					AND CLIENTE = :OriginalCliente
					AND ITEM_ESTOQUE = :OriginalItemEstoque";

			try
			{
				if (DbContext.Execute(query,
					new PecUnidadeConvFornitemUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					throw new BeltaroException("Nenhum registro foi atualizado");
			}
			catch (System.Exception excecao)
			{
				// The catch is broad enough to also catch the "Nenhum registro foi atualizado"
				// error raised above, which therefore reaches the caller wrapped, with this table
				// message in front of it.
				throw new BeltaroException(excecao, "Erro ao atualizar registro na tabela 'PEC_UNIDADE_CONV_FORNITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + excecao.ToString(), excecao.Message, new System.Diagnostics.StackTrace(true));
			}
		}

		public string ExcluiRegistroPecUnidadeConvFornitem(int empresa, int cliente, int itemEstoque, IDbTransaction transaction = null)
		{
			string query = @"DELETE FROM PEC_UNIDADE_CONV_FORNITEM WHERE EMPRESA = :Empresa
					AND CLIENTE = :Cliente
					AND ITEM_ESTOQUE = :ItemEstoque";

			try
			{
				// Only the three key fields are filled in, because the DELETE binds nothing else.
				int linhasAfetadas = DbContext.Execute(query, new PecUnidadeConvFornitemModel { Empresa = empresa, Cliente = cliente, ItemEstoque = itemEstoque}, transaction);
				// Reports the count in the text, for example "1 registro(s) excluído(s) com
				// sucesso".
				if (linhasAfetadas > 0)
					return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
				else
					throw new BeltaroException("Nenhum registro foi excluído.");
			}
			catch (System.Exception excecao)
			{
				throw new BeltaroException(excecao, "Erro ao excluir registro na tabela 'PEC_UNIDADE_CONV_FORNITEM'." + excecao.ToString(), excecao.Message, new System.Diagnostics.StackTrace(true));
			}
		}
	}
}
