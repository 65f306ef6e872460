/*
 * Pairs a survey device with a row in GER_DISPOSITIVO_PESQUISA, then serves that device its queued
 * questionnaire, with every question, justification question and choice. ParearDispositivo first
 * looks up the device's identifier and returns at once if it is already paired. Otherwise it
 * deletes expired rows, matches the temporary PIN and writes the identifier into the matched row.
 * BuscaQuestionarioCompleto later resolves the same identifier to its DISPOSITIVO number and reads
 * the questionnaire queued for it. It then calls BuscaQuestao, which walks the questions in order,
 * recursing into justification questions and calling BuscaEscolha for each question's choices.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;


namespace MelveLin.CRM.Modulo
{
#region PareamentoDispositivo
    #region Resultados
    /// <summary>
    /// Outcome flag and text; Sucesso starts false, so a caller must set it to report success.
    /// </summary>
    public class TRetorno
    {
        public bool Sucesso { get; set; } = false;
        public string Mensagem { get; set; }
    }

    /// <summary>
    /// Its constructor creates Retorno, so the property is never null right after construction.
    /// </summary>
    public class TResultadoPareamento
    {
        public TRetorno Retorno { get; set; }
        public int Dispositivo { get; set; } = 0;

        public TResultadoPareamento()
        {
            Retorno = new TRetorno();
        }
    }
    #endregion

    #region Request/Response
    /// <summary>
    /// Dispositivo is the device's own identifier string, matched against ID_DISPOSITIVO, and Pin
    /// is compared with PIN_TEMP.
    /// </summary>
    public class ParearDispositivoRequest
    {
        public string Dispositivo { get; set; }
        public string Pin { get; set; }
    }

    /// <summary>
    /// Dispositivo here is the numeric DISPOSITIVO key of the row, not the identifier string from
    /// the request.
    /// </summary>
    public class ParearDispositivoResponse
    {
        public int Dispositivo { get; set; }
        public string Mensagem { get; set; }
    }
    #endregion
#endregion

#region Busca Questionário da Fila para resposta
    #region Resultados
    /// <summary>
    /// Carries the questionnaire header, its client, contact, service order and device, plus the
    /// ordered question list that BuscaQuestao fills in place.
    /// </summary>
    public class TResultadoBuscaQuestionario
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public List<CacQuestaoModels> Questoes { get; set; }

        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public int Contato { get; set; }
        public int Dispositivo { get; set; }
        public int NroOS { get; set; }
        public TEmpresa Empresa { get; set; }


        public TRetorno Retorno { get; set; }

        /// <summary>
        /// Questoes, Empresa and Retorno are created up front because BuscaQuestionarioCompleto and
        /// BuscaQuestao write into them directly without null checks.
        /// </summary>
        public TResultadoBuscaQuestionario()
        {
            Questoes = new List<CacQuestaoModels>();
            Empresa = new TEmpresa();
            Retorno = new TRetorno();
        }
    }

    /// <summary>
    /// EMPRESA and REVENDA of the questionnaire row; Empresa is also the company key that
    /// BuscaQuestao and BuscaEscolha filter on.
    /// </summary>
    public class TEmpresa
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
    #endregion
#endregion

    public class PesquisaDeCaixaModulo
    {

        /// <summary>
        /// Returns early, without touching any PIN, when the identifier is already paired;
        /// otherwise it consumes a valid PIN and binds the identifier to that PIN's row, throwing
        /// status 412 when the PIN matches nothing.
        /// </summary>
        public ParearDispositivoResponse ParearDispositivo(ParearDispositivoRequest model)
        {

            ParearDispositivoResponse oRetorno = new ParearDispositivoResponse();

            // Doubling single quotes keeps the value inside the SQL literal, so an identifier ab'c
            // is sent as 'ab''c'.
            string sSql = " SELECT DISPOSITIVO FROM GER_DISPOSITIVO_PESQUISA WHERE ID_DISPOSITIVO = '" + model.Dispositivo?.Replace("'", "''") + "'";
            int nDispositivo = Conexao.GetInstance().GetScalar<int>(sSql);

            // A result of zero is treated as no row; a positive number means this identifier
            // already owns a row, and that number is reported back.
            if (nDispositivo > 0)
            {
                oRetorno.Dispositivo = nDispositivo;
                oRetorno.Mensagem = $"Dispositivo {nDispositivo} já cadastrado.";

                return oRetorno;
            }

            try
            {
                // Expired rows are removed before the PIN lookup, so a PIN whose DTA_VALIDADE has
                // passed no longer matches and is rejected as invalid; rows with a null
                // DTA_VALIDADE, such as paired ones, are kept.
                sSql = " delete from GER_DISPOSITIVO_PESQUISA where DTA_VALIDADE is not null and DTA_VALIDADE <= " + CNPUtils.DataHoraPSql(DateTime.Now, Conexao.BancoDados());
                Conexao.GetInstance().ManipulasiData(sSql);
            }
            catch(Exception oEx)
            {
                // A delete failure whose message names FIN_CAIXA or CAC_QUESTIONARIO_RESPONDER
                // becomes a status 412 error, telling the user either that devices are in use or
                // that pairing is not possible.
                if (oEx.Message.Contains("FIN_CAIXA"))
                {
                    throw new BeltaroException(string.Format("Existe(m) dispositivo(s) sendo utilizado(s). É necessário desmarcar na tela Manutenção Caixas"), "", null, 412);
                }
                else if (oEx.Message.Contains("CAC_QUESTIONARIO_RESPONDER"))
                {
                    throw new BeltaroException(string.Format("Não é possível fazer o pareamento do dispositivo!"), "", null, 412);
                }
            }
            

            // Only rows still holding a PIN can match, since a successful pairing clears PIN_TEMP.
            sSql = " SELECT DISPOSITIVO FROM GER_DISPOSITIVO_PESQUISA WHERE PIN_TEMP = '" + model.Pin?.Replace("'", "''") + "' ";
            int Dispositivo = Conexao.GetInstance().GetScalar<int>(sSql);

            if (Dispositivo == 0)
            {
                throw new BeltaroException(string.Format("O PIN informado não é válido."), "", null, 412);
            }
            // Clearing PIN_TEMP makes the PIN single-use, and clearing DTA_VALIDADE keeps the
            // paired row out of the expiry delete above.
            sSql = $" UPDATE GER_DISPOSITIVO_PESQUISA SET ID_DISPOSITIVO = '{model.Dispositivo?.Replace("'", "''")}', PIN_TEMP = NULL, DTA_VALIDADE = NULL WHERE DISPOSITIVO = {Dispositivo}";
            Conexao.GetInstance().ManipulasiData(sSql);

            oRetorno.Dispositivo = Dispositivo;
            oRetorno.Mensagem = $"Dispositivo {Dispositivo} pareado com sucesso!";

            return oRetorno;
        }


        /// <summary>
        /// Sucesso true with a message and no questions means the device is known but nothing is
        /// queued; Sucesso false means the identifier is not paired.
        /// </summary>
        public TResultadoBuscaQuestionario BuscaQuestionarioCompleto(string dispositivo)
        {

            TResultadoBuscaQuestionario olTResultadoBuscaQuestionario = new TResultadoBuscaQuestionario();
            string sSql = "";

            try
            {


                // The first step maps the identifier string to the numeric DISPOSITIVO key that
                // CAC_QUESTIONARIO_RESPONDER uses.
                sSql = " SELECT GD.DISPOSITIVO " +
                       " FROM GER_DISPOSITIVO_PESQUISA GD " +
                       " WHERE GD.ID_DISPOSITIVO = '" + dispositivo?.Replace("'", "''") + "'";

                using (var ds = Conexao.GetInstance().GetData(sSql))
                {

                    if (ds.Tables[0].Rows.Count > 0)
                    {

                        // Joins the queued questionnaire to its description, contact and client;
                        // the left join keeps the row when the contact has no service order,
                        // leaving NRO_OS null, and only the first returned row is read below.
                        sSql = " SELECT CQR.EMPRESA, " +
                               "        CQR.REVENDA, " +
                               "        CQR.CONTATO, " +
                               "        CQR.QUESTIONARIO, " +
                               "        CQU.DES_QUESTIONARIO, " +
                               "        CCO.CLIENTE, " +
                               "        FC.NOME, " +
                               "        OOS.NRO_OS " +
                               "   FROM CAC_QUESTIONARIO_RESPONDER CQR, " +
                               "        CAC_QUESTIONARIO CQU, " +
                               "        FAT_CLIENTE FC, " +
                               "        CAC_CONTATO CCO " +
                               "        LEFT JOIN OFI_ORDEM_SERVICO OOS " +
                               "          ON CCO.CONTATO = OOS.CONTATO " +
                               "         AND CCO.EMPRESA = OOS.EMPRESA " +
                               "         AND CCO.REVENDA = OOS.REVENDA " +
                               "  WHERE CQR.DISPOSITIVO = " + ds.Tables[0].Rows[0]["DISPOSITIVO"].ToString() + "   " +
                               "    AND CQU.EMPRESA = CQR.EMPRESA " +
                               "    AND CQU.QUESTIONARIO = CQR.QUESTIONARIO " +
                               "    AND CCO.EMPRESA = CQR.EMPRESA " +
                               "    AND CCO.REVENDA = CQR.REVENDA " +
                               "    AND CCO.CONTATO = CQR.CONTATO " +
                               "    AND FC.CLIENTE = CCO.CLIENTE ";


                        using (DataSet dsCaixa = Conexao.GetInstance().GetData(sSql))
                        {
                            if (dsCaixa.Tables[0].Rows.Count > 0)
                            {


                                olTResultadoBuscaQuestionario.Codigo = dsCaixa.Tables[0].Rows[0]["QUESTIONARIO"].ToString().ToInt();
                                olTResultadoBuscaQuestionario.Descricao = dsCaixa.Tables[0].Rows[0]["DES_QUESTIONARIO"].ToString();
                                olTResultadoBuscaQuestionario.Cliente = dsCaixa.Tables[0].Rows[0]["CLIENTE"].ToString().ToInt();
                                olTResultadoBuscaQuestionario.NomeCliente = dsCaixa.Tables[0].Rows[0]["NOME"].ToString();
                                olTResultadoBuscaQuestionario.Contato = dsCaixa.Tables[0].Rows[0]["CONTATO"].ToString().ToInt();
                                olTResultadoBuscaQuestionario.Empresa.Empresa = dsCaixa.Tables[0].Rows[0]["EMPRESA"].ToString().ToInt();
                                olTResultadoBuscaQuestionario.Empresa.Revenda = dsCaixa.Tables[0].Rows[0]["REVENDA"].ToString().ToInt();
                                olTResultadoBuscaQuestionario.NroOS = dsCaixa.Tables[0].Rows[0]["NRO_OS"].ToString().ToInt();
                                // Dispositivo is taken from the first query because the second one
                                // does not select it.
                                olTResultadoBuscaQuestionario.Dispositivo = ds.Tables[0].Rows[0]["DISPOSITIVO"].ToString().ToInt();

                                //chama a função que pega a questão principal e de dentro dela preenche o objeto
                                //com as infos das demais questões
                                BuscaQuestao(olTResultadoBuscaQuestionario.Empresa.Empresa, olTResultadoBuscaQuestionario.Codigo, ref olTResultadoBuscaQuestionario);
                                // Sucesso is set only after BuscaQuestao returns, so a failure
                                // while loading questions propagates instead of being reported as
                                // success.
                                olTResultadoBuscaQuestionario.Retorno.Sucesso = true;
                            }
                            else
                            {
                                olTResultadoBuscaQuestionario.Retorno.Sucesso = true;
                                olTResultadoBuscaQuestionario.Retorno.Mensagem = "Não há questionários disponíveis.";
                            }
                        }

                    }
                    else
                    {
                        olTResultadoBuscaQuestionario.Retorno.Sucesso = false;
                        olTResultadoBuscaQuestionario.Retorno.Mensagem = "Dispositivo não cadastrado.";
                    }
                }

            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception carrying only the original message.
                throw new Exception(ex.Message);
            }

            return olTResultadoBuscaQuestionario;
        }

        //busca as questões do questinário principal junto com as questões de justificativa
        public CacQuestaoModels BuscaQuestao(int empresa, int questionario, ref TResultadoBuscaQuestionario ResultadoBuscaQuestionario, int justificativa = 0)
        {
            // Runs in two modes: with justificativa 0 it loads every question of the questionnaire
            // into ResultadoBuscaQuestionario.Questoes and returns null; with a question code it
            // loads just that question and returns it, so the caller can set it as Justificativa.
            string sSql = "";

            try
            {

                //essa SQL serve para buscar tando as questões do questionário principal quanto as justificativas
                if (justificativa == 0)
                {
                    // Ordering by ORDEM_QUESTAO fixes the order of Questoes; QUESTAO_EXTRA_VW_CEM
                    // is preferred over QUESTAO_JUSTIFICATIVA as the follow-up question, and
                    // QUESTAO_CHAVE defaults to 'N'.
                    sSql = " SELECT QUE.QUESTAO, " +
                           "        QUE.DES_QUESTAO,  " +
                           "        QUE.TIPO_QUESTAO, " +
                           "        CQQ.ORDEM_QUESTAO, " +
                           "        COALESCE(QUE.QUESTAO_EXTRA_VW_CEM, QUE.QUESTAO_JUSTIFICATIVA) QUESTAO_JUSTIFICATIVA, " +
                           "        COALESCE(CQQ.QUESTAO_CHAVE, 'N') QUESTAO_CHAVE " +
                           "  FROM CAC_QUESTAO QUE, CAC_QUE_QUESTAO CQQ " +
                           "  WHERE CQQ.EMPRESA = " + empresa.ToString() + "   " +
                           "   AND CQQ.QUESTIONARIO = " + questionario.ToString() + "   " +
                           "   AND QUE.QUESTAO = CQQ.QUESTAO  " +
                           "   AND QUE.EMPRESA = CQQ.EMPRESA "+
                           " ORDER BY CQQ.ORDEM_QUESTAO ";

                }
                else
                {
                    // Justification rows carry the constant ORDEM_QUESTAO 0 and a null
                    // QUESTAO_CHAVE, which DBNull turns into an empty Chave.
                    sSql = "  SELECT  QUE.QUESTAO, " +
                              "        QUE.DES_QUESTAO, " +
                              "        QUE.TIPO_QUESTAO, " +
                              "        0 ORDEM_QUESTAO, " +
                              "       QUE.QUESTAO_JUSTIFICATIVA, " +
                              "       null QUESTAO_CHAVE " +
                              "  FROM CAC_QUESTAO QUE " +
                              "  WHERE que.EMPRESA = " + empresa.ToString() + "  " +
                              "  AND que.QUESTAO =  " + justificativa.ToString();
                }



                //busca a(s) questões do questionário pai
                using (DataSet ds = Conexao.GetInstance().GetData(sSql))
                {

                    foreach (DataRow row in ds.Tables[0].Rows)
                    {

                        CacQuestaoModels QuestaoRetorno = new CacQuestaoModels();

                        QuestaoRetorno.Codigo = row["QUESTAO"].ToString().ToInt();
                        QuestaoRetorno.Descricao = row["DES_QUESTAO"].ToString();
                        QuestaoRetorno.Tipo = row["TIPO_QUESTAO"].ToString(); ;
                        QuestaoRetorno.Ordem = row["ORDEM_QUESTAO"].ToString().ToInt();
                        QuestaoRetorno.Chave = row["QUESTAO_CHAVE"].ToString();

                        //se a questão tiver uma justificativa, busca a mesma
                        if (!string.IsNullOrEmpty(row["QUESTAO_JUSTIFICATIVA"].ToString()))
                        {
                            // Example: if question 10 names 25 as its justification, this call
                            // selects question 25, loads its own justification and choices, and
                            // returns it; 25 becomes question 10's Justificativa and is never
                            // added to Questoes, and chains nest the same way until a question has
                            // none.
                            QuestaoRetorno.Justificativa = BuscaQuestao(empresa, questionario, ref ResultadoBuscaQuestionario, row["QUESTAO_JUSTIFICATIVA"].ToString().ToInt());
                        }

                        // Choices are loaded after the justification, for main and justification
                        // questions alike.
                        BuscaEscolha(empresa, ref QuestaoRetorno);

                        //se for uma questão normal, insere a mesma na lista de questões
                        if (justificativa == 0)
                        {
                            ResultadoBuscaQuestionario.Questoes.Add(QuestaoRetorno);
                        }
                        //senão, retorna a questão de justificativa
                        else
                        {
                            // The justification query filters on a single question code, so
                            // returning on the first row ends the loop.
                            return QuestaoRetorno;
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            // Reached in main mode after the loop, and in justification mode when the code matches
            // no question.
            return null;
        }


        //busca as escolhas de determinada questão
        public void BuscaEscolha(int empresa,ref CacQuestaoModels pQuestao)
        {
            string sSql = "";

            try
            {
                // Appends the question's choices in ORDEM_ESCOLHA order to pQuestao.Escolhas,
                // which must already exist; a choice with no NOTA comes back as -1 through
                // COALESCE, so a missing grade differs from a zero grade.
                sSql = " SELECT ESC.ESCOLHA, " +
                       "        ESC.DES_ESCOLHA, " +
                       "        ESC.TIPO_ESCOLHA, " +
                       "        CQE.ORDEM_ESCOLHA, " +
                       "        COALESCE(CQE.NOTA,-1) NOTA " +
                       "  FROM CAC_QUE_ESCOLHA CQE, CAC_ESCOLHA ESC " +
                       "  WHERE CQE.EMPRESA = " + empresa.ToString() + "   " +
                       "   AND CQE.QUESTAO = " + pQuestao.Codigo.ToString() + "   " +
                       "   AND ESC.EMPRESA = CQE.EMPRESA  " +
                       "   AND ESC.ESCOLHA = CQE.ESCOLHA " +
                       " ORDER BY CQE.ORDEM_ESCOLHA ";

                using (DataSet ds = Conexao.GetInstance().GetData(sSql))
                {

                    foreach (DataRow row in ds.Tables[0].Rows)
                    {

                        CacEscolhaModel pEscolha = new CacEscolhaModel();
                        pEscolha.Codigo = row["ESCOLHA"].ToString().ToInt();
                        pEscolha.Descricao = row["DES_ESCOLHA"].ToString();
                        pEscolha.Tipo = row["TIPO_ESCOLHA"].ToString();
                        pEscolha.Ordem = row["ORDEM_ESCOLHA"].ToString().ToInt();
                        pEscolha.Nota = row["NOTA"].ToString().ToInt();

                        pQuestao.Escolhas.Add(pEscolha);

                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

    }

}
