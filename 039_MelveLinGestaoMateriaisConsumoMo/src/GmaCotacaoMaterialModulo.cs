/*
 * Reads and writes quotation line items in GMA_COTACAO_MATERIAL, where a row is identified by the
 * three-part key Cotacao, Lancamento and Material. Each method runs one SQL statement through the
 * inherited DbContext and forwards the optional transaction unchanged. Lookups, updates and
 * deletes all match on the full key, so a caller must supply all three values; a partial key
 * matches nothing. Writes answer with a status string based on the affected-row count, and update
 * and delete turn failures into a BeltaroException with 412 that embeds the original error text.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using System.Data;
using System;

namespace MelveLin.GestaoMateriaisConsumo.Modulos
{
	public class GmaCotacaoMaterialModulo : BaseModulo
	{
		/// <summary>
		/// Delegates to the context constructor with null.
		/// </summary>
		public GmaCotacaoMaterialModulo() : this(null) { }

		public GmaCotacaoMaterialModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		public List<GmaCotacaoMaterialModel> ObterListaGmaCotacaoMaterial(IDbTransaction transaction = null)
		{
			// Aliases such as VALOR_UNITARIO ValorUnitario line columns up with model properties;
			// the list is unfiltered, so it spans the items of every quotation.
			string sql = @"SELECT 
						COTACAO Cotacao,
						LANCAMENTO Lancamento,
						MATERIAL Material,
						QUANTIDADE Quantidade,
						VALOR_UNITARIO ValorUnitario,
						SITUACAO Situacao,
						APRESENTACAO Apresentacao,
						DESCRICAO_ADICIONAL DescricaoAdicional
					FROM GMA_COTACAO_MATERIAL";


			return this.DbContext.ObterLista<GmaCotacaoMaterialModel>(sql, new { }, transaction);
		}

		public GmaCotacaoMaterialModel ObterRegistroGmaCotacaoMaterial(GmaCotacaoMaterialBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						COTACAO Cotacao,
						LANCAMENTO Lancamento,
						MATERIAL Material,
						QUANTIDADE Quantidade,
						VALOR_UNITARIO ValorUnitario,
						SITUACAO Situacao,
						APRESENTACAO Apresentacao,
						DESCRICAO_ADICIONAL DescricaoAdicional
					FROM GMA_COTACAO_MATERIAL 
					WHERE 
						COTACAO = :Cotacao
					AND LANCAMENTO = :Lancamento
					AND MATERIAL = :Material";

			// The three WHERE placeholders are read from identificadorRegistro, so each of its key
			// properties must hold the wanted value.
			return DbContext.Obter<GmaCotacaoMaterialModel>(sql, identificadorRegistro, transaction);
		}

		public string CriaRegistroGmaCotacaoMaterial(GmaCotacaoMaterialModel registro, IDbTransaction transaction = null)
		{
			string sql = @"INSERT INTO GMA_COTACAO_MATERIAL (
					COTACAO,
					LANCAMENTO,
					MATERIAL,
					QUANTIDADE,
					VALOR_UNITARIO,
					SITUACAO,
					APRESENTACAO,
					DESCRICAO_ADICIONAL)
					VALUES (
					:Cotacao,
					:Lancamento,
					:Material,
					:Quantidade,
					:ValorUnitario,
					:Situacao,
					:Apresentacao,
					:DescricaoAdicional)";
			// Failures here are not caught, so database errors reach the caller as raised; a zero
			// count returns the second message.
			if (base.DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroGmaCotacaoMaterial(GmaCotacaoMaterialModel registro, GmaCotacaoMaterialBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// All three key columns can be rewritten, because the row is located only by the
			// Original-prefixed parameters; for example moving an item from Material 20 to 21 sets
			// :Material to 21 while :OriginalMaterial stays 20.
			string sql = @"UPDATE GMA_COTACAO_MATERIAL SET 
						COTACAO = :Cotacao,
						LANCAMENTO = :Lancamento,
						MATERIAL = :Material,
						QUANTIDADE = :Quantidade,
						VALOR_UNITARIO = :ValorUnitario,
						SITUACAO = :Situacao,
						APRESENTACAO = :Apresentacao,
						DESCRICAO_ADICIONAL = :DescricaoAdicional
					WHERE
						COTACAO = :OriginalCotacao
					AND LANCAMENTO = :OriginalLancamento
					AND MATERIAL = :OriginalMaterial";
			try
			{
				// The update model is built from both the new record and the identifier so that
				// one object can supply the plain and the Original-prefixed parameters.
				if (base.DbContext.Execute(sql, new GmaCotacaoMaterialUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception exc)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'GMA_COTACAO_MATERIAL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exc.ToString(), "", null, 412, "");
			}
		}

		/// <summary>
		/// Takes the key as three separate ints instead of a base model, unlike the lookup and
		/// update methods.
		/// </summary>
		public string ExcluiRegistroGmaCotacaoMaterial(int Cotacao,int Lancamento,int Material, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM GMA_COTACAO_MATERIAL WHERE COTACAO = :Cotacao
					AND LANCAMENTO = :Lancamento
					AND MATERIAL = :Material";

			try
			{
				// Only the key properties are filled; QUANTIDADE and the other columns are not
				// used by the DELETE.
				int nroDeRegistrosAfetados = base.DbContext.Execute(sql, new GmaCotacaoMaterialModel{
				Cotacao = Cotacao,
				Lancamento = Lancamento,
				Material = Material
				}, transaction);
				if (nroDeRegistrosAfetados > 0)
				{
					// With Cotacao 5, Lancamento 1 and Material 20 matching one row, this returns
					// "1 registro(s) excluído(s) com sucesso".
					return nroDeRegistrosAfetados + " registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception exc)
			{
				// The original exception's text is concatenated into the message rather than
				// passed as an inner exception.
				throw new BeltaroException("Erro ao excluir registro na tabela 'GMA_COTACAO_MATERIAL'." + exc.ToString(), null, 412, "");
			}
		}
	}
}
