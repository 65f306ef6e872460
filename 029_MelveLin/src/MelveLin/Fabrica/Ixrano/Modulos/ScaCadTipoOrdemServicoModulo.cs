/*
 * Reads, inserts and updates SCA_CAD_TIPO_ORDEM_SERVICO rows, and supplies SQL text for listing
 * them. Each method passes SQL with colon-prefixed named parameters, a matching parameter object
 * and an optional transaction to the inherited DbContext. Besides the context, the module holds a
 * FuncoesGerais instance, which the insert uses to compute the new record's ID before writing.
 * Write methods report their outcome as Portuguese status strings, and the update turns database
 * errors into a BeltaroException with status 412.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaCadTipoOrdemServicoModulo: BaseModulo
    {
        public ScaCadTipoOrdemServicoModulo() : this(null)
        {
        }

        /// <summary>
        /// A field initializer runs before either constructor body, so this helper exists whichever
        /// constructor was used.
        /// </summary>
        FuncoesGerais funcoes = new FuncoesGerais();

        public ScaCadTipoOrdemServicoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

		/// <summary>
		/// Unfiltered and unordered list of all rows, with columns aliased to the model's property
		/// names.
		/// </summary>
		public List<ScaCadTipoOrdemServicoModel> ObterListaScaCadTipoOrdemServico(IDbTransaction transaction = null)
		{
			var sql = @"SELECT ID_TIPO_ORDEM_SERVICO IdTipoOrdemServico,
					COD_TIPO_ORDEM_SERVICO CodTipoOrdemServico,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao FROM SCA_CAD_TIPO_ORDEM_SERVICO ";

			return DbContext.ObterLista<ScaCadTipoOrdemServicoModel>(sql, new { }, transaction);
		}

		/// <summary>
		/// Looks up one row by ID; the identifier's IdTipoOrdemServico property binds to
		/// :IdTipoOrdemServico.
		/// </summary>
		public ScaCadTipoOrdemServicoModel ObterRegistroScaCadTipoOrdemServico(ScaCadTipoOrdemServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT ID_TIPO_ORDEM_SERVICO IdTipoOrdemServico,
					COD_TIPO_ORDEM_SERVICO CodTipoOrdemServico,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao FROM SCA_CAD_TIPO_ORDEM_SERVICO WHERE ID_TIPO_ORDEM_SERVICO = :IdTipoOrdemServico";

			return DbContext.Obter<ScaCadTipoOrdemServicoModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Lookup by COD_TIPO_ORDEM_SERVICO, given its own method name rather than an overload of
		/// the ID lookup.
		/// </summary>
		public ScaCadTipoOrdemServicoModel ObterRegistroScaCadTipoOrdemServicoCod(ScaCadTipoOrdemServicoCodModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT ID_TIPO_ORDEM_SERVICO IdTipoOrdemServico,
					COD_TIPO_ORDEM_SERVICO CodTipoOrdemServico,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao FROM SCA_CAD_TIPO_ORDEM_SERVICO WHERE COD_TIPO_ORDEM_SERVICO = :CodTipoOrdemServico";

			return DbContext.Obter<ScaCadTipoOrdemServicoModel>(sql, identificadorRegistro, transaction);
		}

		public string CriaRegistroScaCadTipoOrdemServico(ScaCadTipoOrdemServicoModel registro, IDbTransaction transaction = null)
		{
			var sql = @"INSERT INTO SCA_CAD_TIPO_ORDEM_SERVICO (ID_TIPO_ORDEM_SERVICO,
					COD_TIPO_ORDEM_SERVICO,
					DESCRICAO,
					SITUACAO,
					DTA_INATIVACAO) VALUES (:IdTipoOrdemServico,
					:CodTipoOrdemServico,
					:Descricao,
					:Situacao,
					:DtaInativacao)";

			// Whatever IdTipoOrdemServico the caller set is overwritten. The new ID is the value
			// funcoes.BuscaProximoNumero returns for this table and column, plus one; for example,
			// a return of 41 gives 42.
			registro.IdTipoOrdemServico = funcoes.BuscaProximoNumero(1, 1, "SCA_CAD_TIPO_ORDEM_SERVICO", "ID_TIPO_ORDEM_SERVICO", 1, "") + 1;

			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The ID column can be rewritten: SET uses :IdTipoOrdemServico while WHERE matches
		/// :OriginalIdTipoOrdemServico, both supplied by the update model built from registro and
		/// identificadorRegistro.
		/// </summary>
		public string AlteraRegistroScaCadTipoOrdemServico(ScaCadTipoOrdemServicoModel registro, ScaCadTipoOrdemServicoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"UPDATE SCA_CAD_TIPO_ORDEM_SERVICO SET ID_TIPO_ORDEM_SERVICO = :IdTipoOrdemServico,
					COD_TIPO_ORDEM_SERVICO = :CodTipoOrdemServico,
					DESCRICAO = :Descricao,
					SITUACAO = :Situacao,
					DTA_INATIVACAO = :DtaInativacao WHERE ID_TIPO_ORDEM_SERVICO = :OriginalIdTipoOrdemServico";
			try
			{
				if (DbContext.Execute(sql, new ScaCadTipoOrdemServicoUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception err)
			{
				// The message suggests the table may be in use or tied by a foreign key, then
				// appends the full exception text.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CAD_TIPO_ORDEM_SERVICO'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + err.ToString(), "", null, 412);
			}
		}
		/// <summary>
		/// Returns SQL text without running it; the columns are not aliased, so consumers see
		/// COD_TIPO_ORDEM_SERVICO, DESCRICAO and SITUACAO_TEXTO, where 'A' maps to 'Ativo' and
		/// anything else, null included, to 'Inativo'.
		/// </summary>
		public string SelRegistroScaCadTipoOrdemServico()
		{
			return @"
					SELECT
						COD_TIPO_ORDEM_SERVICO,
						DESCRICAO,
						CASE SITUACAO
							WHEN 'A' THEN 'Ativo'
							ELSE 'Inativo'
						END AS SITUACAO_TEXTO
					FROM
						SCA_CAD_TIPO_ORDEM_SERVICO
					";
		}

		/// <summary>
		/// Returns the code back when a matching row exists, which lets callers check for a
		/// duplicate code before inserting.
		/// </summary>
		public string PesquisaCodTipoOrdemServico(string codTipoOrdemServico, IDbTransaction transaction = null)
		{
			var sql = @"SELECT COD_TIPO_ORDEM_SERVICO CodTipoOrdemServico
					FROM SCA_CAD_TIPO_ORDEM_SERVICO
					WHERE COD_TIPO_ORDEM_SERVICO = :codTipoOrdemServico";

			return DbContext.ExecuteScalar<string>(sql, new { codTipoOrdemServico }, transaction);
		}
	}
}
