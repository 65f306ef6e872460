/*
 * Reads and writes rows of the FRA_PARAMETRO table through the DbContext inherited from
 * BaseModulo, one SQL statement per method, with colon-prefixed named parameters bound from the
 * properties of the object passed in and column aliases that match the model's property names.
 * Single-row read, update and delete share one rule for choosing the WHERE clause: a positive
 * IdFraParam selects by that key, otherwise the pair Empresa and Revenda is used. Inserts take
 * their key from FuncoesGerais just before executing. Three further lookups by Empresa and Revenda
 * report whether the integration is active and return the communication settings, joined to
 * GER_REVENDA for the CNPJ.
 */
using MelveLin.DTO.Models.Tordavo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Tordavo.Modulos
{
	/// <summary>
	/// Every method accepts an optional transaction and hands it straight to DbContext, so callers
	/// can group several of these statements in one unit of work.
	/// </summary>
	public class FraParametroModulo : BaseModulo
	{
		/// <summary>
		/// Executa o construtor da classe base e atribui a variável global a classe de funcoes gerais
		/// </summary>
		public FraParametroModulo() : this(null)
		{
		}
		/// <summary>
		/// Used only by CriaRegistroFraParametro to obtain the next ID_FRA_PARAM value.
		/// </summary>
		readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
		public FraParametroModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

        /// <summary>
        /// Obtém uma Lista de FraParametroModel com seus resultados
        /// 
        /// </summary>
        /// <returns>List<FraParametroModel></returns>
        public List<FraParametroModel> ObterListaFraParametro(IDbTransaction transaction = null)
		{
			// No filter is applied: every row of the table comes back, one FraParametroModel per
			// row, each alias naming the property it fills.
			string sql = $@"SELECT 
						ID_FRA_PARAM IdFraParam,
						EMPRESA Empresa,
						REVENDA Revenda,
						ATIVO Ativo,
						MERCADOID Mercadoid,
						GRANT_TYPE GrantType,
						CLIENT_ID ClientId,
						CLIENT_SECRET ClientSecret,
						AZURE_FUNCTIONS_URL AzureFunctionsUrl,
						AZURE_FUNCTIONS_KEY AzureFunctionsKey,
						PAGE_SIZE_CONSULTA_API PageSizeConsultaApi,
						ESPECIFICACAOID_NCM EspecificacaoIdNcm,
						ESPECIFICACAOID_EAN EspecificacaoIdEan,
						PECA_MARCA PecaMarca,
						PECA_GRUPO PecaGrupo,
						PECA_CATEGORIA PecaCategoria,
						PECA_GRUPO_DESCONTO PecaGrupoDesconto,
						PECA_DESCRICAO PecaDescricao,
						PECA_PRECO PecaPreco,
						PECA_QTD PecaQtd,
						PECA_PESO PecaPeso,
						PECA_CODIGO_TRIBUTACAO_E PecaCodigoTributacaoE,
						PECA_CODIGO_TRIBUTACAO_S PecaCodigoTributacaoS,
						PEC_COD_SEGMENTO_NCM PecCodSegmentoNcm,
						GRANT_TYPE_V1 GrantTypeV1,
						CLIENT_ID_V1 ClientIdV1,
						CLIENT_SECRET_V1 ClientSecretV1,
						MARCA_PADRAO MarcaPadrao,
						GRUPO_PADRAO GrupoPadrao
					FROM FRA_PARAMETRO";

			// The empty anonymous object is passed because the statement has no parameters.
			return DbContext.ObterLista<FraParametroModel>(sql,new {}, transaction);
		}

        /// <summary>
        /// Obtém um registro correspondente a FraParametroModel
        /// </summary>
        /// <returns>FraParametroModel</returns>
        public FraParametroModel ObterRegistroFraParametro(FraParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The statement ends in WHERE on purpose and is completed below with one of two
			// conditions.
			string sql = $@"SELECT 
						ID_FRA_PARAM IdFraParam,
						EMPRESA Empresa,
						REVENDA Revenda,
						ATIVO Ativo,
						MERCADOID Mercadoid,
						GRANT_TYPE GrantType,
						CLIENT_ID ClientId,
						CLIENT_SECRET ClientSecret,
						AZURE_FUNCTIONS_URL AzureFunctionsUrl,
						AZURE_FUNCTIONS_KEY AzureFunctionsKey,
						PAGE_SIZE_CONSULTA_API PageSizeConsultaApi,
						ESPECIFICACAOID_NCM EspecificacaoIdNcm,
						ESPECIFICACAOID_EAN EspecificacaoIdEan,
						PECA_MARCA PecaMarca,
						PECA_GRUPO PecaGrupo,
						PECA_CATEGORIA PecaCategoria,
						PECA_GRUPO_DESCONTO PecaGrupoDesconto,
						PECA_DESCRICAO PecaDescricao,
						PECA_PRECO PecaPreco,
						PECA_QTD PecaQtd,
						PECA_PESO PecaPeso,
						PECA_CODIGO_TRIBUTACAO_E PecaCodigoTributacaoE,
						PECA_CODIGO_TRIBUTACAO_S PecaCodigoTributacaoS,
						PEC_COD_SEGMENTO_NCM PecCodSegmentoNcm,
						GRANT_TYPE_V1 GrantTypeV1,
						CLIENT_ID_V1 ClientIdV1,
						CLIENT_SECRET_V1 ClientSecretV1,
						MARCA_PADRAO MarcaPadrao,
						GRUPO_PADRAO GrupoPadrao
					FROM FRA_PARAMETRO 
					WHERE ";
			// Key choice, e.g. IdFraParam = 7 gives ID_FRA_PARAM = :IdFraParam, while IdFraParam =
			// 0 with Empresa = 1 and Revenda = 2 gives EMPRESA = :Empresa AND REVENDA = :Revenda
			// bound to 1 and 2; a zero or negative id therefore requires Empresa and Revenda to be
			// filled.
			if ( identificadorRegistro.IdFraParam > 0 )
				sql	+= " ID_FRA_PARAM = :IdFraParam ";
			else
				sql += " EMPRESA= :Empresa AND REVENDA= :Revenda";
			 
			// The identifier itself is the parameter object, so its property names must match the
			// parameter names of whichever condition was chosen.
			return DbContext.Obter<FraParametroModel>(sql,identificadorRegistro, transaction);
		}

        /// <summary>
        /// Cria um registro do tipo FraParametroModel conforme suas especificações.
        /// </summary>
        /// <param name="registro">FraParametroModel</param>
        public string CriaRegistroFraParametro(FraParametroModel registro, IDbTransaction transaction = null)
		{
			// Every column is written, including ID_FRA_PARAM, whose value is set on registro just
			// before execution.
			string sql = $@"INSERT INTO FRA_PARAMETRO (
						ID_FRA_PARAM,
						EMPRESA,
						REVENDA,
						ATIVO,
						MERCADOID,
						GRANT_TYPE,
						CLIENT_ID,
						CLIENT_SECRET,
						AZURE_FUNCTIONS_URL,
						AZURE_FUNCTIONS_KEY,
						PAGE_SIZE_CONSULTA_API,
						ESPECIFICACAOID_NCM,
						ESPECIFICACAOID_EAN,
						PECA_MARCA,
						PECA_GRUPO,
						PECA_CATEGORIA,
						PECA_GRUPO_DESCONTO,
						PECA_DESCRICAO,
						PECA_PRECO,
						PECA_QTD,
						PECA_PESO,
						PECA_CODIGO_TRIBUTACAO_E,
						PECA_CODIGO_TRIBUTACAO_S,
						PEC_COD_SEGMENTO_NCM,
						GRANT_TYPE_V1,
						CLIENT_ID_V1,
						CLIENT_SECRET_V1,
						MARCA_PADRAO,
						GRUPO_PADRAO)
					VALUES (
						:IdFraParam,
						:Empresa,
						:Revenda,
						:Ativo,
						:Mercadoid,
						:GrantType,
						:ClientId,
						:ClientSecret,
						:AzureFunctionsUrl,
						:AzureFunctionsKey,
						:PageSizeConsultaApi,
						:EspecificacaoIdNcm,
						:EspecificacaoIdEan,
						:PecaMarca,
						:PecaGrupo,
						:PecaCategoria,
						:PecaGrupoDesconto,
						:PecaDescricao,
						:PecaPreco,
						:PecaQtd,
						:PecaPeso,
						:PecaCodigoTributacaoE,
						:PecaCodigoTributacaoS,
						:PecCodSegmentoNcm,
						:GrantTypeV1,
						:ClientIdV1,
						:ClientSecretV1,
						:MarcaPadrao,
						:GrupoPadrao)";

			// Any IdFraParam supplied by the caller is overwritten here, and the generated value
			// stays on registro after the call, so the caller can read it even though only a
			// message is returned.
			registro.IdFraParam =  funcoesGerais.BuscaProximoNumero("FRA_PARAMETRO", "ID_FRA_PARAM", 1, "", 0);

			// The outcome is reported as a text message, not a count or exception; a statement
			// that affects no rows yields the second message.
			if (DbContext.Execute(sql, registro, transaction) > 0)
				return "Registro gravado com sucesso";
			
			return "Nenhum registro foi gravado";
		}

        /// <summary>
        /// Atualiza um registro existente correspondente a um objeto da classe FraParametroModel
        /// </summary>
        /// <param name="registro">FraParametroModel</param>
        public string AlteraRegistroFraParametro(FraParametroModel registro, FraParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// ID_FRA_PARAM is not among the SET columns, so this update never changes the key; the
			// WHERE condition is appended below.
			string sql = $@"UPDATE FRA_PARAMETRO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ATIVO = :Ativo,
						MERCADOID = :Mercadoid,
						GRANT_TYPE = :GrantType,
						CLIENT_ID = :ClientId,
						CLIENT_SECRET = :ClientSecret,
						AZURE_FUNCTIONS_URL = :AzureFunctionsUrl,
						AZURE_FUNCTIONS_KEY = :AzureFunctionsKey,
						PAGE_SIZE_CONSULTA_API = :PageSizeConsultaApi,
						ESPECIFICACAOID_NCM = :EspecificacaoIdNcm,
						ESPECIFICACAOID_EAN = :EspecificacaoIdEan,
						PECA_MARCA = :PecaMarca,
						PECA_GRUPO = :PecaGrupo,
						PECA_CATEGORIA = :PecaCategoria,
						PECA_GRUPO_DESCONTO = :PecaGrupoDesconto,
						PECA_DESCRICAO = :PecaDescricao,
						PECA_PRECO = :PecaPreco,
						PECA_QTD = :PecaQtd,
						PECA_PESO = :PecaPeso,
						PECA_CODIGO_TRIBUTACAO_E = :PecaCodigoTributacaoE,
						PECA_CODIGO_TRIBUTACAO_S = :PecaCodigoTributacaoS,
						PEC_COD_SEGMENTO_NCM = :PecCodSegmentoNcm,
						GRANT_TYPE_V1 = :GrantTypeV1,
						CLIENT_ID_V1 = :ClientIdV1,
						CLIENT_SECRET_V1 = :ClientSecretV1,
						MARCA_PADRAO = :MarcaPadrao,
						GRUPO_PADRAO = :GrupoPadrao
					WHERE ";
			
			// With a known key the row is located by the parameter :OriginalIdFraParam, so the
			// object built at the Execute call must expose a property of that name.
			if ( identificadorRegistro.IdFraParam > 0 )
				sql	+= " ID_FRA_PARAM = :OriginalIdFraParam ";
			else
			{
				// Positive Empresa and Revenda from the identifier replace those on registro
				// before it is wrapped for binding, while a zero keeps registro's own value;
				// registro is the caller's object, so the caller sees the replaced values
				// afterwards.
				sql 	+= " EMPRESA= :Empresa AND REVENDA= :Revenda";
				if ( identificadorRegistro.Empresa > 0 )
					registro.Empresa	= identificadorRegistro.Empresa;
				if ( identificadorRegistro.Revenda > 0 )
					registro.Revenda	= identificadorRegistro.Revenda;
			}
			try
			{
				// Any database failure is rethrown as BeltaroException, with the original
				// exception's full text appended to a message pointing at table locks or foreign
				// keys.
				if (DbContext.Execute(sql, new FraParametroUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
			}
			catch (System.Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'FRA_PARAMETRO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
			}

			// Reached when the condition matched no row.
			return "Nenhum registro foi atualizado";
		}

        /// <summary>
        /// Deleta um registro existente correspondente a um objeto da FraParametroModel
        /// </summary>
        public string ExcluiRegistroFraParametro(FraParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Uses the same key rule as ObterRegistroFraParametro; in the Empresa/Revenda branch
			// every row with that pair is deleted, which is why the count is reported.
			string sql = $@"DELETE FROM FRA_PARAMETRO 
				WHERE ";
			if ( identificadorRegistro.IdFraParam > 0 )
				sql	+= " ID_FRA_PARAM = :IdFraParam ";
			else
				sql += " EMPRESA= :Empresa AND REVENDA= :Revenda";
			
			try
			{
				// result is the affected-row count, e.g. 2 deleted rows give "2 registro(s)
				// excluído(s) com sucesso".
				int result = DbContext.Execute(sql, identificadorRegistro, transaction);
				if (result > 0)
					return $"{result.ToString()} registro(s) excluído(s) com sucesso";
			}
			catch (System.Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'FRA_PARAMETRO'." + ex.ToString());
			}
			return "Nenhum registro foi excluído.";
		}

		/// <summary>
		/// Retorna se utiliza ou não o catálogo de peças
		/// </summary>
		/// <returns>Retorna se utiliza ou não o catálogo de peças</returns>
		public bool UtilizaIntegracaoTordavo(int empresa, int revenda, IDbTransaction transaction = null)
		{
			// Only rows whose ATIVO is 'S' match, so a configured but inactive pair counts as not
			// used.
			string sql = $@"SELECT 1 
						FROM FRA_PARAMETRO 
						WHERE EMPRESA= :Empresa AND REVENDA= :Revenda
						  AND ATIVO = 'S'";
			try
			{
				// A FraParametroModel serves only to carry Empresa and Revenda as parameters; true
				// is returned when the scalar read is greater than zero, which the constant 1 of a
				// matching row satisfies.
				return DbContext.ObterScalar<int>(sql, new FraParametroModel{
					Empresa = empresa,
					Revenda = revenda
				}, transaction) > 0;

			}
			catch (System.Exception ex)
			{
				// Failures are wrapped in BeltaroException with the original exception text
				// appended.
				throw new BeltaroException($"Erro verificar Integração no Catálogo de peças " + ex.ToString());
			}
		}

		/// <summary>
		/// Retorna os dados de comunicação do catálogo de peças
		/// </summary>
		/// <returns>Retorna os dados de comunicação do catálogo de peças</returns>
		public FraParametroComunicacao ObterParametrosComunicacaoTordavo(int empresa, int revenda, IDbTransaction transaction = null)
		{
			try
			{
				// The INNER JOIN with GER_REVENDA supplies the CNPJ, so a parameter row with no
				// matching GER_REVENDA row is not returned.
				string sql = $@"SELECT 
						p.EMPRESA Empresa,
						p.REVENDA Revenda,
						r.CNPJ Cnpj,
						p.MERCADOID Mercadoid,
						p.GRANT_TYPE GrantType,
						p.CLIENT_ID ClientId,
						p.CLIENT_SECRET ClientSecret,
						p.AZURE_FUNCTIONS_URL AzureFunctionsUrl,
						p.AZURE_FUNCTIONS_KEY AzureFunctionsKey,
						p.PAGE_SIZE_CONSULTA_API PageSizeConsultaApi,
						p.GRANT_TYPE_V1 GrantTypeV1,
						p.CLIENT_ID_V1 ClientIdV1,
						p.CLIENT_SECRET_V1 ClientSecretV1
					FROM FRA_PARAMETRO  p
					INNER JOIN GER_REVENDA r ON
						p.EMPRESA = r.EMPRESA AND
						p.REVENDA = r.REVENDA
					WHERE p.EMPRESA= :Empresa AND p.REVENDA= :Revenda";

				return DbContext.Obter<FraParametroComunicacao>(sql, new { Empresa = empresa, Revenda = revenda}, transaction);
			}
			catch (System.Exception ex)
			{
				throw new BeltaroException($"Erro ao obter parâmetros de comunicação não encontrado no Catálogo de peças " + ex.ToString());
			}
		}

        /// <summary>
        /// Retorna se integraçao está ativa ou não na Empresa e Revenda informada
        /// </summary>
        public bool IsActiveIntegracaoTordavo(int empresa, int revenda, IDbTransaction? transaction = null)
        {
            // Unlike UtilizaIntegracaoTordavo, this reads ATIVO itself and compares it in code.
            var sql = @$"SELECT ATIVO
							FROM FRA_PARAMETRO
							WHERE EMPRESA = :empresa 
							AND REVENDA = :revenda";
            // The lowercase parameters :empresa and :revenda bind from the anonymous object's
            // property names; only the exact character 'S' yields true, any other value, lowercase
            // 's' included, yields false, and exceptions here are not wrapped.
            return DbContext.ObterScalar<char>(sql, new { empresa, revenda }, transaction) == 'S' ? true : false;
        }
	}
}
