/*
 * Maintains FAT_POLITICA_ALCADAS, where each row links a company, dealership, cost center,
 * approval level and position. No other column exists, so the five columns together identify a
 * row. Reads return all rows of a company and dealership, or a single row matched on all five
 * columns. Create, update and delete return a status message that depends on the affected row
 * count. Update and delete wrap database errors in BeltaroException with the original exception
 * text. Every method passes its optional transaction on to DbContext, so a caller can group
 * several calls.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulos
{
	public class FatPoliticaAlcadasModulo : BaseModulo
	{
		public FatPoliticaAlcadasModulo() : this(null) { }
		public FatPoliticaAlcadasModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// The anonymous object's member names, empresa and revenda, are what bind to :empresa and
		/// :revenda.
		/// </summary>
		public List<FatPoliticaAlcadasModel> ObterListaFatPoliticaAlcadas(int empresa, int revenda, IDbTransaction transaction = null)
		{
			var sqlCommand = @" select EMPRESA Empresa,
                                   REVENDA Revenda,
                                   CENTRO_CUSTO CentroCusto,
                                   ALCADA Alcada,
                                   CARGO Cargo
					          from FAT_POLITICA_ALCADAS
					         where EMPRESA = :empresa
					           and REVENDA = :revenda ";

			// The query has no ORDER BY, so the row order is not fixed.
			return base.DbContext.ObterLista<FatPoliticaAlcadasModel>(sqlCommand, new { empresa , revenda }, transaction);

		}

		/// <summary>
		/// Every column is part of the match, so this confirms that an exact row exists rather than
		/// fetching unknown data. The identifier's properties supply all five parameters.
		/// </summary>
		public FatPoliticaAlcadasModel ObterRegistroFatPoliticaAlcadas(FatPoliticaAlcadasModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sqlCommand = @" select EMPRESA Empresa,
                                   REVENDA Revenda,
                                   CENTRO_CUSTO CentroCusto,
                                   ALCADA Alcada,
                                   CARGO Cargo
                              from FAT_POLITICA_ALCADAS 
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda
                               and CENTRO_CUSTO = :CentroCusto
                               and ALCADA = :Alcada
                               and CARGO = :Cargo ";

			return base.DbContext.Obter<FatPoliticaAlcadasModel>(sqlCommand, identificadorRegistro, transaction);

		}

		/// <summary>
		/// The model's properties bind by name to the five parameters. A zero-row result gives a
		/// message, not an exception.
		/// </summary>
		public string CriaRegistroFatPoliticaAlcadas(FatPoliticaAlcadasModel registro, IDbTransaction transaction = null)
		{
			var sqlCommand = @" insert into FAT_POLITICA_ALCADAS (EMPRESA,
                                                              REVENDA,
                                                              CENTRO_CUSTO,
                                                              ALCADA,
                                                              CARGO)
                                                      values (:Empresa,
                                                              :Revenda,
                                                              :CentroCusto,
                                                              :Alcada,
                                                              :Cargo) ";

			int linhasAfetadas = base.DbContext.Execute(sqlCommand, registro, transaction);

			if (linhasAfetadas > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";

		}

		/// <summary>
		/// Any of the five columns can be rewritten. FatPoliticaAlcadasUpdateModel supplies the
		/// Original* parameters from identificadorRegistro to find the old row. When nothing
		/// matches, the method returns "Nenhum registro foi atualizado" instead of throwing.
		/// </summary>
		public string AlteraRegistroFatPoliticaAlcadas(FatPoliticaAlcadasModel registro, FatPoliticaAlcadasModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sqlCommand = @" update FAT_POLITICA_ALCADAS set EMPRESA = :Empresa,
                                                            REVENDA = :Revenda,
                                                            CENTRO_CUSTO = :CentroCusto,
                                                            ALCADA = :Alcada,
                                                            CARGO = :Cargo
					                                  where EMPRESA = :OriginalEmpresa
					                                    and REVENDA = :OriginalRevenda
					                                    and CENTRO_CUSTO = :OriginalCentroCusto
					                                    and ALCADA = :OriginalAlcada
					                                    and CARGO = :OriginalCargo ";

			int linhasAfetadas = -1;

			try
			{
				linhasAfetadas = base.DbContext.Execute(sqlCommand, new FatPoliticaAlcadasUpdateModel(registro, identificadorRegistro), transaction);

				if (linhasAfetadas > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";

			}
			catch (System.Exception ex)
			{
				// The text returned by ex.ToString(), which includes the stack trace, is added to
				// the message, so the caller receives full error details.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'FAT_POLITICA_ALCADAS'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + $"{ex.ToString()}", "");
			}

		}

		/// <summary>
		/// Alcada is a single char, while the other four keys are ints. A caller must pass the
		/// exact stored character.
		/// </summary>
		public string ExcluiRegistroFatPoliticaAlcadas(int empresa, int revenda, int centroCusto, char alcada, int cargo, IDbTransaction transaction = null)
		{
			var sqlCommand = @" delete from FAT_POLITICA_ALCADAS
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and CENTRO_CUSTO = :centroCusto
                                    and ALCADA = :alcada
                                    and CARGO = :cargo ";


			try
			{
				// The model carries the five key values for the parameters of the delete. Because
				// every column is matched, at most the rows identical to this key are removed, and
				// the count shown in the message is the number of rows deleted.
				int linhasAfetadas = base.DbContext.Execute(sqlCommand, new FatPoliticaAlcadasModel { Empresa = empresa, Revenda = revenda, CentroCusto = centroCusto, Alcada = alcada, Cargo = cargo }, transaction);

				if (linhasAfetadas > 0)
					return $"{linhasAfetadas} registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";

			}
			catch (System.Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'FAT_POLITICA_ALCADAS'." + $"{ex.ToString()}");
			}
		}
	}
}
