/*
 * Reads and writes rows of the GMA_PARAMETRO table through the DbContext inherited from
 * BaseModulo. Each method builds a fixed SQL text with colon-prefixed placeholders. It hands that
 * text to DbContext with an object whose members supply the placeholder values, plus an optional
 * IDbTransaction that is passed straight through, so a caller can run several of these calls in
 * one transaction. Read methods return GmaParametroModel instances. Write methods return a
 * Portuguese status message chosen from the affected-row count, and the update and delete methods
 * wrap database errors in BeltaroException.
 */
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.GestaoMateriaisConsumo.Modulos
{
	public class GmaParametroModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context-taking constructor with a null context; how a null context is
        /// handled is left to BaseModulo.
        /// </summary>
        public GmaParametroModulo() : this(null) { }

        public GmaParametroModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Returns every row of GMA_PARAMETRO with no filter. The column aliases give each result
		/// column the same PascalCase name that the write methods use as placeholders, so each
		/// value carries the name of its model member.
		/// </summary>
		public List<GmaParametroModel> ObterListaGmaParametro(IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						PARAMETRO Parametro,
						DIR_ANEXO_COTACAO DirAnexoCotacao,
						DIR_ANEXO_SOLICITACAO DirAnexoSolicitacao,
						DIAS_CONS_NOTA_FISCAL DiasConsNotaFiscal,
						IDENTIFICA_RETIRADA IdentificaRetirada,
						USUARIO_EMAIL UsuarioEmail,
						SENHA_EMAIL SenhaEmail,
						HOST_EMAIL HostEmail,
						PORTA_EMAIL PortaEmail,
						REMETENTE_EMAIL RemetenteEmail,
						SSL_EMAIL SslEmail,
						OFFICE_365_EMAIL Office365Email,
						OBSERVACAO_PEDIDO ObservacaoPedido,
						BLOQUEAR_PEDIDO_SEM_CONDICAO BloquearPedidoSemCondicao,
						SALVAR_ANEXO SalvarAnexo,
						ENTRADA_ALTERNADA EntradaAlternada,
						GERAR_SOLICITACAO_COMPRA GerarSolicitacaoCompra,
						OBRIGA_DESPESA ObrigaDespesa,
						VALORIZACAO_TRANSF ValorizacaoTransf,
						GRUPO Grupo,
						SUB_GRUPO SubGrupo,
						CATEGORIA Categoria,
						UTILIZA_EMPENHO UtilizaEmpenho,
						ORIGEM_PADRAO_OSI OrigemPadraoOsi,
						CONDICAO Condicao,
						TRATAR_PECVEIC_GESTAO TratarPecveicGestao,
						POLITICA_ALC_GESTAO PoliticaAlcGestao
					FROM GMA_PARAMETRO";
			// The query has no placeholders, so an empty anonymous object is passed as the
			// parameter set.
			return DbContext.ObterLista<GmaParametroModel>(sql, new { }, transaction);
		}


		/// <summary>
		/// Looks up one row by key. The SQL reads only the :Parametro placeholder, so only
		/// identificadorRegistro.Parametro affects which row comes back.
		/// </summary>
		public GmaParametroModel ObterRegistroGmaParametro(GmaParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						PARAMETRO Parametro,
						DIR_ANEXO_COTACAO DirAnexoCotacao,
						DIR_ANEXO_SOLICITACAO DirAnexoSolicitacao,
						DIAS_CONS_NOTA_FISCAL DiasConsNotaFiscal,
						IDENTIFICA_RETIRADA IdentificaRetirada,
						USUARIO_EMAIL UsuarioEmail,
						SENHA_EMAIL SenhaEmail,
						HOST_EMAIL HostEmail,
						PORTA_EMAIL PortaEmail,
						REMETENTE_EMAIL RemetenteEmail,
						SSL_EMAIL SslEmail,
						OFFICE_365_EMAIL Office365Email,
						OBSERVACAO_PEDIDO ObservacaoPedido,
						BLOQUEAR_PEDIDO_SEM_CONDICAO BloquearPedidoSemCondicao,
						SALVAR_ANEXO SalvarAnexo,
						ENTRADA_ALTERNADA EntradaAlternada,
						GERAR_SOLICITACAO_COMPRA GerarSolicitacaoCompra,
						OBRIGA_DESPESA ObrigaDespesa,
						VALORIZACAO_TRANSF ValorizacaoTransf,
						GRUPO Grupo,
						SUB_GRUPO SubGrupo,
						CATEGORIA Categoria,
						UTILIZA_EMPENHO UtilizaEmpenho,
						ORIGEM_PADRAO_OSI OrigemPadraoOsi,
						CONDICAO Condicao,
						TRATAR_PECVEIC_GESTAO TratarPecveicGestao,
						POLITICA_ALC_GESTAO PoliticaAlcGestao
					FROM GMA_PARAMETRO 
					WHERE 
						PARAMETRO = :Parametro";
			return DbContext.Obter<GmaParametroModel>(sql, identificadorRegistro, transaction);
		}


		/// <summary>
		/// Selects the same columns with no WHERE clause and a null parameter object, but asks
		/// Obter for a single model instead of a list. Which row is returned when the table holds
		/// several is left to Obter.
		/// </summary>
		public GmaParametroModel ObterRegistroGmaParametro(IDbTransaction transaction = null)
		{
			var sql = $@"SELECT 
						PARAMETRO Parametro,
						DIR_ANEXO_COTACAO DirAnexoCotacao,
						DIR_ANEXO_SOLICITACAO DirAnexoSolicitacao,
						DIAS_CONS_NOTA_FISCAL DiasConsNotaFiscal,
						IDENTIFICA_RETIRADA IdentificaRetirada,
						USUARIO_EMAIL UsuarioEmail,
						SENHA_EMAIL SenhaEmail,
						HOST_EMAIL HostEmail,
						PORTA_EMAIL PortaEmail,
						REMETENTE_EMAIL RemetenteEmail,
						SSL_EMAIL SslEmail,
						OFFICE_365_EMAIL Office365Email,
						OBSERVACAO_PEDIDO ObservacaoPedido,
						BLOQUEAR_PEDIDO_SEM_CONDICAO BloquearPedidoSemCondicao,
						SALVAR_ANEXO SalvarAnexo,
						ENTRADA_ALTERNADA EntradaAlternada,
						GERAR_SOLICITACAO_COMPRA GerarSolicitacaoCompra,
						OBRIGA_DESPESA ObrigaDespesa,
						VALORIZACAO_TRANSF ValorizacaoTransf,
						GRUPO Grupo,
						SUB_GRUPO SubGrupo,
						CATEGORIA Categoria,
						UTILIZA_EMPENHO UtilizaEmpenho,
						ORIGEM_PADRAO_OSI OrigemPadraoOsi,
						CONDICAO Condicao,
						TRATAR_PECVEIC_GESTAO TratarPecveicGestao,
						POLITICA_ALC_GESTAO PoliticaAlcGestao
					FROM GMA_PARAMETRO ";
			return DbContext.Obter<GmaParametroModel>(sql, null, transaction);
		}


		/// <summary>
		/// Inserts a new row, filling every column from the member of registro whose name matches
		/// the placeholder. There is no try/catch here, so any database error reaches the caller
		/// unwrapped, unlike in the update and delete methods.
		/// </summary>
		public string CriaRegistroGmaParametro(GmaParametroModel registro, IDbTransaction transaction = null)
		{
			var sql = $@"INSERT INTO GMA_PARAMETRO (
					PARAMETRO,
					DIR_ANEXO_COTACAO,
					DIR_ANEXO_SOLICITACAO,
					DIAS_CONS_NOTA_FISCAL,
					IDENTIFICA_RETIRADA,
					USUARIO_EMAIL,
					SENHA_EMAIL,
					HOST_EMAIL,
					PORTA_EMAIL,
					REMETENTE_EMAIL,
					SSL_EMAIL,
					OFFICE_365_EMAIL,
					OBSERVACAO_PEDIDO,
					BLOQUEAR_PEDIDO_SEM_CONDICAO,
					SALVAR_ANEXO,
					ENTRADA_ALTERNADA,
					GERAR_SOLICITACAO_COMPRA,
					OBRIGA_DESPESA,
					VALORIZACAO_TRANSF,
					GRUPO,
					SUB_GRUPO,
					CATEGORIA,
					UTILIZA_EMPENHO,
					ORIGEM_PADRAO_OSI,
					CONDICAO,
					TRATAR_PECVEIC_GESTAO,
					POLITICA_ALC_GESTAO)
					VALUES (
					:Parametro,
					:DirAnexoCotacao,
					:DirAnexoSolicitacao,
					:DiasConsNotaFiscal,
					:IdentificaRetirada,
					:UsuarioEmail,
					:SenhaEmail,
					:HostEmail,
					:PortaEmail,
					:RemetenteEmail,
					:SslEmail,
					:Office365Email,
					:ObservacaoPedido,
					:BloquearPedidoSemCondicao,
					:SalvarAnexo,
					:EntradaAlternada,
					:GerarSolicitacaoCompra,
					:ObrigaDespesa,
					:ValorizacaoTransf,
					:Grupo,
					:SubGrupo,
					:Categoria,
					:UtilizaEmpenho,
					:OrigemPadraoOsi,
					:Condicao,
					:TratarPecveicGestao,
					:PoliticaAlcGestao)";
			// Execute's affected-row count picks the message: one or more rows gives the success
			// text, and zero gives the "nothing saved" text. The count itself is not returned.
			var sucesso = DbContext.Execute(sql, registro, transaction) > 0;
			if(sucesso)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Overwrites every column of the row selected by :OriginalParametro, including the key
		/// PARAMETRO, so the key itself can be changed. GmaParametroUpdateModel joins registro's
		/// new values with identificadorRegistro's original key to feed both sets of placeholders.
		/// </summary>
		public string AlteraRegistroGmaParametro(GmaParametroModel registro, GmaParametroBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = $@"UPDATE GMA_PARAMETRO SET 
						PARAMETRO = :Parametro,
						DIR_ANEXO_COTACAO = :DirAnexoCotacao,
						DIR_ANEXO_SOLICITACAO = :DirAnexoSolicitacao,
						DIAS_CONS_NOTA_FISCAL = :DiasConsNotaFiscal,
						IDENTIFICA_RETIRADA = :IdentificaRetirada,
						USUARIO_EMAIL = :UsuarioEmail,
						SENHA_EMAIL = :SenhaEmail,
						HOST_EMAIL = :HostEmail,
						PORTA_EMAIL = :PortaEmail,
						REMETENTE_EMAIL = :RemetenteEmail,
						SSL_EMAIL = :SslEmail,
						OFFICE_365_EMAIL = :Office365Email,
						OBSERVACAO_PEDIDO = :ObservacaoPedido,
						BLOQUEAR_PEDIDO_SEM_CONDICAO = :BloquearPedidoSemCondicao,
						SALVAR_ANEXO = :SalvarAnexo,
						ENTRADA_ALTERNADA = :EntradaAlternada,
						GERAR_SOLICITACAO_COMPRA = :GerarSolicitacaoCompra,
						OBRIGA_DESPESA = :ObrigaDespesa,
						VALORIZACAO_TRANSF = :ValorizacaoTransf,
						GRUPO = :Grupo,
						SUB_GRUPO = :SubGrupo,
						CATEGORIA = :Categoria,
						UTILIZA_EMPENHO = :UtilizaEmpenho,
						ORIGEM_PADRAO_OSI = :OrigemPadraoOsi,
						CONDICAO = :Condicao,
						TRATAR_PECVEIC_GESTAO = :TratarPecveicGestao,
						POLITICA_ALC_GESTAO = :PoliticaAlcGestao
					WHERE
						PARAMETRO = :OriginalParametro";
 			try
			{
				// Example: registro.Parametro = 2 and identificadorRegistro.Parametro = 1 update
				// row 1 and renumber it to 2. If no row has key 1, Execute returns 0 and the
				// "nothing updated" message comes back instead of an error.
				var registrosAfetados = DbContext.Execute(sql, new GmaParametroUpdateModel(registro, identificadorRegistro), transaction) > 0;
				if(registrosAfetados)
					return $"Registro atualizado com sucesso";
				
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as BeltaroException with the full inner exception text
				// appended to the message, and the original exception is not kept as the inner
				// exception.
				throw new ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'GMA_PARAMETRO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
			}
		}

		/// <summary>
		/// Deletes by key, using a throwaway GmaParametroModel only to carry Parametro into the
		/// :Parametro placeholder. The success message embeds the count; for example, one deleted
		/// row gives "1 registro(s) excluído(s) com sucesso".
		/// </summary>
		public string ExcluiRegistroGmaParametro(int Parametro, IDbTransaction transaction = null)
		{
			var sql = $@"DELETE FROM GMA_PARAMETRO WHERE PARAMETRO = :Parametro";
			try
			{
				var registrosAfetados = DbContext.Execute(sql, new GmaParametroModel() { Parametro = Parametro, }, transaction);
				if (registrosAfetados > 0)
					return $"{registrosAfetados} registro(s) excluído(s) com sucesso";

				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				// Wraps the failure with the single-argument BeltaroException constructor and, as
				// in the update method, appends ex.ToString() to the message.
				throw new ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'GMA_PARAMETRO'." + ex.ToString());
			}
		}
	}
}
