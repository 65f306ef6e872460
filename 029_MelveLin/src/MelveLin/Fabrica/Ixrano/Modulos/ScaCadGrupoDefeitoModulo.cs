using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaCadGrupoDefeitoModulo : BaseModulo
	{
		private FuncoesGerais funcoes = new FuncoesGerais();

		/// <summary>
		/// The parameterless constructor passes a null context to BaseModulo.
		/// </summary>
		public ScaCadGrupoDefeitoModulo() : this(null)
		{
		}

		public ScaCadGrupoDefeitoModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Retorna todos os registros da tabela SCA_CAD_GRUPO_DEFEITO
		/// </summary>
		public List<ScaCadGrupoDefeitoModel> ObterListaScaCadGrupoDefeito(IDbTransaction transaction = null)
		{
			string comando = @"SELECT ID_GRUPO_DEFEITO IdGrupoDefeito,
					COD_GRUPO_DEFEITO CodGrupoDefeito,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao FROM SCA_CAD_GRUPO_DEFEITO ";

			// No filter and no ORDER BY, so every row is returned, active and inactive, in
			// whatever order the database gives.
			return DbContext.ObterLista<ScaCadGrupoDefeitoModel>(comando, new { }, transaction);
		}

		/// <summary>
		/// Retorna um único registro da tabela SCA_CAD_GRUPO_DEFEITO pela chave primária
		/// </summary>
		public ScaCadGrupoDefeitoModel ObterRegistroScaCadGrupoDefeito(ScaCadGrupoDefeitoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string comando = @"SELECT ID_GRUPO_DEFEITO IdGrupoDefeito,
					COD_GRUPO_DEFEITO CodGrupoDefeito,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao FROM SCA_CAD_GRUPO_DEFEITO WHERE ID_GRUPO_DEFEITO = :IdGrupoDefeito";

			return DbContext.Obter<ScaCadGrupoDefeitoModel>(comando, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Retorna o campo Identificador para ser usado na inclusão do item.
		/// </summary>
		public int ObterIdGrupoDefeito(string CodGrupoDefeito, IDbTransaction transaction = null)
		{
			string comando = @"SELECT ID_GRUPO_DEFEITO IdGrupoDefeito
										FROM SCA_CAD_GRUPO_DEFEITO 
										WHERE COD_GRUPO_DEFEITO = :CodGrupoDefeito";

			return DbContext.ExecuteScalar<int>(comando, new { CodGrupoDefeito }, transaction);
		}

		/// <summary>
		/// Cria um novo registro na tabela SCA_CAD_GRUPO_DEFEITO
		/// </summary>
		public string CriaRegistroScaCadGrupoDefeito(ScaCadGrupoDefeitoModel registro, IDbTransaction transaction = null)
		{
			string comando = @"INSERT INTO SCA_CAD_GRUPO_DEFEITO (ID_GRUPO_DEFEITO,
					COD_GRUPO_DEFEITO,
					DESCRICAO,
					SITUACAO,
					DTA_INATIVACAO) VALUES (:IdGrupoDefeito,
					:CodGrupoDefeito,
					:Descricao,
					:Situacao,
					:DtaInativacao)";
			// The new key is the value returned by BuscaProximoNumero plus one, so a return of 41
			// stores the row with ID_GRUPO_DEFEITO 42. This overwrites any IdGrupoDefeito the
			// caller set, and it must run before Execute because the INSERT binds :IdGrupoDefeito
			// from the model.
			registro.IdGrupoDefeito = funcoes.BuscaProximoNumero(1, 1, "SCA_CAD_GRUPO_DEFEITO", "ID_GRUPO_DEFEITO", 1, "", 0) + 1;
			var result = DbContext.Execute(comando, registro, transaction);
			// A result of zero affected rows is reported as a message string, not as an exception.
			if (result > 0)
			{
				return @"Registro gravado com sucesso";
			}
			return @"Nenhum registro foi gravado";
		}

		/// <summary>
		/// Altera o registro na tabela SCA_CAD_GRUPO_DEFEITO
		/// </summary>
		public string AlteraRegistroScaCadGrupoDefeito(ScaCadGrupoDefeitoModel registro, ScaCadGrupoDefeitoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// ID_GRUPO_DEFEITO is in the SET list, so an update can move the row to a new key. The
			// WHERE clause matches on the original key carried by the update model, not on the new
			// one.
			string comando = @"UPDATE SCA_CAD_GRUPO_DEFEITO SET ID_GRUPO_DEFEITO = :IdGrupoDefeito,
					COD_GRUPO_DEFEITO = :CodGrupoDefeito,
					DESCRICAO = :Descricao,
					SITUACAO = :Situacao,
					DTA_INATIVACAO = :DtaInativacao WHERE ID_GRUPO_DEFEITO = :OriginalIdGrupoDefeito";
			try
			{
				// The update model merges the new values with the identifier so that both
				// :IdGrupoDefeito and :OriginalIdGrupoDefeito can be bound from one object.
				var result = DbContext.Execute(comando, new ScaCadGrupoDefeitoUpdateModel(registro, identificadorRegistro), transaction);
				if (result > 0)
				{
					return @"Registro atualizado com sucesso";
				}
				return @"Nenhum registro foi atualizado";
			}
			catch (System.Exception e)
			{
				// Any failure is rethrown as BeltaroException, with the full e.ToString() text,
				// stack trace included, appended to the message. The original exception is not
				// attached as an inner exception.
				throw new BeltaroException(@"Erro ao atualizar registro na tabela 'SCA_CAD_GRUPO_DEFEITO'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
			}
		}

		/// <summary>
		/// Busca dos registros para exibir na tabela Ixrano
		/// </summary>
		public string SelRegistroScaGrupoDefeito()
		{
			// This returns SQL text for a lookup grid, not data. Any SITUACAO other than 'A',
			// including null, is shown as 'Inativo', and the column keeps the alias SITUACAO.
			return @"SELECT 
					COD_GRUPO_DEFEITO CodGrupoDefeito,
					DESCRICAO Descricao,
					CASE SITUACAO 
					WHEN 'A' THEN 'Ativo'
					ELSE 'Inativo'
					END AS SITUACAO 
					FROM SCA_CAD_GRUPO_DEFEITO";
		}

		/// <summary>
		/// Valida CodGrupoDefeito
		/// </summary>
		public string PesquisaCodGrupoDefeito(string codGrupoDefeito, IDbTransaction transaction = null)
		{
			// Used as an existence check: it returns the code itself when a row matches. Inactive
			// rows count as existing too, because there is no SITUACAO filter.
			string comando = @"SELECT COD_GRUPO_DEFEITO CodGrupoDefeito
					FROM SCA_CAD_GRUPO_DEFEITO scgd  
					WHERE COD_GRUPO_DEFEITO = :codGrupoDefeito";

			return DbContext.ExecuteScalar<string>(comando, new { codGrupoDefeito }, transaction);
		}
	}
}
