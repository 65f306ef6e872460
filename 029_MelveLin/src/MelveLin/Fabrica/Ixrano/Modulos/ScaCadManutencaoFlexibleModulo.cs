/*
 * Reads and writes rows of SCA_CAD_MANUTENCAO_FLEXIBLE through the inherited DbContext. It can
 * read all rows, read one row by id or by code, look up the id for a code, insert, update, and
 * check whether a code exists; it also returns SQL text for a display listing. Query parameters
 * are written as ":Name" and filled from the same-named properties of the object passed in. Each
 * method that takes an IDbTransaction hands it on to DbContext, so its command can run inside a
 * transaction the caller already opened. The insert and update methods return a Portuguese status
 * message rather than a row count.
 */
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
	public class ScaCadManutencaoFlexibleModulo : BaseModulo
	{
		/// <summary>
		/// Holds the helper that the insert method calls to get the base for a new id. A new helper
		/// is created for each module instance.
		/// </summary>
		private readonly FuncoesGerais funcoes = new FuncoesGerais();

		public ScaCadManutencaoFlexibleModulo() : this(null)
		{
		}

		public ScaCadManutencaoFlexibleModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Retorna todos os registros da tabela SCA_CAD_MANUTENCAO_FLEXIBLE
		/// </summary>
		public List<ScaCadManutencaoFlexibleModel> ObterListaScaCadManutencaoFlexible(IDbTransaction transaction = null)
		{
			string comando = @"SELECT ID_MANUTENCAO IdManutencao,
					COD_MANUTENCAO CodManutencao,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao FROM SCA_CAD_MANUTENCAO_FLEXIBLE ";

			// The query takes no parameters, so an empty anonymous object is passed. It has no
			// WHERE and no ORDER BY, so every row comes back in no guaranteed order.
			return DbContext.ObterLista<ScaCadManutencaoFlexibleModel>(comando, new { }, transaction);
		}

		/// <summary>
		/// Retorna um único registro da tabela SCA_CAD_MANUTENCAO_FLEXIBLE pela chave primária
		/// </summary>
		public ScaCadManutencaoFlexibleModel ObterRegistroScaCadManutencaoFlexible(ScaCadManutencaoFlexibleBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string comando = @"SELECT ID_MANUTENCAO IdManutencao,
					COD_MANUTENCAO CodManutencao,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao 
					FROM SCA_CAD_MANUTENCAO_FLEXIBLE 
					WHERE ID_MANUTENCAO = :IdManutencao";

			// :IdManutencao is filled from the IdManutencao property of identificadorRegistro.
			return DbContext.Obter<ScaCadManutencaoFlexibleModel>(comando, identificadorRegistro, transaction);
		}

		/// <summary>
		/// The compiler picks this overload when given a ScaCadManutencaoFlexibleCodModel. It finds
		/// the row by COD_MANUTENCAO instead of by the id.
		/// </summary>
		public ScaCadManutencaoFlexibleModel ObterRegistroScaCadManutencaoFlexible(ScaCadManutencaoFlexibleCodModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string comando = @"SELECT ID_MANUTENCAO IdManutencao,
					COD_MANUTENCAO CodManutencao,
					DESCRICAO Descricao,
					SITUACAO Situacao,
					DTA_INATIVACAO DtaInativacao 
					FROM SCA_CAD_MANUTENCAO_FLEXIBLE 
					WHERE COD_MANUTENCAO = :CodManutencao";

			return DbContext.Obter<ScaCadManutencaoFlexibleModel>(comando, identificadorRegistro, transaction);
		}
		/// <summary>
		/// Retorna o campo Identificador para ser usado na inclusão do item.
		/// </summary>
		public int ObterIdManutencao(string codManutencao, IDbTransaction transaction = null)
		{
			string comando = @"SELECT ID_MANUTENCAO IdManutencao
					FROM SCA_CAD_MANUTENCAO_FLEXIBLE 
					WHERE COD_MANUTENCAO = :codManutencao";

			// The anonymous property name codManutencao matches :codManutencao, which is how the
			// code value reaches the query.
			return DbContext.ExecuteScalar<int>(comando, new { codManutencao }, transaction);
		}
		/// <summary>
		/// Cria um novo registro na tabela SCA_CAD_MANUTENCAO_FLEXIBLE
		/// </summary>
		public string CriaRegistroScaCadManutencaoFlexible(ScaCadManutencaoFlexibleModel registro, IDbTransaction transaction = null)
		{
			string comando = @"INSERT INTO SCA_CAD_MANUTENCAO_FLEXIBLE (ID_MANUTENCAO,
					COD_MANUTENCAO,
					DESCRICAO,
					SITUACAO,
					DTA_INATIVACAO) VALUES (:IdManutencao,
					:CodManutencao,
					:Descricao,
					:Situacao,
					:DtaInativacao)";
			// The id is the BuscaProximoNumero result plus one. It is written into registro before
			// Execute, so the :IdManutencao parameter carries it into the insert.
			registro.IdManutencao = funcoes.BuscaProximoNumero(1, 1, "SCA_CAD_MANUTENCAO_FLEXIBLE", "ID_MANUTENCAO", 1, "", 0)+1;

			var result = DbContext.Execute(comando, registro, transaction);
			// Execute's affected-row count picks the message. Any positive count reports success,
			// and zero reports that nothing was written.
			if (result > 0)
			{
				return @"Registro gravado com sucesso";
			}
			return @"Nenhum registro foi gravado";
		}

		/// <summary>
		/// Altera o registro na tabela SCA_CAD_MANUTENCAO_FLEXIBLE
		/// </summary>
		public string AlteraRegistroScaCadManutencaoFlexible(ScaCadManutencaoFlexibleModel registro, ScaCadManutencaoFlexibleBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string comando = @"UPDATE SCA_CAD_MANUTENCAO_FLEXIBLE SET ID_MANUTENCAO = :IdManutencao,
					COD_MANUTENCAO = :CodManutencao,
					DESCRICAO = :Descricao,
					SITUACAO = :Situacao,
					DTA_INATIVACAO = :DtaInativacao WHERE ID_MANUTENCAO = :OriginalIdManutencao";
			try
			{
				// The WHERE uses :OriginalIdManutencao, separate from :IdManutencao in the SET, so
				// ID_MANUTENCAO itself can be given a new value. Both parameters come from the
				// update model built from registro and identificadorRegistro.
				var result = DbContext.Execute(comando, new ScaCadManutencaoFlexibleUpdateModel(registro, identificadorRegistro), transaction);
				if (result > 0)
				{
					return @"Registro atualizado com sucesso";
				}
				// Zero affected rows, for example when no row has the original id, returns this
				// message instead of throwing.
				return @"Nenhum registro foi atualizado";
			}
			catch (System.Exception e)
			{
				// Any exception is replaced by a BeltaroException whose message ends with the full
				// e.ToString() text. The original exception is not kept as the inner exception.
				throw new BeltaroException(@"Erro ao atualizar registro na tabela 'SCA_CAD_MANUTENCAO_FLEXIBLE'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString());
			}
		}
		/// <summary>
		/// Busca dos registros para exibir na tabela Ixrano
		/// </summary>
		public string SelRegistroManutencaoFlexible()
		{
			// Only SQL text is returned; nothing is run here. The CASE shows 'Ativo' only for 'A',
			// and any other SITUACAO, NULL included, shows 'Inativo' under the alias
			// TEXTO_SITUACAO.
			return @"SELECT 
					COD_MANUTENCAO CodManutencao,
					DESCRICAO Descricao,
					CASE SITUACAO
						WHEN 'A' THEN 'Ativo'
						ELSE 'Inativo'
					END AS TEXTO_SITUACAO
					FROM SCA_CAD_MANUTENCAO_FLEXIBLE";
		}
		/// <summary>
		/// Valida CodManutencaoFlexible
		/// </summary>
		public string PesquisaCodManutencaoFlexible(string codManutencaoFlexible, IDbTransaction transaction = null)
		{
			string comando = @"SELECT COD_MANUTENCAO CodManutencao
					FROM SCA_CAD_MANUTENCAO_FLEXIBLE 
					WHERE COD_MANUTENCAO = :codManutencaoFlexible";

			// A matching row returns the code itself, which lets a caller test whether the code
			// already exists.
			return DbContext.ExecuteScalar<string>(comando, new { codManutencaoFlexible }, transaction);
		}
	}
}
