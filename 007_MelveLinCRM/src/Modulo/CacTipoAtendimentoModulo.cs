/*
 * Offers read, insert, update and delete for attendance types in CAC_TIPO_ATENDIMENTO, plus a
 * picker that lists them. Every statement uses named bind parameters taken from an anonymous
 * object or a model. Each method accepts an optional transaction that is handed to DbContext, so
 * several calls can share one unit of work. Writes report the affected row count as a Portuguese
 * message instead of returning it. Update and delete wrap any database error in a BeltaroException
 * with status 412, while insert lets errors propagate unchanged.
 */
#region Bibliotecas .NET
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils.CNPComponentes;
#endregion

namespace MelveLin.CRM.Modulo
{
    public class CacTipoAtendimentoModulo : BaseModulo
    {
        #region Construtores
        /// <summary>
        /// Construtor padrão.
        /// </summary>
        public CacTipoAtendimentoModulo()
            : this(null)
        {
        }

        /// <summary>
        /// Construtor.
        /// </summary>
        /// <param name="dbContext">Contexto do banco de dados</param>
        public CacTipoAtendimentoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }
        #endregion

        #region Métodos
        public List<CacTipoAtendimentoModel> ObterListaCacTipoAtendimento(int empresa, IDbTransaction transaction = null)
        {
            // The property name empresa binds to :empresa in the query.
            var parametros = new { empresa };
            var sql = @"SELECT 
						EMPRESA Empresa,
						COD_TIPO_ATENDIMENTO CodTipoAtendimento,
						DESCRICAO Descricao,
						EFETIVO Efetivo
					FROM CAC_TIPO_ATENDIMENTO
						 WHERE EMPRESA = :empresa ";
            return DbContext.ObterLista<CacTipoAtendimentoModel>(sql, parametros, transaction);
        }

        /// <summary>
        /// identificadorRegistro supplies Empresa and CodTipoAtendimento as the two key parameters.
        /// </summary>
        public CacTipoAtendimentoModel ObterRegistroCacTipoAtendimento(CacTipoAtendimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						EMPRESA Empresa,
						COD_TIPO_ATENDIMENTO CodTipoAtendimento,
						DESCRICAO Descricao,
						EFETIVO Efetivo
					FROM CAC_TIPO_ATENDIMENTO 
					WHERE 
						EMPRESA = :Empresa
					AND COD_TIPO_ATENDIMENTO = :CodTipoAtendimento";
            return DbContext.Obter<CacTipoAtendimentoModel>(sql, identificadorRegistro, transaction);
        }

        public string CriaRegistroCacTipoAtendimento(CacTipoAtendimentoModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO CAC_TIPO_ATENDIMENTO (
					EMPRESA,
					COD_TIPO_ATENDIMENTO,
					DESCRICAO,
					EFETIVO)
					VALUES (
					:Empresa,
					:CodTipoAtendimento,
					:Descricao,
					:Efetivo)";

            int resultado = DbContext.Execute(sql, registro, transaction);
            // When no row is affected the method returns the failure message instead of throwing.
            if (resultado > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        public string AlteraRegistroCacTipoAtendimento(CacTipoAtendimentoModel registro, CacTipoAtendimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Both key columns appear in SET, so a record can be moved to a new key. The WHERE
            // clause still finds it through the Original* values.
            var sql = @"UPDATE CAC_TIPO_ATENDIMENTO SET 
						EMPRESA = :Empresa,
						COD_TIPO_ATENDIMENTO = :CodTipoAtendimento,
						DESCRICAO = :Descricao,
						EFETIVO = :Efetivo
					WHERE
						EMPRESA = :OriginalEmpresa
					AND COD_TIPO_ATENDIMENTO = :OriginalCodTipoAtendimento";

            try
            {
                // CacTipoAtendimentoUpdateModel combines the new values with the original key, so
                // a single object binds both the SET parameters and the Original* ones.
                int resultado = DbContext.Execute(sql, new CacTipoAtendimentoUpdateModel(registro, identificadorRegistro), transaction);
                if (resultado > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (Exception e)
            {
                // The full text of the caught exception is appended to the message, and 412 is
                // passed along with it.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'CAC_TIPO_ATENDIMENTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412);
            }
        }

        public string ExcluiRegistroCacTipoAtendimento(int Empresa, long CodTipoAtendimento, IDbTransaction transaction = null) { 
            var sql = @"DELETE FROM CAC_TIPO_ATENDIMENTO WHERE EMPRESA = :Empresa
					AND COD_TIPO_ATENDIMENTO = :CodTipoAtendimento";
            try
            {
                // A model that holds only the two key fields serves as the parameter source.
                int resultado = DbContext.Execute(sql, new CacTipoAtendimentoModel { Empresa = Empresa, CodTipoAtendimento = CodTipoAtendimento }, 
                                                    transaction);
                if (resultado > 0)
                {
                    // The count becomes part of the message, e.g. one deleted row gives "1
                    // registro(s) excluído(s) com sucesso".
                    return resultado + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }       
            }
            catch (Exception e)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'CAC_TIPO_ATENDIMENTO'." + e.ToString(), null, 412);
            }
        }
        public SelRegistro SelRegistroCacTipoAtendimento(SelRegistroCacTipoAtendimentoRequest filtro)
        {
            var selEfetivo = new SelRegistro();
            // Keys are numeric here. The query lists code, description and EFETIVO for every row,
            // ordered by description.
            selEfetivo.fChaveTipoString = false;
            selEfetivo.fCampoChave = "Cód.";
            selEfetivo.fCaption = "Seleção de Tipos de Atendimentos";
            selEfetivo.Colunas = new String[] { "Cod.", "Descrição", "Efetivo" };
            selEfetivo.fCommandText = @" SELECT COD_TIPO_ATENDIMENTO, DESCRICAO, EFETIVO
                     FROM CAC_TIPO_ATENDIMENTO
                    ORDER BY DESCRICAO ";
            selEfetivo.fIndice = 0;
            selEfetivo.fMultiplaEscolha = filtro.MultiplaEscolha;
            selEfetivo.fSelecionados = filtro.Selecionados;
            selEfetivo.execute();
            return selEfetivo;
        }


        #endregion
    }
}
