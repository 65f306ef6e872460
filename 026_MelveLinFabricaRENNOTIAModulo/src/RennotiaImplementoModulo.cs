using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Módulo de acesso a dados de cadastro de Implementos (agendamento).
    /// </summary>
    public class RennotiaImplementoModulo : BaseModulo
    {
        /// <summary>
        /// Construtor principal
        /// </summary>
        /// <param name="dbContext">Contexto de banco de dados.</param>
        public RennotiaImplementoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Reads the implement service address configured for the request's company and branch.
        /// </summary>
        public string ObterUrl(RennotiaParametroAgendamentoImplementoModel request)
        {
            string query =
                @"SELECT P.URL_IMPLEMENTO 
                    FROM RENNOTIA_PARAMETRO P 
                    WHERE P.EMPRESA = :Empresa
	                    AND P.REVENDA = :Revenda";

            // Empresa and Revenda are bound from the request's properties of the same names.
            return this.DbContext.ExecuteScalar<string>(query, request);
        }

        /// <summary>
        /// Verifica se um registro existe.
        /// </summary>
        /// <param name="registro">Registro a ser verificado.</param>
        /// <returns>True se o registro existir ou se os parâmetros forem inválidos, senão retorna false.</returns>
        public bool RemoverRegistro(RennotiaImplementoModel registro)
        {
            if (registro == null || String.IsNullOrWhiteSpace(registro.IdImplemento))
            {
                // Invalid input is reported as "exists", so callers that skip existing records
                // also skip a record with no id.
                return true;
            }

            string query =
                @"SELECT 1 
                    FROM RENNOTIA_IMPLEMENTO M 
                    WHERE M.ID_IMPLEMENTO = :IdImplemento";

            int? implementoExiste = this.DbContext.ExecuteScalar<int?>(query, registro);

            // No matching row yields null, which GetValueOrDefault turns into 0, so only a found
            // row returns true.
            return (implementoExiste.GetValueOrDefault() == 1);
        }
        
        #region Validação

        /// <summary>
        /// Cria um registro de implemento.
        /// </summary>
        /// <param name="registro">Registro contendo os dados do implemento.</param>
        /// <param name="transaction">Transação do banco de dados.</param>
        /// <returns>Mensagem indicando se um registro foi gravado.</returns>
        public string CriarRegistro(RennotiaImplementoModel registro, IDbTransaction transaction)
        {
            if (registro == null || String.IsNullOrWhiteSpace(registro.IdImplemento))
            {
                // Invalid input is reported through the message, not an exception; no SQL runs and
                // the transaction is left untouched.
                return "Nenhum registro foi gravado, parâmetros inválidos.";
            }

            string sql = 
                @"INSERT INTO RENNOTIA_IMPLEMENTO (
							ID_IMPLEMENTO,
							EMPRESA,
							REVENDA,
							SITUACAO,
							DESCRICAO,
							DATA_CRIACAO,
							DATA_IMPORTACAO)
						VALUES (
							:IdImplemento,
							:Empresa,
							:Revenda,
							:Situacao,
							:Descricao,
							:DataCriacao,
							:DataImportacao)";

            // This runs inside the caller's transaction, so committing or rolling back stays with
            // the caller.
            int linhasAfetadas = this.DbContext.Execute(sql, registro, transaction);

            // Zero affected rows gives a distinct message, so callers must compare the returned
            // text to tell success from failure.
            if (linhasAfetadas > 0)
            {
                return "Registro gravado com sucesso.";
            }

            return "Nenhum registro foi gravado.";
        }
         
        #endregion Validação

        /// <summary>
        /// Obter lista de implementos ativos ordenada pela descrição.
        /// </summary>
        /// <returns>Retorna a lista de Implementos</returns>
        public List<TipoGenericoModel> ObterLista(int Empresa, int Revenda)
        {
            #region SQL

            string query = @"
                            SELECT M.ID_IMPLEMENTO Codigo, M.DESCRICAO Descricao 
                                                    FROM RENNOTIA_IMPLEMENTO M 
                                                    WHERE UPPER ( COALESCE( M.SITUACAO, 'ATIVO' ) ) LIKE 'ATIVO%'
						                                    AND M.EMPRESA = :Empresa
						                                    AND M.REVENDA = :Revenda
                                                    ORDER BY M.DESCRICAO ";

            #endregion SQL

            // The anonymous object's property names must match the :Empresa and :Revenda
            // placeholders.
            return DbContext.ObterLista<TipoGenericoModel>(query, new { Empresa, Revenda });
        }
    }
}
