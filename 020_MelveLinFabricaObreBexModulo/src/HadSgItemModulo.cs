/*
 * Handles HAD_SG_ITEM rows, keyed by EMPRESA, REVENDA, NRO_OS, LANCAMENTO and SEQUENCIA, with the
 * same read, insert, update and delete pattern as the header module, plus a join against
 * PEC_ITEM_ESTOQUE that returns stock prices. All statements go through the inherited DbContext
 * with an optional caller-supplied transaction, and each :Param placeholder binds to the
 * same-named property of the object passed in. Writes return a status string built from the
 * affected-row count; update and delete failures are rethrown as BeltaroException, while insert
 * failures are not wrapped.
 */
using MelveLin.DTO.Models.Fabrica.ObreBex;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.ObreBex.Modulo
{
	public class HadSgItemModulo : MelveLin.Infra.Modulos.BaseModulo
	{
		public HadSgItemModulo()
		{
		}

		public HadSgItemModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Lists all items of one empresa and revenda across every NRO_OS and LANCAMENTO; the
		/// lowercase :empresa and :revenda match the anonymous object's property names.
		/// </summary>
		public List<HadSgItemModel> ObterListaHadSgItem(int empresa, int revenda, IDbTransaction? transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LANCAMENTO Lancamento,
						SEQUENCIA Sequencia,
						LCTO_PS LctoPs,
						VAL_LANCAMENTO ValLancamento,
						QUANTIDADE Quantidade,
						ITEM_ESTOQUE ItemEstoque,
						SERVICO Servico,
						SERVICO_8888 Servico8888,
						COMENTARIO_8888 Comentario8888,
						ITEM_SUBLET ItemSublet
					FROM HAD_SG_ITEM
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return DbContext.ObterLista<HadSgItemModel>(sql, new { empresa = empresa, revenda = revenda }, transaction: transaction);
		}

		/// <summary>
		/// The identifier must carry all five key fields, since each one is bound in the WHERE
		/// clause.
		/// </summary>
		public HadSgItemModel? ObterRegistroHadSgItem(HadSgItemBaseModel identificadorRegistro, IDbTransaction? transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LANCAMENTO Lancamento,
						SEQUENCIA Sequencia,
						LCTO_PS LctoPs,
						VAL_LANCAMENTO ValLancamento,
						QUANTIDADE Quantidade,
						ITEM_ESTOQUE ItemEstoque,
						SERVICO Servico,
						SERVICO_8888 Servico8888,
						COMENTARIO_8888 Comentario8888,
						ITEM_SUBLET ItemSublet
					FROM HAD_SG_ITEM 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LANCAMENTO = :Lancamento
					AND SEQUENCIA = :Sequencia";

			return DbContext.Obter<HadSgItemModel>(sql, identificadorRegistro, transaction: transaction);
		}

		/// <summary>
		/// Inserts all thirteen columns from registro; database errors surface unwrapped.
		/// </summary>
		public string CriaRegistroHadSgItem(HadSgItemModel registro, IDbTransaction? transaction = null)
		{
			var sql = @"INSERT INTO HAD_SG_ITEM (
					EMPRESA,
					REVENDA,
					NRO_OS,
					LANCAMENTO,
					SEQUENCIA,
					LCTO_PS,
					VAL_LANCAMENTO,
					QUANTIDADE,
					ITEM_ESTOQUE,
					SERVICO,
					SERVICO_8888,
					COMENTARIO_8888,
					ITEM_SUBLET)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:Lancamento,
					:Sequencia,
					:LctoPs,
					:ValLancamento,
					:Quantidade,
					:ItemEstoque,
					:Servico,
					:Servico8888,
					:Comentario8888,
					:ItemSublet)";

			if (DbContext.Execute(sql, registro, transaction: transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			else
			{
				return "Nenhum registro foi gravado";
			}
		}

		/// <summary>
		/// New values, key columns included, come from registro, and the row is found by the five
		/// Original* values of identificadorRegistro, so an item can be moved to another LANCAMENTO
		/// or SEQUENCIA in place.
		/// </summary>
		public string AlteraRegistroHadSgItem(HadSgItemModel registro, HadSgItemBaseModel identificadorRegistro, IDbTransaction? transaction = null)
		{
			var sql = @"UPDATE HAD_SG_ITEM SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						LANCAMENTO = :Lancamento,
						SEQUENCIA = :Sequencia,
						LCTO_PS = :LctoPs,
						VAL_LANCAMENTO = :ValLancamento,
						QUANTIDADE = :Quantidade,
						ITEM_ESTOQUE = :ItemEstoque,
						SERVICO = :Servico,
						SERVICO_8888 = :Servico8888,
						COMENTARIO_8888 = :Comentario8888,
						ITEM_SUBLET = :ItemSublet
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND LANCAMENTO = :OriginalLancamento
					AND SEQUENCIA = :OriginalSequencia";
			try
			{
				// Merges both arguments so the SET names and the Original* WHERE names resolve
				// from one object.
				var parametros = new HadSgItemUpdateModel(registro, identificadorRegistro);
				if (DbContext.Execute(sql, parametros, transaction: transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}
			catch (Exception ex)
			{
				// Errors are rethrown as BeltaroException with the inner exception text appended,
				// so no update failure escapes unwrapped.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'HAD_SG_ITEM'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
			}
		}

		public string ExcluiRegistroHadSgItem(int empresa, int revenda, int nroOs, int lancamento, int sequencia, IDbTransaction? transaction = null)
		{
			var sql = @"DELETE FROM HAD_SG_ITEM WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LANCAMENTO = :Lancamento
					AND SEQUENCIA = :Sequencia";
			try
			{
                // Only the five key properties are set; the DELETE reads nothing else from the
                // object.
                var registroDelete = new HadSgItemModel();
                registroDelete.Empresa = empresa;
                registroDelete.Revenda = revenda;
                registroDelete.NroOs = nroOs;
                registroDelete.Lancamento = lancamento;
                registroDelete.Sequencia = sequencia;
                int reg = DbContext.Execute(sql, registroDelete, transaction: transaction);
                if (reg > 0)
				{
                    return $"{reg} registro(s) excluído(s) com sucesso";
                }
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'HAD_SG_ITEM'." + ex.ToString());
			}
		}

		/// <summary>
		/// Returns the stock item, quantity and three prices for one EMPRESA, REVENDA, NRO_OS and
		/// LANCAMENTO, limited to item rows with LCTO_PS = 2. The comma join with PEC_ITEM_ESTOQUE
		/// on EMPRESA and ITEM_ESTOQUE acts as an inner join, so an item with no matching stock row
		/// is left out. pFiltro must expose Empresa, Revenda, NroOs and Lancamento. SEQUENCIA is
		/// not filtered, so every sequence under that LANCAMENTO is returned.
		/// </summary>
		public List<ObterConSGItemHdResponseModel> ObterConSGItemHd(ObterConSGItemHdRequestModel pFiltro, IDbTransaction? transaction = null)
        {
			var sql = @"SELECT HSI.ITEM_ESTOQUE ItemEstoque
								,HSI.QUANTIDADE Quantidade
								,IE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual
								,IE.PRECO_GARANTIA PrecoGarantia
								,IE.PRECO_A_VISTA PrecoAVista
							FROM HAD_SG_ITEM HSI
								,PEC_ITEM_ESTOQUE IE
							WHERE HSI.EMPRESA = :Empresa
								AND HSI.REVENDA = :Revenda
								AND HSI.NRO_OS = :NroOs
								AND HSI.LANCAMENTO = :Lancamento
								AND HSI.LCTO_PS = 2
								AND IE.EMPRESA = HSI.EMPRESA
								AND IE.ITEM_ESTOQUE = HSI.ITEM_ESTOQUE";

			return DbContext.ObterLista<ObterConSGItemHdResponseModel>(sql, pFiltro, transaction: transaction);
		}
	}
}
