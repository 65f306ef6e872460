/*
 * Reads, creates, updates and deletes FAT_TRANSPORTADORA_CIDADE rows keyed by cliente and
 * sequencia, and decides which transport inputs are visible for an empresa and revenda. Each data
 * method takes an optional transaction and hands it to DbContext, so a caller can group several
 * calls in one transaction. The write methods return a message when at least one row is affected
 * and throw BeltaroException with status 412 when none is. Update and delete also catch any
 * exception and rethrow it as a BeltaroException with added text, so their own 412 reaches the
 * caller wrapped.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Faturamento.Modulo
{
	public class FatTransportadoraCidadeModulo : BaseModulo
	{
		public FatTransportadoraCidadeModulo() : this(null) { }

		public FatTransportadoraCidadeModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		public List<FatTransportadoraCidadeModel> ObterListaFatTransportadoraCidade(int cliente, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						CLIENTE Cliente,
						SEQUENCIA Sequencia,
						CIDADE Cidade,
						UF Uf
					FROM FAT_TRANSPORTADORA_CIDADE
                        WHERE CLIENTE = :cliente ";
			// The anonymous object's property name supplies the :cliente parameter.
			return DbContext.ObterLista<FatTransportadoraCidadeModel>(sql, new { cliente }, transaction);
		}

		public FatTransportadoraCidadeModel ObterRegistroFatTransportadoraCidade(FatTransportadoraCidadeBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						CLIENTE Cliente,
						SEQUENCIA Sequencia,
						CIDADE Cidade,
						UF Uf
					FROM FAT_TRANSPORTADORA_CIDADE 
					WHERE 
						CLIENTE = :Cliente
					AND SEQUENCIA = :Sequencia";
			// :Cliente and :Sequencia are bound from the identifier's properties of the same
			// names.
			return DbContext.Obter<FatTransportadoraCidadeModel>(sql, identificadorRegistro, transaction);
		}

		public string CriaRegistroFatTransportadoraCidade(FatTransportadoraCidadeModel registro, IDbTransaction transaction = null)
		{
			var sql = @"INSERT INTO FAT_TRANSPORTADORA_CIDADE (
					CLIENTE,
					SEQUENCIA,
					CIDADE,
					UF)
					VALUES (
					:Cliente,
					:Sequencia,
					:Cidade,
					:Uf)";

			// Execute returns the count of affected rows, and zero is treated as a failure rather
			// than as a silent success.
			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			else
			{
				throw new BeltaroException("Nenhum registro foi gravado", statusCode: 412);
			}
		}

		/// <summary>
		/// The key columns are set too, so an update can move a row to a new cliente or sequencia.
		/// The WHERE clause finds the row by its original keys.
		/// </summary>
		public string AlteraRegistroFatTransportadoraCidade(FatTransportadoraCidadeModel registro, FatTransportadoraCidadeBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"UPDATE FAT_TRANSPORTADORA_CIDADE SET 
						CLIENTE = :Cliente,
						SEQUENCIA = :Sequencia,
						CIDADE = :Cidade,
						UF = :Uf
					WHERE
						CLIENTE = :OriginalCliente
					AND SEQUENCIA = :OriginalSequencia";

			try
			{
				// Combines the new values and the original keys into one parameter object, so
				// :Cliente and :OriginalCliente can both be bound.
				var registroUpdateModel = new FatTransportadoraCidadeUpdateModel(registro, identificadorRegistro);

				if (DbContext.Execute(sql, registroUpdateModel, transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					throw new BeltaroException("Nenhum registro foi atualizado", statusCode: 412);
				}
			}
			catch (Exception e)
			{
				// This also catches the 412 thrown just above, so "nothing updated" arrives inside
				// this generic message with the full exception text appended.
				throw new BeltaroException(e, "Erro ao atualizar registro na tabela 'FAT_TRANSPORTADORA_CIDADE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), e.Message, new StackTrace(true));
			}
		}

		public string ExcluiRegistroFatTransportadoraCidade(int cliente, int sequencia, IDbTransaction transaction = null)
		{
			var sql = @"DELETE FROM FAT_TRANSPORTADORA_CIDADE WHERE CLIENTE = :Cliente
					AND SEQUENCIA = :Sequencia";

			try
			{
				// The model serves only as a parameter carrier, and only Cliente and Sequencia are
				// read by the SQL.
				var excluidos = DbContext.Execute(sql, new FatTransportadoraCidadeModel { Cliente = cliente, Sequencia = sequencia }, transaction);

				if (excluidos > 0)
				{
					// When one row is deleted the result is "1 registro(s) excluído(s) com
					// sucesso".
					return excluidos.ToString() + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					throw new BeltaroException("Nenhum registro foi excluído.", statusCode: 412);
				}
			}
			catch (Exception e)
			{
				throw new BeltaroException(e, "Erro ao excluir registro na tabela 'FAT_TRANSPORTADORA_CIDADE'." + e.ToString(), e.Message, new StackTrace(true));
			}
		}

		/// <summary>
		/// Both flags are shown only when the "DST" product is not enabled for the empresa and the
		/// revenda's marca is exactly "ZENTEMEX"; otherwise the result keeps its default values.
		/// </summary>
		public InputVisiveisTransporteResult InputVisiveisTransporte(int empresa, int revenda)
		{
			// The comparison below is exact and case-sensitive against the marca read here.
			var marca = new GerRevendaModulo(empresa, revenda).Marca;

			InputVisiveisTransporteResult inputVisiveisTransporteResult = new InputVisiveisTransporteResult();

			if (!ChaveMelveLinModulo.ProdutoLiberado(empresa, "DST", false) && marca == "ZENTEMEX")
			{
				inputVisiveisTransporteResult.GrupoBoxTipoTransportaVisible = true;
				inputVisiveisTransporteResult.NrTransporteVisible = true;
			}

			return inputVisiveisTransporteResult;
		}
	}
}
