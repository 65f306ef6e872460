/*
 * Reads and writes rows of the NORVINO_PROMO_SER_PROMOCAO table through the inherited DbContext.
 * It can list rows, fetch one by ID, insert, update, delete by ID or by service ID, and run two
 * queries over a comma-separated list of service IDs. Every database method takes an optional
 * transaction and passes it on unchanged, so callers can group several calls into one unit.
 * Inserting draws the next ID from FuncoesGerais before the INSERT runs. The ID-list queries build
 * their IN clause with FiltrarIds and bind only the map version as a parameter.
 */
using MelveLin.DTO.Models.Oficina;
using System;
using Dapper;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Geral;

namespace MelveLin.Oficina.Modulo
{
	public class NorvinoPromoSerPromocaoModulo : BaseModulo
	{
		/// <summary>
		/// Passes null as the context to the other constructor.
		/// </summary>
		public NorvinoPromoSerPromocaoModulo() : this(null)
		{
		}
		public NorvinoPromoSerPromocaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Has no filter and returns every row; the column aliases match the model's property names
		/// so each column maps onto its property.
		/// </summary>
		public List<NorvinoPromoSerPromocaoModel> ObterListaNorvinoPromoSerPromocao(IDbTransaction transaction = null)
		{
			string sqlSelect = $@"SELECT 
						ID Id,
						ID_NORVINO_PROMO_SERVICO IdNorvinoPromoServico,
						MAP_VERSION MapVersion,
						PROMOCAO Promocao,
						BENEFICIO Beneficio,
						TIPO_BENEFICIO TipoBeneficio,
						MENSAGEM Mensagem,
						PER_DESCONTO PerDesconto,
						VAL_DESCONTO ValDesconto,
						OPCAO_SELECIONADA OpcaoSelecionada
					FROM NORVINO_PROMO_SER_PROMOCAO";
			return DbContext.ObterLista<NorvinoPromoSerPromocaoModel>(sqlSelect, new { }, transaction);
		}

		/// <summary>
		/// The whole identifier object is the parameter source, but only its Id is bound through
		/// :Id.
		/// </summary>
		public NorvinoPromoSerPromocaoModel ObterRegistroNorvinoPromoSerPromocao(NorvinoPromoSerPromocaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sqlSelect = $@"SELECT 
						ID Id,
						ID_NORVINO_PROMO_SERVICO IdNorvinoPromoServico,
						MAP_VERSION MapVersion,
						PROMOCAO Promocao,
						BENEFICIO Beneficio,
						TIPO_BENEFICIO TipoBeneficio,
						MENSAGEM Mensagem,
						PER_DESCONTO PerDesconto,
						VAL_DESCONTO ValDesconto,
						OPCAO_SELECIONADA OpcaoSelecionada
					FROM NORVINO_PROMO_SER_PROMOCAO 
					WHERE 
						ID = :Id";
			return DbContext.Obter<NorvinoPromoSerPromocaoModel>(sqlSelect, identificadorRegistro, transaction);
		}

		public string CriaRegistroNorvinoPromoSerPromocao(NorvinoPromoSerPromocaoModel registro, IDbTransaction transaction = null)
		{
			// Id is set on the caller's object before the INSERT, so the caller sees the new key
			// even if no row is written; the transaction is passed so the number lookup runs in
			// the same unit as the insert.
			registro.Id = (long)new FuncoesGerais(DbContext).BuscaProximoNumeroTran(1, 1, "NORVINO_PROMO_SER_PROMOCAO", "ID", 1, "", 0, transaction);

			string sqlInsert = $@"INSERT INTO NORVINO_PROMO_SER_PROMOCAO (
					ID,
					ID_NORVINO_PROMO_SERVICO,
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
					:IdNorvinoPromoServico,
					:MapVersion,
					:Promocao,
					:Beneficio,
					:TipoBeneficio,
					:Mensagem,
					:PerDesconto,
					:ValDesconto,
					:OpcaoSelecionada)";
			// Only the affected-row count picks the message; exceptions from this Execute reach
			// the caller unwrapped, unlike in update and delete.
			if (DbContext.Execute(sqlInsert, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The WHERE uses OriginalId from identificadorRegistro while the SET values come from
		/// registro; NorvinoPromoSerPromocaoUpdateModel merges both into one parameter object.
		/// </summary>
		public string AlteraRegistroNorvinoPromoSerPromocao(NorvinoPromoSerPromocaoModel registro, NorvinoPromoSerPromocaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sqlUpdate = $@"UPDATE NORVINO_PROMO_SER_PROMOCAO SET 
						ID_NORVINO_PROMO_SERVICO = :IdNorvinoPromoServico,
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
			try { 
				// Any database failure is rethrown as BeltaroException with status 412 and the
				// inner exception text appended.
				if (this.DbContext.Execute(sqlUpdate, new NorvinoPromoSerPromocaoUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				 }
				 return "Nenhum registro foi atualizado";
			}
			catch(Exception e)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'NORVINO_PROMO_SER_PROMOCAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "", null);
			}
		}

		public string ExcluiRegistroNorvinoPromoSerPromocao(long Id, IDbTransaction transaction = null)
		{
			var sqlDelete = "DELETE FROM NORVINO_PROMO_SER_PROMOCAO WHERE ID = :Id";
			try
			{ 
				// A fresh model carries only Id; its other properties keep their defaults and the
				// SQL does not reference them.
				var rAfetados = DbContext.Execute(sqlDelete, new NorvinoPromoSerPromocaoModel() { Id = Id }, transaction);
				if (rAfetados > 0)
				{
					return rAfetados.ToString() + " registro(s) excluído(s) com sucesso"; 
				}
				return "Nenhum registro foi excluído.";
			}
			catch(Exception e)
			{
				// Wraps the failure with status 412, as the update does, but through the overload
				// that takes a StackTrace.
				throw new BeltaroException("Erro ao excluir registro na tabela 'NORVINO_PROMO_SER_PROMOCAO'." + e.ToString(), (StackTrace)null, 412, "", null);
			}
		}

		/// <summary>
		/// Removes every promotion row of one service at once, and the success message reports how
		/// many rows were deleted.
		/// </summary>
		public string ExcluiRegistroNorvinoPromoSerPromocaoPeloIdNorvinoPromoServico(long idNorvinoPromoServico, IDbTransaction transaction = null)
		{
			var sqlDelete = "DELETE FROM NORVINO_PROMO_SER_PROMOCAO WHERE ID_NORVINO_PROMO_SERVICO = :IdNorvinoPromoServico";
			try
			{
				var rAfetados = DbContext.Execute(sqlDelete, new NorvinoPromoSerPromocaoModel() { IdNorvinoPromoServico = idNorvinoPromoServico }, transaction);
				if (rAfetados > 0)
				{
					return rAfetados.ToString() + " registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch(Exception e)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'NORVINO_PROMO_SER_PROMOCAO'." + e.ToString(), (StackTrace)null, 412, "", null);
			}
		}

		/// <summary>
		/// Returns SQL text only, not results; the caller must bind :IdNorvinoPromoServico when running
		/// it.
		/// </summary>
		public string PromocaoItemSelecionadoBeltaroPromo()
		{
			return $@"SELECT 
						ID Id,
						ID_NORVINO_PROMO_SERVICO IdNorvinoPromoServico,
						MAP_VERSION MapVersion,
						PROMOCAO Promocao,
						BENEFICIO Beneficio,
						TIPO_BENEFICIO TipoBeneficio,
						MENSAGEM Mensagem,
						PER_DESCONTO PerDesconto,
						VAL_DESCONTO ValDesconto,
						OPCAO_SELECIONADA OpcaoSelecionada
					FROM NORVINO_PROMO_SER_PROMOCAO
					WHERE ID_NORVINO_PROMO_SERVICO = :IdNorvinoPromoServico";
		}

		/// <summary>
		/// Returns how many rows of the listed services carry a different MAP_VERSION, so any
		/// nonzero value means at least one differs; for ids "10,11", version "A" and rows with "A"
		/// and "B", the result is 1.
		/// </summary>
		public int ExisteMapVersionDifenrenteNoAtendimento(string idsNorvinoPromo, string mapVersion, IDbTransaction transaction = null)
		{
			string sqlSelect = $@"SELECT COUNT(0)
					FROM NORVINO_PROMO_SER_PROMOCAO
				   WHERE ID_NORVINO_PROMO_SERVICO in ({FiltrarIds(idsNorvinoPromo)})
				     AND MAP_VERSION != :mapVersion ";

			return DbContext.ExecuteScalar<int>(sqlSelect, new { mapVersion = mapVersion }, transaction);
		}

		/// <summary>
		/// ExecuteScalar reads the first column of the first row, so when several rows match, only
		/// one value comes back and no ORDER BY fixes which.
		/// </summary>
		public int RetornaOpcaoSelecionada(string idsNorvinoPromo, string mapVersion, IDbTransaction transaction = null)
		{
			string sqlSelect = $@"SELECT OPCAO_SELECIONADA 
					FROM NORVINO_PROMO_SER_PROMOCAO
				   WHERE ID_NORVINO_PROMO_SERVICO in ({FiltrarIds(idsNorvinoPromo)})
				     AND MAP_VERSION = :mapVersion ";

			// A missing row or a NULL column both give null, which becomes -1.
			return DbContext.ExecuteScalar<int?>(sqlSelect, new { mapVersion = mapVersion }, transaction) ?? -1;
		}

		/// <summary>
		/// Keeps only the comma-separated parts that parse as 64-bit integers and rebuilds each
		/// from its parsed value, so only digits and a sign reach the SQL; for example " 12,
		/// abc,007 " becomes "12,7".
		/// </summary>
		private static string FiltrarIds(string ids)
		{
			// Null, empty or blank input returns an empty string without splitting.
			if (string.IsNullOrWhiteSpace(ids))
			{
				return string.Empty;
			}
			var validos = new List<string>();
			foreach (var parte in ids.Split(','))
			{
				if (long.TryParse(parte.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long valor))
				{
					// The invariant culture keeps the text free of group separators whatever the
					// thread culture is.
					validos.Add(valor.ToString(CultureInfo.InvariantCulture));
				}
			}
			return string.Join(",", validos);
		}
	}
}
