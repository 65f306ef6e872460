/*
 * Reads and writes quotation headers in GMA_COTACAO, keyed by the single Cotacao value. Each
 * method builds one SQL statement, hands it to the inherited DbContext together with a parameter
 * object and the optional transaction, and turns the result into a model, a list or a status
 * message. Named placeholders such as :Cotacao are filled from properties of the same name, so the
 * model property names must match the placeholders exactly. Update and delete wrap failures in a
 * BeltaroException with 412, while insert lets database errors pass through.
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
	public class GmaCotacaoModulo : BaseModulo
	{
		/// <summary>
		/// Chains to the context constructor passing null.
		/// </summary>
		public GmaCotacaoModulo() : this(null) { }

		public GmaCotacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		public List<GmaCotacaoModel> ObterListaGmaCotacao(IDbTransaction transaction = null)
		{
			// Returns every quotation header without filter or ordering, with the dates, buyer,
			// status and request number mapped through column aliases.
			string sql = @"SELECT 
						COTACAO Cotacao,
						COMPRADOR Comprador,
						TIPO_COTACAO_SELECIONADA TipoCotacaoSelecionada,
						SITUACAO Situacao,
						OBRIGATORIEDADE Obrigatoriedade,
						DTA_ABERTURA DtaAbertura,
						DTA_ENVIO_APROVACAO DtaEnvioAprovacao,
						DTA_FINALIZADA DtaFinalizada,
						CRIADO_APOLLO CriadoApollo,
						NRO_SOLICITACAO NroSolicitacao,
						OBSERVACAO Observacao
					FROM GMA_COTACAO";


			return this.DbContext.ObterLista<GmaCotacaoModel>(sql, new { }, transaction);
		}

		public GmaCotacaoModel ObterRegistroGmaCotacao(GmaCotacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						COTACAO Cotacao,
						COMPRADOR Comprador,
						TIPO_COTACAO_SELECIONADA TipoCotacaoSelecionada,
						SITUACAO Situacao,
						OBRIGATORIEDADE Obrigatoriedade,
						DTA_ABERTURA DtaAbertura,
						DTA_ENVIO_APROVACAO DtaEnvioAprovacao,
						DTA_FINALIZADA DtaFinalizada,
						CRIADO_APOLLO CriadoApollo,
						NRO_SOLICITACAO NroSolicitacao,
						OBSERVACAO Observacao
					FROM GMA_COTACAO 
					WHERE 
						COTACAO = :Cotacao";

			// Only identificadorRegistro's Cotacao value is used, through the :Cotacao
			// placeholder.
			return DbContext.Obter<GmaCotacaoModel>(sql, identificadorRegistro, transaction);
		}

		public string CriaRegistroGmaCotacao(GmaCotacaoModel registro, IDbTransaction transaction = null)
		{
			// Every column, including the key and the three date columns, is inserted from the
			// caller's model, so the caller supplies the Cotacao number.
			string sql = @"INSERT INTO GMA_COTACAO (
					COTACAO,
					COMPRADOR,
					TIPO_COTACAO_SELECIONADA,
					SITUACAO,
					OBRIGATORIEDADE,
					DTA_ABERTURA,
					DTA_ENVIO_APROVACAO,
					DTA_FINALIZADA,
					CRIADO_APOLLO,
					NRO_SOLICITACAO,
					OBSERVACAO)
					VALUES (
					:Cotacao,
					:Comprador,
					:TipoCotacaoSelecionada,
					:Situacao,
					:Obrigatoriedade,
					:DtaAbertura,
					:DtaEnvioAprovacao,
					:DtaFinalizada,
					:CriadoApollo,
					:NroSolicitacao,
					:Observacao)";
			// A positive count means the insert succeeded; zero returns the second message, and
			// any database exception reaches the caller unwrapped.
			if (base.DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroGmaCotacao(GmaCotacaoModel registro, GmaCotacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// COTACAO is in the SET list, so the key can be changed; the target row is found by
			// :OriginalCotacao from the identifier, not by the new value.
			string sql = @"UPDATE GMA_COTACAO SET 
						COTACAO = :Cotacao,
						COMPRADOR = :Comprador,
						TIPO_COTACAO_SELECIONADA = :TipoCotacaoSelecionada,
						SITUACAO = :Situacao,
						OBRIGATORIEDADE = :Obrigatoriedade,
						DTA_ABERTURA = :DtaAbertura,
						DTA_ENVIO_APROVACAO = :DtaEnvioAprovacao,
						DTA_FINALIZADA = :DtaFinalizada,
						CRIADO_APOLLO = :CriadoApollo,
						NRO_SOLICITACAO = :NroSolicitacao,
						OBSERVACAO = :Observacao
					WHERE
						COTACAO = :OriginalCotacao";
			try
			{
				// The update model joins the new record with the identifier so that one object
				// supplies both the new values and :OriginalCotacao.
				if (base.DbContext.Execute(sql, new GmaCotacaoUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception exc)
			{
				// The message points the user to table locks or foreign keys and appends the full
				// text of the caught exception.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'GMA_COTACAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exc.ToString(), "", null, 412, "");
			}
		}

		/// <summary>
		/// Removes the header by key alone.
		/// </summary>
		public string ExcluiRegistroGmaCotacao(int Cotacao, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM GMA_COTACAO WHERE COTACAO = :Cotacao";

			try
			{
				// Only Cotacao is set on the throwaway model, which is enough because the DELETE
				// reads no other parameter.
				int nroDeRegistrosAfetados = base.DbContext.Execute(sql, new GmaCotacaoModel{
				Cotacao = Cotacao
				}, transaction);
				if (nroDeRegistrosAfetados > 0)
				{
					// The count comes straight from Execute, so if two rows matched, the message
					// would begin with 2.
					return nroDeRegistrosAfetados + " registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception exc)
			{
				// Any failure, including a foreign key conflict, surfaces as this exception with
				// the original error text appended.
				throw new BeltaroException("Erro ao excluir registro na tabela 'GMA_COTACAO'." + exc.ToString(), null, 412, "");
			}
		}
	}
}
