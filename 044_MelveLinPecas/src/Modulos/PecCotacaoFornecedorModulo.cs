/*
 * Reads and writes PEC_COTACAO_FORNECEDOR, the supplier rows of a quote, keyed by Empresa,
 * Revenda, Cotacao and Fornecedor. The reads left-join FAT_CLIENTE for the supplier name and
 * FAT_CONDICAO_PAGAMENTO for the payment condition description. Because of the left joins, a row
 * without a matching client or condition still comes back, with Nome or DesCondicao empty. Every
 * method accepts an optional IDbTransaction and passes it to DbContext, so several calls can share
 * one transaction. Writes report their outcome as text based on the affected-row count, and update
 * and delete wrap any error in a 412 BeltaroException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Pecas.Cotacao;
using MelveLin.Infra.Interfaces;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Pecas.Modulos
{
	public class PecCotacaoFornecedorModulo : BaseModulo
	{
		public PecCotacaoFornecedorModulo() : this(null)
		{ }

		/// <summary>
		/// The injected context is handed to BaseModulo; the parameterless constructor passes null
		/// here.
		/// </summary>
		public PecCotacaoFornecedorModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{ }

		public List<PecCotacaoFornecedorListaModel> ObterListaPecCotacaoFornecedor(int empresa, int revenda, int cotacao, IDbTransaction transaction = null)
		{
			// Returns every supplier row of one quote; the lower-case placeholders match the
			// anonymous object built below.
			var query = @"SELECT PCF.EMPRESA Empresa, 
                               PCF.REVENDA Revenda, 
                               PCF.COTACAO Cotacao, 
                               PCF.FORNECEDOR Fornecedor, 
                               PCF.CONDICAO Condicao, 
                               PCF.DTA_COTACAO DtaCotacao, 
                               PCF.VALIDADE Validade, 
                               PCF.VAL_TOTAL ValTotal,
                               FC.NOME Nome,
                               CP.DES_CONDICAO DesCondicao
                               FROM PEC_COTACAO_FORNECEDOR PCF 
                                left join FAT_CLIENTE FC 
                                  on (FC.CLIENTE = PCF.FORNECEDOR) 
                                left join FAT_CONDICAO_PAGAMENTO CP
                                  on (CP.EMPRESA = PCF.EMPRESA AND
                                      CP.CONDICAO = PCF.CONDICAO)
                                WHERE PCF.EMPRESA = :empresa 
                                  AND PCF.REVENDA = :revenda 
                                  AND PCF.COTACAO = :cotacao";

			return DbContext.ObterLista<PecCotacaoFornecedorListaModel>(query, new { empresa, revenda, cotacao }, transaction);
		}

		public PecCotacaoFornecedorListaModel ObterRegistroPecCotacaoFornecedor(PecCotacaoFornecedorBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Same projection as the list query, narrowed to one supplier by the full four-part
			// key taken from identificadorRegistro.
			var query = @"SELECT PCF.EMPRESA Empresa, 
                               PCF.REVENDA Revenda, 
                               PCF.COTACAO Cotacao, 
                               PCF.FORNECEDOR Fornecedor, 
                               PCF.CONDICAO Condicao, 
                               PCF.DTA_COTACAO DtaCotacao, 
                               PCF.VALIDADE Validade, 
                               PCF.VAL_TOTAL ValTotal,
                               FC.NOME Nome,
                               CP.DES_CONDICAO DesCondicao
                               FROM PEC_COTACAO_FORNECEDOR PCF 
                                left join FAT_CLIENTE FC 
                                  on (FC.CLIENTE = PCF.FORNECEDOR)  
                                left join FAT_CONDICAO_PAGAMENTO CP
                                  on (CP.EMPRESA = PCF.EMPRESA AND
                                      CP.CONDICAO = PCF.CONDICAO)
                               WHERE PCF.EMPRESA = :Empresa
					           AND PCF.REVENDA = :Revenda
					           AND PCF.COTACAO = :Cotacao
					           AND PCF.FORNECEDOR = :Fornecedor";

			return DbContext.Obter<PecCotacaoFornecedorListaModel>(query, identificadorRegistro, transaction);
		}

		public string CriaRegistroPecCotacaoFornecedor(PecCotacaoFornecedorModel registro, IDbTransaction transaction = null)
		{
			var query = @"INSERT INTO PEC_COTACAO_FORNECEDOR (EMPRESA,
					REVENDA,
					COTACAO,
					FORNECEDOR,
					CONDICAO,
					DTA_COTACAO,
					VALIDADE,
					VAL_TOTAL) VALUES (:Empresa,
					:Revenda,
					:Cotacao,
					:Fornecedor,
					:Condicao,
					:DtaCotacao,
					:Validade,
					:ValTotal)";

			// A positive affected-row count is reported as success; otherwise a "nothing written"
			// text is returned rather than an exception.
			if (DbContext.Execute(query, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			else
				return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroPecCotacaoFornecedor(PecCotacaoFornecedorModel registro, PecCotacaoFornecedorBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// SET rewrites all four key columns while WHERE uses the Original* values, so a row
			// can be moved to a new key; for example, Original Fornecedor 5 with Fornecedor 7
			// changes the supplier of that quote row.
			var query = @"UPDATE PEC_COTACAO_FORNECEDOR SET EMPRESA = :Empresa,
					REVENDA = :Revenda,
					COTACAO = :Cotacao,
					FORNECEDOR = :Fornecedor,
					CONDICAO = :Condicao,
					DTA_COTACAO = :DtaCotacao,
					VALIDADE = :Validade,
					VAL_TOTAL = :ValTotal WHERE EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND COTACAO = :OriginalCotacao
					AND FORNECEDOR = :OriginalFornecedor";

			try
			{
				// The combined object must supply both the new field values and the Original* keys
				// named in the SQL.
				var novoRegistro = new PecCotacaoFornecedorUpdateModel(registro, identificadorRegistro);

				if (DbContext.Execute(query, novoRegistro, transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_COTACAO_FORNECEDOR'." +
											"Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), httpCode: StatusCodes.Status412PreconditionFailed);
			}
		}

		public string ExcluiRegistroPecCotacaoFornecedor(int Empresa, int Revenda, int Cotacao, int Fornecedor,
		  IDbTransaction transaction = null)
		{
			var query = @"DELETE FROM PEC_COTACAO_FORNECEDOR WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND COTACAO = :Cotacao
					AND FORNECEDOR = :Fornecedor";

			try
			{
				// Only the four key properties are set; the other model fields stay at their
				// defaults and are not referenced by the DELETE.
				int retorno = DbContext.Execute(query, new PecCotacaoFornecedorModel { Empresa = Empresa, Revenda = Revenda, Cotacao = Cotacao, Fornecedor = Fornecedor }, transaction);
				if (retorno > 0)
				{
					// The affected count is placed in the text, for example "1 registro(s)
					// excluído(s) com sucesso".
					return retorno.ToString() + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (Exception ex)
			{
				// Database errors from the delete surface as 412, with the full exception text
				// appended to the message.
				throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_COTACAO_FORNECEDOR'." + ex.ToString(), httpCode: StatusCodes.Status412PreconditionFailed);
			}
		}
	}
}
