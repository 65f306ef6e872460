/*
 * Reads and writes rows of the CAC_CARTEIRA_VENDEDOR table through the DbContext inherited from
 * BaseModulo. Each method builds one SQL text with colon-prefixed placeholders and passes it to
 * DbContext with a parameter object and an optional caller transaction. A row is identified by
 * four columns: empresa, revenda, vendedor and cliente. Lookup, full update and single delete
 * match on all four, while listing, bulk delete and the date update match on only the leading
 * ones. Write methods turn the affected-row count into a Portuguese status message, and the update
 * and delete methods rewrap database errors as BeltaroException with status 412.
 */
using System;
using System.Collections.Generic;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using Microsoft.Extensions.Configuration;
using MelveLin.DTO.Models.VEP;

namespace MelveLin.CacCarteiraVendedor.Modulos
{
    public class CacCarteiraVendedorModulo : BaseModulo
	{
		#region Construtores
		
		/// <summary>
		/// Chains to the other constructor with a null context, so what DbContext holds in that
		/// case depends on BaseModulo.
		/// </summary>
		public CacCarteiraVendedorModulo() : this(null) { }

		public CacCarteiraVendedorModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#endregion


		#region Métodos públicos

		/// <summary>
		/// Obtem lista de 'CacCarteiraVendedor' de acordo com os parâmetros
		/// </summary>
		/// <param name="empresa">Empresa da carteira</param>
		/// <param name="revenda">Revenda da carteira</param>
		/// <param name="vendedor">Vendedor da carteira (0 para todos)</param>
		/// <returns>Lista com os registros 'CacCarteiraVendedor' encontrados</returns>
		public List<MelveLin.DTO.Models.VEP.CacCarteiraVendedorModel> ObterListaCacCarteiraVendedor(int empresa, int revenda, int vendedor = 0, IDbTransaction transaction = null)
		{
			string query = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					VENDEDOR Vendedor,
					CLIENTE Cliente,
					MES_1 Mes1,
					MES_2 Mes2,
					MES_3 Mes3,
					MES_4 Mes4,
					MEDIA Media,
					DIAS Dias,
					DTA_ULTIMA_NOTA DtaUltimaNota,
					SEGMENTO Segmento,
					DTA_ATUALIZACAO DtaAtualizacao FROM CAC_CARTEIRA_VENDEDOR  WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
			// Only a positive vendedor adds the seller filter, so 0 (the default) or a negative
			// value lists every seller's rows for the empresa and revenda. The vendedor member is
			// still placed in the parameter object either way.
			if (vendedor > 0)
			{
				query += " AND VENDEDOR = :vendedor ";
			}
			return DbContext.ObterLista<MelveLin.DTO.Models.VEP.CacCarteiraVendedorModel>(query, new { empresa, revenda, vendedor }, transaction);
		}

		/// <summary>
		/// Obtem um registro 'CacCarteiraVendedor'
		/// </summary>
		/// <param name="identificadorRegistro">Dados para a consulta de 'CacCarteiraVendedor'</param>
		/// <returns> 'CacCarteiraVendedor' consultado</returns>
		public MelveLin.DTO.Models.VEP.CacCarteiraVendedorModel ObterRegistroCacCarteiraVendedor(MelveLin.DTO.Models.VEP.CacCarteiraVendedorBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The filter covers all four key columns, so identificadorRegistro must carry Empresa,
			// Revenda, Vendedor and Cliente. The placeholders match those property names.
			string query = @"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					VENDEDOR Vendedor,
					CLIENTE Cliente,
					MES_1 Mes1,
					MES_2 Mes2,
					MES_3 Mes3,
					MES_4 Mes4,
					MEDIA Media,
					DIAS Dias,
					DTA_ULTIMA_NOTA DtaUltimaNota,
					SEGMENTO Segmento,
					DTA_ATUALIZACAO DtaAtualizacao FROM CAC_CARTEIRA_VENDEDOR WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND VENDEDOR = :Vendedor
					AND CLIENTE = :Cliente";
			return DbContext.Obter<MelveLin.DTO.Models.VEP.CacCarteiraVendedorModel>(query, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Cria um registro 'CacCarteiraVendedor'
		/// </summary>
		/// <param name="registro">'CacCarteiraVendedor' a criar</param>
		/// <returns>Mensagem informando se foi criado com sucesso</returns>
		public string CriaRegistroCacCarteiraVendedor(MelveLin.DTO.Models.VEP.CacCarteiraVendedorModel registro, IDbTransaction transaction = null)
		{
			string query = @"INSERT INTO CAC_CARTEIRA_VENDEDOR (EMPRESA,
					REVENDA,
					VENDEDOR,
					CLIENTE,
					MES_1,
					MES_2,
					MES_3,
					MES_4,
					MEDIA,
					DIAS,
					DTA_ULTIMA_NOTA,
					SEGMENTO,
					DTA_ATUALIZACAO) VALUES (:Empresa,
					:Revenda,
					:Vendedor,
					:Cliente,
					:Mes1,
					:Mes2,
					:Mes3,
					:Mes4,
					:Media,
					:Dias,
					:DtaUltimaNota,
					:Segmento,
					:DtaAtualizacao)";

			// Execute yields the affected-row count, so inserting one row gives 1 and the success
			// text, while 0 gives the "nothing saved" text. Errors from the insert are not caught
			// here and reach the caller unchanged.
			if (DbContext.Execute(query, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Atualiza um registro 'CacCarteiraVendedor'
		/// </summary>
		/// <param name="registro">Instância de 'CacCarteiraVendedor' a ser atualizada</param>
		/// <param name="identificadorRegistro">Identificador da tabela 'CacCarteiraVendedor'</param>
		/// <returns>Mensagem informando se foi atualizado com sucesso</returns>
		public string AlteraRegistroCacCarteiraVendedor(MelveLin.DTO.Models.VEP.CacCarteiraVendedorModel registro, MelveLin.DTO.Models.VEP.CacCarteiraVendedorBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// SET writes every column, key columns included, from registro, while WHERE uses the
			// Original* placeholders. This lets a row move to a new key: the old key comes from
			// identificadorRegistro and the new one from registro.
			string query = @"UPDATE CAC_CARTEIRA_VENDEDOR SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					VENDEDOR = :Vendedor,
					CLIENTE = :Cliente,
					MES_1 = :Mes1,
					MES_2 = :Mes2,
					MES_3 = :Mes3,
					MES_4 = :Mes4,
					MEDIA = :Media,
					DIAS = :Dias,
					DTA_ULTIMA_NOTA = :DtaUltimaNota,
					SEGMENTO = :Segmento,
					DTA_ATUALIZACAO = :DtaAtualizacao WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND VENDEDOR = :OriginalVendedor
					AND CLIENTE = :OriginalCliente";
			try
			{
				// CacCarteiraVendedorUpdateModel combines both objects, so one parameter object
				// supplies both the new values and the Original* key values.
				if (DbContext.Execute(query, new DTO.Models.VEP.CacCarteiraVendedorUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any database failure is rethrown as a BeltaroException with status 412 and the
				// full original exception text appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_CARTEIRA_VENDEDOR'." + "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, (int)System.Net.HttpStatusCode.PreconditionFailed, "");
			}
		}

		/// <summary>
		/// Exclui um registro de 'CacCarteiraVendedor'
		/// </summary>
		/// <returns>Mensagem informando se foi excluído com sucesso</returns>
		public string ExcluiRegistroCacCarteiraVendedor(int Empresa, int Revenda, int Vendedor, int Cliente, IDbTransaction transaction = null)
		{
			string query = @"DELETE FROM CAC_CARTEIRA_VENDEDOR WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND VENDEDOR = :Vendedor
					AND CLIENTE = :Cliente";
			try
			{
				// Only the four key properties are set here. The remaining members keep their
				// defaults and are not referenced by the DELETE.
				var rowsAffected = DbContext.Execute(query, new MelveLin.DTO.Models.VEP.CacCarteiraVendedorModel()
				{
					Empresa = Empresa,
					Revenda = Revenda,
					Vendedor = Vendedor,
					Cliente = Cliente
				}, transaction);
				if (rowsAffected > 0)
				{
					// The deleted-row count is put in front of the message, so deleting 1 row
					// gives text that starts with 1.
					return rowsAffected + "registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_CARTEIRA_VENDEDOR'." + ex.ToString(), null, (int)System.Net.HttpStatusCode.PreconditionFailed, "");
			}
		}

		public string ExcluiRegistroCacCarteiraVendedorPorVendedor(int Empresa, int Revenda, int Vendedor, IDbTransaction transaction = null)
		{
			// The query keeps an embedded newline and tabs inside a regular string, and the
			// optional vendedor clause is appended after them.
			string query = "DELETE FROM CAC_CARTEIRA_VENDEDOR WHERE EMPRESA = :Empresa\n\t\t\t\t\tAND REVENDA = :Revenda ";
			// Unlike ObterListaCacCarteiraVendedor, the threshold here is -1. A vendedor of 0
			// deletes only rows with VENDEDOR = 0, and -1 deletes every seller's rows for the
			// empresa and revenda.
			if (Vendedor > -1)
			{
				query += " AND VENDEDOR = :Vendedor";
			}

			try
			{
				var rowsAffected = DbContext.Execute(query, new MelveLin.DTO.Models.VEP.CacCarteiraVendedorModel()
				{
					Empresa = Empresa,
					Revenda = Revenda,
					Vendedor = Vendedor
				}, transaction);
				if (rowsAffected > 0)
				{
					return rowsAffected + "registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_CARTEIRA_VENDEDOR'." + ex.ToString(), null, (int)System.Net.HttpStatusCode.PreconditionFailed, "");
			}
		}

		/// <summary>
		/// Atualiza a data de atualização dos registros 'CacCarteiraVendedor' de um vendedor
		/// </summary>
		/// <param name="identificadorRegistro">Empresa, revenda, vendedor e nova data de atualização</param>
		/// <returns>Mensagem informando se foi atualizado com sucesso</returns>
		public string AlteraDataAtualizacaoCacCarteiraVendedor(MelveLin.DTO.Models.VEP.CacCarteiraVendedorModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Only DTA_ATUALIZACAO changes, on every client row of the given seller, and the
			// MES_*, MEDIA and other columns keep their values. identificadorRegistro must carry
			// DtaAtualizacao along with the three key parts.
			string query = @"UPDATE CAC_CARTEIRA_VENDEDOR SET 
					DTA_ATUALIZACAO = :DtaAtualizacao WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND VENDEDOR = :Vendedor";
			try
			{
				// The success text is returned whether one or many rows matched, since only a
				// count above zero is checked.
				if (DbContext.Execute(query, identificadorRegistro, transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_CARTEIRA_VENDEDOR'." + "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, (int)System.Net.HttpStatusCode.PreconditionFailed, "");
			}
		}

		#endregion
	}
}
