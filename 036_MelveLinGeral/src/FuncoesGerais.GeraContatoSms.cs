/*
 * Builds the text of an SMS to a customer from a configured letter template and records it as a
 * contact through GravaContatoSMS. It reads the company and dealer SMS parameters, picks the
 * template for the message type and fills its angle-bracket tags with data from several tables and
 * with the caller's TextoTag. When Perguntar is set, the first call ends by throwing a question
 * with status 208. The caller then repeats the call with PerguntaSimNao holding the answer. The
 * type "G" can also record a second, earlier reminder contact, and the type "C" is skipped when an
 * automatic contact already exists for the same OS.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MelveLin.Infra.Utils;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// Returns false when a conclusion SMS already exists for the OS or when the user answers
        /// anything but "S". Otherwise it returns the result of the last GravaContatoSMS call. A
        /// parameter row or template that is missing or empty ends in a BeltaroException rather
        /// than in a false return. TipoSMS is a one-letter code, and TextoTag means different
        /// things by type: the whole message for "M", the appointment date and time for "G", and
        /// the value of the type's own tag for the others.
        /// </summary>
        public bool GeraContatoSMS(int Empresa, int Revenda, int Cliente, int UsuarioLogado, int CodPais, int DDD, int Celular, string TipoSMS, string TextoTag , bool Perguntar, string TipoOS = default, int? NroOS = default, int? NroContato = default, int? EmpresaProposta = default, int? RevendaProposta = default, int? PropostaProposta = default, string PerguntaSimNao = default, IDbTransaction transaction = null)
        {
            // Zero and empty defaults hold until the parameter row is read.
            // ParametrosNaoInformados collects every missing-configuration case before the throws
            // further down.
            int TipoContatoSMS = 0;
            int SubTipoContatoSMS = 0;
            int OrigemTrafegoSMS = 0;
            int FormaContatoSMS = 0;
            int TextoCarta = 0;
            int PaisCelularPadrao = 0;
            int SMSAgendaTempo = 0;
            bool ParametrosNaoInformados = false;
            string TextoMsg = "";
            string Pergunta = "";
            string Sufixo = "";
            string TipoOSAux = "";
            string chassiAux = "";
            string nomeCliente = "";

            DateTime? dataContatoAgendamento;

            // Every path that reaches the ".Value" use for type "T" first overwrites this from
            // SMS_ENTREGA_HORA, because a missing parameter row throws before that point.
            DateTime? SMSEntregaHora = DateTime.FromOADate(0);
            bool ret = false;

            // A transaction is opened through DbContext when the caller passes none. The later
            // rollback and commit in the question step act through DbContext, not through this
            // parameter.
            if (transaction == null)
                transaction = DbContext.BeginTrasaction();

            // The readable label chosen here is used only in the 412 error about a missing
            // template, so an unknown code just gives an empty label there.
            switch (TipoSMS)
            {
                case "A":
                    Sufixo = "Abertura de O.S.";
                    break;
                case "I":
                    Sufixo = "Início de Serviço";
                    break;
                case "C":
                    Sufixo = "Conclusão de O.S.";
                    break;
                case "P":
                    Sufixo = "Recebimento de Peça Requisitada";
                    break;
                case "O":
                    Sufixo = "Orçamento";
                    break;
                case "S":
                    Sufixo = "Vencimento de Seguro";
                    break;
                case "R":
                    Sufixo = "Revisão";
                    break;
                case "N":
                    Sufixo = "Aniversário";
                    break;
                case "E":
                    Sufixo = "Recall";
                    break;
                case "G":
                    Sufixo = "Agendamento da Oficina";
                    break;
                case "M":
                    Sufixo = "Mala Direta";
                    break;
                case "T":
                    Sufixo = "Entrega do veículo(Pós Venda)";
                    break;
                default:
                    Sufixo = "";
                    break;
            }

            // For conclusion messages, each pair of single quotes is stripped from TipoOS, so a
            // value passed as "''" becomes empty and matches no OS type below.
            if (TipoSMS == "C")
            {
                TipoOS = TipoOS.Replace("''", "");
            }

            // TipoOSAux is the readable OS kind that appears in the confirmation question. Any
            // other code leaves it empty.
            if (TipoOS == "E")
            {
                TipoOSAux = "Externa";
            }
            else if (TipoOS == "I")
            {
                TipoOSAux = "Interna";
            }
            else if (TipoOS == "G")
            {
                TipoOSAux = "Garantia";
            }
            else if (TipoOS == "R")
            {
                TipoOSAux = "Revisão";
            }
            else
            {
                TipoOSAux = "";
            }

            IDictionary<string, object> resultado;

            var SQL = "";
            // A null NroContato compares as not greater than zero, so this lookup runs only for a
            // real positive contact number.
            if (NroContato > 0)
            {
                SQL = @"select CONTATO
                                                                             from CAC_CONTATO
                                                                            where EMPRESA = :Empresa
                                                                              and REVENDA = :Revenda
                                                                              and CONTATO = :NroContato
                                                                              and CLIENTE = :Cliente ";
                // The contact was not found under the given company and dealer. The code then
                // searches for it by number and client alone, newest DTA_CONTATO first, and takes
                // that row's company and dealer. All later parameter, template and attendance
                // lookups use these values.
                if (string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(SQL, new { Empresa, Revenda, NroContato, Cliente }, transaction)))
                {
                    SQL = @"select EMPRESA, REVENDA
                                                         from CAC_CONTATO
                                                        where CONTATO = :NroContato
                                                          and CLIENTE = :Cliente
                                                        order by DTA_CONTATO DESC";
                    resultado = DbContext.ToDictionary(SQL, new { NroContato, Cliente });
                    // The company and dealer are replaced only when a row exists and both columns
                    // are non-empty. Otherwise the caller's values are kept.
                    if (resultado != null)
                        if (!string.IsNullOrEmpty(resultado["EMPRESA"].ToString()) && !string.IsNullOrEmpty(resultado["REVENDA"].ToString()))
                        {
                            Empresa = resultado["EMPRESA"].ToString().ToInt();
                            Revenda = resultado["REVENDA"].ToString().ToInt();
                        }
                }
            }

            // Conclusion messages are sent once per OS. An existing contact with origin 'A', the
            // same OS and the same type makes the method return false before anything is written.
            if (TipoSMS == "C")
            {
                SQL = @"select NRO_OS
                                                                              from CAC_CONTATO
                                                                             where ORIGEM   = 'A'
                                                                               and EMPRESA  = :Empresa
                                                                               and REVENDA  = :Revenda
                                                                               and NRO_OS   = :NroOS
                                                                               and TIPO_SMS = :TipoSMS";
                if (!string.IsNullOrEmpty(DbContext.ExecuteScalar<string>(SQL, new { Empresa, Revenda, NroOS, TipoSMS }, transaction)))
                {
                    return ret;
                }
            }
            // One CAC_PARAMETRO row per company and dealer holds the contact classification codes,
            // one template id per message type, the reminder lead time in days, the delivery send
            // hour and the default phone country.
            SQL = @"select TIPO_CONTATO_SMS,
                                   SUB_TIPO_CONTATO_SMS, 
                                   ORIGEM_TRAFEGO_SMS, 
                                   FORMA_CONTATO_SMS, 
                                   SMS_ABERTURA_OS_CARTA, 
                                   SMS_INICIO_OS_CARTA, 
                                   SMS_CONCLUSAO_OS_CARTA, 
                                   SMS_PECA_REQ_CARTA, 
                                   SMS_ORCAMENTO_CARTA, 
                                   SMS_SEGURO_CARTA, 
                                   SMS_REVISAO_CARTA, 
                                   SMS_ANIVER_CARTA,
                                   SMS_RECALL_CARTA, 
                                   SMS_AGENDA_CARTA, 
                                   SMS_AGENDA_TEMPO, 
                                   SMS_ENTREGA_VEI_CARTA, 
                                   SMS_ENTREGA_HORA, 
                                   PAIS_CELULAR_PADRAO,
                                   SMS_AGENDA_TEMPO
                              from CAC_PARAMETRO
                             where EMPRESA = :Empresa
                               and REVENDA = :Revenda";
            // A null result marks the parameters as missing. The type checks below still run, but
            // the throw at the end of them is certain on that path.
            resultado = DbContext.ToDictionary(SQL, new { Empresa, Revenda }, transaction);
            if (resultado != null)
            {
                TipoContatoSMS = resultado["TIPO_CONTATO_SMS"].ToString().ToInt();
                SubTipoContatoSMS = resultado["SUB_TIPO_CONTATO_SMS"].ToString().ToInt();
                OrigemTrafegoSMS = resultado["ORIGEM_TRAFEGO_SMS"].ToString().ToInt();
                FormaContatoSMS = resultado["FORMA_CONTATO_SMS"].ToString().ToInt();
                SMSAgendaTempo = resultado["SMS_AGENDA_TEMPO"].ToString().ToInt();
                SMSEntregaHora = resultado["SMS_ENTREGA_HORA"].ToString().ToDateTime();
            }
            else
            {
                ParametrosNaoInformados = true;
            }
            if (TipoSMS == "A")
            {
                // If resultado is null, the null-conditional chain yields null and counts as
                // missing, so this cannot throw. Each block below follows the same pattern for its
                // own type and letter column. Type "M" has no column and needs only the parameter
                // row.
                if (string.IsNullOrEmpty(resultado?["SMS_ABERTURA_OS_CARTA"].ToString()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    TextoCarta = resultado["SMS_ABERTURA_OS_CARTA"].ToString().ToInt();
                }
            }

            if (TipoSMS == "I")
            {
                if (string.IsNullOrEmpty(resultado?["SMS_INICIO_OS_CARTA"].ToString()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    TextoCarta = resultado["SMS_INICIO_OS_CARTA"].ToString().ToInt();
                }
            }

            if (TipoSMS == "C")
            {
                if (string.IsNullOrEmpty(resultado?["SMS_CONCLUSAO_OS_CARTA"].ToString()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    TextoCarta = resultado["SMS_CONCLUSAO_OS_CARTA"].ToString().ToInt();
                }
            }

            if (TipoSMS == "P")
            {
                if (string.IsNullOrEmpty(resultado?["SMS_PECA_REQ_CARTA"].ToString()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    TextoCarta = resultado["SMS_PECA_REQ_CARTA"].ToString().ToInt();
                }
            }

            if (TipoSMS == "O")
            {
                if (string.IsNullOrEmpty(resultado?["SMS_ORCAMENTO_CARTA"].ToString()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    TextoCarta = resultado["SMS_ORCAMENTO_CARTA"].ToString().ToInt();
                }
            }

            if (TipoSMS == "S")
            {
                if (string.IsNullOrEmpty(resultado?["SMS_SEGURO_CARTA"].ToString()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    TextoCarta = resultado["SMS_SEGURO_CARTA"].ToString().ToInt();
                }
            }

            if (TipoSMS == "R")
            {
                if (string.IsNullOrEmpty(resultado?["SMS_REVISAO_CARTA"].ToString()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    TextoCarta = resultado["SMS_REVISAO_CARTA"].ToString().ToInt();
                }
            }

            if (TipoSMS == "N")
            {
                if (string.IsNullOrEmpty(resultado?["SMS_ANIVER_CARTA"].ToString()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    TextoCarta = resultado["SMS_ANIVER_CARTA"].ToString().ToInt();
                }
            }

            if (TipoSMS == "E")
            {
                if (string.IsNullOrEmpty(resultado?["SMS_RECALL_CARTA"].ToString()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    TextoCarta = resultado["SMS_RECALL_CARTA"].ToString().ToInt();
                }
            }

            if (TipoSMS == "G")
            {
                if (string.IsNullOrEmpty(resultado?["SMS_AGENDA_CARTA"].ToString()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    TextoCarta = resultado["SMS_AGENDA_CARTA"].ToString().ToInt();
                }
            }

            if (TipoSMS == "T")
            {
                if (string.IsNullOrEmpty(resultado?["SMS_ENTREGA_VEI_CARTA"].ToString()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    TextoCarta = resultado["SMS_ENTREGA_VEI_CARTA"].ToString().ToInt();
                }
            }

            // Any missing parameter row, or a missing template id for the chosen type, stops here,
            // before any message text is built.
            if (ParametrosNaoInformados)
            {
                throw new BeltaroException("Parâmetros não informados para o tipo de mensagem SMS selecionado [{0}] (Parâmetros CRMPlus).", new StackTrace(true));
            }

            // CodPais 0 means "use the dealer default". resultado is still the parameter row here
            // and is non-null, because a null row threw just above.
            if (CodPais == 0)
            {
                PaisCelularPadrao = resultado["PAIS_CELULAR_PADRAO"].ToString().ToInt();
            }
            else
            {
                PaisCelularPadrao = CodPais;
            }


            TextoMsg = "";

            // Mala direta messages take TextoTag as the finished text. No template is loaded and
            // no tags are filled.
            if (TipoSMS == "M")
            {
                TextoMsg = TextoTag;
            }
            else
            {
                // Templates are looked up by company and template id only, not by dealer. An
                // unknown type leaves TextoCarta at 0 and looks for template 0.
                SQL = @"select TEXTO
                                  from CAC_TEXTO_CARTA
                                 where EMPRESA = :Empresa
                                   and TEXTO_CARTA = :textoCartaAux ";
                string textoCartaTemp = DbContext.ExecuteScalar<string>(SQL, new { Empresa, textoCartaAux = TextoCarta }, transaction);
                if (!string.IsNullOrEmpty(textoCartaTemp))
                {
                    TextoMsg = textoCartaTemp;
                }

                // A template that is missing or holds only spaces is treated as not registered and
                // leads to the 412 exception below.
                if (string.IsNullOrEmpty(TextoMsg.Trim()))
                {
                    ParametrosNaoInformados = true;
                }
                else
                {
                    // For vehicle delivery ("T"), the model and the consultant come from the
                    // delivery schedule of the sales proposal given by the three Proposta
                    // arguments. The customer name comes from FAT_CLIENTE.
                    if (TipoSMS == "T")
                    {
                        SQL = @"select USU.NOME, MOD.DES_MODELO 
                                                                             from VEI_AGENDA_ENTREGA ENT, GER_USUARIO USU, VEI_VEICULO VEI, VEI_MODELO MOD 
                                                                            where USU.USUARIO = ENT.USUARIO 
                                                                              and ENT.EMPRESA = VEI.EMPRESA 
                                                                              and ENT.VEICULO = VEI.VEICULO 
                                                                              and VEI.EMPRESA = MOD.EMPRESA 
                                                                              and VEI.MODELO = MOD.MODELO 
                                                                              and ENT.EMPRESA = :EmpresaProposta
                                                                              and ENT.REVENDA = :RevendaProposta
                                                                              and ENT.PROPOSTA = :PropostaProposta ";
                        resultado = DbContext.ToDictionary(SQL, new { EmpresaProposta, RevendaProposta, PropostaProposta }, transaction);

                        // Only the first word is inserted. A model "ONIX LT 1.0" gives "ONIX", and
                        // a consultant "ANA MARIA SOUZA" gives "ANA".
                        if (TextoMsg.IndexOf("<MODELO>") > -1)
                        {
                            TextoMsg = TextoMsg.Replace("<MODELO>", resultado["DES_MODELO"].ToString().Split(" ")[0]);
                        }
                        if (TextoMsg.IndexOf("<NOME CONSULTOR>") > -1)
                        {
                            TextoMsg = TextoMsg.Replace("<NOME CONSULTOR>", resultado["NOME"].ToString().Split(" ")[0]);
                        }

                        if (TextoMsg.IndexOf("<NOME CLIENTE>") > -1)
                        {
                            SQL = @"select NOME
                                                                                  from FAT_CLIENTE
                                                                                 where CLIENTE = :Cliente";
                            var nomeClienteAux = DbContext.ExecuteScalar<string>(SQL, new { Cliente }, transaction);
                            // A client with no name fills the tag with an empty string, so the tag
                            // disappears rather than staying in the text.
                            if (string.IsNullOrEmpty(nomeClienteAux))
                            {
                                nomeCliente = "";
                            }
                            else
                            {
                                nomeCliente = nomeClienteAux.Split(" ")[0];
                            }

                            TextoMsg = TextoMsg.Replace("<NOME CLIENTE>", nomeCliente);
                        }
                    }
                    // The workshop attendance linked to the contact gives the vehicle chassis, and
                    // for appointments also the scheduled salesperson. The left join keeps the
                    // attendance row even without a salesperson, in which case NOME is empty.
                    SQL = @"select FVE.NOME, OAT.CHASSI                                                  
                                                                        from OFI_ATENDIMENTO OAT                                                   
                                                                             left outer join FAT_VENDEDOR FVE on (FVE.EMPRESA = OAT.EMPRESA        
                                                                                                         and FVE.REVENDA = OAT.REVENDA             
                                                                                                         and FVE.VENDEDOR = OAT.VENDEDOR_AGENDADO) 
                                                                       where OAT.EMPRESA = :Empresa
                                                                         and OAT.REVENDA = :Revenda
                                                                         and OAT.CONTATO = :NroContato ";
                    resultado = DbContext.ToDictionary(SQL, new { Empresa, Revenda, NroContato }, transaction);
                    if (resultado != null)
                    {
                        // The chassis found here narrows the model lookup below to that vehicle.
                        // With no matching attendance, chassiAux stays empty.
                        chassiAux = resultado["CHASSI"].ToString();
                        if (TipoSMS == "G")
                        {
                            // The consultant tag is replaced only when a salesperson name exists.
                            // Otherwise the literal tag stays in the message.
                            if (TextoMsg.IndexOf("<NOME CONSULTOR>") > -1)
                            {
                                if (!string.IsNullOrEmpty(resultado["NOME"].ToString()))
                                {
                                    TextoMsg = TextoMsg.Replace("<NOME CONSULTOR>", resultado["NOME"].ToString().Split(" ")[0]);
                                }
                            }
                        }
                    }
                    // For type "T" these tags may already be gone after the block above. In that
                    // case the second Replace calls find nothing and change nothing.
                    if (TextoMsg.IndexOf("<NOME CLIENTE>") > -1 || TextoMsg.IndexOf("<PRIMEIRO NOME CLIENTE>") > -1)
                    {
                        SQL = @"select NOME
                                                                              from FAT_CLIENTE
                                                                             where CLIENTE = :Cliente ";
                        string nomeClienteTemp = DbContext.ExecuteScalar<string>(SQL, new { Cliente }, transaction);
                        if (string.IsNullOrEmpty(nomeClienteTemp))
                        {
                            nomeCliente = "";
                        }
                        else
                        {
                            // <NOME CLIENTE> gets the full trimmed name, and <PRIMEIRO NOME
                            // CLIENTE> only its first word. "JOAO DA SILVA" gives "JOAO DA SILVA"
                            // and "JOAO".
                            nomeCliente = nomeClienteTemp.Trim();
                        }

                        // The model comes from the workshop follow-up file of a vehicle the client
                        // currently owns at this company and dealer.
                        SQL = @"SELECT VMO.DES_MODELO
                                          FROM OFI_FICHA_SEGUIMENTO OFS
                                    INNER JOIN OFI_FICHA_PROPRIETARIO OFP ON (OFS.CHASSI = OFP.CHASSI)
                                    INNER JOIN VEI_MODELO VMO ON (OFS.MODELO = VMO.MODELO)
                                          WHERE OFS.REVENDA = :Revenda
                                            AND OFS.EMPRESA = :Empresa
                                            AND OFP.CLIENTE = :Cliente
                                            AND OFP.PROPRIETARIO_ATUAL = 'S'";

                        // The chassis filter is added only when the attendance gave a chassis.
                        // chassiAux is passed to the query in both cases, and without it any
                        // vehicle owned by the client can match.
                        if (!string.IsNullOrEmpty(chassiAux))
                        {
                            SQL += " AND OFS.CHASSI = :chassiAux";
                        }

                        // A null result becomes an empty model through the "?? \"\"" below, so the
                        // tag is removed rather than left in the text.
                        string modelo = DbContext.ExecuteScalar<string>(SQL, new { Empresa, Revenda, Cliente, chassiAux }, transaction);

                        TextoMsg = TextoMsg.Replace("<NOME CLIENTE>", nomeCliente);
                        TextoMsg = TextoMsg.Replace("<PRIMEIRO NOME CLIENTE>", nomeCliente.Split(" ")[0]);

                        if (TextoMsg.IndexOf("<MODELO>") > -1)
                        {
                            TextoMsg = TextoMsg.Replace("<MODELO>", (modelo ?? "").Split(" ")[0]);
                        }
                    }

                    // The other type-specific tags take TextoTag as they stand. The OS number
                    // fills the tag for opening, start and conclusion, and the matching caller
                    // value fills the tags of the other types.
                    if (TipoSMS == "A" || TipoSMS == "I" || TipoSMS == "C")
                    {
                        if (TextoMsg.IndexOf("<NRO OS>") > -1)
                        {
                            TextoMsg = TextoMsg.Replace("<NRO OS>", TextoTag);
                        }
                    }

                    if (TipoSMS == "P")
                    {
                        if (TextoMsg.IndexOf("<DES ITEM ESTOQUE>") > -1)
                        {
                            TextoMsg = TextoMsg.Replace("<DES ITEM ESTOQUE>", TextoTag);
                        }
                    }

                    if (TipoSMS == "O")
                    {
                        if (TextoMsg.IndexOf("<NRO ORCAMENTO>") > -1)
                        {
                            TextoMsg = TextoMsg.Replace("<NRO ORCAMENTO>", TextoTag);
                        }
                    }

                    if (TipoSMS == "S")
                    {
                        if (TextoMsg.IndexOf("<DTA VEN SEGURO>") > -1)
                        {
                            TextoMsg = TextoMsg.Replace("<DTA VEN SEGURO>", TextoTag);
                        }
                    }

                    if (TipoSMS == "R")
                    {
                        if (TextoMsg.IndexOf("<DES REVISAO>") > -1)
                        {
                            TextoMsg = TextoMsg.Replace("<DES REVISAO>", TextoTag);
                        }
                    }

                    if (TipoSMS == "N")
                    {
                        if (TextoMsg.IndexOf("<DTA ANIVERSARIO>") > -1)
                        {
                            TextoMsg = TextoMsg.Replace("<DTA ANIVERSARIO>", TextoTag);
                        }
                    }

                    if (TipoSMS == "E")
                    {
                        if (TextoMsg.IndexOf("<DES RECALL>") > -1)
                        {
                            TextoMsg = TextoMsg.Replace("<DES RECALL>", TextoTag);
                        }
                    }

                    if (TipoSMS == "G")
                    {
                        if (TextoMsg.IndexOf("<DTA AGENDAMENTO>") > -1)
                        {
                            TextoMsg = TextoMsg.Replace("<DTA AGENDAMENTO>", TextoTag);
                        }
                    }
                }
                // This is reached only for template types. After this throw,
                // ParametrosNaoInformados is false on every path that continues.
                if (ParametrosNaoInformados)
                {
                    throw new BeltaroException($"Carta não cadastrada para o tipo de mensagem SMS selecionado [{Sufixo}].", statusCode: 412);
                }
            }

            if (!ParametrosNaoInformados)
            {
                // The question works in two rounds. With no answer yet, the method rolls back and
                // throws the question with status 208 and a yes/no dialog configuration. The
                // caller shows the question and calls again with PerguntaSimNao set.
                if (Perguntar)
                {

                    if (TipoSMS == "A" || TipoSMS == "I" || TipoSMS == "C")
                    {
                        if (!string.IsNullOrEmpty(TipoOSAux))
                        {
                            // The question text is built only for the dialog. The message itself
                            // does not use it.
                            Pergunta = $"Enviar mensagem SMS [{TipoOSAux + " - " + TipoOSAux}] ao cliente?";
                        }
                        else
                        {
                            Pergunta = $"Enviar mensagem SMS [{TipoOSAux}] ao cliente?";
                        }
                    }
                    else if (TipoSMS == "G")
                    {
                        Pergunta = $"Enviar mensagem SMS [{TipoOSAux}] ao cliente?";
                    }
                    else
                    {
                        Pergunta = $"Confirma geração da mensagem SMS?";
                    }

                    // On the first round, the rollback happens before the throw. This leaves no
                    // part of this call's work pending when control returns to the caller.
                    if (String.IsNullOrEmpty(PerguntaSimNao))
                    {
                        DbContext.RollbackTransaction();
                        var config = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Solicitar autorização para o atendimento? ", campoPergunta: "PerguntaGeraContato");
                        throw new BeltaroException(Pergunta, statusCode: 208, source: config);
                    }
                    else
                    {
                        // On the answered round, the pending DbContext work is committed first.
                        // Only the answer "S" lets the contact be recorded.
                        DbContext.CommitTransaction();
                        Perguntar = PerguntaSimNao == "S";
                    }
                }
                else
                {
                    // No confirmation was asked for, so the message is recorded directly. From
                    // here on, Perguntar means "send".
                    Perguntar = true;
                }

                if (Perguntar)
                {
                    var Data = DateTime.Now;

                    // A delivery message is scheduled for the next day at the configured hour. If
                    // it is now day 10 at 15:30 and SMS_ENTREGA_HORA is 09:00, the result is day
                    // 11 at 09:00.
                    if (TipoSMS == "T")
                    {
                        Data = Data.AddDays(1);
                        Data = new DateTimeBeltaro(Data.Day, Data.Month, Data.Year, SMSEntregaHora.Value.Hour, SMSEntregaHora.Value.Minute, SMSEntregaHora.Value.Second).ToDateTime();
                    }

                    // NroOS may be null for message types without an OS; it is passed as 0,
                    // which GravaContatoSMS stores as no OS.
                    ret = GravaContatoSMS(Empresa, Revenda, UsuarioLogado, Data, TextoMsg, TipoSMS, TipoContatoSMS, SubTipoContatoSMS, FormaContatoSMS, OrigemTrafegoSMS, PaisCelularPadrao, DDD, Celular, Cliente, NroOS ?? 0, NroContato);
                    // Appointments get a second, "Lembrete: " contact dated SMSAgendaTempo days
                    // before the date in TextoTag. An appointment on day 20 at 14:00 with a value
                    // of 2 gives day 18 at 14:00. ret then holds only this second result.
                    if (TipoSMS == "G" && SMSAgendaTempo > 0)
                    {
                        dataContatoAgendamento = TextoTag.ToDateTime();
                        Data = dataContatoAgendamento.Value.AddDays(SMSAgendaTempo * -1);
                        ret = GravaContatoSMS(Empresa, Revenda, UsuarioLogado, Data, "Lembrete: " + TextoMsg, TipoSMS, TipoContatoSMS, SubTipoContatoSMS, FormaContatoSMS, OrigemTrafegoSMS, PaisCelularPadrao, DDD, Celular, Cliente, NroOS ?? 0, NroContato);
                    }
                }
            }

            // Paths that end here without calling GravaContatoSMS return false: for example an
            // answer other than "S".
            return ret;
        }


    }

}
