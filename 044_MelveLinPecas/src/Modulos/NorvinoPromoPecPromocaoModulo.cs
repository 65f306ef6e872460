/*
 * Reads and writes rows of NORVINO_PROMO_PEC_PROMOCAO, the promotion entries tied to one
 * NORVINO_PROMO_PECA record. Every method runs SQL through the DbContext inherited from
 * BaseModulo, passes the optional transaction straight through, and binds colon-prefixed
 * parameters from model properties or anonymous objects. Inserts first get a new ID from
 * FuncoesGerais.BuscaProximoNumeroTran and then run the INSERT. Write methods return Portuguese
 * status messages, not row counts. Update and delete failures are rethrown as BeltaroException
 * with code 412.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.DTO.Models;
using MelveLin.DTO.Geral;
using MelveLin.Utils;
using System.Data.Common;
using MelveLin.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Pecas.Modulos
{
	public class NorvinoPromoPecPromocaoModulo : BaseModulo
	{
		public NorvinoPromoPecPromocaoModulo() : this(null)
		{
		}

		public NorvinoPromoPecPromocaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		public List<NorvinoPromoPecPromocaoModel> ObterListaNorvinoPromoPecPromocao(IDbTransaction transaction = null)
		{
			// The column aliases must match the model property names so the context can fill
			// NorvinoPromoPecPromocaoModel from each row.
			string _sql = @"SELECT 
						ID Id,
						ID_NORVINO_PROMO_PECA IdNorvinoPromoPeca,
						MAP_VERSION MapVersion,
						PROMOCAO Promocao,
						BENEFICIO Beneficio,
						TIPO_BENEFICIO TipoBeneficio,
						MENSAGEM Mensagem,
						PER_DESCONTO PerDesconto,
						VAL_DESCONTO ValDesconto,
						OPCAO_SELECIONADA OpcaoSelecionada
					FROM NORVINO_PROMO_PEC_PROMOCAO";

			// The query has no parameters, so an empty anonymous object is passed.
			return DbContext.ObterLista<NorvinoPromoPecPromocaoModel>(_sql, new { }, transaction);
		}

		public NorvinoPromoPecPromocaoModel ObterRegistroNorvinoPromoPecPromocao(NorvinoPromoPecPromocaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						ID Id,
						ID_NORVINO_PROMO_PECA IdNorvinoPromoPeca,
						MAP_VERSION MapVersion,
						PROMOCAO Promocao,
						BENEFICIO Beneficio,
						TIPO_BENEFICIO TipoBeneficio,
						MENSAGEM Mensagem,
						PER_DESCONTO PerDesconto,
						VAL_DESCONTO ValDesconto,
						OPCAO_SELECIONADA OpcaoSelecionada
					FROM NORVINO_PROMO_PEC_PROMOCAO 
					WHERE 
						ID = :Id";

			// Only the Id property of identificadorRegistro is used, to bind :Id.
			return DbContext.Obter<NorvinoPromoPecPromocaoModel>(sql, identificadorRegistro, transaction);
		}

		public string CriaRegistroNorvinoPromoPecPromocao(NorvinoPromoPecPromocaoModel registro, IDbTransaction transaction = null)
		{
            // A row whose discount value is null, zero or negative is not stored: it gets no ID
            // and the method returns an empty string. For example, ValDesconto = null becomes 0
            // through GetValueOrDefault, 0 <= 0.00 holds, and the method returns "". PerDesconto
            // is not checked.
            if(registro.ValDesconto.GetValueOrDefault(0d) <= 0.00)
            {
                return "";
            }
            // The generated ID is written back onto registro, so the caller can read it after the
            // insert. The same transaction is passed, so the number lookup runs inside it.
            registro.Id = (long)new MelveLin.Geral.FuncoesGerais(this.DbContext).BuscaProximoNumeroTran(1, 1, "NORVINO_PROMO_PEC_PROMOCAO", "ID", 1, "", 0, transaction);
			string sql = @"INSERT INTO NORVINO_PROMO_PEC_PROMOCAO (
					ID,
					ID_NORVINO_PROMO_PECA,
					MAP_VERSION,
					PROMOCAO,
					BENEFICIO,
					TIPO_BENEFICIO,
					MENSAGEM,
					PER_DESCONTO,
					VAL_DESCONTO,
					OPCAO_SELECIONADA)
					VALUES (
					:Id,
					:IdNorvinoPromoPeca,
					:MapVersion,
					:Promocao,
					:Beneficio,
					:TipoBeneficio,
					:Mensagem,
					:PerDesconto,
					:ValDesconto,
					:OpcaoSelecionada)";

			int retorno = DbContext.Execute(sql, registro, transaction);
			// Callers get a message rather than the affected count. The empty string from the
			// early return is a third possible outcome.
			return retorno > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
		}

		public string AlteraRegistroNorvinoPromoPecPromocao(NorvinoPromoPecPromocaoModel registro, NorvinoPromoPecPromocaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"UPDATE NORVINO_PROMO_PEC_PROMOCAO SET 
						ID_NORVINO_PROMO_PECA = :IdNorvinoPromoPeca,
						MAP_VERSION = :MapVersion,
						PROMOCAO = :Promocao,
						BENEFICIO = :Beneficio,
						TIPO_BENEFICIO = :TipoBeneficio,
						MENSAGEM = :Mensagem,
						PER_DESCONTO = :PerDesconto,
						VAL_DESCONTO = :ValDesconto,
						OPCAO_SELECIONADA = :OpcaoSelecionada
					WHERE
						ID = :OriginalId";

			try
			{
				// The update model carries the new values together with OriginalId from
				// identificadorRegistro. The WHERE clause matches the old ID, and ID is not in the
				// SET list, so a row's key never changes here.
				int retorno = DbContext.Execute(sql, new NorvinoPromoPecPromocaoUpdateModel(registro, identificadorRegistro), transaction);
				return retorno > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// The full exception text, including its stack trace, is appended to the message.
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'NORVINO_PROMO_PEC_PROMOCAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", "", null, 412);
			}
		}
            

		public string ExcluiRegistroNorvinoPromoPecPromocao(long Id, IDbTransaction transaction = null)
		{
			string sql = "DELETE FROM NORVINO_PROMO_PEC_PROMOCAO WHERE ID = :Id";
			try
			{

				// A model is built only to carry Id for the :Id parameter.
				int retorno = DbContext.Execute(sql, new NorvinoPromoPecPromocaoModel { Id = Id }, transaction);
				return retorno > 0 ? retorno.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao excluir registro na tabela 'NORVINO_PROMO_PEC_PROMOCAO'.{ex.ToString()}", null, 412, "");
			}
		}

		public string ExcluiRegistroNorvinoPromoSerPromocaoPeloIdNorvinoPromoServico(long idNorvinoPromoPeca, IDbTransaction transaction = null)
		{
			// Removes every promotion row of the given IdNorvinoPromoPeca, not a single row. The
			// message reports how many rows were removed.
			string sql = "DELETE FROM NORVINO_PROMO_PEC_PROMOCAO WHERE ID_NORVINO_PROMO_PECA = :IdNorvinoPromoPeca";
			try
			{

				int retorno = DbContext.Execute(sql, new NorvinoPromoPecPromocaoModel { IdNorvinoPromoPeca = idNorvinoPromoPeca }, transaction);
				return retorno > 0 ? retorno.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao excluir registro na tabela 'NORVINO_PROMO_PEC_PROMOCAO'.{ex.ToString()}", null, 412, "");
			}
		}

		/// <summary>
		/// Returns only the SQL text; the caller binds :IdNorvinoPromoPeca and runs it.
		/// </summary>
		public string PromocaoItemSelecionadoBeltaroPromo()
		{	
			return @"SELECT 
						ID Id,
						ID_NORVINO_PROMO_PECA IdNorvinoPromoPeca,
						MAP_VERSION MapVersion,
						PROMOCAO Promocao,
						BENEFICIO Beneficio,
						TIPO_BENEFICIO TipoBeneficio,
						MENSAGEM Mensagem,
						PER_DESCONTO PerDesconto,
						VAL_DESCONTO ValDesconto,
						OPCAO_SELECIONADA OpcaoSelecionada
				   FROM NORVINO_PROMO_PEC_PROMOCAO 
				  WHERE ID_NORVINO_PROMO_PECA = :IdNorvinoPromoPeca";
		}

		public int ExisteMapVersionDifenrenteNoAtendimento(string idsNorvinoPromoPeca, string mapVersion, IDbTransaction transaction = null)
		{
			// The ID list is placed directly into the SQL text after SanitizaIds, and only
			// mapVersion is bound. The result counts rows of those parents whose MAP_VERSION
			// differs from the given one.
			var _sql = @"SELECT COUNT(0)
					FROM NORVINO_PROMO_PEC_PROMOCAO
				   WHERE ID_NORVINO_PROMO_PECA in (" + SanitizaIds(idsNorvinoPromoPeca) + @")
				     AND MAP_VERSION != :mapVersion ";

			return DbContext.ExecuteScalar<int>(_sql, new { mapVersion = mapVersion }, transaction);
		}

		public int RetornaOpcaoSelecionada(string idsNorvinoPromoPeca, string mapVersion, IDbTransaction transaction = null)
		{
			var _sql = @"SELECT OPCAO_SELECIONADA 
					FROM NORVINO_PROMO_PEC_PROMOCAO
				   WHERE ID_NORVINO_PROMO_PECA in (" + SanitizaIds(idsNorvinoPromoPeca) + @")
				     AND MAP_VERSION = :mapVersion ";

			// ExecuteScalar returns the first column of the first row. When no row matches, the
			// null result becomes -1.
			return DbContext.ExecuteScalar<int?>(_sql, new { mapVersion = mapVersion }, transaction) ?? -1;
		}

		private static string SanitizaIds(string ids)
		{
			if (string.IsNullOrWhiteSpace(ids))
			{
				return ids;
			}

			// Each token is trimmed and kept only if it parses as a long, so only numeric values
			// reach the IN list. For example, "12, abc,7" becomes "12,7".
			return string.Join(",", ids.Split(',')
				.Select(id => id.Trim())
				.Where(id => long.TryParse(id, out _)));
		}
	}
}
