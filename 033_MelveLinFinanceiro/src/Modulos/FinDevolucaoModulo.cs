/*
 * Reads and writes rows of the fin_devolucao table by building SQL with colon-prefixed named
 * parameters and handing it, with a parameter object, to the DbContext inherited from BaseModulo.
 * Rows can be listed by empresa and revenda, fetched singly by a seven-column key, summed per
 * title, inserted, updated and deleted. Every method takes an optional transaction that is passed
 * straight through, so a caller can group several calls in one unit of work. Write methods report
 * zero affected rows as a Portuguese status string rather than an exception, while update and
 * delete failures are rethrown as BeltaroException with code 412.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Financeiro.Modulos
{
/*
 --============================================
 Descrição: Realiza operações em 'fin_devolucao'

 --Tabelas Envolvidas:
	FinDevolucao
	
 --============================================
*/
    public class FinDevolucaoModulo : BaseModulo
    {
        public FinDevolucaoModulo() : this(null) { }

        public FinDevolucaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The anonymous object's property names empresa and revenda are what bind to the :empresa
        /// and :revenda parameters, so renaming either variable breaks the query.
        /// </summary>
        public List<FinDevolucaoModel> ObterListaFinDevolucao(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						TITULO Titulo,
						DUPLICATA Duplicata,
						CLIENTE Cliente,
						TIPO Tipo,
						NRO_DEVOLUCAO NroDevolucao,
						HISTORICO Historico,
						DTA_DEVOLUCAO DtaDevolucao,
						VAL_DEVOLUCAO ValDevolucao,
						OPERACAO Operacao,
						USUARIO Usuario
					FROM fin_devolucao
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            return DbContext.ObterLista<FinDevolucaoModel>(sql, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Matches on all seven key columns, whose values are read from the same-named properties
        /// of identificadorRegistro.
        /// </summary>
        public FinDevolucaoModel ObterRegistroFinDevolucao(FinDevolucaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						TITULO Titulo,
						DUPLICATA Duplicata,
						CLIENTE Cliente,
						TIPO Tipo,
						NRO_DEVOLUCAO NroDevolucao,
						HISTORICO Historico,
						DTA_DEVOLUCAO DtaDevolucao,
						VAL_DEVOLUCAO ValDevolucao,
						OPERACAO Operacao,
						USUARIO Usuario
					FROM fin_devolucao 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND TITULO = :Titulo
					AND DUPLICATA = :Duplicata
					AND CLIENTE = :Cliente
					AND TIPO = :Tipo
					AND NRO_DEVOLUCAO = :NroDevolucao";

            // The column aliases in the SELECT match the FinDevolucaoModel property names, which
            // is how the result columns are mapped back onto the model.
            return DbContext.Obter<FinDevolucaoModel>(sql, identificadorRegistro, transaction: transaction);
        }

        /// <summary>
        /// NRO_DEVOLUCAO is left out of the filter, so this totals every devolution recorded
        /// against one title; two rows of 10.50 and 4.50 give 15.00.
        /// </summary>
        public decimal ObterValDevolucaoTitulos(FinDevolucaoBaseModel finDevolucaoBaseModel, IDbTransaction transaction = null)
        {
            var sql = @"SELECT SUM(ValDevolucao) SomaValores
						FROM (
							SELECT VAL_DEVOLUCAO ValDevolucao
							FROM fin_devolucao 
							WHERE 
								EMPRESA = :Empresa
								AND REVENDA = :Revenda
								AND TITULO = :Titulo
								AND CLIENTE = :Cliente
								AND TIPO = :Tipo
								AND DUPLICATA = :Duplicata
						) Subconsulta";

            return DbContext.ObterScalar<decimal>(sql, finDevolucaoBaseModel, transaction);
        }

        /// <summary>
        /// The result depends only on the affected-row count, so callers must inspect the returned
        /// text to tell success from no insert.
        /// </summary>
        public string CriaRegistroFinDevolucao(FinDevolucaoModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO fin_devolucao (
					EMPRESA,
					REVENDA,
					TITULO,
					DUPLICATA,
					CLIENTE,
					TIPO,
					NRO_DEVOLUCAO,
					HISTORICO,
					DTA_DEVOLUCAO,
					VAL_DEVOLUCAO,
					OPERACAO,
					USUARIO)
					VALUES (
					:Empresa,
					:Revenda,
					:Titulo,
					:Duplicata,
					:Cliente,
					:Tipo,
					:NroDevolucao,
					:Historico,
					:DtaDevolucao,
					:ValDevolucao,
					:Operacao,
					:Usuario)";

            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary>
        /// The SET list can change key columns as well, so the row is located through the
        /// Original-prefixed parameters, which are supplied by the FinDevolucaoUpdateModel built
        /// from registro and identificadorRegistro.
        /// </summary>
        public string AlteraRegistroFinDevolucao(FinDevolucaoModel registro, FinDevolucaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE fin_devolucao SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						TITULO = :Titulo,
						DUPLICATA = :Duplicata,
						CLIENTE = :Cliente,
						TIPO = :Tipo,
						NRO_DEVOLUCAO = :NroDevolucao,
						HISTORICO = :Historico,
						DTA_DEVOLUCAO = :DtaDevolucao,
						VAL_DEVOLUCAO = :ValDevolucao,
						OPERACAO = :Operacao,
						USUARIO = :Usuario
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND TITULO = :OriginalTitulo
					AND DUPLICATA = :OriginalDuplicata
					AND CLIENTE = :OriginalCliente
					AND TIPO = :OriginalTipo
					AND NRO_DEVOLUCAO = :OriginalNroDevolucao";

            try
            {
                if (DbContext.Execute(sql, new FinDevolucaoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    // Reached when the original key matched no row, which is not treated as an
                    // error.
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                // The caught exception's full ToString text, stack trace included, is appended to
                // the message before it is wrapped with code 412.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'fin_devolucao'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        /// <summary>
        /// The key arrives as separate arguments rather than as a model, unlike the lookup and
        /// update methods.
        /// </summary>
        public string ExcluiRegistroFinDevolucao(int Empresa, int Revenda, long Titulo, string Duplicata, int Cliente, string Tipo, int NroDevolucao, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM fin_devolucao WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND TITULO = :Titulo
					AND DUPLICATA = :Duplicata
					AND CLIENTE = :Cliente
					AND TIPO = :Tipo
					AND NRO_DEVOLUCAO = :NroDevolucao";

            try
            {
                // Wrapping the arguments in a model lets the named parameters bind from its
                // properties; the non-key fields keep their defaults because the DELETE never
                // reads them.
                var registro = new FinDevolucaoModel
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Titulo = Titulo,
                    Duplicata = Duplicata,
                    Cliente = Cliente,
                    Tipo = Tipo,
                    NroDevolucao = NroDevolucao
                };

                int linhasAfetadas = DbContext.Execute(sql, registro, transaction);

                if (linhasAfetadas > 0)
                {
                    // The count is put in front of the text, so one deleted row gives "1
                    // registro(s) excluído(s) com sucesso".
                    return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception e)
            {
                // Any failure during deletion is rethrown as BeltaroException with code 412 and
                // the original exception text appended.
                throw new BeltaroException("Erro ao excluir registro na tabela 'fin_devolucao'." + e.ToString(), null, 412);
            }
        }
    }
}
