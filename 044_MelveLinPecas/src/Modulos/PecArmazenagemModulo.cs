/*
 * Reads and writes rows of Pec_armazenagem through the DbContext inherited from BaseModulo, with
 * one SQL statement per method. A row is identified by eight columns, EMPRESA through
 * ITEM_ESTOQUE. The single-row read, the update and the delete all filter on that key, while the
 * list read filters only by EMPRESA and REVENDA. Parameters are taken by name from the object
 * passed, so its property names must match the :placeholders. Each method hands its optional
 * transaction on unchanged, and the writes report their outcome as message strings built from the
 * affected-row count.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.Common;
using Dapper;
using MelveLin.Infra;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;

namespace MelveLin.Pecas.Modulos
{
	/// <summary>
	/// Módulo de acesso à tabela Pec_armazenagem.
	/// </summary>
	public class PecArmazenagemModulo : BaseModulo
	{
		public PecArmazenagemModulo() : this(null) { }
		/// <summary>
		/// The context given here is the one every method below reaches through DbContext; the
		/// parameterless overload passes null instead.
		/// </summary>
		public PecArmazenagemModulo(IMelveLinDbContext dbContext)
			: base(dbContext) { }

		public List<PecArmazenagemModel> ObterListaPecArmazenagem(int empresa,int revenda, IDbTransaction transaction = null)
		{
			// The column aliases rename each upper-case column to a PecArmazenagemModel property
			// name, so result rows can be filled by name.
			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						ITEM_ESTOQUE ItemEstoque,
						STATUS Status,
						ORIGEM Origem,
						CLIENTE Cliente,
						QTDE_VENDIDA QtdeVendida,
						DTA_VENDA DtaVenda,
						VENDEDOR Vendedor,
						USUARIO Usuario,
						VALOR_VENDA ValorVenda,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DTA_DEVOLUCAO DtaDevolucao,
						DTA_AVISO DtaAviso,
						CONTATO_NF_VENDA ContatoNfVenda
					FROM Pec_armazenagem
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return DbContext.ObterLista<PecArmazenagemModel>(sql, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// Looks up one row by the full eight-column key; the placeholders are capitalized, so
		/// identificadorRegistro must expose Empresa, Revenda, NumeroNotaFiscal, SerieNotaFiscal,
		/// TipoTransacao, Contador, Ordem and ItemEstoque.
		/// </summary>
		public PecArmazenagemModel ObterRegistroPecArmazenagem(PecArmazenagemBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						ITEM_ESTOQUE ItemEstoque,
						STATUS Status,
						ORIGEM Origem,
						CLIENTE Cliente,
						QTDE_VENDIDA QtdeVendida,
						DTA_VENDA DtaVenda,
						VENDEDOR Vendedor,
						USUARIO Usuario,
						VALOR_VENDA ValorVenda,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DTA_DEVOLUCAO DtaDevolucao,
						DTA_AVISO DtaAviso,
						CONTATO_NF_VENDA ContatoNfVenda
					FROM Pec_armazenagem 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador
					AND ORDEM = :Ordem
					AND ITEM_ESTOQUE = :ItemEstoque";

			return DbContext.Obter<PecArmazenagemModel>(sql, identificadorRegistro, transaction);
		}
		
		/// <summary>
		/// Inserts all twenty columns from registro. Unlike the update and delete, no try/catch
		/// wraps the call, so a database error reaches the caller just as DbContext.Execute throws
		/// it.
		/// </summary>
		public string CriaRegistroPecArmazenagem(PecArmazenagemModel registro, IDbTransaction transaction = null)
		{
			string sql = @"INSERT INTO Pec_armazenagem (
					EMPRESA,
					REVENDA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR,
					ORDEM,
					ITEM_ESTOQUE,
					STATUS,
					ORIGEM,
					CLIENTE,
					QTDE_VENDIDA,
					DTA_VENDA,
					VENDEDOR,
					USUARIO,
					VALOR_VENDA,
					ITEM_ESTOQUE_PUB,
					DTA_DEVOLUCAO,
					DTA_AVISO,
					CONTATO_NF_VENDA)
					VALUES (
					:Empresa,
					:Revenda,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:TipoTransacao,
					:Contador,
					:Ordem,
					:ItemEstoque,
					:Status,
					:Origem,
					:Cliente,
					:QtdeVendida,
					:DtaVenda,
					:Vendedor,
					:Usuario,
					:ValorVenda,
					:ItemEstoquePub,
					:DtaDevolucao,
					:DtaAviso,
					:ContatoNfVenda)";
			
			// Any positive affected-row count gives the success text and zero gives the other
			// message, so callers tell the two cases apart by the returned string.
			if (DbContext.Execute(sql, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			return "Nenhum registro foi gravado";
		}
		
		public string AlteraRegistroPecArmazenagem(PecArmazenagemModel registro, PecArmazenagemBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// SET rewrites every column from the new values, key columns included, while WHERE
			// matches the old key through Original-prefixed parameters. A row can therefore move
			// to a new key: Ordem set to 2 with OriginalOrdem 1 updates the row stored under Ordem
			// 1.
			string sql = @"UPDATE Pec_armazenagem SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						TIPO_TRANSACAO = :TipoTransacao,
						CONTADOR = :Contador,
						ORDEM = :Ordem,
						ITEM_ESTOQUE = :ItemEstoque,
						STATUS = :Status,
						ORIGEM = :Origem,
						CLIENTE = :Cliente,
						QTDE_VENDIDA = :QtdeVendida,
						DTA_VENDA = :DtaVenda,
						VENDEDOR = :Vendedor,
						USUARIO = :Usuario,
						VALOR_VENDA = :ValorVenda,
						ITEM_ESTOQUE_PUB = :ItemEstoquePub,
						DTA_DEVOLUCAO = :DtaDevolucao,
						DTA_AVISO = :DtaAviso,
						CONTATO_NF_VENDA = :ContatoNfVenda
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NUMERO_NOTA_FISCAL = :OriginalNumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :OriginalSerieNotaFiscal
					AND TIPO_TRANSACAO = :OriginalTipoTransacao
					AND CONTADOR = :OriginalContador
					AND ORDEM = :OriginalOrdem
					AND ITEM_ESTOQUE = :OriginalItemEstoque";

			try {
				// PecArmazenagemUpdateModel joins registro and identificadorRegistro into one
				// parameter object, which has to supply both the plain names and the
				// Original-prefixed names.
				if (DbContext.Execute(sql, new PecArmazenagemUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
			}
			catch (Exception ex) {
				// Any failure is rethrown as BeltaroException with code 412, and the inner
				// exception text is appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'Pec_armazenagem'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
			}

			// Reached when no row matched the original key; in that case the method returns this
			// message and does not throw.
			return "Nenhum registro foi atualizado";
		}
		
		public string ExcluiRegistroPecArmazenagem(int Empresa,int Revenda,long NumeroNotaFiscal,string SerieNotaFiscal,string TipoTransacao,int Contador,int Ordem,int ItemEstoque, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM Pec_armazenagem WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador
					AND ORDEM = :Ordem
					AND ITEM_ESTOQUE = :ItemEstoque";
			try {
				// The separate key arguments are packed into a PecArmazenagemModel so that their
				// names match the placeholders; its other properties keep their defaults, and the
				// DELETE does not read them.
				int? qtdExcluidos = DbContext.Execute(sql, new PecArmazenagemModel { Empresa = Empresa, Revenda = Revenda, NumeroNotaFiscal = NumeroNotaFiscal, SerieNotaFiscal = SerieNotaFiscal, TipoTransacao = TipoTransacao, Contador = Contador, Ordem = Ordem, ItemEstoque = ItemEstoque }, transaction);
				// With 2 matching rows the result reads "2 registro(s) excluído(s) com sucesso". A
				// null count compares false and falls through just like zero.
				if(qtdExcluidos > 0)
					return qtdExcluidos.ToString() + " registro(s) excluído(s) com sucesso";
			}
			catch (Exception ex) {
				// As in the update, any failure is rethrown as BeltaroException with 412, and the
				// full exception text is appended directly to the message.
				throw new BeltaroException("Erro ao excluir registro na tabela 'Pec_armazenagem'." + ex.ToString(), null, 412);
			}

			return "Nenhum registro foi excluído.";
		}
	}
}
