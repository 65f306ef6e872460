/*
 * Reads and writes rows of the SCA_PREVIA_VAL_ATENDIMENTO table through the DbContext inherited
 * from BaseModulo, with one method each to list by company and dealer, fetch one row, insert,
 * update and delete. Each method builds a fixed SQL text with colon-prefixed bind names and passes
 * an object whose property names match them, plus an optional transaction so a caller can group
 * several calls. Single-row lookup, update and delete all match on EMPRESA, REVENDA and
 * SCA_PEDIDO. Writes report their outcome as a message string rather than a row count.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaPreviaValAtendimentoModulo : BaseModulo
	{
		/// <summary>
		/// Chains to the other constructor with a null context; how a null context is handled is
		/// left to BaseModulo.
		/// </summary>
		public ScaPreviaValAtendimentoModulo() : this(null) { }
		public ScaPreviaValAtendimentoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		public List<ScaPreviaValAtendimentoModel> ObterListaScaPreviaValAtendimento(int empresa, int revenda, IDbTransaction transaction = null)
		{
			// Column aliases match the model's property names so each row can be mapped onto
			// ScaPreviaValAtendimentoModel; :empresa and :revenda bind to the anonymous object's
			// members of the same names.
			var query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						SCA_DES_SEGMENTO ScaDesSegmento,
						SCA_PEDIDO ScaPedido,
						SCA_CONCES ScaConces,
						SCA_VALOR_ATENDIMENTO ScaValorAtendimento
					FROM SCA_PREVIA_VAL_ATENDIMENTO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
			return DbContext.ObterLista<ScaPreviaValAtendimentoModel>(
				query, new { empresa, revenda }, transaction, true);
		}

		/// <summary>
		/// Only the three key properties of identificadorRegistro are bound; segment, dealership
		/// and value take no part in the match.
		/// </summary>
		public ScaPreviaValAtendimentoModel ObterRegistroScaPreviaValAtendimento(ScaPreviaValAtendimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						SCA_DES_SEGMENTO ScaDesSegmento,
						SCA_PEDIDO ScaPedido,
						SCA_CONCES ScaConces,
						SCA_VALOR_ATENDIMENTO ScaValorAtendimento
					FROM SCA_PREVIA_VAL_ATENDIMENTO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SCA_PEDIDO = :ScaPedido";

			return DbContext.Obter<ScaPreviaValAtendimentoModel>(
				query, identificadorRegistro, transaction);
		}

		public string CriaRegistroScaPreviaValAtendimento(ScaPreviaValAtendimentoModel registro, IDbTransaction transaction = null)
		{
			var query = @"INSERT INTO SCA_PREVIA_VAL_ATENDIMENTO (
					EMPRESA,
					REVENDA,
					SCA_DES_SEGMENTO,
					SCA_PEDIDO,
					SCA_CONCES,
					SCA_VALOR_ATENDIMENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:ScaDesSegmento,
					:ScaPedido,
					:ScaConces,
					:ScaValorAtendimento)";

			// There is no try block here, so a database error such as a duplicate key reaches the
			// caller as raised, unlike update and delete, which wrap errors.
			if(DbContext.Execute(query, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroScaPreviaValAtendimento(ScaPreviaValAtendimentoModel registro, 
			ScaPreviaValAtendimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The key columns are also in the SET list, so an update can move a row to a new key:
			// with identificadorRegistro.ScaPedido 10 and registro.ScaPedido 11, the WHERE finds
			// pedido 10 and rewrites it as 11.
			var query = @"UPDATE SCA_PREVIA_VAL_ATENDIMENTO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						SCA_DES_SEGMENTO = :ScaDesSegmento,
						SCA_PEDIDO = :ScaPedido,
						SCA_CONCES = :ScaConces,
						SCA_VALOR_ATENDIMENTO = :ScaValorAtendimento
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND SCA_PEDIDO = :OriginalScaPedido";
			try
			{
				// The query binds both the new values and the :Original* names, so the combined
				// update model must expose the identifier's values under those names.
				if(DbContext.Execute(query, new ScaPreviaValAtendimentoUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
                // Any failure is rethrown as BeltaroException with code 412, and the full
                // exception text, including its stack trace, is appended to the message.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_PREVIA_VAL_ATENDIMENTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + $"{ex}", "", null, 412, "", null);
			}
		}

		public string ExcluiRegistroScaPreviaValAtendimento(int Empresa, int Revenda, int ScaPedido, IDbTransaction transaction = null)
		{
			var query = @"DELETE FROM SCA_PREVIA_VAL_ATENDIMENTO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND SCA_PEDIDO = :ScaPedido";
			try
			{
				// A model is built only to carry the three key values; the DELETE binds nothing
				// else, and a count above one is reported in the message as is.
				var linhas = DbContext.Execute(query, new ScaPreviaValAtendimentoModel() { Empresa = Empresa, Revenda = Revenda, ScaPedido = ScaPedido }, transaction);
				if(linhas > 0)
					return $"{linhas} registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
			}
			catch(Exception e)
			{
				throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_PREVIA_VAL_ATENDIMENTO'." + $"{e}", null, 412, "", null);
			}
		}
	}
}
