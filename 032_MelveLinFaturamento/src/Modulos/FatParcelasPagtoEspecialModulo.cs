/*
 * Reads and writes rows of FAT_PARCELAS_PAGTO_ESPECIAL, identified by company, condition and
 * installment. Each method passes its optional transaction on to DbContext. Inserts, updates and
 * deletes report the affected row count as a status message. Update and delete errors are wrapped
 * in BeltaroException with the original exception text. AlteraListaFatParcelasPagtoEspecial
 * replaces the whole installment set of one condition: it deletes the rows and reinserts them
 * through CriaRegistroFatParcelasPagtoEspecial, all in one transaction.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulos
{
	public class FatParcelasPagtoEspecialModulo : BaseModulo
	{
		public FatParcelasPagtoEspecialModulo() : this(null) { }
		public FatParcelasPagtoEspecialModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Returns every condition and installment of the company. The query has no ORDER BY, so
		/// the row order is not fixed.
		/// </summary>
		public List<FatParcelasPagtoEspecialModel> ObterListaFatParcelasPagtoEspecial(int empresa, IDbTransaction transaction = null)
		{
			string sqlCommand = @"SELECT 
									EMPRESA Empresa,
									CONDICAO Condicao,
									PARCELA Parcela,
									PER_AMORT_ESPECIAL PerAmortEspecial
								FROM FAT_PARCELAS_PAGTO_ESPECIAL
									 WHERE EMPRESA = :empresa ";

			return base.DbContext.ObterLista<FatParcelasPagtoEspecialModel>(sqlCommand, new { empresa }, transaction);

		}

		/// <summary>
		/// A null Parcela widens the filter to the whole condition. With Empresa 1, Condicao 5 and
		/// Parcela null, every installment of condition 5 comes back.
		/// </summary>
		public List<FatParcelasPagtoEspecialModel> ObterRegistroFatParcelasPagtoEspecial(FatParcelasPagtoEspecialBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            string sqlCommand = @"SELECT 
									EMPRESA Empresa,
									CONDICAO Condicao,
									PARCELA Parcela,
									PER_AMORT_ESPECIAL PerAmortEspecial
								FROM FAT_PARCELAS_PAGTO_ESPECIAL 
								WHERE 
									EMPRESA = :Empresa
								AND CONDICAO = :Condicao";


            if (identificadorRegistro.Parcela != null)
                sqlCommand += @" AND PARCELA = :Parcela";

			// The identifier object itself is the parameter source, so its property names must
			// match :Empresa, :Condicao and :Parcela.
			return base.DbContext.ObterLista<FatParcelasPagtoEspecialModel>(sqlCommand, identificadorRegistro, transaction);

		}

		public string CriaRegistroFatParcelasPagtoEspecial(FatParcelasPagtoEspecialModel registro, IDbTransaction transaction = null)
        {
            string sqlCommand = @"INSERT INTO FAT_PARCELAS_PAGTO_ESPECIAL (
					EMPRESA,
					CONDICAO,
					PARCELA,
					PER_AMORT_ESPECIAL)
					VALUES (
					:Empresa,
					:Condicao,
					:Parcela,
					:PerAmortEspecial)";

			// A zero-row insert returns a message instead of throwing. Callers have to check the
			// text.
			int linhasAfetadas = base.DbContext.Execute(sqlCommand, registro, transaction);

			if (linhasAfetadas > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";

		}

        /// <summary>
        /// Key columns can be changed too. The update model supplies the Original* parameters from
        /// identificadorRegistro, which locate the existing row.
        /// </summary>
        public string AlteraRegistroFatParcelasPagtoEspecial(FatParcelasPagtoEspecialModel registro, FatParcelasPagtoEspecialBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
            string sqlCommand = @"UPDATE FAT_PARCELAS_PAGTO_ESPECIAL SET 
						EMPRESA = :Empresa,
						CONDICAO = :Condicao,
						PARCELA = :Parcela,
						PER_AMORT_ESPECIAL = :PerAmortEspecial
					WHERE
						EMPRESA = :OriginalEmpresa
					AND CONDICAO = :OriginalCondicao
					AND PARCELA = :OriginalParcela";

            int linhasAfetadas = -1;

			try
			{
				linhasAfetadas = base.DbContext.Execute(sqlCommand, new FatParcelasPagtoEspecialUpdateModel(registro, identificadorRegistro), transaction);

				if (linhasAfetadas > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";

			}
			catch (System.Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'FAT_PARCELAS_PAGTO_ESPECIAL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + $"{ex.ToString()}", "");
			}
		}

		public string AlteraListaFatParcelasPagtoEspecial(FatParcelasPagtoEspecialAlteraListaModel registro, IDbTransaction transaction = null)
		{
            string sqlCommand = @"DELETE FROM FAT_PARCELAS_PAGTO_ESPECIAL WHERE EMPRESA = :Empresa
                    AND CONDICAO = :Condicao";

			// Any transaction passed in is replaced by one started here. That makes the delete and
			// all inserts commit or roll back together.
			transaction = base.DbContext.BeginTrasaction();

			try
			{

				// All installments of the condition are removed first, so the list fully replaces
				// them. An empty ListaParcelas leaves the condition with no installments.
				base.DbContext.Execute(sqlCommand, new FatParcelasPagtoEspecialModel { Empresa = registro.Empresa, Condicao = registro.Condicao }, transaction);

				foreach (var item in registro.ListaParcelas)
				{
					// The status text of each insert is ignored. Only an exception stops the loop
					// and triggers the rollback.
					CriaRegistroFatParcelasPagtoEspecial(item, transaction);

				}
				ObterRegistroFatParcelasPagtoEspecial(new FatParcelasPagtoEspecialBaseModel { Empresa = registro.Empresa, Condicao = registro.Condicao }, transaction);

                base.DbContext.CommitTransaction(transaction);

				return "Parcela(s) Alterada(s) com sucesso!";
            }
			catch (System.Exception ex)
			{
				// The rollback undoes the delete and any inserts that already ran before the error
				// is rethrown as BeltaroException.
				base.DbContext.RollbackTransaction(transaction);
				throw new BeltaroException("Alterar lista de 'FAT_PARCELAS_PAGTO_ESPECIAL'." + $"{ex.ToString()}");
			}
		}

		public string ExcluiRegistroFatParcelasPagtoEspecial(int Empresa, int Condicao, int Parcela, IDbTransaction transaction = null)
        {
            string sqlCommand = @"DELETE FROM FAT_PARCELAS_PAGTO_ESPECIAL WHERE EMPRESA = :Empresa
					AND CONDICAO = :Condicao
					AND PARCELA = :Parcela";


			try
			{
				// A model object carries the three key values, so its property names bind to the
				// parameters in the command.
				int linhasAfetadas = base.DbContext.Execute(sqlCommand, new FatParcelasPagtoEspecialModel { Empresa = Empresa, Condicao = Condicao, Parcela = Parcela }, transaction);

				if (linhasAfetadas > 0)
					return $"{linhasAfetadas} registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";

			}
			catch (System.Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'FAT_PARCELAS_PAGTO_ESPECIAL'." + $"{ex.ToString()}");
			}
		}
	}
}
