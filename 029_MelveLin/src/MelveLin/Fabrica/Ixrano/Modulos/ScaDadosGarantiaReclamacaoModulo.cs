/*
 * Provides create, read, update and delete access to the SCA_DADOS_GARANTIA_RECLAMACAO table
 * through the inherited DbContext. Each method takes an optional transaction and passes it to the
 * database call. Callers supply campaign-type and warranty-nature codes. Before a write,
 * AtualizaId turns those codes into ids using the tipo campanha and natureza garantia modules.
 * Inserts get a generated ID_GARANTIA_RECLAMA. Updates locate the row by its original key, so the
 * key itself can be changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Utils.CNPComponentes;
namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaDadosGarantiaReclamacaoModulo : BaseModulo
	{
        /// <summary>
        /// Used only by AtualizaId, to turn a CodTipoCampanha into an id before a write.
        /// </summary>
        readonly ScaTipoCampanhaModulo moduloTipoCampanha;
        /// <summary>
        /// Used only by AtualizaId, to turn a CodNaturezaGarantia into an id before a write.
        /// </summary>
        readonly ScaNaturezaGarantiaModulo moduloNaturezaGarantia;

        /// <summary>
        /// Used to build the Id model from the Cod model and to generate the next primary key on
        /// insert.
        /// </summary>
        FuncoesGerais funcoesGerais = new FuncoesGerais();

        public ScaDadosGarantiaReclamacaoModulo() : this(null) { }
		public ScaDadosGarantiaReclamacaoModulo(IMelveLinDbContext dbContext) : base(dbContext) 
        {
            // Both helper modules are built from the inherited DbContext property, not from the
            // raw constructor argument.
            moduloTipoCampanha = new ScaTipoCampanhaModulo(DbContext);
            moduloNaturezaGarantia = new ScaNaturezaGarantiaModulo(DbContext);
        }

		/// <summary>
		/// Obter lista de Scadadosgarantiareclamacaomodel
		/// </summary>
		/// <returns>Lista de scadadosgarantiareclamacaomodel</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public List<ScaDadosGarantiaReclamacaoModel> ObterListaScaDadosGarantiaReclamacao(IDbTransaction transaction = null)
		{
			// Reads every row with no filter. Each column alias matches a model property name so
			// the result can be mapped onto it.
			string query = @"SELECT 
						ID_GARANTIA_RECLAMA IdGarantiaReclama,
						ID_GARANTIA IdGarantia,
						LAUDO Laudo,
						DESCRICAO_LAUDO DescricaoLaudo,
						COD_FABRICANTE CodFabricante,
						ID_NATUREZA_GARANTIA IdNaturezaGarantia,
						TESTE_CAMPO TesteCampo,
						CAMPANHA Campanha,
						ID_TIPO_CAMPANHA IdTipoCampanha,
						ID_CGARANTIA IdCgarantia,
						NRO_SERIE_CONJUNTO NroSerieConjunto,
						DEALERFRAS Dealerfras,
						DEALERFRAS_NR DealerfrasNr
					FROM SCA_DADOS_GARANTIA_RECLAMACAO";

			// The empty anonymous object is passed because the query has no parameters.
			return DbContext.ObterLista<ScaDadosGarantiaReclamacaoModel>(query, new {}, transaction);
		}

		/// <summary>
		/// Obter registro da entidade ScaDadosgarantiareclamacao
        /// <param name="registro">Objeto da classe ScaDadosGarantiaReclamacaoIdRequest</param>
		/// </summary>
		/// <returns>ScaDadosGarantiaReclamacaoResult</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public ScaDadosGarantiaReclamacaoResult ObterRegistroScaDadosGarantiaReclamacao(ScaDadosGarantiaReclamacaoIdRequest registro, IDbTransaction transaction = null)
		{
			// The LEFT JOINs return the row even when a related nature, campaign type or assembly
			// record is missing. In that case only the joined code and description fields come
			// back empty. WHERE 1=1 lets the single filter below be appended with "and".
			string query = @"SELECT 
						r.ID_GARANTIA_RECLAMA IdGarantiaReclama,
						r.ID_GARANTIA IdGarantia,
						r.LAUDO Laudo,
						r.DESCRICAO_LAUDO DescricaoLaudo,
						r.COD_FABRICANTE CodFabricante,
						r.ID_NATUREZA_GARANTIA IdNaturezaGarantia,
						ng.COD_NATUREZA_GARANTIA CodNaturezaGarantia,
						ng.DESC_NATUREZA_GARANTIA DesNaturezaGarantia,
						r.TESTE_CAMPO TesteCampo,
						r.CAMPANHA Campanha,
						r.ID_TIPO_CAMPANHA IdTipoCampanha,
						tc.COD_TIPO_CAMPANHA CodTipoCampanha,
						tc.DESC_TIPO_CAMPANHA DesTipoCampanha,
						r.ID_CGARANTIA IdCgarantia,
						cg.COD_CGARANTIA CodCgarantia,
						cg.DESCRICAO_CGARANTIA DesCgarantia,
						r.NRO_SERIE_CONJUNTO NroSerieConjunto,
						r.DEALERFRAS Dealerfras,
						r.DEALERFRAS_NR DealerfrasNr
					FROM SCA_DADOS_GARANTIA_RECLAMACAO r
					LEFT JOIN SCA_NATUREZA_GARANTIA ng ON
						ng.ID_NATUREZA_GARANTIA = r.ID_NATUREZA_GARANTIA 
					LEFT JOIN SCA_CAD_TIPO_CAMPANHA tc ON
						tc.ID_TIPO_CAMPANHA = r.ID_TIPO_CAMPANHA 
					LEFT JOIN SCA_CAD_CONJUNTO_GARANTIA cg ON
						cg.ID_CGARANTIA = r.ID_CGARANTIA
					WHERE 1=1 ";

            // The filter is chosen by key. For example, with IdGarantiaReclama = 0 and IdGarantia
            // = 15, the query filters on r.ID_GARANTIA = 15 instead. Any value of zero or below
            // falls back to IdGarantia.
            if (registro.IdGarantiaReclama > 0)
            {
                query += " and r.ID_GARANTIA_RECLAMA = :IdGarantiaReclama ";
            }
            else
            {
                query += " and r.ID_GARANTIA = :IdGarantia ";
            }

			// The whole request object supplies the named parameters, although only one of them is
			// referenced by the query.
			return DbContext.Obter<ScaDadosGarantiaReclamacaoResult>(query, registro, transaction);
		}

		/// <summary>
		/// Builds the Id model used by the INSERT and UPDATE scripts from the code-based model sent
		/// by the caller.
		/// </summary>
		private ScaDadosGarantiaReclamacaoIdModel AtualizaId(ScaDadosGarantiaReclamacaoCodModel registro, IDbTransaction transaction = null)
		{
			var idModel = funcoesGerais.CopiaSuperficial<ScaDadosGarantiaReclamacaoIdModel>(registro);
            // When a code is null or empty, the id copied from registro is kept unchanged.
            if (!string.IsNullOrEmpty(registro.CodTipoCampanha))
            {
                idModel.IdTipoCampanha = moduloTipoCampanha.ObterIdTipoCampanaha(registro.CodTipoCampanha, transaction);
            }
            // Same rule as the campaign type: a nature code is resolved only when one was
            // supplied.
            if (!string.IsNullOrEmpty(registro.CodNaturezaGarantia))
            {
                idModel.IdNaturezaGarantia = moduloNaturezaGarantia.ObterIdNaturezaGarantia(registro.CodNaturezaGarantia, transaction);
            }
			return idModel;
		}

		/// <summary>
		/// Gravar registro de Sca dados garantia reclamacao
        /// <param name="registro">Objeto da classe ScaDadosGarantiaReclamacaoCodModel</param>
		/// </summary>
		/// <returns>String que indica se o registro foi gravado</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public string CriaRegistroScaDadosGarantiaReclamacao(ScaDadosGarantiaReclamacaoCodModel registro, IDbTransaction transaction = null)
		{
			// Codes must be resolved before the INSERT, because the script binds ids, not codes.
			ScaDadosGarantiaReclamacaoIdModel registroGravacao = AtualizaId(registro, transaction);
			// A null Dealerfras is stored as 'N', so this path never writes a null into
			// DEALERFRAS.
			if (!registroGravacao.Dealerfras.HasValue)
			{
				registroGravacao.Dealerfras = 'N';
			}

			// Any IdGarantiaReclama supplied by the caller is replaced by the generated value,
			// cast to long. This call does not receive the transaction.
			registroGravacao.IdGarantiaReclama = (long)funcoesGerais.BuscaProximoNumero("SCA_DADOS_GARANTIA_RECLAMACAO", "ID_GARANTIA_RECLAMA", 1, "", 0);

			string script = @"INSERT INTO SCA_DADOS_GARANTIA_RECLAMACAO (
					ID_GARANTIA_RECLAMA,
					ID_GARANTIA,
					LAUDO,
					DESCRICAO_LAUDO,
					COD_FABRICANTE,
					ID_NATUREZA_GARANTIA,
					TESTE_CAMPO,
					CAMPANHA,
					ID_TIPO_CAMPANHA,
					ID_CGARANTIA,
					NRO_SERIE_CONJUNTO,
					DEALERFRAS,
					DEALERFRAS_NR)
					VALUES (
					:IdGarantiaReclama,
					:IdGarantia,
					:Laudo,
					:DescricaoLaudo,
					:CodFabricante,
					:IdNaturezaGarantia,
					:TesteCampo,
					:Campanha,
					:IdTipoCampanha,
					:IdCgarantia,
					:NroSerieConjunto,
					:Dealerfras,
					:DealerfrasNr)";

			// Execute returns the number of affected rows. Zero yields the "not recorded" message
			// instead of an exception. Errors from this insert are not wrapped and reach the
			// caller unchanged.
			if (DbContext.Execute(script, registroGravacao, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Altera registro de Sca dados garantia reclamacao
        /// <param name="registro">Objeto da classe ScaDadosGarantiaReclamacaoCodModel</param>
        /// <param name="identificadorRegistro">Objeto que identifica o registro a ser alterado</param>
		/// </summary>
		/// <returns>String que indica se o registro foi alterado</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public string AlteraRegistroScaDadosGarantiaReclamacao(ScaDadosGarantiaReclamacaoCodModel registro, ScaDadosGarantiaReclamacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Same code-to-id translation and Dealerfras default as on create, so both writes
			// store the same shape of data.
			ScaDadosGarantiaReclamacaoIdModel registroGravacao = AtualizaId(registro, transaction);
			if (!registroGravacao.Dealerfras.HasValue)
			{
				registroGravacao.Dealerfras = 'N';
			}

			// The SET list includes ID_GARANTIA_RECLAMA, so an update can move a row to a new key.
			// The WHERE clause uses the key taken from identificadorRegistro.
			string script = @"UPDATE SCA_DADOS_GARANTIA_RECLAMACAO SET 
						ID_GARANTIA_RECLAMA = :IdGarantiaReclama,
						ID_GARANTIA = :IdGarantia,
						LAUDO = :Laudo,
						DESCRICAO_LAUDO = :DescricaoLaudo,
						COD_FABRICANTE = :CodFabricante,
						ID_NATUREZA_GARANTIA = :IdNaturezaGarantia,
						TESTE_CAMPO = :TesteCampo,
						CAMPANHA = :Campanha,
						ID_TIPO_CAMPANHA = :IdTipoCampanha,
						ID_CGARANTIA = :IdCgarantia,
						NRO_SERIE_CONJUNTO = :NroSerieConjunto,
						DEALERFRAS = :Dealerfras,
						DEALERFRAS_NR = :DealerfrasNr
					WHERE
						ID_GARANTIA_RECLAMA = :OriginalIdGarantiaReclama";

			try
			{
				// The update model merges the new values with the original key from
				// identificadorRegistro, which supplies :OriginalIdGarantiaReclama.
				if (DbContext.Execute(script, new ScaDadosGarantiaReclamacaoUpdateModel(registroGravacao, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				// A key that matches no row is reported through the message, not as an error.
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any database failure is rethrown as BeltaroException, with the full text of the
				// original exception appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_DADOS_GARANTIA_RECLAMACAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada."+ex.ToString());
			}
		}

		/// <summary>
		/// Exclui registro de Sca dados garantia reclamacao
        /// <param name="IdGarantiaReclama">IdGarantiaReclama</param>
		/// </summary>
		/// <returns>String que indica se o registro foi excluído</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public string ExcluiRegistroScaDadosGarantiaReclamacao(Int64 IdGarantiaReclama, IDbTransaction transaction = null)
		{
			// Deletes by primary key only, so at most the single row with that id is targeted.
			string script = @"DELETE FROM SCA_DADOS_GARANTIA_RECLAMACAO WHERE ID_GARANTIA_RECLAMA = :IdGarantiaReclama";
			try
			{
				int retorno = DbContext.Execute(script, new  ScaDadosGarantiaReclamacaoModel {IdGarantiaReclama = IdGarantiaReclama}, transaction);

				if (retorno > 0)
				{
					// The message includes the affected-row count. For example, 1 gives "1
					// registro(s) excluído(s) com sucesso".
					return retorno.ToString() + " registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				// As with update, the database error text is appended to the message of the
				// BeltaroException.
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_DADOS_GARANTIA_RECLAMACAO'."+ex.ToString());
			}
		}
	}
}
