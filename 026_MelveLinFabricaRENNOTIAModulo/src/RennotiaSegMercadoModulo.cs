/*
 * Reads and writes market-segment rows for a company and dealer pair: the segment URL comes from
 * RENNOTIA_PARAMETRO, single rows are checked or inserted by id, and active rows are listed for
 * selection. Colon placeholders are bound by name from the object passed in.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using System.Data;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Fabrica.RENNOTIA.Modulo {
	public class RennotiaSegMercadoModulo : BaseModulo {

		public RennotiaSegMercadoModulo( IMelveLinDbContext dbContext ) : base( dbContext ) {
		}

		/// <summary>
		/// Obtém a URL da configuração RENNOTIA da concessionária.
		/// </summary>
		/// <param name="request">Os parâmetros de busca.</param>
		/// <returns>A URL.</returns>
		public string ObterUrl ( RennotiaParametroAgendamentoSegMercadoModel request ) {

			string command =

				@"SELECT P.URL_SEG_MERCADO FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

			// Empresa and Revenda are taken from the request's properties of the same name.
			return DbContext.ExecuteScalar<string> ( command, request );

		}

		public bool RemoverRegistro ( RennotiaSegMercadoModel registro ) {

			// A null model or a blank id returns true without querying.
			if( registro == null || string.IsNullOrWhiteSpace( registro.IdSegMercado ) ) {
				return true;
			}

			var command =

					@"SELECT 1 FROM RENNOTIA_SEG_MERCADO M WHERE M.ID_SEG_MERCADO = :IdSegMercado";

			int? id = this.DbContext.ExecuteScalar<int?> ( command, registro );

			// True only if a row with that id exists; null or any other value gives false.
			return id == 1;

		}

		public string CriarRegistro ( RennotiaSegMercadoModel registro, IDbTransaction transaction ) {

			if( registro == null || string.IsNullOrWhiteSpace( registro.IdSegMercado ) ) {
				return "Nenhum registro foi gravado, parâmetros inválidos.";
			}

			var command =

					@"INSERT INTO RENNOTIA_SEG_MERCADO (
							ID_SEG_MERCADO,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdSegMercado,
							:Empresa,
							:Revenda,
							:Situacao,
							:Descricao,
							:DataCriacao,
							:DataImportacao)";

			// Uses the caller's transaction, so commit or rollback is left to the caller.
			if( this.DbContext.Execute ( command, registro, transaction ) > 0 ) {
				return "Registro gravado com sucesso.";
			}

			return "Nenhum registro foi gravado.";
		}

		public List<TipoGenericoModel> ObterLista ( int Empresa, int Revenda ) {

			// A null SITUACAO counts as active, and the uppercase LIKE accepts any status that
			// begins with ATIVO, such as 'ativo'.
			var command =

					@"SELECT M.ID_SEG_MERCADO Codigo, M.DESCRICAO Descricao 
                        FROM RENNOTIA_SEG_MERCADO M 
                        WHERE UPPER ( COALESCE( M.SITUACAO, 'ATIVO' ) ) LIKE 'ATIVO%'
	                        AND M.EMPRESA = :Empresa
	                        AND M.REVENDA = :Revenda
                        ORDER BY M.DESCRICAO ";

			// The aliases Codigo and Descricao map the columns onto the generic model.
			var data = this.DbContext.ObterLista<TipoGenericoModel> ( command, new { Empresa, Revenda } );

			return data;
		}

	}

}
