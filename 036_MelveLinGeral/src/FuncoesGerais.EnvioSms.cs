/*
 * Groups helpers for preparing SMS messages to customers, next to address, e-mail, fiscal-code and
 * numeric helpers, with every database read going through DbContext. The SMS path starts in
 * ParametrosEnvioSms, which reads the company/branch parameters and picks a template code for a
 * one-letter message type. TextoEnvioSms then loads that template text and fills its angle-bracket
 * tags by calling ValidaTipoSmsT, ValidaAtendimentoClienteSms, the <NRO OS> replacement and
 * AtualizaTextoCartaEnvioSms, in that order. PerguntarEnvioSms and
 * VerificaEmpresaRevendaContatoSms prepare a send by asking for confirmation and correcting the
 * company/branch on the model. Errors reach the caller as BeltaroException with a numeric code:
 * 412 for missing setup and 208 for the confirmation question.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using System.Collections;
using static MelveLin.ExceptionManager.ConfiguracoesComunsDeDialogo;
namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// Splits on '_', upper-cases the first letter of each non-empty piece and lower-cases the
        /// rest, then joins the pieces with no separator. For example, "NRO_CONTATO" becomes
        /// "NroContato", and "__a" becomes "A" because empty pieces are skipped. A null input
        /// throws on Split.
        /// </summary>
        public static string ConverteParaPascalCase(string campo)
        {
            string[] listaCampo = campo.Split('_');
            StringBuilder stringBuilder = new StringBuilder();
            foreach (string palavra in listaCampo)
            {
                if (palavra.Length > 0)
                {
                    stringBuilder.Append(char.ToUpper(palavra[0]).ToString() + palavra.Substring(1).ToLower());
                }
            };
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Starts from 'S', returns 'N' when the proposal has no rows, and otherwise returns 'N' if
        /// any row is 'N'. DtaEntregaPrevista is overwritten on each row, so the last row returned
        /// sets it. In the SQL, only an explicit GER_PORTARIA.SITUACAO of 'N' yields 'N', so a
        /// missing portaria row (null from the LEFT JOIN) falls into ELSE 'S'.
        /// </summary>
        public PortariaLiberadaModel VerificaPortariaLiberada(int empresa, int revenda, int proposta)
        {
            PortariaLiberadaModel response = new PortariaLiberadaModel();
            response.Liberada = 'S';

            string _sql = @"SELECT CASE
                                            WHEN GP.SITUACAO = 'N' THEN 'N'
                                            ELSE 'S'
                                       END Situacao, 
                                       ENT.DTA_ENTREGA_PREVISTA DtaEntregaPrevista
                                  FROM VEI_PROPOSTA VP
                                  LEFT JOIN FAT_MOVIMENTO_CAPA FMC ON (VP.EMPRESA = FMC.EMPRESA
                                                                       AND VP.REVENDA = FMC.REVENDA
                                                                       AND VP.CONTATO = FMC.CONTATO)
                                  LEFT JOIN GER_PORTARIA GP ON (FMC.EMPRESA = GP.EMPRESA
                                                                AND FMC.REVENDA = GP.REVENDA
                                                                AND FMC.FATOPERACAO = GP.OPERACAO) 
                                  LEFT OUTER JOIN VEI_AGENDA_ENTREGA ENT ON (ENT.EMPRESA = VP.EMPRESA
                                                                             AND ENT.REVENDA  = VP.REVENDA
                                                                             AND ENT.PROPOSTA = VP.PROPOSTA)
                                 WHERE VP.EMPRESA  = :empresa
                                   AND VP.REVENDA  = :revenda 
                                   AND VP.PROPOSTA = :proposta";


            var portaria = DbContext.ObterLista<PortariaLiberadaModel>(_sql, new { empresa, revenda, proposta }, null, true);

            if (portaria.IsAny())
            {
                portaria.ForEach(portaria =>
                {
                    response.DtaEntregaPrevista = portaria.DtaEntregaPrevista;

                    if (portaria.Liberada == 'N')
                    {
                        response.Liberada = 'N';
                    }
                });
            }
            else
            {
                // No matching proposal row counts as not released, so the default 'S' is not kept.
                response.Liberada = 'N';
            }

            return response;
        }
        /// <summary>
        /// Splits the house number out of an address, updating both ref arguments. Scanning starts
        /// at the separator found by RetornaPosicaoNroVia and collects text up to the end of the
        /// first run of digits. For example, "Rua A, 123 fundos" gives numero "123" and endereco
        /// "Rua A fundos". With no separator, numero is "S/N" and endereco is unchanged. With a
        /// separator but no digits, as in "Rua A, casa", numero stays "" and everything from the
        /// comma on is removed, leaving "Rua A".
        /// </summary>
        public void BuscaNroVia(ref string endereco, ref string numero)
        {
            bool temNro = false;
            StringBuilder start = new StringBuilder();
            numero = "";
            int pos = RetornaPosicaoNroVia(endereco);
            if (pos < 0)
            {
                numero = "S/N";
                return;
            }

            // Non-digits before the first digit are kept in start but not in numero, so the
            // separator and spaces are removed from the address together with the number. The
            // first non-digit after a digit ends the scan.
            for (int i = pos; i <= endereco.Length - 1; i++)
            {
                if (endereco[i] >= '0' && endereco[i] <= '9')
                {
                    numero += endereco[i].ToString();
                    start.Append(endereco[i]);
                    temNro = true;
                }
                else
                {
                    if (temNro)
                        break;

                    start.Append(endereco[i]);
                }
            }

            // String.Replace removes every occurrence of the collected text, not only the one at
            // pos.
            endereco = string.IsNullOrEmpty(start.ToString()) ? endereco : endereco.Replace(start.ToString(), "").Trim();
        }

        /// <summary>
        /// A comma takes priority, and "N." is searched, case-insensitively through ToUpper, only
        /// when there is no comma. Returns -1 when neither is present.
        /// </summary>
        private int RetornaPosicaoNroVia(string endereco)
        {
            int pos = endereco.IndexOf(",");
            if (pos < 0)
            {
                pos = endereco.ToUpper().IndexOf("N.");
            }
            return pos;
        }

        public ContatoEnvioSmsModel ParametrosEnvioSms(int empresa, int revenda, char tipoSms)
        {
            string sql = @"select TIPO_CONTATO_SMS TipoContatoSms,
                                   SUB_TIPO_CONTATO_SMS SubTipoContatoSms,
                                   ORIGEM_TRAFEGO_SMS OrigemTrafegoSms,
                                   FORMA_CONTATO_SMS FormaContatoSms,
                                   SMS_ABERTURA_OS_CARTA SmsAberturaOsCarta, 
                                   SMS_INICIO_OS_CARTA SmsInicioOsCarta, 
                                   SMS_CONCLUSAO_OS_CARTA SmsConclusaoOsCarta, 
                                   SMS_PECA_REQ_CARTA SmsPecaReqCarta, 
                                   SMS_ORCAMENTO_CARTA SmsOrcamentoCarta, 
                                   SMS_SEGURO_CARTA SmsSeguroCarta, 
                                   SMS_REVISAO_CARTA SmsRevisaoCarta, 
                                   SMS_ANIVER_CARTA SmsAniverCarta,
                                   SMS_RECALL_CARTA SmsRecallCarta, 
                                   SMS_AGENDA_CARTA SmsAgendaCarta, 
                                   SMS_AGENDA_TEMPO SmsAgendaTempo,
                                   SMS_ENTREGA_VEI_CARTA SmsEntregaVeiCarta, 
                                   SMS_ENTREGA_HORA SmsEntregaHora, 
                                   PAIS_CELULAR_PADRAO PaisCelularPadrao,
                                   0 TextoCarta
                              from CAC_PARAMETRO
                             where EMPRESA = :empresa
                               and REVENDA = :revenda";

            var dados = DbContext.Obter<ContatoEnvioSmsModel>(sql, new { empresa, revenda });

            // Throws 412 when there is no parameter row, or when the chosen column's ToString() is
            // empty, which is what a nullable value holding null gives. An unrecognised letter
            // yields "0", so it passes this check. The letter order here must match the assignment
            // below.
            if (dados == null || string.IsNullOrEmpty(tipoSms == 'A' ? dados.SmsAberturaOsCarta.ToString() :
                                                      tipoSms == 'I' ? dados.SmsInicioOsCarta.ToString() :
                                                      tipoSms == 'C' ? dados.SmsConclusaoOsCarta.ToString() :
                                                      tipoSms == 'P' ? dados.SmsPecaReqCarta.ToString() :
                                                      tipoSms == 'O' ? dados.SmsOrcamentoCarta.ToString() :
                                                      tipoSms == 'S' ? dados.SmsSeguroCarta.ToString() :
                                                      tipoSms == 'R' ? dados.SmsRevisaoCarta.ToString() :
                                                      tipoSms == 'N' ? dados.SmsAniverCarta.ToString() :
                                                      tipoSms == 'E' ? dados.SmsRecallCarta.ToString() :
                                                      tipoSms == 'G' ? dados.SmsAgendaCarta.ToString() :
                                                      tipoSms == 'T' ? dados.SmsEntregaVeiCarta.ToString() : "0"))
                throw new BeltaroException(string.Format("Parâmetros não informados para o tipo de mensagem SMS selecionado [{0}] (Parâmetros CRMPlus).", tipoSms), "", null, 412);


            // For an unrecognised letter TextoCarta becomes 0.
            dados.TextoCarta = tipoSms == 'A' ? dados.SmsAberturaOsCarta :
                               tipoSms == 'I' ? dados.SmsInicioOsCarta :
                               tipoSms == 'C' ? dados.SmsConclusaoOsCarta :
                               tipoSms == 'P' ? dados.SmsPecaReqCarta :
                               tipoSms == 'O' ? dados.SmsOrcamentoCarta :
                               tipoSms == 'S' ? dados.SmsSeguroCarta :
                               tipoSms == 'R' ? dados.SmsRevisaoCarta :
                               tipoSms == 'N' ? dados.SmsAniverCarta :
                               tipoSms == 'E' ? dados.SmsRecallCarta :
                               tipoSms == 'G' ? dados.SmsAgendaCarta :
                               tipoSms == 'T' ? dados.SmsEntregaVeiCarta : 0;



            return dados;
        }


        /// <summary>
        /// The tipoSms string is used only in the error message, while every tag decision uses
        /// model.TipoSms. The template is looked up by model.Empresa and textoCarta, and a null or
        /// empty text throws 412.
        /// </summary>
        public string TextoEnvioSms(GeraContatoSmsModel model, string tipoSms, long textoCarta)
        {

            string textoSms = "";

            string sql = @" select TEXTO
                             from CAC_TEXTO_CARTA
                             where EMPRESA = :Empresa
                               and TEXTO_CARTA = :textoCarta ";

            // Anonymous member names are the bind names, so model.Empresa binds to :Empresa and
            // textoCarta binds to :textoCarta.
            string textoSmsDB = DbContext.ExecuteScalar<string>(sql, new { model.Empresa, textoCarta });

            if (!string.IsNullOrEmpty(textoSmsDB))
            {
                textoSms = textoSmsDB;
            }

            if (string.IsNullOrEmpty(textoSms))
            {
                throw new BeltaroException(string.Format("Carta não cadastrada para o tipo de mensagem SMS selecionado [{0}].", tipoSms), "", null, 412);
            }

            // Order matters for tags that both methods fill. For type 'T', <NOME CLIENTE>,
            // <MODELO> and <NOME CONSULTOR> are first filled from the delivery schedule, so
            // ValidaAtendimentoClienteSms no longer finds them. It can still fill <PRIMEIRO NOME
            // CLIENTE>.
            textoSms = ValidaTipoSmsT(model, textoSms);

            textoSms = ValidaAtendimentoClienteSms(model, textoSms);

            if ((model.TipoSms == 'A' || model.TipoSms == 'I' || model.TipoSms == 'C') && textoSms.IndexOf("<NRO OS>") > -1) //abertura, início, conclusão de OS 
            {
                textoSms = textoSms.Replace("<NRO OS>", model.TextoTag);
            }

            textoSms = AtualizaTextoCartaEnvioSms(textoSms, model.TextoTag, model.TipoSms);

            return textoSms;
        }

        /// <summary>
        /// Acts only for type 'T' and fills each tag with the first word of the looked-up value.
        /// For example, "JOAO DA SILVA" becomes "JOAO".
        /// </summary>
        public string ValidaTipoSmsT(GeraContatoSmsModel model, string textoSms)
        {
            if (model.TipoSms == 'T')
            {
                string sqlAgenda = @" select USU.NOME, MOD.DES_MODELO 
                                                                from VEI_AGENDA_ENTREGA ENT, GER_USUARIO USU, VEI_VEICULO VEI, VEI_MODELO MOD 
                                                                where USU.USUARIO = ENT.USUARIO 
                                                                  and ENT.EMPRESA = VEI.EMPRESA 
                                                                  and ENT.VEICULO = VEI.VEICULO 
                                                                  and VEI.EMPRESA = MOD.EMPRESA 
                                                                  and VEI.MODELO = MOD.MODELO 
                                                                  and ENT.EMPRESA = :EmpresaProposta
                                                                  and ENT.REVENDA = :RevendaProposta
                                                                  and ENT.PROPOSTA = :PropostaProposta ";

                IDictionary<string, object> agendaEntrega = DbContext.ToDictionary(sqlAgenda, new { model.EmpresaProposta, model.RevendaProposta, model.PropostaProposta });

                // The null check on agendaEntrega guards only the model and consultant tags. The
                // client name is looked up on its own.
                if (agendaEntrega != null && textoSms.IndexOf("<MODELO>") > -1) { textoSms = textoSms.Replace("<MODELO>", agendaEntrega["DES_MODELO"].ToString().Split(" ")[0]); }
                if (agendaEntrega != null && textoSms.IndexOf("<NOME CONSULTOR>") > -1) { textoSms = textoSms.Replace("<NOME CONSULTOR>", agendaEntrega["NOME"].ToString().Split(" ")[0]); }
                if (textoSms.IndexOf("<NOME CLIENTE>") > -1)
                {
                    string _nomeCliente = DbContext.ExecuteScalar<string>(@" select NOME
                                                                     from FAT_CLIENTE
                                                                     where CLIENTE = :Cliente", new { model.Cliente });

                    // An unknown client replaces the tag with "", so the tag never stays in the
                    // text.
                    string nomeCliente = string.IsNullOrEmpty(_nomeCliente) ? "" : _nomeCliente.Split(" ")[0];
                    textoSms = textoSms.Replace("<NOME CLIENTE>", nomeCliente);
                }
            }

            return textoSms;
        }

        /// <summary>
        /// Runs for every message type. The workshop attendance for the contact supplies the
        /// chassis, and for type 'G' also the scheduled seller's first name for &lt;NOME
        /// CONSULTOR&gt;.
        /// </summary>
        public string ValidaAtendimentoClienteSms(GeraContatoSmsModel model, string textoSms)
        {
            string chassiAux = "";

            string sqlConsultor = @" select FVE.NOME, OAT.CHASSI                                                  
                                                           from OFI_ATENDIMENTO OAT                                                   
                                                           left outer join FAT_VENDEDOR FVE on (FVE.EMPRESA = OAT.EMPRESA        
                                                                                            and FVE.REVENDA = OAT.REVENDA             
                                                                                            and FVE.VENDEDOR = OAT.VENDEDOR_AGENDADO) 
                                                           where OAT.EMPRESA = :Empresa
                                                             and OAT.REVENDA = :Revenda
                                                             and OAT.CONTATO = :NroContato ";

            IDictionary<string, object> atendimentoOficina = DbContext.ToDictionary(sqlConsultor, new { model.Empresa, model.Revenda, model.NroContato });

            if (atendimentoOficina != null)
            {
                chassiAux = atendimentoOficina["CHASSI"].ToString();

                if ((model.TipoSms == 'G') && (textoSms.IndexOf("<NOME CONSULTOR>") > -1) && !string.IsNullOrEmpty(atendimentoOficina["NOME"].ToString()))
                {
                    textoSms = textoSms.Replace("<NOME CONSULTOR>", atendimentoOficina["NOME"].ToString().Split(" ")[0]);
                }
            }

            // <NOME CLIENTE> gets the full trimmed name and <PRIMEIRO NOME CLIENTE> gets its first
            // word. <MODELO> is filled only inside this block, so it is replaced only when one of
            // the client tags is also present.
            if ((textoSms.IndexOf("<NOME CLIENTE>") > -1) || (textoSms.IndexOf("<PRIMEIRO NOME CLIENTE>") > -1))
            {
                string _nomeCliente = DbContext.ExecuteScalar<string>(@" select NOME
                                                                 from FAT_CLIENTE
                                                                 where CLIENTE = :Cliente ", new { model.Cliente });
                string nomeCliente = string.IsNullOrEmpty(_nomeCliente) ? "" : _nomeCliente.Trim();

                // Takes the vehicle model from the follow-up sheet of the client's current
                // ownership.
                string _sqlModelo = @" SELECT VMO.DES_MODELO
                             FROM OFI_FICHA_SEGUIMENTO OFS
                             INNER JOIN OFI_FICHA_PROPRIETARIO OFP ON (OFS.CHASSI = OFP.CHASSI)
                             INNER JOIN VEI_MODELO VMO ON (OFS.MODELO = VMO.MODELO)
                             WHERE OFS.REVENDA = :Revenda
                               AND OFS.EMPRESA = :Empresa
                               AND OFP.CLIENTE = :Cliente
                               AND OFP.PROPRIETARIO_ATUAL = 'S'";

                // When an attendance gave a chassis, the search is narrowed to that vehicle;
                // chassiAux is "" when no attendance row was found.
                if (!string.IsNullOrEmpty(chassiAux))
                {
                    _sqlModelo += " AND OFS.CHASSI = :chassiAux";
                }

                string modelo = DbContext.ExecuteScalar<string>(_sqlModelo, new { model.Empresa, model.Revenda, model.Cliente, chassiAux });

                textoSms = textoSms.Replace("<NOME CLIENTE>", nomeCliente);
                textoSms = textoSms.Replace("<PRIMEIRO NOME CLIENTE>", nomeCliente.Split(" ")[0]);
                if (textoSms.IndexOf("<MODELO>") > -1) { textoSms = textoSms.Replace("<MODELO>", string.IsNullOrEmpty(modelo) ? "" : modelo.Split(" ")[0]); }
            }

            return textoSms;
        }

        /// <summary>
        /// Each message type fills exactly one tag with textoTag, for example type 'O' replaces
        /// &lt;NRO ORCAMENTO&gt;. Types A, I, C and T are not handled here, and Replace fills every
        /// occurrence of the tag.
        /// </summary>
        public string AtualizaTextoCartaEnvioSms(string textoSms, string textoTag, char TipoSms)
        {
            if ((TipoSms == 'P') && (textoSms.IndexOf("<DES ITEM ESTOQUE>") > -1)) //peca necessitada
            {
                textoSms = textoSms.Replace("<DES ITEM ESTOQUE>", textoTag);
            }
            if ((TipoSms == 'O') && (textoSms.IndexOf("<NRO ORCAMENTO>") > -1)) //orçamento disponível
            {
                textoSms = textoSms.Replace("<NRO ORCAMENTO>", textoTag);
            }
            if ((TipoSms == 'S') && (textoSms.IndexOf("<DTA VEN SEGURO>") > -1)) //seguro - vencimento da cobertura
            {
                textoSms = textoSms.Replace("<DTA VEN SEGURO>", textoTag);
            }
            if ((TipoSms == 'R') && (textoSms.IndexOf("<DES REVISAO>") > -1)) //revisão
            {
                textoSms = textoSms.Replace("<DES REVISAO>", textoTag);
            }
            if ((TipoSms == 'N') && (textoSms.IndexOf("<DTA ANIVERSARIO>") > -1)) //aniversário - dta aniversário
            {
                textoSms = textoSms.Replace("<DTA ANIVERSARIO>", textoTag);
            }
            if ((TipoSms == 'E') && (textoSms.IndexOf("<DES RECALL>") > -1)) //recall
            {
                textoSms = textoSms.Replace("<DES RECALL>", textoTag);
            }
            if ((TipoSms == 'G') && (textoSms.IndexOf("<DTA AGENDAMENTO>") > -1)) //agendamento disponivel
            {
                textoSms = textoSms.Replace("<DTA AGENDAMENTO>", textoTag);
            }

            return textoSms;
        }
        /// <summary>
        /// Returns normally only when perguntar is false or respondeuPergunta is true. Otherwise it
        /// throws code 208 carrying a yes/no dialog, so the question reaches the caller as an
        /// exception.
        /// </summary>
        public void PerguntarEnvioSms(string tipoSms, string tipoOs, bool perguntar, bool respondeuPergunta)
        {
            if (perguntar && !respondeuPergunta)
            {
                // The guarded A/I/C arm must come before the unguarded one. For example, tipoSms
                // "I" with tipoOs "REV" gives "Enviar mensagem SMS [I - REV] ao cliente?", while
                // an empty tipoOs gives "[I]".
                string mensagem = tipoSms switch
                {
                    "A" or "I" or "C" when string.IsNullOrEmpty(tipoOs) => string.Format("Enviar mensagem SMS [{0}] ao cliente?", tipoSms),
                    "A" or "I" or "C" => string.Format("Enviar mensagem SMS [{0}] ao cliente?", tipoSms + " - " + tipoOs),
                    "G" => string.Format("Enviar mensagem SMS [{0}] ao cliente?", tipoOs),
                    _ => "Confirma geração da mensagem SMS?"
                };
                var mensagemDialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem);
                throw new BeltaroException(mensagem, "", null, 208, "", parametros: mensagemDialog);
            }
        }  
        /// <summary>
        /// Acts only when NroContato &gt; 0 and no contact matches the model's company, branch,
        /// number and client. In that case the same contact and client are searched in any company,
        /// newest date first, and Empresa/Revenda are overwritten from the returned row. The same
        /// instance is mutated and returned, and it is left unchanged when nothing is found.
        /// </summary>
        public GeraContatoSmsModel VerificaEmpresaRevendaContatoSms(GeraContatoSmsModel model)
        {
            if (model.NroContato > 0)
            {
                string sql = @"select CONTATO
                                                                             from CAC_CONTATO
                                                                            where EMPRESA = :Empresa
                                                                              and REVENDA = :Revenda
                                                                              and CONTATO = :NroContato
                                                                              and CLIENTE = :Cliente ";

                if (string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(sql, new { model.Empresa, model.Revenda, model.NroContato, model.Cliente })))
                {
                    string sqlAux = @"select EMPRESA, REVENDA
                                                         from CAC_CONTATO
                                                        where CONTATO = :NroContato
                                                          and CLIENTE = :Cliente
                                                        order by DTA_CONTATO DESC";

                    IDictionary<string, object> dados = DbContext.ToDictionary(sqlAux, new { model.NroContato, model.Cliente });

                    if (dados != null && !string.IsNullOrEmpty(dados["EMPRESA"].ToString()) && !string.IsNullOrEmpty(dados["REVENDA"].ToString()))
                    {
                        model.Empresa = dados["EMPRESA"].ToString().ToInt();
                        model.Revenda = dados["REVENDA"].ToString().ToInt();
                    }
                }
            }

            return model;
        }
        public string RemoveCaracterEspecialEmail(string email)
        {
            string caractere = string.Empty;
            string lstCaracteres = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_.@-";
            string stringEmail = email.ToUpper();
            for (int i = 0; i < stringEmail.Length; i++)
            {

                if (lstCaracteres.Contains(stringEmail[i]))
                {
                    caractere += stringEmail[i];
                }

            }
            return caractere;
        }
        /// <summary>
        /// SQL COALESCE turns a null INDTOT into 1, while a missing row gives null and so 0 in C#.
        /// As a result, a row with null INDTOT returns true, but no row returns false.
        /// </summary>
        public bool ValidaGratuidadeCFOP(int empresa, int revenda, int codCfop, IDbTransaction dbTransaction = null)
        {

            string sqlCfop = @"SELECT COALESCE(INDTOT, 1) INDTOT
                 FROM FAT_CODFISCAL_OPERACAO
                 WHERE EMPRESA = :empresa
                   AND REVENDA = :revenda
                   AND CODFISCAL_OPERACAO = :codCfop";

            int indtot = DbContext.ObterScalar<int?>(sqlCfop, new { empresa, revenda, codCfop }, dbTransaction) ?? 0;

            return indtot == 1;
        }

        /// <summary>
        /// The comparison is inclusive and done in binary floating point. For example, 1.05 vs 1.0
        /// with tolerance 0.05 returns false, because the difference is slightly above 0.05, and
        /// any NaN input also gives false.
        /// </summary>
        public bool CompareValues(double value1, double value2, double tolerance)
        {
            return Math.Abs(value1 - value2) <= tolerance;
        }

        /// <summary>
        /// Both percentages are nullable, so an absent value stays null instead of 0.
        /// </summary>
        private class PctMargemDeLucroModel
        {
            public decimal? PctMargemLucroNcm { get; set; }
            public decimal? PctMargemLucroNcmParalelo { get; set; }
        }
    }
}
