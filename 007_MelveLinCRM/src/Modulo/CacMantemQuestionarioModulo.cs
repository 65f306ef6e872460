/*
 * Records a survey answer for one CRM contact: it reads the branch's survey settings, looks up the
 * contact's client, forwarded user and seller, and writes a CAC_RESPOSTA header. When the client
 * actually answered, it also writes one CAC_RESPOSTA_ITEM per answer and stores the grade on the
 * contact. A grade at or below the threshold sends an internal message to each configured user.
 * Whether or not there was an answer, the contact's pending survey for the given device is then
 * deleted. Motivo carries the branch decision through the whole method: -1 means answered, any
 * other value is the default reason for not answering.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class CacMantemQuestionarioModulo
    {
        public Boolean ManterQuestionario(CacRespostaModel resposta)
        {
            // Fallback threshold, kept when NOTA_MINIMA_REC is empty; it is only read on the
            // answered path.
            int NotaMinima = 4;
            int Motivo;
            int i;
            String vSql = string.Empty,
                pessoa = string.Empty,
                usuario = string.Empty,
                NomeUsuario = string.Empty,
                codVendedor = String.Empty,
                EmailReclame = String.Empty;
            try
            {
                // Unanswered surveys need the branch's default reason, and the method refuses to
                // continue without one. A missing CAC_PARAMETRO row makes Rows[0] throw, which
                // surfaces through the catch below.
                if (!resposta.Respondeu)
                {
                    vSql += " SELECT MOTIVO_PADRAO_PESQUISA, NOTA_MINIMA_REC " +
                            "   FROM CAC_PARAMETRO " +
                            "  WHERE EMPRESA = " + resposta.Empresa +
                            "   AND REVENDA = " + resposta.Revenda;

                    using (DataSet ds = Conexao.GetInstance().GetData(vSql))
                    {
                        if (String.IsNullOrEmpty(ds.Tables[0].Rows[0]["MOTIVO_PADRAO_PESQUISA"].ToString()))
                            throw new Exception("Motivo para não preenchimento do questionário não definido.");

                        Motivo = ds.Tables[0].Rows[0]["MOTIVO_PADRAO_PESQUISA"].ToString().ToInt();
                    }
                }
                else
                {
                    vSql += " SELECT NOTA_MINIMA_REC " +
                            "   FROM CAC_PARAMETRO " +
                            "  WHERE EMPRESA = " + resposta.Empresa +
                            "   AND REVENDA = " + resposta.Revenda;

                    using (DataSet ds = Conexao.GetInstance().GetData(vSql))
                    {
                        // An empty NOTA_MINIMA_REC keeps the default of 4.
                        if (!String.IsNullOrEmpty(ds.Tables[0].Rows[0]["NOTA_MINIMA_REC"].ToString()))
                            NotaMinima = ds.Tables[0].Rows[0]["NOTA_MINIMA_REC"].ToString().ToInt();

                        // -1 is the marker the rest of the method tests to choose the answered
                        // path: item inserts, grade update and alert.
                        Motivo = -1;
                    }
                }
                // Inner join of contact, client, forwarded user and seller; the seller must be
                // registered for the same user in the same company and branch. If nothing matches,
                // nothing is written and the method still returns true.
                vSql = " SELECT FC.NOME, FC.FISJUR, GU.USUARIO, (GU.NOME) NOME_USUARIO, FV.VENDEDOR " +
                       "   FROM CAC_CONTATO CC, " +
                       "        FAT_CLIENTE FC, " +
                       "        GER_USUARIO GU, " +
                       "         FAT_VENDEDOR FV" +
                       "  WHERE CC.EMPRESA = " + resposta.Empresa +
                       "   AND CC.REVENDA = " + resposta.Revenda +
                       "   AND CC.CONTATO = " + resposta.Contato +
                       "   AND GU.USUARIO = CC.USUARIO_ENCAMINHADO " +
                       "   AND FC.CLIENTE = CC.CLIENTE " +
                       "   AND CC.EMPRESA = FV.EMPRESA" +
                       "   AND CC.REVENDA = FV.REVENDA" +
                       "   AND CC.USUARIO_ENCAMINHADO = FV.USUARIO";

                using (DataSet ds = Conexao.GetInstance().GetData(vSql))
                {
                    // Every joined row produces its own header, its own items and its own delete,
                    // each under a new RESPOSTA number.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        pessoa = dr["NOME"].ToString();

                        // The contact name stored is shortened to fit. For a legal entity ("J") it
                        // is cut before the first space when that space falls within the first 29
                        // characters: "ALFA COMERCIO" has its space at 4, so qtdCaracter becomes 5
                        // and the result is "ALFA". Without such a space it keeps up to 29
                        // characters.
                        int qtdCaracter = 30;
                        if (dr["FISJUR"].ToString() == "J")
                        {
                            if (pessoa.IndexOf(" ") < qtdCaracter && pessoa.IndexOf(" ") > 0)
                            {
                                qtdCaracter = pessoa.IndexOf(" ") + 1;
                            }

                            pessoa = pessoa.Substring(0, Math.Min(qtdCaracter - 1, pessoa.Length));
                        }
                        else
                        {
                            // Other clients keep their first 30 characters; shorter names are left
                            // whole.
                            pessoa = pessoa.Substring(0, pessoa.Length > qtdCaracter ? qtdCaracter : pessoa.Length);
                        }

                        usuario = dr["USUARIO"].ToString();
                        NomeUsuario = dr["NOME_USUARIO"].ToString();
                        codVendedor = dr["VENDEDOR"].ToString();

                        // The number taken here is the key of the header and of every item row
                        // inserted for it below.
                        i = (int)new FuncoesGerais().BuscaProximoNumero(1, 1, "CAC_RESPOSTA", "RESPOSTA", 1, "");

                        // A single timestamp is taken so the header and any alert messages carry
                        // the same time.
                        DateTime data = DateTime.Now;

                        // The four INSERT variants differ only in two columns. NRO_OS is written
                        // only when an order number above zero exists. MOTIVO is written only when
                        // the survey was not answered.
                        if (Motivo == -1)
                        {
                            if (resposta.NroOS > 0)
                            {
                                vSql = " INSERT INTO CAC_RESPOSTA" +
                                       "(RESPOSTA, EMPRESA, " +
                                       " REVENDA, " +
                                       " QUESTIONARIO, CLIENTE, " +
                                       " USUARIO, " +
                                       " CONTATO, " +
                                       " NRO_OS, " +
                                       "  DTA_RESPOSTA, PESSOA_CONTATO, VENDEDOR)" +
                                       "VALUES(" + i + ", " + resposta.Empresa +
                                       ", " + resposta.Revenda +
                                       ", " + resposta.Questionario +
                                       ", " + resposta.Cliente +
                                       ", " + usuario +
                                       ", " + resposta.Contato +
                                       ", " + resposta.NroOS +
                                       ", " + FENLEMEXUtils.DataHoraPSql(data) +
                                       ", '" + pessoa.Replace("'", "''") +
                                       "', " + codVendedor + ")";
                            }
                            else
                            {
                                vSql = " INSERT INTO CAC_RESPOSTA" +
                                       "(RESPOSTA, EMPRESA, " +
                                       " REVENDA, " +
                                       " QUESTIONARIO, CLIENTE, " +
                                       " USUARIO, " +
                                       " CONTATO, " +
                                       " DTA_RESPOSTA, PESSOA_CONTATO, VENDEDOR)" +
                                       "VALUES(" + i + ", " + resposta.Empresa +
                                       ", " + resposta.Revenda +
                                       ", " + resposta.Questionario +
                                       ", " + resposta.Cliente +
                                       ", " + usuario +
                                       ", " + resposta.Contato +
                                       ", " + FENLEMEXUtils.DataHoraPSql(data) +
                                       ", '" + pessoa.Replace("'", "''") +
                                       "', " + codVendedor + ")";
                            }
                        }
                        else
                        {
                            if (resposta.NroOS > 0)
                            {
                                vSql = " INSERT INTO CAC_RESPOSTA" +
                                       "(RESPOSTA, EMPRESA, " +
                                       " REVENDA, " +
                                       " QUESTIONARIO, CLIENTE, " +
                                       " USUARIO, " +
                                       " CONTATO, " +
                                       " NRO_OS, " +
                                       "  DTA_RESPOSTA, PESSOA_CONTATO,MOTIVO, VENDEDOR)" +
                                       "VALUES(" + i + ", " + resposta.Empresa +
                                       ", " + resposta.Revenda +
                                       ", " + resposta.Questionario +
                                       ", " + resposta.Cliente +
                                       ", " + usuario +
                                       ", " + resposta.Contato +
                                       ", " + resposta.NroOS +
                                       ", " + FENLEMEXUtils.DataHoraPSql(data) +
                                       ", '" + pessoa.Replace("'", "''") +
                                       "', " + Motivo +
                                       ", " + codVendedor + ")";
                            }
                            else
                            {
                                vSql = " INSERT INTO CAC_RESPOSTA" +
                                       "(RESPOSTA, EMPRESA, " +
                                       " REVENDA, " +
                                       " QUESTIONARIO, CLIENTE, " +
                                       " USUARIO, " +
                                       " CONTATO, " +
                                       " DTA_RESPOSTA, PESSOA_CONTATO,MOTIVO, VENDEDOR)" +
                                       "VALUES(" + i + ", " + resposta.Empresa +
                                       ", " + resposta.Revenda +
                                       ", " + resposta.Questionario +
                                       ", " + resposta.Cliente +
                                       ", " + usuario +
                                       ", " + resposta.Contato +
                                       ", " + FENLEMEXUtils.DataHoraPSql(data) +
                                       ", '" + pessoa.Replace("'", "''") +
                                       "', " + Motivo +
                                       ", " + codVendedor + ")";
                            }
                        }

                        // The header has to exist before its items are inserted under the same
                        // RESPOSTA number.
                        Conexao.GetInstance().ManipulasiData(vSql);

                        // Items, grade and alert only apply when the client answered.
                        if (Motivo == -1)
                        {
                            foreach (CacRespostaItemModel item in resposta.ItemRespostas)
                            {
                                vSql = " INSERT INTO CAC_RESPOSTA_ITEM(RESPOSTA, EMPRESA, QUESTAO, ESCOLHA  ";

                                // DES_RESPOSTA is added to both the column list and the values
                                // only when a description exists, so the two stay aligned.
                                if (!String.IsNullOrEmpty(item.Descricao))
                                    vSql += ", DES_RESPOSTA)VALUES(";
                                else
                                    vSql += ")VALUES(";

                                vSql += i + ", " + resposta.Empresa +
                                        ", " + item.Questao +
                                        ", " + item.Escolha;

                                if (!String.IsNullOrEmpty(item.Descricao))
                                    vSql += ", '" + item.Descricao.Replace("'", "''") + "' ";

                                vSql += ")";

                                Conexao.GetInstance().ManipulasiData(vSql);

                                // A justification is saved as its own item row, with its own
                                // question and choice, under the same response.
                                if (item.Justificativa != null)
                                {
                                    vSql = " INSERT INTO CAC_RESPOSTA_ITEM(RESPOSTA, EMPRESA, QUESTAO, ESCOLHA ";

                                    if (!String.IsNullOrEmpty(item.Justificativa.Descricao))
                                        vSql += ", DES_RESPOSTA)VALUES(";
                                    else
                                        vSql += ")VALUES(";

                                    vSql += i + ", " + resposta.Empresa +
                                            ", " + item.Justificativa.Questao +
                                            ", " + item.Justificativa.Escolha;

                                    if (!String.IsNullOrEmpty(item.Justificativa.Descricao))
                                        vSql += ", '" + item.Justificativa.Descricao.Replace("'", "''") + "' ";

                                    vSql += ")";

                                    Conexao.GetInstance().ManipulasiData(vSql);
                                }
                            }

                            // A grade of -1 means none was given, so the contact is left unchanged
                            // and no alert is sent.
                            if (resposta.Nota > -1)
                            {
                                vSql = " UPDATE CAC_CONTATO" +
                                       "    SET NOTA_QUESTIONARIO = " + resposta.Nota + "," +
                                       "        CLIENTE_RESPONDEU = 'C'" +
                                       " WHERE EMPRESA = " + resposta.Empresa +
                                       "   AND REVENDA = " + resposta.Revenda +
                                       "   AND CONTATO = " + resposta.Contato;

                                Conexao.GetInstance().ManipulasiData(vSql);

                                // With the default threshold of 4, a grade of 4 or below triggers
                                // the alert and a 5 does not.
                                if (resposta.Nota <= NotaMinima)
                                {
                                    // '@' marks line breaks; the Replace below turns each one into
                                    // Environment.NewLine, so the message lists contact, user and
                                    // client on separate lines.
                                    EmailReclame = "Pesquisa de caixa resultou em insatisfação. @Contato: " + resposta.Contato + "@Usuário: " + usuario + " - " + NomeUsuario + "@Cliente: " + resposta.Cliente + " - " + pessoa;
                                    EmailReclame = EmailReclame.Replace("@", Environment.NewLine);
                                    String UsuarioEmail = String.Empty;
                                    vSql = " SELECT USUARIO_PESQUISA_RECLAME " +
                                           "   FROM CAC_PARAMETRO " +
                                           "  WHERE EMPRESA = " + resposta.Empresa +
                                           "   AND REVENDA = " + resposta.Revenda;

                                    // If several parameter rows match, the last one read wins.
                                    using (DataSet ds2 = Conexao.GetInstance().GetData(vSql))
                                    {
                                        foreach (DataRow dr2 in ds2.Tables[0].Rows)
                                        {
                                            UsuarioEmail = dr2["USUARIO_PESQUISA_RECLAME"].ToString();
                                        }
                                    }
                                    // An empty setting sends no messages. Otherwise the value is a
                                    // comma-separated list of user codes: "10,25" produces one
                                    // GER_MENSAGEM to user 10 and one to user 25, sent from the
                                    // forwarded user, with SITUACAO 'N'.
                                    if (UsuarioEmail.Length > 0)
                                    {
                                        String[] usuarios = UsuarioEmail.Split(',');
                                        for (int z = 0; z < usuarios.Length; z++)
                                        {
                                            vSql = " Insert into GER_MENSAGEM (DTA_MENSAGEM, USUARIO_ORIGEM, USUARIO_DESTINO,ASSUNTO,MENSAGEM,SITUACAO) values( " + FENLEMEXUtils.DataHoraPSql(data) + "," + usuario + "," + usuarios[z] + ",'INSATISFAÇÃO DO CLIENTE','" + EmailReclame.Replace("'", "''") + "','N')";
                                            Conexao.GetInstance().ManipulasiData(vSql);

                                        }
                                    }
                                }
                            }
                        }

                        // Removes the pending survey for this contact and device, on both the
                        // answered and the unanswered path.
                        vSql = " DELETE FROM CAC_QUESTIONARIO_RESPONDER" +
                               "  WHERE EMPRESA = " + resposta.Empresa +
                               "   AND REVENDA = " + resposta.Revenda +
                               "   AND CONTATO = " + resposta.Contato +
                               "   AND DISPOSITIVO = " + resposta.Dispositivo;

                        Conexao.GetInstance().ManipulasiData(vSql);
                    }
                }
            }
            catch (Exception erro)
            {
                // Only the original message is kept; the exception type and stack trace are not
                // carried over.
                throw new Exception(erro.Message);
            }
            // Success is only ever reported as true; every failure leaves through the exception
            // above.
            return true;
        }
    }
}
