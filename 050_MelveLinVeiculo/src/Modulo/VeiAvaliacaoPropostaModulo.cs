/*
 * Reads and maintains the links between proposals and vehicle evaluations in
 * VEI_AVALIACAO_PROPOSTA, keyed by EMPRESA, REVENDA, PROPOSTA and AVALIACAO. Some methods format
 * values straight into SQL text and run it through the Conexao singleton. Others bind
 * colon-prefixed named parameters through the injected DbContext, optionally inside a caller's
 * transaction. Insert and update statements are generated from a model object by CNPUtils. The
 * write methods rethrow any failure as a plain Exception with a Portuguese prefix. The chassis and
 * listing queries join to VEI_AVALIACAO to reach evaluation details.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Veiculo.Modulo
{
    public class VeiAvaliacaoPropostaModulo : BaseModulo
    {
        /// <summary>
        /// Composite format template filled by string.Format: {0} EMPRESA, {1} REVENDA, {2}
        /// PROPOSTA; for 1, 2, 345 the filter becomes EMPRESA = 1 and REVENDA = 2 and PROPOSTA =
        /// 345.
        /// </summary>
        private const string SQL_AVALIACAO_PROPOSTA =
            @"select AVALIACAO 
                                                  from VEI_AVALIACAO_PROPOSTA
                                                 where EMPRESA = {0}
                                                   and REVENDA = {1}
                                                   and PROPOSTA = {2}";

        /// <summary>
        /// Same filter plus {3} for AVALIACAO, so it matches at most the rows of one
        /// proposal/evaluation pair.
        /// </summary>
        private const string SQL_FROM_AVALIACAO_PROPOSTA =
            @"select AVALIACAO 
                                                  from VEI_AVALIACAO_PROPOSTA
                                                 where EMPRESA = {0}
                                                   and REVENDA = {1}
                                                   and PROPOSTA = {2} and AVALIACAO = {3}";

        /// <summary>
        /// Chains to the other constructor with a null context, which is handed to BaseModulo as
        /// is.
        /// </summary>
        public VeiAvaliacaoPropostaModulo() : this(null) {}

        public VeiAvaliacaoPropostaModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        /// <summary>
        /// Without a transaction the query runs on the Conexao singleton; with one it goes through
        /// DbContext bound to that transaction, so rows written earlier in the same transaction are
        /// visible.
        /// </summary>
        public List<AvaliacoesProposta> ObterAvaliacoesProposta(int Empresa, int Revenda, int Proposta, IDbTransaction transaction = null) 
        {
            string strSQL = string.Format(SQL_AVALIACAO_PROPOSTA, Empresa, Revenda, Proposta);
            if (transaction == null) 
            {
                var chassiAvaliacao = Conexao.GetInstance().ObterLista<AvaliacoesProposta>(strSQL);

                return chassiAvaliacao;
            }

             var chassiAvaliacaoT = DbContext.ObterLista<AvaliacoesProposta>(strSQL, transaction: transaction);

            return chassiAvaliacaoT;
            
        }

        /// <summary>
        /// The scalar read is the AVALIACAO value itself, not a row count, so the result is true
        /// only when a matching row exists and its AVALIACAO is above zero.
        /// </summary>
        public bool ExisteAvaliacaoProposta(int Empresa, int Revenda, int Proposta, int Avaliacao){

            string strSQL = string.Format(SQL_FROM_AVALIACAO_PROPOSTA, Empresa, Revenda, Proposta, Avaliacao);
            var possuiAvaliacao = Conexao.GetInstance().GetScalar<int>(strSQL);

            return possuiAvaliacao > 0;
        }

       /// <summary>
       /// Model is passed untyped; CNPUtils builds the INSERT from it for this table. Only the
       /// original message survives in the rethrown exception; the original exception is not
       /// attached as inner exception.
       /// </summary>
       public void PostVeiAvaliacaoProposta(object Model)
        {
            try
            {
                var strSQLInsert = CNPUtils.MontaSQLInsert(Model, "VEI_AVALIACAO_PROPOSTA");
                Conexao.GetInstance().ManipulasiData(strSQLInsert);
            }
            catch (System.Exception ex)
            {
                throw (new System.Exception("Falha ao gravar VEI_AVALIACAO_PROPOSTA. " + ex.Message));
            }
        }

        /// <summary>
        /// The WHERE clause binds :Empresa, :Revenda, :Proposta and :Avaliacao from Model, so Model
        /// must expose those members.
        /// </summary>
        public void PutVeiAvaliacaoProposta(object Model)
        {
            try
            {
                string strSql = CNPUtils.MontaSQLUpdate(Model, "VEI_AVALIACAO_PROPOSTA");

                // When MontaSQLUpdate yields null or an empty string, nothing is executed and the
                // method returns without error.
                if (!string.IsNullOrEmpty(strSql) )
	            {
                    strSql += @" where EMPRESA = :Empresa
                                 and REVENDA = :Revenda
                                 and PROPOSTA = :Proposta
                                 and AVALIACAO = :Avaliacao";
                    Conexao.GetInstance().ManipulasiData(strSql, Model);
	            }
            }
            catch (System.Exception ex)
            {
                throw (new System.Exception("Falha ao atualizar VEI_AVALIACAO_PROPOSTA. " + ex.Message));
            }
        }

        /// <summary>
        /// Avaliacao of zero or below drops the AVALIACAO filter, so the statement removes every
        /// evaluation link of the proposal; for example 1, 2, 345, 0 deletes all rows of proposal
        /// 345 in empresa 1, revenda 2.
        /// </summary>
        public void DeletetVeiAvaliacaoProposta(int Empresa, int Revenda, int Proposta, int Avaliacao)
        {
            try
            {
                var strSql 
                    =   $@" delete from VEI_AVALIACAO_PROPOSTA
                                  where EMPRESA = {Empresa}
                                    and REVENDA = {Revenda}
                                    and PROPOSTA = {Proposta}
                                    {(Avaliacao > 0 ? $" and AVALIACAO = {Avaliacao}" : "")}";

                Conexao.GetInstance().ManipulasiData(strSql);
            }
            catch (System.Exception ex)
            {
                throw (new System.Exception("Falha ao excluir VEI_AVALIACAO_PROPOSTA. " + ex.Message));
            }
        }

        /// <summary>
        /// Returns the chassis only when an evaluation linked to the proposal carries that exact
        /// chassis, so the result works as a membership check for the given value.
        /// </summary>
        public string ObterChassiPorPropostaEAvaliacao(int empresa, int revenda, int proposta, string chassi){
            string sql = $@" select A.CHASSI 
                from VEI_AVALIACAO_PROPOSTA P, VEI_AVALIACAO A 
                where P.EMPRESA = A.EMPRESA 
                and P.AVALIACAO = A.AVALIACAO 
                and P.EMPRESA = :empresa
                and P.REVENDA = :revenda
                and P.PROPOSTA = :proposta
                and A.CHASSI = :chassi ";

            return DbContext.ObterScalar<string>(sql, new{
                empresa, revenda, proposta, chassi
            });
        }

        /// <summary>
        /// Inner joins leave out links whose evaluation or evaluator user has no matching row;
        /// column aliases match AvaliacaoPropostaModel properties.
        /// </summary>
        public List<AvaliacaoPropostaModel> ListarAvaliacaoProposta(int empresa, int revenda, int proposta, IDbTransaction transaction = null)
        {
            string sql = $@"    select A.AVALIACAO     as Avaliacao,
                                       A.VEICULO       as Veiculo,
                                       A.PLACA         as Placa,
                                       A.DTA_AVALIACAO as DtaAvaliacao,
                                       A.DTA_VALIDADE  as DtaValidade,
                                       A.AVALIADOR     as Avaliador,
                                       A.VAL_AVALIACAO as ValAvaliacao,
                                       GU.NOME         as NomeAvaliador
                                  from VEI_AVALIACAO_PROPOSTA P
                                 inner join VEI_AVALIACAO A on (P.EMPRESA = A.EMPRESA and
                                                               P.AVALIACAO = A.AVALIACAO)
                                 inner join GER_USUARIO GU on (GU.USUARIO = A.AVALIADOR)
                                 where P.EMPRESA = :empresa
                                   and P.REVENDA = :revenda
                                   and P.PROPOSTA = :proposta ";

            return DbContext.ObterLista<AvaliacaoPropostaModel>(sql, new {
                empresa, revenda, proposta
            }, transaction);
        }
    }
}
