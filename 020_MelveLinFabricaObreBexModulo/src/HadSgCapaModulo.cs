/*
 * Reads, inserts, updates and deletes rows of the HAD_SG_CAPA table through the DbContext
 * inherited from BaseModulo, each row keyed by EMPRESA, REVENDA and NRO_OS. Every method takes an
 * optional transaction and passes it straight to the context, so a caller can group several of
 * these calls into one unit of work. Writes report their outcome as a Portuguese status string
 * built from the affected-row count, and update and delete failures are rethrown as
 * BeltaroException.
 */
using MelveLin.DTO.Models.Fabrica.ObreBex;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.ObreBex.Modulo
{
	public class HadSgCapaModulo : MelveLin.Infra.Modulos.BaseModulo
	{
		/// <summary>
		/// Built with its parameterless constructor, so it is not handed the context given to this
		/// module's constructor.
		/// </summary>
		public readonly HadSgSolicitacaoModulo hadSgSolicitacaoModulo = new HadSgSolicitacaoModulo();
		
		public HadSgCapaModulo()
		{
		}

		public HadSgCapaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Returns every header of one empresa and revenda, with no further filter or ordering; the
		/// column aliases match the HadSgCapaModel property names so the context can map each row.
		/// </summary>
		public List<HadSgCapaModel> ObterListaHadSgCapa(int empresa, int revenda, IDbTransaction? transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						NUMERO_SOLICITACAO NumeroSolicitacao,
						DTA_INICIO DtaInicio,
						DTA_CONCLUSAO DtaConclusao,
						ULTIMO_LANCAMENTO UltimoLancamento,
						PROCESSADA Processada
					FROM HAD_SG_CAPA
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

			return DbContext.ObterLista<HadSgCapaModel>(sql, new { empresa = empresa, revenda = revenda }, transaction: transaction);
		}

		/// <summary>
		/// Looks up one header by its full key; only Empresa, Revenda and NroOs of the identifier
		/// are bound by the query.
		/// </summary>
		public HadSgCapaModel? ObterRegistroHadSgCapa(HadSgCapaBaseModel identificadorRegistro, IDbTransaction? transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						NUMERO_SOLICITACAO NumeroSolicitacao,
						DTA_INICIO DtaInicio,
						DTA_CONCLUSAO DtaConclusao,
						ULTIMO_LANCAMENTO UltimoLancamento,
						PROCESSADA Processada
					FROM HAD_SG_CAPA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs";

			return DbContext.Obter<HadSgCapaModel>(sql, identificadorRegistro, transaction: transaction);
		}

		/// <summary>
		/// Database errors here propagate as they are, unlike in update and delete; a row count of
		/// zero yields the "Nenhum registro foi gravado" message instead of an exception.
		/// </summary>
		public string CriaRegistroHadSgCapa(HadSgCapaModel registro, IDbTransaction? transaction = null)
		{
			var sql = @"INSERT INTO HAD_SG_CAPA (
					EMPRESA,
					REVENDA,
					NRO_OS,
					NUMERO_SOLICITACAO,
					DTA_INICIO,
					DTA_CONCLUSAO,
					ULTIMO_LANCAMENTO,
					PROCESSADA)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:NumeroSolicitacao,
					:DtaInicio,
					:DtaConclusao,
					:UltimoLancamento,
					:Processada)";

			if (DbContext.Execute(sql, registro, transaction: transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			else
			{
				return "Nenhum registro foi gravado";
			}
		}

		/// <summary>
		/// The SET list takes the new values from registro while the WHERE clause uses the
		/// Original* values, so key columns can change too: moving NRO_OS 10 to 11 matches the row
		/// by OriginalNroOs 10 and writes 11.
		/// </summary>
		public string AlteraRegistroHadSgCapa(HadSgCapaModel registro, HadSgCapaBaseModel identificadorRegistro, IDbTransaction? transaction = null)
		{
			var sql = @"UPDATE HAD_SG_CAPA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						NUMERO_SOLICITACAO = :NumeroSolicitacao,
						DTA_INICIO = :DtaInicio,
						DTA_CONCLUSAO = :DtaConclusao,
						ULTIMO_LANCAMENTO = :UltimoLancamento,
						PROCESSADA = :Processada
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs";
			try
			{
				// HadSgCapaUpdateModel merges both arguments into one parameter object so both the
				// new names and the Original* names resolve.
				var parametros = new HadSgCapaUpdateModel(registro, identificadorRegistro);
				if (DbContext.Execute(sql, parametros, transaction: transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				else
				{
					return "Nenhum registro foi atualizado";
				}
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'HAD_SG_CAPA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
			}
		}

		public string ExcluiRegistroHadSgCapa(int empresa, int revenda, int nroOs, IDbTransaction? transaction = null)
		{
			var sql = @"DELETE FROM HAD_SG_CAPA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs";
			try
			{
                // Only the three key properties are set; the other properties keep their defaults,
                // and the DELETE binds none of them.
                var registroDelete = new HadSgCapaModel();
                registroDelete.Empresa = empresa;
                registroDelete.Revenda = revenda;
                registroDelete.NroOs = nroOs;
                int reg = DbContext.Execute(sql, registroDelete, transaction: transaction);
                if (reg > 0)
				{
                    // The message carries the count returned by Execute, so reg = 1 gives "1
                    // registro(s) excluído(s) com sucesso".
                    return $"{reg} registro(s) excluído(s) com sucesso";
                }
				else
				{
					return "Nenhum registro foi excluído.";
				}
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'HAD_SG_CAPA'." + ex.ToString());
			}
		}
	}
}
