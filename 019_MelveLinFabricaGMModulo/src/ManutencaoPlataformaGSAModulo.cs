/*
 * Reads and writes GMC_GSA_PLATAFORMA through the shared Conexao.GetInstance() connection, with
 * rows addressed by company and platform number. GetSelectString holds the common SELECT, which
 * the list and existence queries extend with their own filters. Insert and update take their
 * column values from the model and stamp DTA_MODIFICACAO with the current time, rendered as SQL
 * text by CNPUtils.DataPSql for the database that Conexao.BancoDados() reports.
 * SelRegistroPlataforma configures a lookup component for the company and runs it.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class ManutencaoPlataformaGSAModulo
    {
        public List<ManutencaoPlataformaGSAModel> GetManutencaoPlataformaGSA(int empresa)
        {
            // The company number is written into the SQL text, and results are sorted by company
            // and then by platform.
            var sql = GetSelectString() + $" Where EMPRESA={empresa} order by EMPRESA,PLATAFORMA";

            return Conexao.GetInstance().ObterLista<ManutencaoPlataformaGSAModel>(sql);
        }

        /// <summary>
        /// The text ends at FROM so that each caller can append its own WHERE clause.
        /// </summary>
        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as empresa,
                        PLATAFORMA as plataforma,
                        DESCRICAO as descricao,
                        LETRA_VIN as letraVin
                     from GMC_GSA_PLATAFORMA";
        }

        public void PostManutencaoPlataformaGSA(ManutencaoPlataformaGSAModel model)
        {
            // The timestamp becomes literal SQL text that is concatenated into VALUES, while the
            // other columns come from the model.
            var dataModificacao = CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());

            string sql = @"insert into GMC_GSA_PLATAFORMA 
                                    ( EMPRESA , PLATAFORMA , DESCRICAO , LETRA_VIN , DTA_MODIFICACAO )
                                values
                                        (:empresa, :plataforma, :descricao, :letraVin, " + dataModificacao + ")";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void PutManutencaoPlataformaGSA(ManutencaoPlataformaGSAModel model, int empresa, int plataforma)
        {
            var dataModificacao = CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());
            // WHERE uses the platform passed in and SET uses model.plataforma, so a platform can
            // be renumbered in one statement; EMPRESA is not in SET.
            string sql = $@"update GMC_GSA_PLATAFORMA set
                                    PLATAFORMA = :plataforma,
                                    DESCRICAO = :descricao,
                                    LETRA_VIN = :letraVin,
                                    DTA_MODIFICACAO = {dataModificacao}
                                where
                                    EMPRESA = {empresa} and
                                    PLATAFORMA = {plataforma}";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void DeleteManutencaoPlataformaGSA(int empresa, int plataforma)
        {
            var sql = $@"delete from GMC_GSA_PLATAFORMA 
                                where
                                    EMPRESA = {empresa} and
                                    PLATAFORMA = {plataforma}";

            // ManipulasiData gets no parameter object because both key values are already in the
            // text.
            Conexao.GetInstance().ManipulasiData(sql);
        }

        public bool VerificaBanco(int empresa, int plataforma)
        {
            string sql = $"{GetSelectString()} WHERE EMPRESA = {empresa} and PLATAFORMA = {plataforma}";

            // Returns true when Obter finds a row for this company and platform.
            return Conexao.GetInstance().Obter<ManutencaoPlataformaGSAModel>(sql) != null;
        }

        /// <summary>
        /// Sets up a lookup over platform codes and descriptions, with :empresa bound through
        /// Parameters, and calls execute() before returning it. selecionados and multiplaEscolha go
        /// straight to the component, and the defaults give a single choice with nothing
        /// preselected.
        /// </summary>
        public SelRegistro SelRegistroPlataforma(int empresa, string selecionados = "", bool multiplaEscolha = false)
        {
            var retorno = new SelRegistro();
            retorno.fChaveTipoString = false;
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.fCampoChave = "Cód.";
            retorno.fCampoDescricao = "Descrição";
            retorno.Colunas = new string[] { "Cód.", "Descrição" };
            retorno.Parameters = new { empresa = empresa };
            retorno.fCommandText = @" select PLATAFORMA,  
                                          DESCRICAO  
                                   from GMC_GSA_PLATAFORMA
                                   where Empresa = :empresa ";
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = multiplaEscolha;
            retorno.fSelecionados = selecionados;

            retorno.execute();

            return retorno;
        }
    }
}
