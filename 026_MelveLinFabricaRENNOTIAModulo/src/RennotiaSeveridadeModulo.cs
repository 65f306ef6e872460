/*
 * Handles severity rows for a company and dealer pair: it reads the severity URL from
 * RENNOTIA_PARAMETRO, checks or inserts one row by id, and lists active rows sorted by
 * description. Every query binds its colon placeholders by name from the object passed in.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using System.Data;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Fabrica.RENNOTIA.Modulo {
	public class RennotiaSeveridadeModulo : BaseModulo {

		public RennotiaSeveridadeModulo ( IMelveLinDbContext dbContext ) : base( dbContext ) {
		}

		/// <summary>
		/// Obtém a URL da configuração RENNOTIA da concessionária.
		/// </summary>
		/// <param name="request">Os parâmetros de busca.</param>
		/// <returns>A URL.</returns>
		public string ObterUrl ( RennotiaParametroAgendamentoSeveridadeModel request ) {

			string command =

				@"SELECT P.URL_SEVERIDADE FROM RENNOTIA_PARAMETRO P WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

			// The request supplies Empresa and Revenda through matching property names.
			return DbContext.ExecuteScalar<string> ( command, request );

		}

		public bool RemoverRegistro ( RennotiaSeveridadeModel registro ) {

			// With no model or a blank id, the method answers true and skips the lookup.
			if( registro == null || string.IsNullOrWhiteSpace( registro.IdSeveridade ) ) {
				return true;
			}

			var command =

					@"SELECT 1 FROM RENNOTIA_SEVERIDADE M WHERE M.ID_SEVERIDADE = :IdSeveridade";

			int? id = this.DbContext.ExecuteScalar<int?> ( command, registro );

			// Any result other than 1, including null, gives false.
			return id == 1;

		}

		public string CriarRegistro ( RennotiaSeveridadeModel registro, IDbTransaction transaction ) {

			if( registro == null || string.IsNullOrWhiteSpace( registro.IdSeveridade ) ) {
				return "Nenhum registro foi gravado, parâmetros inválidos.";
			}

			var command =

					@"INSERT INTO RENNOTIA_SEVERIDADE (
							ID_SEVERIDADE,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdSeveridade,
							:Empresa,
							:Revenda,
							:Situacao,
							:Descricao,
							:DataCriacao,
							:DataImportacao)";

			// The insert joins the caller's transaction, and more than zero affected rows counts
			// as success.
			if( this.DbContext.Execute ( command, registro, transaction ) > 0 ) {
				return "Registro gravado com sucesso.";
			}

			return "Nenhum registro foi gravado.";
		}

		public List<TipoGenericoModel> ObterLista ( int Empresa, int Revenda ) {

			// The status filter treats null as ATIVO and matches by prefix regardless of case, so
			// 'Ativo' passes but 'INATIVO' does not.
			var command =

					@"SELECT M.ID_SEVERIDADE Codigo, M.DESCRICAO Descricao 
                        FROM RENNOTIA_SEVERIDADE M 
                        WHERE UPPER ( COALESCE( M.SITUACAO, 'ATIVO' ) ) LIKE 'ATIVO%'
	                        AND M.EMPRESA = :Empresa
	                        AND M.REVENDA = :Revenda
                        ORDER BY M.DESCRICAO ";

			var data = this.DbContext.ObterLista<TipoGenericoModel> ( command, new { Empresa, Revenda } );

			return data;
		}

	}

}
