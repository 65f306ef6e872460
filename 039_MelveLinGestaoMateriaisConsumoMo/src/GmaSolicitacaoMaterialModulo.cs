/*
 * Performs create, read, update and delete on GMA_SOLICITACAO_MATERIAL rows, each identified by
 * the composite key NRO_SOLICITACAO, MATERIAL and LANCAMENTO. One further update writes fixed
 * SITUACAO and TIPO_SOLICITACAO values and a cotacao onto a single row. Every SQL text uses colon
 * placeholders filled from the passed object and runs through the inherited DbContext, with the
 * optional transaction handed along. Read methods return models, and the generic write methods
 * return status messages based on the affected-row count. The update and delete methods wrap
 * failures in BeltaroException.
 */
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.GestaoMateriaisConsumo.Modulos
{
	public class GmaSolicitacaoMaterialModulo : BaseModulo
    {
		public GmaSolicitacaoMaterialModulo() : this(null) { }

		public GmaSolicitacaoMaterialModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Returns the whole table with no filter. The column aliases match the placeholder names
		/// used by the write methods.
		/// </summary>
		public List<GmaSolicitacaoMaterialModel> ObterListaGmaSolicitacaoMaterial(IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						NRO_SOLICITACAO NroSolicitacao,
						MATERIAL Material,
						LANCAMENTO Lancamento,
						DESCRICAO_ADICIONAL DescricaoAdicional,
						TIPO_SOLICITACAO TipoSolicitacao,
						SITUACAO Situacao,
						QTD_SOLICITADA QtdSolicitada,
						VALOR_UNITARIO ValorUnitario,
						FORNECEDOR Fornecedor,
						OBRIGATORIEDADE Obrigatoriedade,
						COTACAO Cotacao,
						COTACAO_LANCAMENTO CotacaoLancamento,
						CONTRATO Contrato,
						APROVADOR Aprovador,
						DTA_APROVACAO DtaAprovacao,
						OBSERVACAO Observacao,
						CONVENIO Convenio,
						APRESENTACAO Apresentacao,
						USUARIO_CANCELAMENTO UsuarioCancelamento,
						DTA_CANCELAMENTO DtaCancelamento,
						APROVADOR_AVALIACAO AprovadorAvaliacao,
						DTA_APROVACAO_AVALIACAO DtaAprovacaoAvaliacao,
						QTD_FINAL QtdFinal
					FROM GMA_SOLICITACAO_MATERIAL";
			return DbContext.ObterLista<GmaSolicitacaoMaterialModel>(sql, new { }, transaction);
		}


		/// <summary>
		/// All three key parts must match. The SQL reads only NroSolicitacao, Material and
		/// Lancamento from identificadorRegistro.
		/// </summary>
		public GmaSolicitacaoMaterialModel ObterRegistroGmaSolicitacaoMaterial(GmaSolicitacaoMaterialBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						NRO_SOLICITACAO NroSolicitacao,
						MATERIAL Material,
						LANCAMENTO Lancamento,
						DESCRICAO_ADICIONAL DescricaoAdicional,
						TIPO_SOLICITACAO TipoSolicitacao,
						SITUACAO Situacao,
						QTD_SOLICITADA QtdSolicitada,
						VALOR_UNITARIO ValorUnitario,
						FORNECEDOR Fornecedor,
						OBRIGATORIEDADE Obrigatoriedade,
						COTACAO Cotacao,
						COTACAO_LANCAMENTO CotacaoLancamento,
						CONTRATO Contrato,
						APROVADOR Aprovador,
						DTA_APROVACAO DtaAprovacao,
						OBSERVACAO Observacao,
						CONVENIO Convenio,
						APRESENTACAO Apresentacao,
						USUARIO_CANCELAMENTO UsuarioCancelamento,
						DTA_CANCELAMENTO DtaCancelamento,
						APROVADOR_AVALIACAO AprovadorAvaliacao,
						DTA_APROVACAO_AVALIACAO DtaAprovacaoAvaliacao,
						QTD_FINAL QtdFinal
					FROM GMA_SOLICITACAO_MATERIAL 
					WHERE 
						NRO_SOLICITACAO = :NroSolicitacao
					AND MATERIAL = :Material
					AND LANCAMENTO = :Lancamento";
			return DbContext.Obter<GmaSolicitacaoMaterialModel>(sql, identificadorRegistro, transaction);
		}


		/// <summary>
		/// Inserts one row with every column bound by name from registro. Database errors are not
		/// caught here.
		/// </summary>
		public string CriaRegistroGmaSolicitacaoMaterial(GmaSolicitacaoMaterialModel registro, IDbTransaction transaction = null)
		{
			var sql = $@"INSERT INTO GMA_SOLICITACAO_MATERIAL (
					NRO_SOLICITACAO,
					MATERIAL,
					LANCAMENTO,
					DESCRICAO_ADICIONAL,
					TIPO_SOLICITACAO,
					SITUACAO,
					QTD_SOLICITADA,
					VALOR_UNITARIO,
					FORNECEDOR,
					OBRIGATORIEDADE,
					COTACAO,
					COTACAO_LANCAMENTO,
					CONTRATO,
					APROVADOR,
					DTA_APROVACAO,
					OBSERVACAO,
					CONVENIO,
					APRESENTACAO,
					USUARIO_CANCELAMENTO,
					DTA_CANCELAMENTO,
					APROVADOR_AVALIACAO,
					DTA_APROVACAO_AVALIACAO,
					QTD_FINAL)
					VALUES (
					:NroSolicitacao,
					:Material,
					:Lancamento,
					:DescricaoAdicional,
					:TipoSolicitacao,
					:Situacao,
					:QtdSolicitada,
					:ValorUnitario,
					:Fornecedor,
					:Obrigatoriedade,
					:Cotacao,
					:CotacaoLancamento,
					:Contrato,
					:Aprovador,
					:DtaAprovacao,
					:Observacao,
					:Convenio,
					:Apresentacao,
					:UsuarioCancelamento,
					:DtaCancelamento,
					:AprovadorAvaliacao,
					:DtaAprovacaoAvaliacao,
					:QtdFinal)";
			// Any positive affected count yields the success text, and zero yields the "nothing
			// saved" text.
			var sucesso = DbContext.Execute(sql, registro, transaction) > 0;
			if(sucesso)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Rewrites every column of the row found by the three Original* placeholders, key parts
		/// included, so a row can be moved to a new key. GmaSolicitacaoMaterialUpdateModel merges
		/// the new values from registro with the old key from identificadorRegistro.
		/// </summary>
		public string AlteraRegistroGmaSolicitacaoMaterial(GmaSolicitacaoMaterialModel registro, GmaSolicitacaoMaterialBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = $@"UPDATE GMA_SOLICITACAO_MATERIAL SET 
						NRO_SOLICITACAO = :NroSolicitacao,
						MATERIAL = :Material,
						LANCAMENTO = :Lancamento,
						DESCRICAO_ADICIONAL = :DescricaoAdicional,
						TIPO_SOLICITACAO = :TipoSolicitacao,
						SITUACAO = :Situacao,
						QTD_SOLICITADA = :QtdSolicitada,
						VALOR_UNITARIO = :ValorUnitario,
						FORNECEDOR = :Fornecedor,
						OBRIGATORIEDADE = :Obrigatoriedade,
						COTACAO = :Cotacao,
						COTACAO_LANCAMENTO = :CotacaoLancamento,
						CONTRATO = :Contrato,
						APROVADOR = :Aprovador,
						DTA_APROVACAO = :DtaAprovacao,
						OBSERVACAO = :Observacao,
						CONVENIO = :Convenio,
						APRESENTACAO = :Apresentacao,
						USUARIO_CANCELAMENTO = :UsuarioCancelamento,
						DTA_CANCELAMENTO = :DtaCancelamento,
						APROVADOR_AVALIACAO = :AprovadorAvaliacao,
						DTA_APROVACAO_AVALIACAO = :DtaAprovacaoAvaliacao,
						QTD_FINAL = :QtdFinal
					WHERE
						NRO_SOLICITACAO = :OriginalNroSolicitacao
					AND MATERIAL = :OriginalMaterial
					AND LANCAMENTO = :OriginalLancamento";
 			try
			{
				// Example: key (10, 7, 1) in identificadorRegistro and Lancamento = 2 in registro
				// move the row to (10, 7, 2). A key with no matching row gives 0 and the "nothing
				// updated" message.
				var registrosAfetados = DbContext.Execute(sql, new GmaSolicitacaoMaterialUpdateModel(registro, identificadorRegistro), transaction) > 0;
				if(registrosAfetados)
					return $"Registro atualizado com sucesso";
				
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Rethrows as BeltaroException with the inner exception text appended to the
				// message.
				throw new ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'GMA_SOLICITACAO_MATERIAL'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
			}
		}

		/// <summary>
		/// Deletes by the full composite key, using a throwaway model only to carry the three key
		/// values. The success text includes the affected count.
		/// </summary>
		public string ExcluiRegistroGmaSolicitacaoMaterial(int NroSolicitacao, int Material, int Lancamento, IDbTransaction transaction = null)
		{
			var sql = $@"DELETE FROM GMA_SOLICITACAO_MATERIAL WHERE NRO_SOLICITACAO = :NroSolicitacao
					AND MATERIAL = :Material
					AND LANCAMENTO = :Lancamento";
			try
			{
				var registrosAfetados = DbContext.Execute(sql, new GmaSolicitacaoMaterialModel() { NroSolicitacao = NroSolicitacao, Material = Material, Lancamento = Lancamento, }, transaction);
				if (registrosAfetados > 0)
					return $"{registrosAfetados} registro(s) excluído(s) com sucesso";

				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				// Wraps the failure like the update method does, but through the one-argument
				// constructor.
				throw new ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'GMA_SOLICITACAO_MATERIAL'." + ex.ToString());
			}
		}

		/// <summary>
		/// Sets SITUACAO to 5, TIPO_SOLICITACAO to 3 and QTD_SOLICITADA to 1 on one row, and stores
		/// cotacao and valRetorno as its COTACAO and VALOR_UNITARIO. The :lancamento placeholder
		/// serves both COTACAO_LANCAMENTO and the key filter, so the row's COTACAO_LANCAMENTO
		/// always equals its own LANCAMENTO. A null valRetorno is passed through as the parameter
		/// value.
		/// </summary>
		public void AtualizarSolicitacaoMaterialAprovacaoPropostaGerencial(int nroSolicitacao, int material, int lancamento, int cotacao, double? valRetorno, IDbTransaction transaction = null)
		{
			string sql = 
				@"UPDATE GMA_SOLICITACAO_MATERIAL
                               SET SITUACAO = 5,
                                   TIPO_SOLICITACAO = 3,
                                   COTACAO = :cotacao,
                                   COTACAO_LANCAMENTO = :lancamento,
                                   QTD_SOLICITADA = 1,
                                   VALOR_UNITARIO = :valRetorno
                             WHERE NRO_SOLICITACAO = :nroSolicitacao 
                               AND MATERIAL = :material
                               AND LANCAMENTO = :lancamento";

			// The affected count is discarded and nothing is caught, so a key that matches no row
			// passes silently and a database error reaches the caller unwrapped. Example: key (10,
			// 7, 2), cotacao 40 and valRetorno 150.0 leave that row with COTACAO 40,
			// COTACAO_LANCAMENTO 2, QTD_SOLICITADA 1 and VALOR_UNITARIO 150.0.
			DbContext.Execute(sql, new {material, lancamento, cotacao, valRetorno, nroSolicitacao }, transaction);
		}
	}
}
