/*
 * Builds a pick list of a company's questions that have answer choices, leaving out questions
 * already linked to a given questionnaire. The one question currently selected is not left out.
 * SelRegistroListaQuestoes first calls RetornaQuestao for a comma-separated list of question codes
 * to exclude. It adds a NOT IN filter only when that list is non-null, then configures a
 * SelRegistro and executes it. Filter values come from the pFiltro argument, not from this
 * instance's own properties.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Controllers.CRM.Cadastros
{
    public class CacQuestaoModulo
    {
        public int Empresa { get; set; }
        public Int64 Questionario { get; set; }
        public int? Selecionado { get; set; }
        /// <summary>
        /// Returns the SelRegistro after execute() has run the built query.
        /// </summary>
        public SelRegistro SelRegistroListaQuestoes(CacQuestaoModulo pFiltro)
        {
            string Questoes = RetornaQuestao(pFiltro.Empresa, pFiltro.Questionario, pFiltro.Selecionado);
            // The join with CAC_QUE_ESCOLHA keeps only questions with at least one choice row, and
            // DISTINCT lists each once. Type 'D' shows as descriptive, 'M' as multiple choice, and
            // any other code as single choice.
            string sql = $@"SELECT DISTINCT (CQU.QUESTAO),
                           CQU.DES_QUESTAO,
                           CASE CQU.TIPO_QUESTAO
                           WHEN 'D' THEN 'DESCRITIVA'
                           WHEN 'M' THEN 'ESCOLHA MÚLTIPLA'
                           ELSE 'ESCOLHA ÚNICA'
                           END TIPO_QUESTAO
                           FROM CAC_QUESTAO CQU, CAC_QUE_ESCOLHA CQE
                           WHERE CQU.EMPRESA = {pFiltro.Empresa}
                           AND CQE.EMPRESA = CQU.EMPRESA
                           AND CQE.QUESTAO = CQU.QUESTAO";
            // A null list means nothing to exclude; appending an empty "NOT IN ()" would be
            // invalid SQL.
            if (Questoes != null)
            {
                sql += " and CQE.QUESTAO NOT IN (" + Questoes + ")";
            }
            // Added after the optional filter so ORDER BY stays the final clause.
            sql += " ORDER BY CQU.QUESTAO";
            var objRetorno = new SelRegistro();
            objRetorno.fChaveTipoString = false;
            objRetorno.fCampoChave = "Questão;Descrição";
            objRetorno.fSeparadorCampo = ".";
            objRetorno.fSeparadorRegistro = ",";
            objRetorno.fCommandText = sql;
            // Three headers, in the same order as the three selected columns.
            objRetorno.Colunas = new string[] { "Questão", "Descrição", "Tipo Questão" };
            objRetorno.fIndice = 0;
            objRetorno.fMultiplaEscolha = false;
            objRetorno.fSelecionados = "";
            objRetorno.execute();
            return objRetorno;
          
        }
        /// <summary>
        /// Returns the questionnaire's question codes in ORDEM_QUESTAO order, joined by commas, or
        /// null when none remain.
        /// </summary>
        public static string RetornaQuestao(int empresa, Int64 questionario, int? selecionado)
        {
            var sqlquest = $@"select  QQ.EMPRESA as Empresa, 
                                    QQ.QUESTIONARIO as Questionario, 
                                    QQ.QUESTAO as Questao, 
                                    QQ.ORDEM_QUESTAO as OrdemQuestao, 
                                    QQ.GERA_GRAFICO as GeraGrafico,
                                    QQ.GRUPO as Grupo, 
                                    QQ.GERA_GRAFICO_VENDEDOR as GeraGraficoVendedor, 
                                    QQ.QUESTAO_CHAVE as QuestaoChave,
                                    QU.DES_QUESTAO as DesQuestao
                            from CAC_QUE_QUESTAO QQ, CAC_QUESTAO QU
                            where QQ.EMPRESA = {empresa}
                            and QQ.QUESTIONARIO = {questionario}
                            and QQ.EMPRESA = QU.EMPRESA
                            and QQ.QUESTAO = QU.QUESTAO
                            order by ORDEM_QUESTAO";
            var listaquestao = Conexao.GetInstance().ObterLista<CacQuestionarioQuestoes>(sqlquest, false);
   
            // Starts as null rather than empty so the caller can tell there is nothing to exclude.
            string questoes = null;
            foreach (CacQuestionarioQuestoes questao in listaquestao)
            {
                if (selecionado != null)
                {
                    // Skipping the selected code keeps it available in the pick list; with
                    // questions 5, 7, 9 and selecionado 7 this builds ",5,9".
                    if (questao.Questao != Convert.ToInt64(selecionado))
                    {
                        questoes = questoes + "," + questao.Questao.ToString();
                    }
                }
                else
                {
                    questoes = questoes + "," + questao.Questao.ToString();
                }

            }
            if (questoes != null)
            {
                // Every append adds a leading comma, so dropping the first character turns ",5,9"
                // into "5,9".
                questoes = questoes.Remove(0, 1);
            }
            return questoes;
        }
    }
}
