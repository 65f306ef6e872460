using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	/// <summary>
	/// Read-only access to repair-request statuses: this module has no create or update methods,
	/// and unlike the other modules it keeps no FuncoesGerais.
	/// </summary>
	public class ScaCadSituacaoRrModulo : BaseModulo
	{
		public ScaCadSituacaoRrModulo() : this(null)
		{
		}

		public ScaCadSituacaoRrModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Retorna todos os registros da tabela SCA_CAD_SITUACAO_RR
		/// </summary>
		public List<ScaCadSituacaoRrModel> ObterListaScaCadSituacaoRr(IDbTransaction transaction = null)
		{
			// Returns every status row, unfiltered and unordered.
			string comando = @"SELECT 
					ID_SITUACAO_RR IdSituacaoRr,
					COD_SITUACAO_RR CodSituacaoRr,
					DESC_SITUACAO_RR DescSituacaoRr
					FROM SCA_CAD_SITUACAO_RR";

			return DbContext.ObterLista<ScaCadSituacaoRrModel>(comando, new { }, transaction);
		}

		/// <summary>
		/// Retorna um único registro da tabela SCA_CAD_SITUACAO_RR pela chave primária
		/// </summary>
		public ScaCadSituacaoRrModel ObterRegistroScaCadSituacaoRr(ScaCadSituacaoRrBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Binds :IdSituacaoRr from the identifier model, so that model must expose a property
			// with that name.
			string comando = @"SELECT 
					ID_SITUACAO_RR IdSituacaoRr,
					COD_SITUACAO_RR CodSituacaoRr,
					DESC_SITUACAO_RR DescSituacaoRr
					FROM SCA_CAD_SITUACAO_RR 
					WHERE 
						ID_SITUACAO_RR = :IdSituacaoRr";

			return DbContext.Obter<ScaCadSituacaoRrModel>(comando, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Retorna o campo Identificador para ser usado na inclusão do item.
		/// </summary>
		public int ObterIdSituacaoRr(string CodSituacaoRr, IDbTransaction transaction = null)
		{
			// The code is matched exactly, as a bound parameter.
			string comando = @"SELECT ID_SITUACAO_RR IdSituacaoRr
					FROM SCA_CAD_SITUACAO_RR 
					WHERE COD_SITUACAO_RR = :CodSituacaoRr";

			return DbContext.ExecuteScalar<int>(comando, new { CodSituacaoRr }, transaction);
		}

		/// <summary>
		/// Busca dos registros para exibir na tabela Ixrano
		/// </summary>
		public string SelRegistroScaCadSituacaoRr()
		{
			// This grid query, unlike the other registers, sorts by COD_SITUACAO_RR and has no
			// active/inactive column, because this table carries no SITUACAO.
			return @"SELECT 
						COD_SITUACAO_RR CodSituacaoRr,
						DESC_SITUACAO_RR DescSituacaoRr
					FROM SCA_CAD_SITUACAO_RR
					ORDER BY COD_SITUACAO_RR";
		}

	}
}
