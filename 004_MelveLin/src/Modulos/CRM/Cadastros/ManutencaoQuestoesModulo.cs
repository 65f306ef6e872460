/*
 * Maintains survey questions in CAC_QUESTAO and their ordered multiple-choice answers in
 * CAC_QUE_ESCOLHA, which join to CAC_ESCOLHA for the answer text. Question inserts, updates and
 * deletes each call FuncoesGerais.GravaLogAlteracao with action I, A or E, passing the row before
 * and after the change. For updates and deletes the before image is read through GetSelectString
 * before the statement runs. Answer order is kept as consecutive ORDEM_ESCOLHA values: Post
 * appends at the end, DeleteMultiplaEscolha closes the gap it leaves, and
 * ReordenaMultiplasEscolhas rewrites the sequence. SelRegistroQuestao builds the question lookup,
 * filtered by the Empresa property.
 */
using MelveLin.DTO.Models.CRM.Cadastros;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Modulos.CRM.Cadastros
{
    public class ManutencaoQuestoesModulo : BuscaSelRegistro
    {
        /// <summary>
        /// Holds the result of the last query run by Post; the other methods use local variables
        /// instead.
        /// </summary>
        DataSet dataSet = new DataSet();
        private readonly FuncoesGerais funcoes = new FuncoesGerais();
        /// <summary>
        /// Company used by SelRegistroQuestao when it builds the question lookup query.
        /// </summary>
        public int? Empresa { get; set; }

        private static string GetSelectString()
        {
            // The aliases turn the columns into CacManutencaoQuestoesModels property names so
            // Obter can fill the model; CODIGO_MYHONDA maps to codigoMyLorneren, the same name the
            // insert and update bind as a parameter. Callers append their own WHERE clause after
            // the trailing space.
            return @"select EMPRESA as empresa,
                            QUESTAO as questao,
                            DES_QUESTAO as desQuestao,
                            TIPO_QUESTAO as tipoQuestao,
                            QUESTAO_JUSTIFICATIVA as questaoJustificativa,
                            CODIGO_MYHONDA as codigoMyLorneren,
                            PSI as psi,
                            QUESTAO_EXTRA_VW_CEM as QuestaoExtraVwCem,
                            NRO_MINIMO_QUESTAO_EXTRA as NroMinimoQuestaoExtra
                            from CAC_QUESTAO ";
        }

        public DataSet GetListaQuestao(int Empresa)
        {
            var NOMES = new String[] { "EMPRESA", "QUESTAO", "DES_QUESTAO", "TIPO_QUESTAO" };
            // BuscaParametros receives the filter as text, so the ORDER BY is appended after the
            // EMPRESA condition in the same string.
            var FILTRO = new String[] { " EMPRESA =" + Empresa + " ORDER BY QUESTAO" };
            var dataSet = funcoes.BuscaParametros(NOMES, "cac_questao", FILTRO);
            return dataSet;
        }

        public bool GetUtilizaLorneren(int empresa, int revenda)
        {
            var query = $@"select UTILIZA_MYHONDA from HON_PARAMETRO  where EMPRESA = {empresa}  and REVENDA = {revenda}";

            DataSet dataSet = Conexao.GetInstance().GetData(query);

            // Only the first returned row is checked. The result is true when its UTILIZA_MYHONDA
            // value, upper-cased, equals S, so 's' counts too. No row, or any other value, gives
            // false.
            if (dataSet.Tables[0].Rows.Count > 0)
            {

                if (dataSet.Tables[0].Rows[0]["UTILIZA_MYHONDA"].ToString().ToUpper() == "S")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

        }
        public DataSet GetQuestao(int Empresa, Int64 Questao)
        {
            // Same columns as GetSelectString but under their database names, returned as a
            // DataSet filtered to one question.
            var NOMES = new String[] { "EMPRESA", "QUESTAO", "DES_QUESTAO", "TIPO_QUESTAO", "QUESTAO_JUSTIFICATIVA", "CODIGO_MYHONDA", "PSI", "QUESTAO_EXTRA_VW_CEM", "NRO_MINIMO_QUESTAO_EXTRA" };
            var FILTRO = new String[] { " EMPRESA =" + Empresa + " and QUESTAO =" + Questao };
            var dataSet = funcoes.BuscaParametros(NOMES, "cac_questao", FILTRO);
            return dataSet;
        }

        public List<QuestaoJustificativa> GetQuestaoJustificativa(int Empresa, Int64 Questao)
        {
            var query = $"SELECT DES_QUESTAO as DesQuestao, TIPO_QUESTAO as TipoQuestao FROM CAC_QUESTAO WHERE EMPRESA = {Empresa} AND QUESTAO = {Questao}";
            var result = Conexao.GetInstance().ObterLista<QuestaoJustificativa>(query);
            return result;
        }

        public void PostQuestao(CacManutencaoQuestoesModels cacManQuestoes)
        {
            string query = $@"insert into cac_questao (EMPRESA, QUESTAO, DES_QUESTAO, TIPO_QUESTAO,
                QUESTAO_JUSTIFICATIVA, CODIGO_MYHONDA, PSI, QUESTAO_EXTRA_VW_CEM, NRO_MINIMO_QUESTAO_EXTRA) values
                ( :empresa, :questao, :desQuestao, :tipoQuestao, :questaoJustificativa, :codigoMyLorneren, :psi, :QuestaoExtraVwCem, :NroMinimoQuestaoExtra)";

            // The model's property names must match the :placeholders. The same model is logged as
            // both the old and the new value because there is no earlier row for an insert.
            Conexao.GetInstance().Execute(query, cacManQuestoes);

            funcoes.GravaLogAlteracao(cacManQuestoes.empresa,1,"I","CAC_QUESTAO", cacManQuestoes.empresa + "-" + cacManQuestoes.questao, cacManQuestoes, cacManQuestoes);
        }

        public void PutQuestao(CacManutencaoQuestoesModels cacManQuestoes, long QuestaoOriginal)
        {
            // Read before the update and by QuestaoOriginal, because the update may change QUESTAO
            // itself and the old row could then no longer be found by the new key.
            CacManutencaoQuestoesModels dadosHistorico = Conexao.GetInstance().Obter<CacManutencaoQuestoesModels>($@"{GetSelectString()} where EMPRESA = {cacManQuestoes.empresa} and QUESTAO = {QuestaoOriginal}");

            // The row is located by QuestaoOriginal, written into the text, while EMPRESA comes
            // from the model. A question is renumbered by passing its new number in
            // cacManQuestoes.questao.
            var query = $@"update cac_questao set QUESTAO = :questao, DES_QUESTAO = :desQuestao, TIPO_QUESTAO = :tipoQuestao, QUESTAO_JUSTIFICATIVA = :questaoJustificativa,
                            CODIGO_MYHONDA = :codigoMyLorneren, PSI = :psi, QUESTAO_EXTRA_VW_CEM = :QuestaoExtraVwCem, NRO_MINIMO_QUESTAO_EXTRA = :NroMinimoQuestaoExtra where EMPRESA = :empresa and  QUESTAO = {QuestaoOriginal}";
            Conexao.GetInstance().Execute(query, cacManQuestoes);

            // The log key uses the new question number, with the pre-update row as the old value.
            funcoes.GravaLogAlteracao(cacManQuestoes.empresa, 1, "A", "CAC_QUESTAO", cacManQuestoes.empresa + "-" + cacManQuestoes.questao, dadosHistorico, cacManQuestoes);
        }

        private void DeleteTodasMultiplaEscolha(int empresa, Int64 questao)
        {
            var query = $@"delete from CAC_QUE_ESCOLHA
                                                          where EMPRESA = {empresa}
                                                            and QUESTAO = {questao}";

            Conexao.GetInstance().ManipulasiData(query);
        }

        public void DeleteQuestao(int Empresa, Int64 Questao)
        {
            // Answer links are removed first so no CAC_QUE_ESCOLHA row is left pointing at the
            // deleted question.
            DeleteTodasMultiplaEscolha(Empresa, Questao);

            // The snapshot must be taken before the delete; it is logged as both the old and the
            // new value.
            CacManutencaoQuestoesModels dadosHistorico = Conexao.GetInstance().Obter<CacManutencaoQuestoesModels>($@"{GetSelectString()} where EMPRESA = {Empresa} and QUESTAO = {Questao}");

            var query = "delete from cac_questao where EMPRESA = " + Empresa + " and QUESTAO =" + Questao;

            Conexao.GetInstance().ManipulasiData(query);

            funcoes.GravaLogAlteracao(Empresa, 1, "E", "CAC_QUESTAO", $"{Empresa}-{Questao}", dadosHistorico, dadosHistorico);
        }

        public List<MultiplaEscolha> RetornaOrdemQuestao(int empresa, long questao)
        {
            // The inner join drops any CAC_QUE_ESCOLHA row without a matching CAC_ESCOLHA entry
            // for the same company, and the results come back in display order.
            var query = $@"select QE.EMPRESA as empresa, 
                            QE.QUESTAO as questao, 
                            QE.ESCOLHA as escolha, 
                            QE.ORDEM_ESCOLHA as ordemEscolha, 
                            QE.CHECK_RESPONDER as checkResponder, 
                            QE.ENVIAR_MENSAGEM as enviarMensagem, 
                            QE.NOTA as nota,
                            E.DES_ESCOLHA as desEscolha from CAC_QUE_ESCOLHA QE, CAC_ESCOLHA E where QE.EMPRESA = {empresa} and QE.QUESTAO = {questao} and QE.EMPRESA = E.EMPRESA
                            and QE.ESCOLHA = E.ESCOLHA ORDER BY ORDEM_ESCOLHA";

            return Conexao.GetInstance().ObterLista<MultiplaEscolha>(query);
        }

        public void Post(int empresa, long questao, long escolha, long ordemEscolha, Object checkResponder, Object enviarMensagem, object nota)
        {
            // The ordemEscolha argument is replaced by one past the highest order stored for this
            // QUESTAO value. With orders 1, 2 and 3 the new answer gets 4, and with none it gets 1
            // because of the coalesce.
            var query = $@"select coalesce(max(ORDEM_ESCOLHA),0) + 1 from CAC_QUE_ESCOLHA where QUESTAO = {questao}";
            dataSet = Conexao.GetInstance().GetData(query);
            ordemEscolha = Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);

            query =
            "insert into CAC_QUE_ESCOLHA (EMPRESA, QUESTAO, ESCOLHA, ORDEM_ESCOLHA, CHECK_RESPONDER, ENVIAR_MENSAGEM, NOTA) values (" + empresa + "," + questao + "," + escolha + "," + ordemEscolha
                 + ",:checkResponder"
                 + ",:enviarMensagem"
                 + ",:nota"
                 + ")";

            // Null arguments are bound as NULL; other values are sent as their text.
            Conexao.GetInstance().Execute(query, new
            {
                checkResponder = checkResponder?.ToString(),
                enviarMensagem = enviarMensagem?.ToString(),
                nota = nota?.ToString()
            });
        }

        public void PutMultiplaEscolha(MultiplaEscolha multiplaEscolha)
        {
            // Neither the key nor ORDEM_ESCOLHA changes here; ordering goes through
            // ReordenaMultiplasEscolhas.
            var query = @"update CAC_QUE_ESCOLHA set 
                CHECK_RESPONDER = :checkResponder,
                ENVIAR_MENSAGEM = :enviarMensagem,
                NOTA = :nota
                where EMPRESA = :empresa and QUESTAO = :questao and ESCOLHA = :escolha";

            Conexao.GetInstance().Execute(query, multiplaEscolha);
        }

        public void ReordenaMultiplasEscolhas(OrdemEscolha ordem)
        {
            // Order numbers restart at 1 and follow ListaEscolha: for the list 7, 3, 5, answer 7
            // gets 1, answer 3 gets 2 and answer 5 gets 3. Answers missing from the list keep
            // their old numbers, and each update runs as its own statement.
            var rowNumber = 1;

            foreach (var escolha in ordem.ListaEscolha)
            {
                var query = $@"update CAC_QUE_ESCOLHA set 
                ORDEM_ESCOLHA = {rowNumber}
                where EMPRESA = {ordem.Empresa} and QUESTAO = {ordem.Questao} and ESCOLHA = {escolha}";
                Conexao.GetInstance().ManipulasiData(query);
                rowNumber++;
            }
        }

        public void DeleteMultiplaEscolha(int Empresa, Int64 Questao, int Escolha, int OrdemEscolha)
        {
            var query =
            "delete from CAC_QUE_ESCOLHA where EMPRESA =" + Empresa + " and QUESTAO =" + Questao + " and ESCOLHA =" + Escolha;
            Conexao.GetInstance().ManipulasiData(query);

            // Closes the gap left by the deleted answer: with orders 1 to 4 and OrdemEscolha 2,
            // orders 3 and 4 become 2 and 3. OrdemEscolha comes from the caller rather than from
            // the deleted row, so it must be that row's current order.
            var queryOrdem =
            "Update CAC_QUE_ESCOLHA set ORDEM_ESCOLHA = ORDEM_ESCOLHA -1 WHERE ORDEM_ESCOLHA > " + OrdemEscolha + " and EMPRESA =" + Empresa + " and QUESTAO =" + Questao;

            Conexao.GetInstance().ManipulasiData(queryOrdem);
        }

        public static SelRegistro SelRegistroQuestao(ManutencaoQuestoesModulo pFiltro, bool status = false)
        {
            // Only builds the lookup definition and does not call execute; status switches on
            // multiple selection. Selecionados is not declared in this class, so it comes from
            // pFiltro's BuscaSelRegistro base.
            SelRegistro _SelRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Código" + ";Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = $@"select 
                                            QUESTAO,
                                            DES_QUESTAO
                                        from CAC_QUESTAO WHERE EMPRESA = {pFiltro.Empresa} ORDER BY QUESTAO",
                Colunas = new string[] { "Código", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = status,
                fSelecionados = pFiltro.Selecionados
            };

            return _SelRegistro;
        }
    }
}
