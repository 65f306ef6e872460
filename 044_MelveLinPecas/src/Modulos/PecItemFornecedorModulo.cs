/*
 * Maintains links between a stock item and its suppliers in PEC_ITEM_FORNECEDOR. Insert and delete
 * validate the key fields and run the statement. They then record a change log entry keyed
 * "empresa-fornecedor-item" and return a message saying whether a row was affected. Removal first
 * reads the existing link through ObterItemFornecedor so the log can keep the deleted values. The
 * two read methods fetch one link by its full key, or list all suppliers of an item with supplier
 * name and item description.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;

namespace MelveLin.Pecas.Modulos
{
	public class PecItemFornecedorModulo : BaseModulo
	{
		/// <summary>
		/// Every id must be non-zero or a 412 error is thrown before the database is touched.
		/// Revenda is checked and logged but is not a column of the insert, which binds Empresa,
		/// Fornecedor and ItemEstoque from filtro by name.
		/// </summary>
		public string CadastrarItemFornecedor(CadastrarItemFornecedorRequestModel filtro)
		{
			string respostaValidacao = string.Empty;

			if (filtro.Empresa == 0)
			{
				throw new BeltaroException("Nenhuma empresa informada!", null, 412);
			}

			if (filtro.Revenda == 0)
			{
				throw new BeltaroException("Nenhuma revenda informada!", null, 412);
			}
			
			if (filtro.Fornecedor == 0)
			{
				throw new BeltaroException("Nenhum fornecedor informado!", null, 412);
			}
			if (filtro.ItemEstoque == 0)
			{
				throw new BeltaroException("Nenhum item estoque informado!", null, 412);
			}
			
			string sql =
					@"INSERT INTO PEC_ITEM_FORNECEDOR(
							EMPRESA , 
							FORNECEDOR , 
							ITEM_ESTOQUE) 
						VALUES(
							:Empresa,
							:Fornecedor,
							:ItemEstoque)";
					
			// The affected-row count only chooses the message; no error is raised when it is zero.
			if (DbContext.Execute(sql, filtro) > 0)
			{
				respostaValidacao = "Registro foi gravado com Sucesso";
			}
			else
			{
				respostaValidacao = "Nenhum registro foi gravado";
			}
			
			// The log is written even when no row was inserted; with operation code "I" the
			// request object serves as both the before and after image.
			var funcoesGerais = new MelveLin.Geral.FuncoesGerais();
			funcoesGerais.GravaLogAlteracao(filtro.Empresa, filtro.Revenda, "I", "PEC_ITEM_FORNECEDOR", $"{filtro.Empresa}-{filtro.Fornecedor}-{filtro.ItemEstoque}", filtro, filtro);

			return respostaValidacao;
		}

		public string RemoveItemFornecedor(RemoveItemFornecedorRequestModel filtro)
		{
			string respostaValidacao = string.Empty;

			if (filtro.Empresa == 0)
			{
				throw new BeltaroException("Nenhuma empresa informada!", null, 412);
			}

			if (filtro.Revenda == 0)
			{
				throw new BeltaroException("Nenhuma revenda informada!", null, 412);
			}
			
			if (filtro.Fornecedor == 0)
			{
				throw new BeltaroException("Nenhum fornecedor informado!", null, 412);
			}
			if (filtro.ItemEstoque == 0)
			{
				throw new BeltaroException("Nenhum item estoque informado!", null, 412);
			}
			
			// Read before the delete so the log's before image holds the stored row, including
			// ITEM_XML_FORNECEDOR and SUBSTITUIR_ITEM_CADASTRADO; Revenda plays no part in this
			// lookup.
			var itemFornecedor = ObterItemFornecedor(
                        new PecItemFornecedorBaseModel
						{
							Empresa = filtro.Empresa,
							Fornecedor = filtro.Fornecedor,
							ItemEstoque = filtro.ItemEstoque
						}
					);
			
			string sql =
							@"DELETE
								PEC_ITEM_FORNECEDOR
							WHERE
								EMPRESA = :Empresa
								AND FORNECEDOR = :Fornecedor
								AND ITEM_ESTOQUE = :ItemEstoque";
					
			if (DbContext.Execute(sql, filtro) > 0)
			{
				respostaValidacao = "Registro foi deletado com sucesso";
			}
			else
			{
				respostaValidacao = "Nenhum registro foi deletado";
			}
			var funcoesGerais = new MelveLin.Geral.FuncoesGerais();
			// Operation "E" pairs the prior row with an empty response model as the after image.
			funcoesGerais.GravaLogAlteracao(filtro.Empresa, filtro.Revenda, "E", "PEC_ITEM_FORNECEDOR", $"{filtro.Empresa}-{filtro.Fornecedor}-{filtro.ItemEstoque}", itemFornecedor, new ObterItemFornecedorResponseModel());

			return respostaValidacao;
		}

		/// <summary>
		/// Looks up one link by its three-column key; unlike the write methods it does not require
		/// Revenda.
		/// </summary>
		public ObterItemFornecedorResponseModel ObterItemFornecedor(PecItemFornecedorBaseModel filtro, IDbTransaction transaction = null)
		{
			if (filtro.Empresa == 0)
			{
				throw new BeltaroException("Nenhuma empresa informada!", null, 412);
			}
			if (filtro.Fornecedor == 0)
			{
				throw new BeltaroException("Nenhum fornecedor informado!", null, 412);
			}
			if (filtro.ItemEstoque == 0)
			{
				throw new BeltaroException("Nenhum item estoque informado!", null, 412);
			}
			
			string sql = 
							@"select EMPRESA,FORNECEDOR,ITEM_ESTOQUE,ITEM_XML_FORNECEDOR,SUBSTITUIR_ITEM_CADASTRADO 
								FROM PEC_ITEM_FORNECEDOR 
								WHERE EMPRESA = :Empresa AND FORNECEDOR = :Fornecedor AND ITEM_ESTOQUE = :ItemEstoque";
			
			var result = DbContext.Obter<ObterItemFornecedorResponseModel>(sql, filtro, transaction);
			
			return result;
		}

		/// <summary>
		/// Only Empresa and ItemEstoque are required, and the result lists every supplier linked to
		/// that item.
		/// </summary>
		public List<ObterItemFornecedorResponseModel> ObterListaItemFornecedor(ObterListaItemFornecedorRequestModel filtro, IDbTransaction transaction = null)
		{
			if (filtro.Empresa == 0)
			{
				throw new BeltaroException("Nenhuma empresa informada!", null, 412);
			}
			
			if (filtro.ItemEstoque == 0)
			{
				throw new BeltaroException("Nenhum item estoque informado!", null, 412);
			}
			
			// The inner joins drop links whose supplier has no FAT_CLIENTE row (matched on
			// FORNECEDOR = CLIENTE) or whose item has no PEC_ITEM_ESTOQUE row.
			string sql = 
						@"	SELECT
									PIF.EMPRESA Empresa,
									PIF.FORNECEDOR Fornecedor,
									PIF.ITEM_ESTOQUE ItemEstoque,
									PIF.ITEM_XML_FORNECEDOR ItemXmlFornecedor,
									FCL.NOME Nome,
									PIE.DES_ITEM_ESTOQUE DesItemEstoque
								FROM
									PEC_ITEM_FORNECEDOR PIF
								INNER JOIN FAT_CLIENTE FCL ON
									(FCL.CLIENTE = PIF.FORNECEDOR)
								INNER JOIN PEC_ITEM_ESTOQUE PIE ON
									(PIE.EMPRESA = PIF.EMPRESA
										AND PIE.ITEM_ESTOQUE = PIF.ITEM_ESTOQUE)
								WHERE
									PIF.EMPRESA = :Empresa
									AND PIF.ITEM_ESTOQUE = :ItemEstoque
								ORDER BY
									PIF.ITEM_ESTOQUE";
			
			var lista = DbContext.ObterLista<ObterItemFornecedorResponseModel>(sql, filtro, transaction);
			
			return lista;
		}
	}
}
