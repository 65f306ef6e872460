/*
 * Reads and maintains subdivisions of activity branches in CAC_SUB_RAMO_ATIVIDADE, each identified
 * by the pair RAMO_ATIVIDADE and SUB_RAMO_ATIVIDADE. It also builds a selection list that joins
 * those subdivisions to their branch descriptions in CAC_RAMO_ATIVIDADE. The read queries share
 * GetSelectString, whose column aliases match CacSubRamoAtividadeModel's property names so that
 * rows map onto the model. Writes bind model properties to :-prefixed parameters of the same
 * names, while integer keys are written into the SQL text. Most calls run through
 * Conexao.GetInstance(), but GetSubRamoAtividadeBase uses the inherited DbContext instead.
 */
using System;
using System.Collections.Generic;

using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.CRM.Modulo
{
    public class CacSubRamoAtividadeModulo : BaseModulo
    {
        public List<CacSubRamoAtividadeModel> GetSubRamoAtividade(int ramoAtividade)
        {
            // Returns the rows of one branch only, sorted by sub code.
            string strQuery = $@"{GetSelectString()} WHERE RAMO_ATIVIDADE = {ramoAtividade} ORDER BY SUB_RAMO_ATIVIDADE";
            var lstObject = Conexao.GetInstance().ObterLista<CacSubRamoAtividadeModel>(strQuery);
            return lstObject;
        }

        /// <summary>
        /// Binds the three :-prefixed parameters from the model properties of the same names, so
        /// both key values and the description must be set on the model.
        /// </summary>
        public void PostSubRamoAtividade(CacSubRamoAtividadeModel model)
        {
            string strQuery = @"INSERT INTO CAC_SUB_RAMO_ATIVIDADE 
                                ( RAMO_ATIVIDADE, SUB_RAMO_ATIVIDADE, DES_SUB_RAMO_ATIVIDADE )
                                VALUES ( :ramoAtividade, :subRamoAtividade, :desSubRamoAtividade )";
            Conexao.GetInstance().Execute(strQuery, model);
        }

        /// <summary>
        /// The WHERE clause takes the branch from model.ramoAtividade and the old sub code from
        /// subRamoAtividadeUpdate, so only the sub code and the description can really change. For
        /// example, model {ramoAtividade 3, subRamoAtividade 7} with subRamoAtividadeUpdate 5 turns
        /// row (3,5) into (3,7).
        /// </summary>
        public void PutSubRamoAtividade(CacSubRamoAtividadeModel model, int subRamoAtividadeUpdate)
        {
            string strQuery = $@"UPDATE CAC_SUB_RAMO_ATIVIDADE SET RAMO_ATIVIDADE = :ramoAtividade,
                                        SUB_RAMO_ATIVIDADE  = :subRamoAtividade,
                                        DES_SUB_RAMO_ATIVIDADE = :desSubRamoAtividade
                                        WHERE RAMO_ATIVIDADE = {model.ramoAtividade}
                                        AND SUB_RAMO_ATIVIDADE = {subRamoAtividadeUpdate}";
            Conexao.GetInstance().Execute(strQuery, model);
        }

        private static string GetSelectString()
        {
            return @"SELECT RAMO_ATIVIDADE AS ramoAtividade,
                            SUB_RAMO_ATIVIDADE AS subRamoAtividade,
                            DES_SUB_RAMO_ATIVIDADE AS desSubRamoAtividade
                            FROM CAC_SUB_RAMO_ATIVIDADE";
        }

        /// <summary>
        /// Returns true when a row with exactly this branch and sub code pair exists.
        /// </summary>
        public bool VerificaBanco(int ramoAtividade, int subRamoAtividade)
        {
            string strQuery = $@"{GetSelectString()} WHERE RAMO_ATIVIDADE = {ramoAtividade} AND SUB_RAMO_ATIVIDADE = {subRamoAtividade}";
            return Conexao.GetInstance().Obter<CacSubRamoAtividadeModel>(strQuery) is not null;
        }

        public void DeleteSubRamoAtividade(int ramoAtividade, int? subRamoAtividade)
        {
            // When subRamoAtividade is null the sub code condition is left off, so every
            // subdivision of the branch is deleted; with 4, only (ramoAtividade, 4) is removed.
            string strQuery = $@"delete from CAC_SUB_RAMO_ATIVIDADE where RAMO_ATIVIDADE = {ramoAtividade}";
            strQuery += subRamoAtividade != null ? $" and SUB_RAMO_ATIVIDADE = {subRamoAtividade}" : "";
            Conexao.GetInstance().ManipulasiData(strQuery);
        }

        public List<CacSubRamoAtividadeModel> GetSubRamoAtividadeBase()
        {
            // Unlike GetSubRamoAtividade, this returns the subdivisions of all branches, still
            // ordered by sub code.
            string strQuery = GetSelectString() + " ORDER BY SUB_RAMO_ATIVIDADE";
            return DbContext.ObterLista<CacSubRamoAtividadeModel>(strQuery);
        }

        public SelRegistro SelRegistroCacSubRamoAtividade(SelRegistroSubRamoAtividadeModel filtro, bool multiplaEscolha = false)
        {
            var filtroRamoAtividade = "";
            string[] ramoAtividadeSelecionados = null;
            // filtro.RamoAtividade is a comma-separated list of branch codes: "1,4" becomes
            // ["1","4"], which is bound to :ramoAtividade for the IN filter. When it is null or
            // empty, no branch filter is added and the parameter stays null, which the SQL never
            // references.
            if (!filtro.RamoAtividade.IsNullOrEmpty())
            {
                filtroRamoAtividade = filtro.RamoAtividade.IsNullOrEmpty() ? "" : " AND CRA.RAMO_ATIVIDADE IN :ramoAtividade";
                ramoAtividadeSelecionados = filtro.RamoAtividade.Split(',');
            }

            SelRegistro regSelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "SubRamo",
                fCampoDescricao = "Descrição SubRamo",
                fSeparadorCampo = ";",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "SubRamo", "Descrição SubRamo", "Descrição Ramo" },
                fCommandText = @" SELECT CSR.SUB_RAMO_ATIVIDADE, CSR.DES_SUB_RAMO_ATIVIDADE, CRA.DES_RAMO_ATIVIDADE
                                   FROM CAC_RAMO_ATIVIDADE CRA, CAC_SUB_RAMO_ATIVIDADE CSR
                                   WHERE CRA.RAMO_ATIVIDADE = CSR.RAMO_ATIVIDADE 
                                   " + filtroRamoAtividade + @" 
                                   ORDER BY CSR.SUB_RAMO_ATIVIDADE ",
                Parameters = new { ramoAtividade = ramoAtividadeSelecionados },
                fIndice = 0,
                fMultiplaEscolha = multiplaEscolha,
                fSelecionados = filtro.Selecionados

            };
            regSelRegistro.execute();
            return regSelRegistro;
        }

    }
}
