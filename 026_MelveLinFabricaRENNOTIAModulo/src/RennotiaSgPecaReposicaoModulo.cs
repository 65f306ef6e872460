/*
 * Reads and writes replacement-part rows of RENNOTIA_SG_PECA_REPOSICAO through the DbContext
 * inherited from BaseModulo, where each row is identified by company, dealer, order number and
 * line. Each method takes an optional transaction and passes it to its DbContext call, so a caller
 * can group several operations. Creation checks three required fields, then checks that the order
 * has a defect with repair type 1 before inserting. Updates apply the same field checks but not
 * the defect check. Writes report their outcome as a message string and signal rejected input or
 * database errors with BeltaroException.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
	public class RennotiaSgPecaReposicaoModulo : BaseModulo
	{
		/// <summary>
		/// Passes a null context on to the base constructor through the other overload.
		/// </summary>
		public RennotiaSgPecaReposicaoModulo() : this(null) { }

		public RennotiaSgPecaReposicaoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
		/// <summary>
		/// Returns every part row of one order, sorted by line; the anonymous object's property
		/// names match the lowercase placeholders in the SQL.
		/// </summary>
		public List<RennotiaSgPecaReposicaoModel> ObterListaRennotiaSgPecaReposicao(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						DESCRICAO_PECA DescricaoPeca,
						DTA_INSTALACAO DtaInstalacao,
						QUILOMETRAGEM Quilometragem,
						CONCESS_TROCOU ConcessTrocou
					FROM RENNOTIA_SG_PECA_REPOSICAO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :nroOs
                    ORDER BY LINHA";

			return DbContext.ObterLista<RennotiaSgPecaReposicaoModel>(sql, new { empresa, revenda, nroOs }, transaction);
		}

		/// <summary>
		/// The key model's Empresa, Revenda, NroOs and Linha properties fill the placeholders by
		/// name, so all four must be set to find the row.
		/// </summary>
		public RennotiaSgPecaReposicaoModel ObterRegistroRennotiaSgPecaReposicao(RennotiaSgPecaReposicaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						DESCRICAO_PECA DescricaoPeca,
						DTA_INSTALACAO DtaInstalacao,
						QUILOMETRAGEM Quilometragem,
						CONCESS_TROCOU ConcessTrocou
					FROM RENNOTIA_SG_PECA_REPOSICAO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha";

			return DbContext.Obter<RennotiaSgPecaReposicaoModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Validation runs before any database access. A zero Linha or Quilometragem counts as not
		/// filled, while an empty description passes because only null is rejected.
		/// </summary>
		public string CriaRegistroRennotiaSgPecaReposicao(RennotiaSgPecaReposicaoModel registro,IDbTransaction transaction = null)
		{
            if (registro.Linha == 0)
            {
                throw new BeltaroException("O campo Linha deve ser preenchido.");

            }
            if (registro.DescricaoPeca == null)
            {
                throw new BeltaroException("O campo Descrição deve ser preenchido.");

            }
            if (registro.Quilometragem == 0)
            {
                throw new BeltaroException("O campo Quilometragem deve ser preenchido.");

            }
            // A zero scalar result is taken to mean there is no qualifying defect, and it stops
            // the insert before it is attempted.
            var Sql = @"SELECT MSD.LINHA
						  FROM RENNOTIA_SG_DEFEITO MSD
						 WHERE MSD.EMPRESA = :empresa
						   AND MSD.REVENDA = :revenda
						   AND MSD.NRO_OS = :nroOs 
						   AND MSD.TIPO_REPARO = 1";
            // This query runs in the caller's transaction, so a defect inserted earlier in it
            // is seen here.
            if (DbContext.ExecuteScalar<int>(Sql, new
            {
              empresa = registro.Empresa,
              revenda = registro.Revenda,
              nroOs = registro.NroOs,
            }, transaction) == 0)
            {
                throw new BeltaroException("Para incluir uma peça de reposição a SG deve possuir no mínimo 1 defeito, onde o tipo de reparo seja 1 (Peça Reposição).");
            }
			string sql = @"INSERT INTO RENNOTIA_SG_PECA_REPOSICAO (
					EMPRESA,
					REVENDA,
					NRO_OS,
					LINHA,
					DESCRICAO_PECA,
					DTA_INSTALACAO,
					QUILOMETRAGEM,
					CONCESS_TROCOU)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:Linha,
					:DescricaoPeca,
					:DtaInstalacao,
					:Quilometragem,
					:ConcessTrocou)";

			// The affected-row count returned by Execute decides which message is returned.
			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// registro carries the new values and identificadorRegistro the current key, so the key
		/// columns themselves can be changed; the SQL's Original placeholders are read from the
		/// update model built from both.
		/// </summary>
		public string AlteraRegistroRennotiaSgPecaReposicao(RennotiaSgPecaReposicaoModel registro, RennotiaSgPecaReposicaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
            if (registro.Linha == 0)
            {
                throw new BeltaroException("O campo Linha deve ser preenchido.");

            }
            if (registro.DescricaoPeca == null)
            {
                throw new BeltaroException("O campo Descrição deve ser preenchido.");

            }
            if (registro.Quilometragem == 0)
            {
                throw new BeltaroException("O campo Quilometragem deve ser preenchido.");

            }
			var sql = @"UPDATE RENNOTIA_SG_PECA_REPOSICAO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						LINHA = :Linha,
						DESCRICAO_PECA = :DescricaoPeca,
						DTA_INSTALACAO = :DtaInstalacao,
						QUILOMETRAGEM = :Quilometragem,
						CONCESS_TROCOU = :ConcessTrocou
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND LINHA = :OriginalLinha";
			try
			{
				if (DbContext.Execute(sql, new RennotiaSgPecaReposicaoUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				return "Nenhum registro foi atualizado";
			}
			catch (System.Exception e)
			{
				// Any database error is rethrown as BeltaroException with the full text of the
				// original exception appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_SG_PECA_REPOSICAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "");
			}
		}

		/// <summary>
		/// Only rows matching all four key values are removed, and the returned text includes how
		/// many there were.
		/// </summary>
		public string ExcluiRegistroRennotiaSgPecaReposicao(int Empresa,int Revenda,int NroOs,int Linha, IDbTransaction transaction = null)
		{
			string sql = @"DELETE FROM RENNOTIA_SG_PECA_REPOSICAO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha";
			try
			{
				// A model with only the key fields set serves as the parameter object, since the
				// placeholders are bound by property name.
				var retornoAcao = DbContext.Execute(sql, new RennotiaSgPecaReposicaoModel() { Empresa = Empresa, Revenda= Revenda, NroOs= NroOs, Linha= Linha }, transaction);
				if (retornoAcao > 0)
				{
					return $"{retornoAcao} registro(s) excluído(s) com sucesso";
				}

				return "Nenhum registro foi excluído.";
			}
			catch (System.Exception e)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'RENNOTIA_SG_PECA_REPOSICAO'." + e.ToString());
			}
		}
	}
}
