/*
 * Reads and writes rows of SCA_AREA_ATUACAO through the DbContext inherited from BaseModulo, using
 * SQL with colon-prefixed named parameters. Rows are identified by the triple EMPRESA, REVENDA and
 * IBGE. The single-row read, the update and the delete all filter on that triple, while NUMERO_DN,
 * UF and MUNICIPIO are the editable data. Each method takes an optional IDbTransaction and hands
 * it to the context, so a caller can group several calls in one transaction. Writes report their
 * outcome as a Portuguese message chosen by whether the affected-row count is above zero, and
 * update and delete wrap any exception in BeltaroException.
 */
using Dapper;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Data;


namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaAreaAtuacaoModulo : BaseModulo
    {
        #region Instância de classe
        private readonly FuncoesGerais funcoes = new FuncoesGerais();

        #endregion

        #region Construtor
        /// <summary>
        /// Chains to the context constructor with null, so both ways of building the module end in
        /// the same base call.
        /// </summary>
        public ScaAreaAtuacaoModulo() : this(null)
        {

        }

        public ScaAreaAtuacaoModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
        {

        }
		#endregion

		#region Região de Métodos do CRUD da tabela SCA_AREA_ATUACAO

		#region Obtém lista de registros da tabela SCA_AREA_ATUACAO
		/// <summary>
		/// Método para listar registros da tabela SCA_AREA_ATUACAO
		/// </summary>
		/// <returns></returns>
		public List<ScaAreaAtuacaoModel> ObterListaScaAreaAtuacao(IDbTransaction transaction = null)
        {
            // The column aliases match the model property names so each row maps onto
            // ScaAreaAtuacaoModel. There is no WHERE clause, so every row of the table is
            // returned.
            var sql = $@"SELECT EMPRESA Empresa,
							   REVENDA Revenda,
						       NUMERO_DN NumeroDN,
							   UF,
							   IBGE,
							   MUNICIPIO Municipio
					    FROM SCA_AREA_ATUACAO ";

            // The empty anonymous object supplies no parameters, since the query has none.
            return DbContext.ObterLista<ScaAreaAtuacaoModel>(sql, new
            {
               
            }, transaction);
        }
        #endregion

        #region Obtém registro da tabela SCA_AREA_ATUACAO
        /// <summary>
        /// Método para retornar o registro da tabela SCA_AREA_ATUACAO
        /// </summary>
        /// <returns></returns>
        public ScaAreaAtuacaoModel ObterRegistroScaAreaAtuacao(ScaAreaAtuacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            
            // Selects the same columns and aliases as the list query, narrowed to one key triple.
            var sql = $@"SELECT EMPRESA Empresa,
							   REVENDA Revenda,
						       NUMERO_DN NumeroDN,
							   UF,
							   IBGE,
							   MUNICIPIO Municipio
					FROM SCA_AREA_ATUACAO
					WHERE EMPRESA = :Empresa
					  AND REVENDA = :Revenda
					  AND IBGE = :IBGE ";

            // identificadorRegistro itself is the parameter object: its Empresa, Revenda and IBGE
            // properties fill the three placeholders.
            return DbContext.Obter<ScaAreaAtuacaoModel>(sql, identificadorRegistro, transaction);
        }
        #endregion

        #region Cria registro na tabela SCA_AREA_ATUACAO
        /// <summary>
        /// Método para inserir registro na tabela SCA_AREA_ATUACAO
        /// </summary>
        /// <returns></returns>
        public string CriaRegistroScaAreaAtuacao(ScaAreaAtuacaoModel registro, IDbTransaction transaction = null)
        {
            var sql = $@"INSERT INTO SCA_AREA_ATUACAO (
										EMPRESA,
										REVENDA,
										NUMERO_DN,
										UF,
									    IBGE,
								        MUNICIPIO)
						VALUES (:Empresa,
								:Revenda,
								:NumeroDn,
								:UF,
								:IBGE,
								:MUNICIPIO)";

            // The whole model is the parameter object. Unlike update and delete, a failure here is
            // not caught, so the original exception reaches the caller unchanged.
            var retorno = DbContext.Execute(sql, registro, transaction);

            // Only the row count decides the message: a count of 0 gives "Nenhum registro foi
            // gravado", and the caller tells the outcomes apart by this text.
            if (retorno > 0)
            {
                return $"Registro gravado com sucesso";
            }
            else
            {
                return $"Nenhum registro foi gravado";
            }
        }
        #endregion

        #region Altera registro na tabela SCA_AREA_ATUACAO
        /// <summary>
        /// Método para alterar registro na tabela SCA_AREA_ATUACAO
        /// </summary>
        /// <returns></returns>
        public string AlteraRegistroScaAreaAtuacao(ScaAreaAtuacaoModel registro, ScaAreaAtuacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key columns appear only in the WHERE clause, so an update never moves a row to
            // another EMPRESA, REVENDA or IBGE. Changing the key takes a delete followed by an
            // insert.
            var sql = $@"UPDATE SCA_AREA_ATUACAO SET 
							NUMERO_DN = :NumeroDn,
							UF = :UF,
							MUNICIPIO = :MUNICIPIO
					WHERE EMPRESA = :Empresa
					  AND REVENDA = :Revenda
					  AND IBGE = :IBGE";
                    
            try
            {
                // Values come from registro but the key comes from identificadorRegistro, so
                // registro's own Empresa, Revenda and IBGE are ignored here.
                var retorno = DbContext.Execute(sql, new
                {
                    registro.NumeroDn,
					identificadorRegistro.IBGE,
					registro.MUNICIPIO,
					registro.UF,
					identificadorRegistro.Empresa,
					identificadorRegistro.Revenda
                }, transaction);

                if (retorno > 0)
                {
                    return $"Registro atualizado com sucesso";
                }
                else
                {
                    return $"Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                // The message has e.ToString() appended, so the inner exception's type, message
                // and stack trace all end up in the BeltaroException text.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'SCA_AREA_ATUACAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(),"",null, 412);
            }
        }
        #endregion

        #region Exclui registro da tabela SCA_AREA_ATUACAO
        /// <summary>
        /// Método para excluir um registro da tabela SCA_AREA_ATUACAO
        /// </summary>
        /// <param name="transaction">Identificador de transação</param>
        public string ExcluiRegistroScaAreaAtuacao(int Empresa, int Revenda, int IBGE, IDbTransaction transaction = null)
        {
            var stmt = $@"DELETE FROM SCA_AREA_ATUACAO 
						WHERE EMPRESA = :Empresa
						  AND REVENDA = :Revenda
						  AND IBGE = :IBGE ";

            try
            {
                // A model with only the three key properties set carries the parameters; none of
                // its other properties are referenced by the statement.
                var retorno = DbContext.Execute(stmt, new ScaAreaAtuacaoModel()
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    IBGE = IBGE
                    }, transaction);

                if (retorno > 0)
                {
                    // The count goes into the text, so one matched row yields "1 registro(s)
                    // excluído(s) com sucesso".
                    return $"{retorno.ToString()} registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return $"Nenhum registro foi excluído.";
                }
            }
            catch (Exception e)
            {

                throw new BeltaroException($"Erro ao excluir registro na tabela 'SCA_AREA_ATUACAO'." + e.ToString(),null, 412);
            }
        }
        #endregion

        #endregion

    }
}
