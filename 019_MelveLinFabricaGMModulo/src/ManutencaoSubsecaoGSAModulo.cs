/*
 * Maintains GMC_GSA_SUBSECAO rows through Conexao.GetInstance(), with each subsection addressed by
 * company and subsection number and also holding its section, publication, sequence and category.
 * The list and existence queries share the SELECT from GetSelectString and add their own filters.
 * Insert and update take the column values from the model and add DTA_MODIFICACAO as the current
 * time, formatted by CNPUtils.DataPSql for the active database. SelRegistroSubsecao builds a
 * company-filtered lookup with a bound :empresa and runs it before returning.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class ManutencaoSubsecaoGSAModulo
    {
        public List<ManutencaoSubsecaoGSAModel> GetManutencaoSubsecaoGSA(int empresa)
        {
            // Sorts by company and then subsection, and since the filter fixes one company, the
            // order is by subsection.
            var sql = GetSelectString() + $" where EMPRESA={empresa} order by EMPRESA, SUBSECAO";

            return Conexao.GetInstance().ObterLista<ManutencaoSubsecaoGSAModel>(sql);
        }

        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as empresa,
                        SUBSECAO as subsecao,
                        DESCRICAO as descricao,
                        PUBLICACAO as publicacao,
                        SEQUENCIA as sequencia,
                        SECAO as secao,
                        CATEGORIA as categoria
                    from GMC_GSA_SUBSECAO";
        }

        public void PostManutencaoSubsecaoGSA(ManutencaoSubsecaoGSAModel model)
        {
            // The timestamp is concatenated into VALUES as text, while all other values are taken
            // from the model.
            var dataModificacao = CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());

            var sql = @"insert into GMC_GSA_SUBSECAO 
                                    (EMPRESA, SUBSECAO, DESCRICAO, PUBLICACAO, SEQUENCIA, SECAO, CATEGORIA, DTA_MODIFICACAO)
                                values
                                    (:empresa, :subsecao, :descricao, :publicacao, :sequencia, :secao, :categoria, " + dataModificacao + ")";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void PutManutencaoSubsecaoGSA(ManutencaoSubsecaoGSAModel model, int empresa, int subsecao)
        {
            var dataModificacao = CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());

            // Matching uses the arguments and the new values come from the model, so one update
            // can change the subsection's number, section, publication or category; EMPRESA is not
            // in SET.
            var sql = $@"update GMC_GSA_SUBSECAO set
                                    SUBSECAO = :subsecao,
                                    DESCRICAO = :descricao,
                                    PUBLICACAO = :publicacao,
                                    SEQUENCIA = :sequencia,
                                    SECAO = :secao,
                                    CATEGORIA = :categoria,
                                    DTA_MODIFICACAO = {dataModificacao}
                                where
                                    EMPRESA = {empresa} and
                                    SUBSECAO = {subsecao}";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void DeleteManutencaoSubsecaoGSA(int empresa, int subsecao)
        {
            var sql = $@"delete from GMC_GSA_SUBSECAO 
                                where
                                    EMPRESA = {empresa} and
                                    SUBSECAO = {subsecao}";

            // Both key values are already in the text, so ManipulasiData runs it without a
            // parameter object.
            Conexao.GetInstance().ManipulasiData(sql);
        }

        public bool VerificaBanco(int empresa, int subsecao)
        {
            // Returns true when a row with this company and subsection exists, that is, when Obter
            // gives a non-null model.
            string sql = $"{GetSelectString()} WHERE EMPRESA = {empresa} and SUBSECAO = {subsecao}";

            return Conexao.GetInstance().Obter<ManutencaoSubsecaoGSAModel>(sql) != null;
        }

        /// <summary>
        /// Set up like SelRegistroPlataforma: a bound company parameter, a named description
        /// column, optional multiple choice and preselection, and execute() called before the
        /// component is returned.
        /// </summary>
        public SelRegistro SelRegistroSubsecao(int empresa, string selecionados = "", bool multiplaEscolha = false)
        {
            var retorno = new SelRegistro();
            retorno.fChaveTipoString = false;
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.fCampoChave = "Cód.";
            retorno.fCampoDescricao = "Descrição";
            retorno.Colunas = new string[] { "Cód.", "Descrição" };
            retorno.Parameters = new { empresa = empresa };
            retorno.fCommandText = @" select 
                                                 SUBSECAO,  
                                                 DESCRICAO  
                                           from GMC_GSA_SUBSECAO
                                             where Empresa = :empresa order by SUBSECAO";
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = multiplaEscolha;
            retorno.fSelecionados = selecionados;

            retorno.execute();

            return retorno;
        }
    }
}
