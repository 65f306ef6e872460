/*
 * Maintains GMC_GSA_PUBLICACAO rows through Conexao.GetInstance(), and update, delete and
 * existence check find a publication by company, publication number and type text. Because the
 * type is embedded in the SQL as a quoted literal, each of those three methods first doubles its
 * single quotes. Insert and update take column values from the model and write DTA_MODIFICACAO as
 * a DataPSql rendering of the current time. SelRegistroPublicacao only configures a lookup
 * component and returns it.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class ManutencaoPublicacaoGSAModulo
    {
        public List<ManutencaoPublicacaoGSAModel> GetManutencaoPublicacaoGSA(int empresa)
        {
            // Lists a company's publications sorted by number alone; rows that share a number but
            // differ in type come back in no defined order.
            var sql = GetSelectString() + $" WHERE EMPRESA={empresa} order by PUBLICACAO";

            return Conexao.GetInstance().ObterLista<ManutencaoPublicacaoGSAModel>(sql);
        }

        private static string GetSelectString()
        {
            return @"select 
                        EMPRESA as empresa,
                        PUBLICACAO as publicacao,
                        ANO_MODELO as anoModelo,
                        DESCRICAO as descricao,
                        TIPO_PUBLICACAO as tipoPublicacao
                    from GMC_GSA_PUBLICACAO";
        }

        public void PostManutencaoPublicacaoGSA(ManutencaoPublicacaoGSAModel model)
        {
            // The current time is rendered as SQL text for the active database and concatenated
            // into VALUES instead of being bound.
            var dataModificacao = CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());

            var sql = @"insert into GMC_GSA_PUBLICACAO 
                                    (EMPRESA, PUBLICACAO, ANO_MODELO, DESCRICAO, TIPO_PUBLICACAO, DTA_MODIFICACAO)
                                values
                                    (:empresa, :publicacao, :anoModelo, :descricao, :tipoPublicacao, " + dataModificacao + ")";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void PutManutencaoPublicacaoGSA(ManutencaoPublicacaoGSAModel model, int empresa, int publicacao, string tipoPublicacao)
        {
            var dataModificacao = CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados());
            // Doubling quotes keeps the value inside its literal, so D'X becomes 'D''X' in the
            // WHERE clause.
            var tipoPublicacaoSql = tipoPublicacao?.Replace("'", "''");

            // WHERE matches the previous number and type given as arguments, while SET writes the
            // model's values, so both can change in one update; the company stays the same.
            var sql = $@" update GMC_GSA_PUBLICACAO set
                                        PUBLICACAO = :publicacao,
                                        ANO_MODELO = :anoModelo,
                                        DESCRICAO = :descricao,
                                        TIPO_PUBLICACAO = :tipoPublicacao,
                                        DTA_MODIFICACAO = {dataModificacao}
                                    where
                                        EMPRESA = {empresa} and
                                        PUBLICACAO = {publicacao} and
                                        TIPO_PUBLICACAO = '{tipoPublicacaoSql}'";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void DeleteManutencaoPublicacaoGSA(int empresa, int publicacao, string tipoPublicacao)
        {
            // Uses the same quote doubling as the update, so a type that contains an apostrophe
            // still matches.
            var tipoPublicacaoSql = tipoPublicacao?.Replace("'", "''");
            var sql = $@"delete from GMC_GSA_PUBLICACAO 
                                where
                                    EMPRESA = {empresa} and
                                    PUBLICACAO = {publicacao} and
                                    TIPO_PUBLICACAO = '{tipoPublicacaoSql}'";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        public bool VerificaBanco(int empresa, int publicacao, string tipoPublicaca)
        {
            // Existence is judged on the full three-part key, with the type escaped like in update
            // and delete.
            var tipoPublicacaoSql = tipoPublicaca?.Replace("'", "''");
            string sql = $"{GetSelectString()} WHERE EMPRESA = {empresa} and PUBLICACAO = {publicacao} and TIPO_PUBLICACAO = '{tipoPublicacaoSql}'";

            return Conexao.GetInstance().Obter<ManutencaoPublicacaoGSAModel>(sql) != null;
        }

        /// <summary>
        /// Unlike the platform and subsection lookups, this one sets no Parameters and no
        /// fCampoDescricao, puts the company straight into the command text, is fixed to single
        /// choice, and is returned without execute() being called here.
        /// </summary>
        public SelRegistro SelRegistroPublicacao(int empresa, string selecionados)
        {
            var retorno = new SelRegistro();
            retorno.fChaveTipoString = false;
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ",";
            retorno.fCampoChave = "Cód.";
            retorno.Colunas = new string[] { "Cód.", "Descrição" };
            retorno.fCommandText = $@" select 
                                                 PUBLICACAO,  
                                                 DESCRICAO  
                                           from GMC_GSA_PUBLICACAO
                                             where Empresa = {empresa} order by PUBLICACAO";
            retorno.fIndice = 0;
            retorno.fMultiplaEscolha = false;
            retorno.fSelecionados = selecionados;

            return retorno;
        }
    }
}
