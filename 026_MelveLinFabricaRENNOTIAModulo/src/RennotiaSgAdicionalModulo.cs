using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Módulo responsável por manipular dados da tabela RENNOTIA_SG_ADICIONAL.
    /// </summary>
	public class RennotiaSgAdicionalModulo : BaseModulo
    {
        /// <summary>
        /// Construtor sem parâmetros.
        /// </summary>
        public RennotiaSgAdicionalModulo() : this( null )
        {
        }

        /// <summary>
        /// Construtor que recebe o contexto de banco de dados.
        /// </summary>
        public RennotiaSgAdicionalModulo( IMelveLinDbContext dbContext )
            : base( dbContext )
        {
        }

        /// <summary>
        /// Faz a listagem dos registros da tabela RENNOTIA_SG_ADICIONAL. 
        /// </summary>
        /// <param name="Empresa"> 
        /// Filtro para buscar o id da sua empresa.
        /// </param>
        /// <param name="Revenda"> 
        /// Filtro para buscar o id da sua revenda.
        /// </param>
        /// <param name="NroOs"> 
        /// Filtro para buscar o número da OS.
        /// </param>
        /// <param name="transaction"> 
        /// Indica se há uma transação em execução, evitando uma nova conexão.
        /// </param>        
        /// <returns> 
        /// Retorna uma LISTA com as informações solicitadas.
        /// </returns>
		public List<RennotiaSgAdicionalModel> ObterListaRennotiaSgAdicional(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
		{
            // Ordering by line and then sequence keeps each line's charges together in insertion
            // order.
            string command =
                    @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						SEQUENCIA Sequencia,
						DESCRICAO Descricao,
						VALOR Valor
					FROM RENNOTIA_SG_ADICIONAL
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :nroOs
                    ORDER BY LINHA, SEQUENCIA";

			List<RennotiaSgAdicionalModel> data = this.DbContext.ObterLista<RennotiaSgAdicionalModel>( command, new { empresa, revenda, nroOs }, transaction );

            return data;
        }

        /// <summary>
        /// Faz a busca de registros da tabela RENNOTIA_SG_ADICIONAL. 
        /// </summary>
        /// <param name="identificadorRegistro"> 
        /// 	Objeto contendo as chaves para identificar um registro desta tabela.
        /// </param>
        /// <param name="transaction"> 
        /// Indica se há uma transação em execução, evitando uma nova conexão.
        /// </param>
        /// <returns>
        /// Retorna um OBJETO com as informações referentes a tabela RENNOTIA_SG_ADICIONAL.
        /// </returns>
        public RennotiaSgAdicionalModel ObterRegistroRennotiaSgAdicional(RennotiaSgAdicionalBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string command =
					@"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NRO_OS NroOs,
						LINHA Linha,
						SEQUENCIA Sequencia,
						DESCRICAO Descricao,
						VALOR Valor
					FROM RENNOTIA_SG_ADICIONAL 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha
					AND SEQUENCIA = :Sequencia";

			// Every key column is matched, so at most one row is expected.
			var data = this.DbContext.Obter<RennotiaSgAdicionalModel>( command, identificadorRegistro, transaction );

            return data;
        }

        /// <summary>
        /// Faz a inserção de registros na tabela RENNOTIA_SG_ADICIONAL. 
        /// </summary>
        /// <param name="registro"> 
        /// Objeto contendo os dados ha inserir.
        /// </param>
        /// <param name="transaction"> 
        ///Indica se há uma transação em execução, evitando uma nova conexão.
        /// </param>
        /// <returns>
        /// Retorna uma MENSAGEM indicando se obteve sucesso ou não na inserção.
        /// </returns>
        public string CriaRegistroRennotiaSgAdicional(RennotiaSgAdicionalModel registro, IDbTransaction transaction = null)
		{
			// Zero is treated as "not filled", so line 0 can never be stored.
			if( registro.Linha == 0 ) {
                throw new BeltaroException
                    ( "O campo Linha deve ser preenchido."
                      , null
                      , 412
                    );
            }


			// A zero amount is rejected; negative amounts pass this check.
			if( registro.Valor == 0 ) {
				throw new BeltaroException
					( "O campo Valor deve ser preenchido."
						, null
						, 412
					);
			}


			// Only null is rejected; an empty or blank description is accepted.
			if( registro.Descricao == null ) {
				throw new BeltaroException
					( "O campo Descrição deve ser preenchido."
						, null
						, 412
					);
			}

			// Sequence numbers are per line: with sequences 1, 2 and 3 on line 5, the next row on
			// line 5 gets 4. A line with no rows reads back 0, so its first row gets 1. Any
			// Sequencia set by the caller is overwritten. Two concurrent inserts on the same line
			// can read the same maximum unless they share a transaction that serialises them.
			registro.Sequencia = 
				UltimoRegistroSgAdicional(registro.Empresa, registro.Revenda, registro.NroOs, registro.Linha, transaction) + 1;

            string command =
					@"INSERT INTO RENNOTIA_SG_ADICIONAL (
					EMPRESA,
					REVENDA,
					NRO_OS,
					LINHA,
					SEQUENCIA,
					DESCRICAO,
					VALOR)
					VALUES (
					:Empresa,
					:Revenda,
					:NroOs,
					:Linha,
					:Sequencia,
					:Descricao,
					:Valor)";

            int insert = this.DbContext.Execute( command, registro, transaction );

            if( insert > 0 ) {
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }


		/// <summary>
		/// Returns the highest sequence for the line, or 0 when the line has no rows, because
		/// ExecuteScalar&lt;int&gt; turns an empty result into the default value.
		/// </summary>
		private int UltimoRegistroSgAdicional(int empresa, int revenda, int nroOs,  int linha ,IDbTransaction transaction = null) {
			var operacao = this.DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";

			// SQL Server takes the first row with TOP 1. Oracle has no TOP, so the same query is
			// wrapped below.
			var command = $@"SELECT {( operacao == "ORACLE" ? "" : "top 1")} MSA.SEQUENCIA 
                                   FROM RENNOTIA_SG_ADICIONAL MSA  
                                  WHERE MSA.EMPRESA = :empresa 
                                    AND MSA.REVENDA = :revenda 
                                    AND MSA.NRO_OS = :nroOs
                                    AND MSA.LINHA = :linha
								 ORDER BY MSA.SEQUENCIA DESC ";

			if( operacao == "ORACLE" ) {
				// ROWNUM must be applied outside the ordered subquery. Applied inside, it would
				// filter before sorting and return an arbitrary row.
				command = $"SELECT SEQUENCIA FROM ( {command} ) WHERE ROWNUM = 1";
			}

			return this.DbContext.ExecuteScalar<int>( command, new { empresa, revenda, nroOs, linha }, transaction );
		}

        /// <summary>
        /// Faz a alteração de registros na tabela RENNOTIA_SG_ADICIONAL. 
        /// </summary>
        /// <param name="registro"> 
        /// Objeto contendo os dados ha inserir.
        /// </param>
        /// <param name="identificadorRegistro"> 
        /// Objeto contendo os dados que devem ser atualizados.
        /// </param>
        /// <param name="transaction"> 
        /// Indica se há uma transação em execução, evitando uma nova conexão.
        /// </param>
        /// <returns>
        /// Retorna uma MENSAGEM indicando se obteve sucesso ou não na alteração.
        /// </returns>
        public string AlteraRegistroRennotiaSgAdicional(RennotiaSgAdicionalModel registro, RennotiaSgAdicionalBaseModel identificadorRegistro, IDbTransaction transaction = null) {
            // These are the same checks as on insert, applied to the new values.
            if( registro.Linha == 0 ) {
                throw new BeltaroException
                    ( "O campo Linha deve ser preenchido."
                      , null
                      , 412
                    );
            }


            if( registro.Valor == 0 ) {
                throw new BeltaroException
                    ( "O campo Valor deve ser preenchido."
                      , null
                      , 412
                    );
            }


            if( registro.Descricao == null ) {
                throw new BeltaroException
                    ( "O campo Descrição deve ser preenchido."
                      , null
                      , 412
                    );
            }

            // Key columns can be rewritten too. The Original* parameters locate the existing row,
            // and the plain ones give its new values.
            string command =
                    @"UPDATE RENNOTIA_SG_ADICIONAL SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NRO_OS = :NroOs,
						LINHA = :Linha,
						SEQUENCIA = :Sequencia,
						DESCRICAO = :Descricao,
						VALOR = :Valor
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NRO_OS = :OriginalNroOs
					AND LINHA = :OriginalLinha
					AND SEQUENCIA = :OriginalSequencia";
			try {
                // The update model joins the new values with the original keys under separate
                // parameter names.
                var update = this.DbContext.Execute( command, new RennotiaSgAdicionalUpdateModel( registro, identificadorRegistro ), transaction );

                if( update > 0 ) {
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
			} catch( Exception ex ) {
				   // The database error text is appended to the message so the cause reaches the
				   // caller.
				   throw new BeltaroException
					   ( "Erro ao atualizar registro na tabela 'RENNOTIA_SG_ADICIONAL'. "
							+ "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString()
						 , ""
						 , null
						 , 412 
					   );
			}
        }

        /// <summary>
        /// Faz a exclusão de registros na tabela RENNOTIA_SG_ADICIONAL. 
        /// </summary>
        /// <param name="Empresa">Empresa identifica com qual empresa aquele registro está associado.</param>
        /// <param name="Revenda">Revenda identifica com qual revenda aquele registro está associado.</param>
        /// <param name="NroOs">Número da OS identifica com que OS aquele registro está associado.</param>
        /// <param name="Linha">Linha identifica qual linha dentre as várias disponível na os aquele registro está associado.</param>
        /// <param name="Sequencia">Sequencia identifica qual sequencia dentre as várias disponível na linharegistro está associado.</param>
        /// <param name="transaction">Indica se há uma transação em execução, evitando uma nova conexão</param>
        /// <returns>
        /// Retorna uma MENSAGEM indicando se obteve sucesso ou não na exclusão.
        /// </returns>
        public string ExcluiRegistroRennotiaSgAdicional(int Empresa, int Revenda, int NroOs, int Linha, int Sequencia, IDbTransaction transaction = null) {
			// Only the highest sequence on a line can be deleted, so numbering stays 1..n without
			// gaps, which the next insert's max+1 relies on. On an empty line the maximum is 0, so
			// any sequence requested there is rejected.
			if( UltimoRegistroSgAdicional( Empresa, Revenda, NroOs, Linha, transaction ) != Sequencia ) {
				throw new BeltaroException
					( "As sequências devem ser excluídas a partir da última sequência cadastrada para esta linha."
						, null
						, 412
					);
			}


            string command = @"DELETE FROM RENNOTIA_SG_ADICIONAL WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NRO_OS = :NroOs
					AND LINHA = :Linha
					AND SEQUENCIA = :Sequencia";

			try {
				// The model is only a parameter carrier; Descricao and Valor are left at their
				// defaults and are not used by the DELETE.
				int delete = this.DbContext.Execute( command, new RennotiaSgAdicionalModel() { 
                    Empresa = Empresa, Revenda = Revenda, NroOs = NroOs, Linha = Linha, Sequencia = Sequencia 
                }, 
                transaction);

                if( delete > 0 ) {
                    return $"{delete} registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            } catch( Exception ex ) {
                throw new BeltaroException( "Erro ao excluir registro na tabela 'RENNOTIA_SG_ADICIONAL'." + ex.ToString(), null, 412 );
            }
        }

        /// <summary>
        /// Faz a listagem dos registros da tabela RENNOTIA_SG_ADICIONAL. 
        /// </summary>
        /// <param name="Empresa"> 
        /// Filtro para buscar o id da sua empresa.
        /// </param>
        /// <param name="Revenda"> 
        /// Filtro para buscar o id da sua revenda.
        /// </param>
        /// <param name="NroOs"> 
        /// Filtro para buscar o número da OS.
        /// </param>
        /// <param name="Linha"> 
        /// Filtro para buscar a linha dentre as várias disponíveis na os
        /// </param>
        /// <param name="transaction"> 
        /// Indica se há uma transação em execução, evitando uma nova conexão.
        /// </param>        
        /// <returns> 
        /// Retorna um OBJETO com as informações solicitadas.
        /// </returns>
        public List<RennotiaSgAdicionalModel> ObterRennotiaSgAdicional(int empresa, int revenda, int nroOs, int linha, IDbTransaction transaction = null)
		{
			// Same as the full listing, but limited to one line of the order and sorted by
			// sequence only.
			string command =

					@"Select EMPRESA Empresa,
						       REVENDA Revenda,
						       NRO_OS NroOs,
						       LINHA Linha,
						       SEQUENCIA Sequencia,
						       DESCRICAO Descricao,
						       VALOR Valor
					      from RENNOTIA_SG_ADICIONAL 
					     	 where EMPRESA = :empresa
						       and REVENDA = :revenda
						       and NRO_OS = :nroOs
						       and LINHA  = :linha
						     order by SEQUENCIA";

			var data = this.DbContext.ObterLista<RennotiaSgAdicionalModel>( command,
                new { empresa, revenda, nroOs, linha }, transaction );

            return data;
        }
    }
}
