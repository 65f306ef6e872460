/*
 * Maintains service rows of RENNOTIA_SG_SERVICO through the DbContext inherited from BaseModulo;
 * rows are grouped under an order's line and numbered by a sequence within that line. Inserts take
 * the next sequence after the line's current maximum. Deletes close the gap by shifting the line's
 * later sequences down by one. An update that changes the line becomes an insert at the end of the
 * new line followed by a delete from the old one. Each method takes an optional transaction, and
 * only the delete opens and finishes one of its own when none is given.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra;
using System.Data.Common;
using System;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
	public class RennotiaSgServicoModulo : BaseModulo
	{
		public RennotiaSgServicoModulo() : this(null) { }

		public RennotiaSgServicoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		/// <summary>
		/// Returns all services of one order, sorted by line and then by sequence.
		/// </summary>
		public List<RennotiaSgServicoModel> ObterListaRennotiaSgServico(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						SEQUENCIA Sequencia,
						SERVICO Servico,
						TEMPO Tempo,
						VALOR Valor,
						NRO_LANCAMENTO NroLancamento
					FROM RENNOTIA_SG_SERVICO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :nroOs
                    ORDER BY LINHA, SEQUENCIA";

			return DbContext.ObterLista<RennotiaSgServicoModel>(sql, new { empresa, revenda, nroOs }, transaction);
		}

		/// <summary>
		/// All five key properties of the key model, including Sequencia, are bound by name to find
		/// a single row.
		/// </summary>
		public RennotiaSgServicoModel ObterRegistroRennotiaSgServico(RennotiaSgServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						SEQUENCIA Sequencia,
						SERVICO Servico,
						TEMPO Tempo,
						VALOR Valor,
						NRO_LANCAMENTO NroLancamento
					FROM RENNOTIA_SG_SERVICO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha
					AND SEQUENCIA = :Sequencia";

			return DbContext.Obter<RennotiaSgServicoModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Any Sequencia set by the caller is replaced, and the passed model is left holding the
		/// assigned number.
		/// </summary>
		public string CriaRegistroRennotiaSgServico(RennotiaSgServicoModel registro,IDbTransaction transaction = null)
		{

			if (registro.Linha == 0)
			{
				throw new BeltaroException("O campo Linha deve ser preenchido.");

			}
			if (!registro.Servico.HasValue)
			{
				throw new BeltaroException("O campo Serviço deve ser preenchido.");

			}
			// Example: if the line already holds sequences 1, 2 and 3, the maximum 3 is read and
			// the new row gets 4; an empty line yields 0 and so gets 1.
			registro.Sequencia = UltimoRegistroSgServico(registro.Empresa, registro.Revenda, registro.NroOs, registro.Linha, transaction);
			registro.Sequencia++;

			string sql = @"INSERT INTO RENNOTIA_SG_SERVICO (
					EMPRESA,
					REVENDA,
					NRO_OS,
					LINHA,
					SEQUENCIA,
					SERVICO,
					TEMPO,
					VALOR,
					NRO_LANCAMENTO)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:Linha,
					:Sequencia,
					:Servico,
					:Tempo,
					:Valor,
					:NroLancamento)";

			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}
		/// <summary>
		/// COALESCE turns the NULL maximum of a line with no services into 0. Only the given line
		/// is considered, so each line is numbered independently.
		/// </summary>
		private int UltimoRegistroSgServico(int empresa, int revenda, int nroOs, int linha, IDbTransaction transaction = null)
		{
			var sql = @"SELECT COALESCE(MAX(MSS.SEQUENCIA), 0) 
							 	   FROM RENNOTIA_SG_SERVICO MSS
							  	  WHERE MSS.EMPRESA = :empresa 
									AND MSS.REVENDA = :revenda 
								    AND MSS.NRO_OS = :nroOs
									AND MSS.LINHA = :linha";
			return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, nroOs, linha }, transaction);
		}
		/// <summary>
		/// The field checks match creation; which branch runs depends only on whether the new Linha
		/// differs from the key's Linha.
		/// </summary>
		public string AlteraRegistroRennotiaSgServico(RennotiaSgServicoModel registro, RennotiaSgServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			if (registro.Linha == 0)
			{
				throw new BeltaroException("O campo Linha deve ser preenchido.");
			}

			if (!registro.Servico.HasValue)
			{
				throw new BeltaroException("O campo Serviço deve ser preenchido.");

			}
			// The new row is appended after the target line's highest sequence instead of keeping
			// registro.Sequencia. Removing the old row then shifts the later rows of the old line
			// down. This branch returns the success message whenever neither call throws.
			if (registro.Linha != identificadorRegistro.Linha)
			{
				CriaRegistroRennotiaSgServico(registro, transaction);
				// The caller's transaction is passed to the delete, so when one is given the
				// insert and the delete are atomic together.
				ExcluiRegistroRennotiaSgServico(identificadorRegistro.Empresa, 
					identificadorRegistro.Revenda, 
					identificadorRegistro.NroOs, 
					identificadorRegistro.Linha, 
					identificadorRegistro.Sequencia, transaction);
				return "Registro atualizado com sucesso";
			}

			
			// Within the same line, the Sequencia in registro is written as given, so this path
			// can also change the row's number.
			var sql = @"UPDATE RENNOTIA_SG_SERVICO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						LINHA = :Linha,
						SEQUENCIA = :Sequencia,
						SERVICO = :Servico,
						TEMPO = :Tempo,
						VALOR = :Valor,
						NRO_LANCAMENTO = :NroLancamento
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND LINHA = :OriginalLinha
					AND SEQUENCIA = :OriginalSequencia";
			try
			{
				if (DbContext.Execute(sql, new RennotiaSgServicoUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				return "Nenhum registro foi atualizado";
			}
			catch (Exception e)
			{
				// Errors from the update are rethrown as BeltaroException carrying the original
				// exception's full text.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_SG_SERVICO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "");
			}
		}

		/// <summary>
		/// The renumbering runs even when the delete matched no row, and it still shifts any higher
		/// sequences of the line down.
		/// </summary>
		public string ExcluiRegistroRennotiaSgServico(int Empresa,int Revenda,int NroOs,int Linha,int Sequencia, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM RENNOTIA_SG_SERVICO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha
					AND SEQUENCIA = :Sequencia";

			// A transaction is opened here only when the caller passes none.
			var connection = transaction == null ? this.DbContext.BeginTrasaction() : null;

			try
			{
				var retornoAcao = DbContext.Execute(sql, new RennotiaSgServicoModel() { Empresa = Empresa, Revenda = Revenda, NroOs = NroOs, Linha = Linha, Sequencia = Sequencia }, connection ?? transaction);

				RenumeraSequenciaServico(Empresa, Revenda, NroOs, Linha, Sequencia, connection ?? transaction);

				// Only a transaction opened here is committed; a caller's transaction is left open
				// for the caller to commit.
				if (connection != null)
					this.DbContext.CommitTransaction(connection);
				if (retornoAcao > 0)
				{
					return $"{retornoAcao} registro(s) excluído(s) com sucesso";
				}

				return "Nenhum registro foi excluído.";
			}
			catch (System.Exception e)
			{
				// A failure in either the delete or the renumbering rolls both back; a caller's
				// transaction is left for the caller to roll back.
				if (connection != null)
					this.DbContext.RollbackTransaction(connection);
				throw new BeltaroException("Erro ao excluir registro na tabela 'RENNOTIA_SG_SERVICO'." + e.ToString());
			}
		}
		/// <summary>
		/// Example: after sequence 2 is deleted from a line holding 1 to 4, rows 3 and 4 are read
		/// in ascending order and become 2 and 3. Updating the lowest first means each target
		/// number is already vacated when it is assigned.
		/// </summary>
		private string RenumeraSequenciaServico(int Empresa, int Revenda, int NroOs, int Linha, int Sequencia, IDbTransaction transaction = null)
		{
			// Both objects are reused across iterations as scratch holders, and only the fields
			// copied from the current item feed each update. The returned text is not used by
			// ExcluiRegistroRennotiaSgServico.
			var registro = new RennotiaSgServicoModel();
			var identificadorRegistro = new RennotiaSgServicoBaseModel();

			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						SEQUENCIA Sequencia,
						SERVICO Servico,
						TEMPO Tempo,
						VALOR Valor,
						NRO_LANCAMENTO NroLancamento
					FROM RENNOTIA_SG_SERVICO
						 WHERE EMPRESA = :Empresa 
                           AND REVENDA = :Revenda 
                           AND NRO_OS = :NroOs
                           AND LINHA = :Linha
                           and SEQUENCIA > :Sequencia
                    ORDER BY LINHA, SEQUENCIA";

			var servicos = DbContext.ObterLista<RennotiaSgServicoModel>(sql, new { Empresa, Revenda, NroOs, Linha, Sequencia }, transaction);
			servicos.ForEach(item =>
			{
				identificadorRegistro.Empresa = item.Empresa;
				identificadorRegistro.Revenda = item.Revenda;
				identificadorRegistro.NroOs = item.NroOs;
				identificadorRegistro.Linha = item.Linha;
				identificadorRegistro.Sequencia = item.Sequencia;

				registro.Sequencia = item.Sequencia - 1;
				sql = @"UPDATE RENNOTIA_SG_SERVICO SET 
						SEQUENCIA = :NovaSequencia
					WHERE
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha
					AND SEQUENCIA = :Sequencia";
				DbContext.Execute(sql, new
				{
					NovaSequencia = registro.Sequencia,
					Empresa = identificadorRegistro.Empresa,
					Revenda = identificadorRegistro.Revenda,
					NroOs = identificadorRegistro.NroOs,
					Linha = identificadorRegistro.Linha,
					Sequencia = identificadorRegistro.Sequencia
				}, transaction);
			});


			return "Sequencia foi renumerada.";
		}


		/// <summary>
		/// Returns the services of a single line of an order, sorted by sequence.
		/// </summary>
		public List<RennotiaSgServicoModel> ObterRennotiaSgServico(int empresa, int revenda, int nroOs, int linha, IDbTransaction transaction = null)
		{
			string sql = @"Select EMPRESA Empresa,
						       REVENDA Revenda,
						       NRO_OS NroOs,
						       LINHA Linha,
						       SEQUENCIA Sequencia,
						       SERVICO Servico,
						       TEMPO Tempo,
						       VALOR Valor,
						       NRO_LANCAMENTO NroLancamento
						  from RENNOTIA_SG_SERVICO 
						 where EMPRESA = :empresa
						   and REVENDA = :revenda
						   and NRO_OS = :nroOs
						   and LINHA  = :linha
						 order by SEQUENCIA";
			return DbContext.ObterLista<RennotiaSgServicoModel>(sql, new { empresa, revenda, nroOs, linha }, transaction);
		}
	}
}
