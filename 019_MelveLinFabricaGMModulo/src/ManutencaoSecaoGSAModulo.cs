/*
 * Maintains GMC_GSA_SECAO rows through Conexao.GetInstance(), with each section addressed by
 * company and section number. The SELECT in GetSelectString serves both the sorted list and the
 * VerificaBanco existence check, and each adds its own filter. Insert and update take section,
 * description, publication and sequence from the model and write DTA_MODIFICACAO as a DataPSql
 * literal of the current time. SelRegistroSecao configures a lookup component and returns it
 * without running it.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class ManutencaoSecaoGSAModulo
    {
        public List<ManutencaoSecaoGSAModel> GetManutencaoSecaoGSA(int empresa)
        {
            // The company is interpolated into the filter, and sections come back ordered by
            // number.
            var sql = GetSelectString() + $" where EMPRESA={empresa} order by SECAO";

            return Conexao.GetInstance().ObterLista<ManutencaoSecaoGSAModel>(sql);
        }

        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as empresa,
                        SECAO as secao,
                        DESCRICAO as descricao,
                        PUBLICACAO as publicacao,
                        SEQUENCIA as sequencia
                       from GMC_GSA_SECAO";
        }

        public void PostManutencaoSecaoGSA(ManutencaoSecaoGSAModel model)
        {
            // The modification time is SQL text for the active database, concatenated into VALUES
            // and not bound.
            var dataModificacao = CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());

            var sql = @"insert into GMC_GSA_SECAO 
                                    ( EMPRESA , SECAO , DESCRICAO , PUBLICACAO , SEQUENCIA , DTA_MODIFICACAO )
                                values
                                    (:empresa, :secao, :descricao, :publicacao, :sequencia, " + dataModificacao + ")";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void PutManutencaoSecaoGSA(ManutencaoSecaoGSAModel model, int empresa, int secao)
        {
            var dataModificacao = CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());

            // The old section number from the argument drives WHERE and model.secao drives SET, so
            // a section can be renumbered in one statement; EMPRESA is not changed.
            var sql = $@"update GMC_GSA_SECAO set
                                        SECAO = :secao,
                                        DESCRICAO = :descricao,
                                        PUBLICACAO = :publicacao,
                                        SEQUENCIA = :sequencia,
                                        DTA_MODIFICACAO = {dataModificacao}
                                where
                                        EMPRESA = {empresa} and
                                        SECAO = {secao}";

            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// Deletes one section of one company; ManipulasiData gets no parameter object because both
        /// values are already in the text.
        /// </summary>
        public void DeleteManutencaoGSA(int empresa, int secao)
        {
            var sql = $@"delete from GMC_GSA_SECAO 
                                where
                                    EMPRESA = {empresa} and
                                    SECAO = {secao}";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        public bool VerificaBanco(int empresa, int secao)
        {
            // Returns true when Obter finds a row for this company and section.
            string sql = $"{GetSelectString()} WHERE EMPRESA = {empresa} and SECAO = {secao}";

            return Conexao.GetInstance().Obter<ManutencaoSecaoGSAModel>(sql) != null;
        }

        /// <summary>
        /// Builds a single-choice section lookup with the company interpolated into the command
        /// text and selecionados as the preselection. No description field name is set and
        /// execute() is not called here.
        /// </summary>
        public SelRegistro SelRegistroSecao(int empresa, string selecionados)
        {
            var retorno = new SelRegistro();
            retorno.fChaveTipoString = false;
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.fCampoChave = "Cód.";
            retorno.Colunas = new string[] { "Cód.", "Descrição" };
            retorno.fCommandText = $@" select 
                                                 SECAO,  
                                                 DESCRICAO  
                                           from GMC_GSA_SECAO
                                             where Empresa = {empresa} order by SECAO";
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = false;
            retorno.fSelecionados = selecionados;

            return retorno;
        }
    }
}
