/*
 * Runs scheduled RENNOTIA integration jobs and e-mails their results. Every public Executar method
 * starts by loading a schedule entry through the shared agendamentoModulo. It then passes that
 * entry's filter, or endpoint parameters read from RENNOTIAParametroModulo, to an integration
 * service or module. When records come back, it turns them into a CSV attachment and hands it to a
 * sender method. The attachment is the file the integration reports through its out path when
 * there is one; otherwise the returned list is serialized line by line into UTF-8 text. Each
 * sender chooses the subject, calls GerRevendaModulo.EnviaEmail and throws BeltaroException unless
 * the reply text contains both the destination address and "Email enviado". The integration
 * therefore always finishes before any mail is tried.
 */
using MelveLin.Application.Geral;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using System.Text;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services
{
    /// <summary>
    /// The schedule module below is the class's only field. Every integration service, parameter
    /// module and mail module is created inside the call that uses it, so nothing else carries over
    /// between jobs run on the same instance.
    /// </summary>
    public class RennotiaAgendaProcessarService
    {
        /// <summary>
        /// Shared by every Executar method to read the schedule entry. The type argument given to
        /// ObterAgendamentosMelveLin fixes the generic parameter model of the entry it returns.
        /// </summary>
        private readonly MelveLin.Geral.Modulos.GerAgendamentoBaseModulo agendamentoModulo = new MelveLin.Geral.Modulos.GerAgendamentoBaseModulo();

        /// <summary>
        /// Lead job. menu and contador select the schedule entry, and the leads service receives
        /// that entry's ParametrosFiltro. The result string carries the sender's reply when leads
        /// came back, or a fixed no-new-leads text otherwise.
        /// </summary>
        public string ExecutarAgendamentoDeLeads(int menu, int contador)
        {
            // This entry supplies the filter, Empresa, Revenda, EmailDestino, CorpoNoAssunto and
            // TextoParaCorpoDaMensagem used here and in EnviarEmailLeads.
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoLeadsModel>(menu, contador);
            // The out parameter reports the path of any file the integration wrote, so the
            // attachment can reuse that file instead of rebuilding the CSV here.
            var listaIntegrados = new RennotiaIntegracaoLeadsService()
                .IntegrarLeads(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // A null list and an empty list are handled the same way: no attachment is built and
            // no mail is sent.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                // Exactly one of the two branches below assigns this array, so it is always set
                // before it reaches the sender.
                byte[] arquivoEmByteArray = null;

                // A non-blank path wins over the returned list, so the mail carries whatever that
                // file holds now. A path made only of spaces counts as absent and falls through to
                // serialization.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    // The whole file is read into memory. File.ReadAllBytes throws if the path
                    // does not exist, which aborts the job after the leads were already
                    // integrated.
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Serializes the returned items as RennotiaLeadsEntradaModel into a list of
                    // text lines that becomes the CSV body.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaLeadsEntradaModel>(listaIntegrados);
                    // Lines are joined with AppendLine, so each ends with Environment.NewLine. For
                    // example, the lines H and R1 become H, newline, R1, newline.
                    StringBuilder csv = new StringBuilder();
                    // The null-conditional call means a null line list leaves the builder empty.
                    // The result is a zero-byte attachment rather than an exception.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            // Lines keep the order the serializer produced them in.
                            csv.AppendLine(line);
                        });
                    // Encoding.UTF8 keeps characters outside the 7-bit range intact in the
                    // attachment.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // Sending happens only after the integration has finished. If the sender throws,
                // the leads stay integrated and the caller gets the exception instead of this
                // method's string.
                var retornoEmail = this.EnviarEmailLeads(agenda, arquivoEmByteArray);
                // After the colon the text has a literal $ followed by the sender's reply. That
                // reply is either the mail module's text or "Email não configurado.".
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Reached when the integration returned null or no items. Any reported file path is
            // left unread in that case.
            return "Processo executado com sucesso! Nenhum Lead novo, não enviado e-mail.";
        }

        #region [ lead ]

        /// <summary>
        /// Sends the lead CSV to the schedule's EmailDestino. A null or empty destination skips
        /// sending and returns a fixed text, so a schedule without a recipient still ends in a
        /// success message. Any mail-module reply that lacks the address or "Email enviado" raises
        /// BeltaroException.
        /// </summary>
        private string EnviarEmailLeads(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoLeadsModel> agenda,
            byte[] anexo)
        {
            // Comparing the result with false is the same as negating IsNullOrEmpty. A destination
            // made only of spaces passes this check and goes to the mail module.
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // When CorpoNoAssunto equals EAssuntoEmail.Intacto cast to char, the body text
                // also becomes the subject. Any other value selects the fixed lead subject.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Leads RENNOTIA";

                // A new GerRevendaModulo is built for each send. Empresa and Revenda from the
                // schedule are passed through, and the attachment goes out as LeadsImportados.csv
                // with content type application/csv.
                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "LeadsImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // Success is judged from the reply text alone, using string.Contains, which is
                // ordinal and case-sensitive. The reply has to name the destination address and
                // contain "Email enviado".
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    // ServiceUnavailable is HTTP 503. The user sees "Falha ao enviar o e-mail",
                    // the raw reply travels as the technical message, and the body text goes in
                    // parametrosMensagemMail.
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                // Returned unchanged to ExecutarAgendamentoDeLeads, which embeds it in its own
                // result.
                return retornoEmail;
            }

            // This is not an error: the caller still reports success and embeds this text as the
            // mail reply.
            return "Email não configurado.";
        }
        #endregion

        #region [ visita ]

        /// <summary>
        /// Visit job. It does not use ParametrosFiltro; it builds its request from the visit
        /// parameters stored for the schedule's Empresa and Revenda, then mails whatever the CRM
        /// module reports as sent.
        /// </summary>
        public string ExecutarAgendamentoDeVisita(int menu, int contador)
        {
            // Named arguments here bind the same menu and contador values the lead job passes by
            // position.
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoVisitasModel>(menu: menu, contador: contador);

            // Reads UrlVisitas and InicioEnvioVisitas for this Empresa and Revenda; both feed the
            // CRM module call below.
            var urlVisita = new RENNOTIAParametroModulo().ObterParametrosVisitas(agenda.Empresa, agenda.Revenda);

            // EnvioManual is false on this scheduled path. Empresa and Revenda are copied from the
            // schedule entry, and only the URL comes from the parameter record.
            RennotiaParametroVisitasModel parametros = new()
            {
                UrlVisitas = urlVisita.UrlVisitas,
                Empresa = agenda.Empresa,
                Revenda = agenda.Revenda,
                EnvioManual = false
            };

            // InicioEnvioVisitas is nullable. GetValueOrDefault passes the module its type's
            // default value when the field is unset. The returned items are
            // VisitasEntregaDadosRequest, the type the serializer below expects.
            var listaIntegrados = new RennotiaCrmClassificacaoClientesModulo()
                .EnviarVisitasClientesRennotia(urlVisita.InicioEnvioVisitas.GetValueOrDefault(), parametros, out string fullPathArquivoGerado);
            // Nothing is mailed unless at least one visit came back from the module.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                // Assigned by either the file branch or the serialization branch, never left null
                // past this block.
                byte[] arquivoEmByteArray = null;

                // A file written by the module takes priority over serializing the list in memory.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    // The bytes are sent exactly as the module wrote them, so the attachment keeps
                    // that file's own encoding.
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Serialization uses VisitasEntregaDadosRequest as the row type, matching what
                    // EnviarVisitasClientesRennotia returned.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<VisitasEntregaDadosRequest>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null line list yields an empty string and so an empty attachment.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // Encoding.UTF8.GetBytes returns only the encoded characters, without a byte
                    // order mark at the start of the attachment.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // The subject fallback and the attachment name VisitasExportadas.csv are chosen
                // inside EnviarEmailVisita.
                var retornoEmail = this.EnviarEmailVisita(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Returned when the module reported no visits. No mail is attempted and the file path,
            // if any, is ignored.
            return "Processo executado com sucesso! Nenhuma visita enviada, não enviado e-mail.";
        }


        /// <summary>
        /// Mails the visit CSV. The subject is the body text when CorpoNoAssunto is the Intacto
        /// marker, otherwise "Envio de visitas para RENNOTIA"; the attachment is
        /// VisitasExportadas.csv.
        /// </summary>
        private string EnviarEmailVisita(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVisitasModel> agenda,
            byte[] anexo)
        {
            // Only a null or empty EmailDestino skips the send. Any other value, even one that is
            // not a valid address, is handed to the mail module.
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // For example, a CorpoNoAssunto holding the Intacto char and a body "Resumo" gives
                // the subject "Resumo". Any other char gives the fixed visit subject.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Envio de visitas para RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "VisitasExportadas.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // If the reply lacks either the address or "Email enviado", this throws, so
                // ExecutarAgendamentoDeVisita never returns a success string for a rejected visit
                // mail.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    // The exception carries status 503 and the full reply. The visits themselves
                    // have already been processed by the module at this point.
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // An empty EmailDestino ends the job without raising, even though the module already
            // delivered the visits.
            return "Email não configurado.";
        }
        #endregion

        #region [ Cadastro de cliente ]

        /// <summary>
        /// Customer-registration job. It reads the stored endpoint URLs for the schedule's Empresa
        /// and Revenda, passes them to the CRM module, and mails the records the module reports.
        /// The schedule entry is read with RennotiaParametroAgendamentoVisitasModel as its type
        /// argument; only its Empresa, Revenda and mail fields are used here.
        /// </summary>
        public string ExecutarAgendaCadastroCliente(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoVisitasModel>(menu: menu, contador: contador);

            // This record supplies UrlCadastroCliente, UrlContatosClientes,
            // UrlCadastroDadosReceita, UrlCnaeSecundario, UrlQuadroSocietario and
            // UrlCadastroGrupoEmpresarial.
            var urlCadastroCliente = new RENNOTIAParametroModulo().ObterParametrosClientes(agenda.Empresa, agenda.Revenda);

            // All six URLs are copied one to one without checks. EnvioManual false marks the
            // request as coming from the scheduled path.
            EnviaCadastroClienteRequest parametros = new()
            {
                Empresa = agenda.Empresa,
                Revenda = agenda.Revenda,
                EnvioManual = false,
                UrlCadastroCliente = urlCadastroCliente.UrlCadastroCliente,
                UrlContatosClientes = urlCadastroCliente.UrlContatosClientes,
                UrlCadastroDadosReceita = urlCadastroCliente.UrlCadastroDadosReceita,
                UrlCnaeSecundario = urlCadastroCliente.UrlCnaeSecundario,
                UrlQuadroSocietario = urlCadastroCliente.UrlQuadroSocietario,
                UrlCadastroGrupoEmpresarial = urlCadastroCliente.UrlCadastroGrupoEmpresarial,
            };

            // Returns ObjetosCadastrosModel items and may report a generated file path through the
            // out parameter.
            var listaIntegrados = new RennotiaCrmClassificacaoClientesModulo()
                .EnviarCadastroClienteRennotia(parametros, out string fullPathArquivoGerado);
            // Mail is skipped entirely when the module sent no registrations.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A reported file path replaces serialization of the returned list.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    // File contents go out unchanged as the attachment bytes.
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized with ObjetosCadastrosModel as their type.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<ObjetosCadastrosModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // When the serializer returns null, nothing is appended and the attachment is
                    // empty.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The joined text becomes the attachment bytes.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // The whole schedule entry is passed so the sender can read EmailDestino,
                // CorpoNoAssunto and the body text.
                var retornoEmail = this.EnviarEmailCadastroCliente(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Returned when no registrations were sent; no mail module is created.
            return "Processo executado com sucesso! Nenhum cadastro enviado, não enviado e-mail.";
        }

        /// <summary>
        /// Sends CadastrosClientesExportados.csv. The subject is "Envio do cadastro de clientes
        /// para RENNOTIA" unless the schedule asks for the body text as subject.
        /// </summary>
        private string EnviarEmailCadastroCliente(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVisitasModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The ternary reads CorpoNoAssunto only once; any value other than the Intacto
                // char falls back to the fixed registration subject.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Envio do cadastro de clientes para RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "CadastrosClientesExportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // A reply that does not include this exact destination string, for example one
                // naming only a different recipient, throws here.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    // The same user text and 503 status as every other sender in this class, so
                    // callers can handle mail failures uniformly.
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Without a recipient the registrations stay sent and the job still reports success.
            return "Email não configurado.";
        }
        #endregion
        #region [ _StatusOportunidade_ ]

        /// <summary>
        /// Opportunity-status job. It passes the schedule filter to the status service and mails
        /// the RennotiaStatusOportunidadeModel rows that come back.
        /// </summary>
        public string ExecutarStatusOportunidade(
            int menu,
            int contador)
        {
            // The entry is typed with RennotiaParametroAgendamentoStatusOportunidadeModel, so
            // ParametrosFiltro carries the status filter.
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoStatusOportunidadeModel>(menu, contador);
            // The service integrates the statuses and reports, through the out parameter, any file
            // it produced.
            var listaIntegrados = new RennotiaIntegracaoStatusOportunidadeService()
                .IntegrarStatusOportunidade(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // Both null and zero items lead straight to the no-new-status message.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // When a path is given, the service's file is mailed instead of a freshly
                // serialized CSV.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    // The file must exist at this point; File.ReadAllBytes throws otherwise.
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // In-memory fallback: rows are serialized as RennotiaStatusOportunidadeModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaStatusOportunidadeModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // Each serialized line becomes one line of the CSV text, ending with
                    // Environment.NewLine.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The complete CSV text is encoded once, after all lines are appended.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // Any BeltaroException from the sender propagates out of this method unchanged.
                var retornoEmail = this.EnviarEmailStatusOportunidade(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text for a run in which the service returned no statuses.
            return "Processo executado com sucesso! Nenhum Status Oportunidade novo, não enviado e-mail.";
        }

        /// <summary>
        /// Mails StatusOportunidadesImportados.csv. The fixed subject is "Importação de Status
        /// Oportunidade RENNOTIA".
        /// </summary>
        private string EnviarEmailStatusOportunidade(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoStatusOportunidadeModel> agenda,
            byte[] anexo)
        {
            // The recipient check comes first, so no subject is built and no mail module is
            // created when EmailDestino is empty.
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The Intacto marker makes the body text serve as the subject as well; otherwise
                // the status subject is used.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Status Oportunidade RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "StatusOportunidadesImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // Both conditions must hold for success: the reply names EmailDestino and contains
                // "Email enviado".
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    // The reply text becomes the exception message, which keeps the mail module's
                    // diagnostic.
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // This text ends up embedded in ExecutarStatusOportunidade's success string.
            return "Email não configurado.";
        }
        #endregion

        #region [ _MotVendaPerdida_ ]

        /// <summary>
        /// Lost-sale-reason job. It passes the schedule filter to
        /// RennotiaIntegracaoMotVendaPerdidaService and mails the reasons it returns.
        /// </summary>
        public string ExecutarAgendaMotVendaPerdida(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoMotVendaPerdidaModel>(menu: menu, contador: contador);

            // IntegrarMotVendaPerdida returns the integrated reasons and, through its out
            // parameter, an optional generated file path.
            var listaIntegrados = new RennotiaIntegracaoMotVendaPerdidaService()
                .IntegrarMotVendaPerdida(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // An empty result means no attachment and no mail.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A whitespace-only path is treated like no path.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    // The file's bytes become the attachment unchanged.
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized with RennotiaMotVendaPerdidaModel as the row type.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaMotVendaPerdidaModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null serializer result leaves the CSV empty instead of throwing.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // Converts the finished CSV text to UTF-8 bytes for the attachment.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // The mail goes out only after the reasons are integrated, so a failed send does
                // not undo the integration.
                var retornoEmail = this.EnviarEmailMotVendaPerdida(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text for a run with no new reasons.
            return "Processo executado com sucesso! Nenhum Motivo Venda Perdida novo, não enviado e-mail.";

        }
        /// <summary>
        /// Mails MotVendaPerdidaImportados.csv. The fixed subject is "Importação de Motivo Venda
        /// Perdida RENNOTIA".
        /// </summary>
        private string EnviarEmailMotVendaPerdida(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoMotVendaPerdidaModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // Example: a CorpoNoAssunto that differs from the Intacto char gives the fixed
                // lost-sale-reason subject, whatever the body text says.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Motivo Venda Perdida RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "MotVendaPerdidaImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // An empty reply contains neither the address nor the phrase, so it fails this
                // check.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    // Thrown with status 503; the body text rides along in parametrosMensagemMail.
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned when the schedule has no destination address.
            return "Email não configurado.";

        }
        #endregion

        #region [ _SituacaoProposta_ ]

        /// <summary>
        /// Proposal-situation job. It passes the schedule filter to
        /// RennotiaIntegracaoSituacaoPropostaService and mails the RennotiaSituacaoPropostaModel
        /// rows it returns.
        /// </summary>
        public string ExecutarAgendaSituacaoProposta(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoSituacaoPropostaModel>(menu: menu, contador: contador);

            // The service may also write a file and report its path through the out parameter.
            var listaIntegrados = new RennotiaIntegracaoSituacaoPropostaService()
                .IntegrarSituacaoProposta(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // Only a non-null list with at least one item goes on to the mail.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A given path means the service's own file is mailed.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Serialization fallback, with RennotiaSituacaoPropostaModel as the row type.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaSituacaoPropostaModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // With the null-conditional operator at the start of the line, a null list
                    // skips ForEach and the CSV stays empty.
                    conteudoSerializado
                        ?.ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The finished text is encoded into the attachment bytes.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // The sender decides the subject and the attachment name.
                var retornoEmail = this.EnviarEmailSituacaoProposta(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text when the service returned nothing.
            return "Processo executado com sucesso! Nenhuma Situação da Proposta nova, não enviado e-mail.";
        }

        /// <summary>
        /// Mails SituacaoPropostaImportados.csv. The fixed subject is "Importação de Situação da
        /// Proposta RENNOTIA".
        /// </summary>
        private string EnviarEmailSituacaoProposta(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSituacaoPropostaModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // CorpoNoAssunto equal to the Intacto char makes the subject the same as the body
                // text.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Situação da Proposta RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "SituacaoPropostaImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // The reply has to contain the exact destination string and "Email enviado";
                // otherwise the method throws.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // No recipient means no send, and the caller still reports success.
            return "Email não configurado.";
        }
        #endregion

        #region [ _SegMercado_ ]

        /// <summary>
        /// Market-segment job. It passes the schedule filter to RennotiaIntegracaoSegMercadoService
        /// and mails the RennotiaSegMercadoModel rows it returns.
        /// </summary>
        public string ExecutarAgendaSegMercado(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoSegMercadoModel>(menu: menu, contador: contador);

            // IntegrarSegMercado returns the segments and may report the path of a file it wrote.
            var listaIntegrados = new RennotiaIntegracaoSegMercadoService()
                .IntegrarSegMercado(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // Null or empty results skip both attachment building and mail.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // The file branch has priority; serialization runs only when no usable path was
                // reported.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaSegMercadoModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaSegMercadoModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null line list produces an empty attachment rather than an exception.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The UTF-8 bytes of the whole CSV text form the attachment.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // A send failure surfaces as an exception after the segments were integrated.
                var retornoEmail = this.EnviarEmailSegMercado(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text for a run with no new segments.
            return "Processo executado com sucesso! Nenhum Segmento de Mercado novo, não enviado e-mail.";
        }

        /// <summary>
        /// Mails SegMercadoImportados.csv. The fixed subject is "Importação de Segmento de Mercado
        /// RENNOTIA".
        /// </summary>
        private string EnviarEmailSegMercado(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSegMercadoModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The Intacto marker in CorpoNoAssunto makes the body text the subject; otherwise
                // the segment subject is used.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Segmento de Mercado RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "SegMercadoImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // Reply checks use ordinal, case-sensitive matching, so "email enviado" in lower
                // case would not count as success.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned when EmailDestino is null or empty.
            return "Email não configurado.";
        }
        #endregion

        #region [ _Severidade_ ]

        /// <summary>
        /// Severity job. It passes the schedule filter to RennotiaIntegracaoSeveridadeService and
        /// mails the RennotiaSeveridadeModel rows it returns.
        /// </summary>
        public string ExecutarAgendaSeveridade(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoSeveridadeModel>(menu: menu, contador: contador);

            // IntegrarSeveridade reports any generated file through the out parameter.
            var listaIntegrados = new RennotiaIntegracaoSeveridadeService()
                .IntegrarSeveridade(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // A result with at least one item is required before anything is mailed.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A reported file is mailed instead of a serialized list.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaSeveridadeModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaSeveridadeModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null serializer output leaves the CSV blank.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The attachment holds the UTF-8 form of the joined lines.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // Sending follows the integration, and any mail failure propagates to the caller.
                var retornoEmail = this.EnviarEmailSeveridade(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text for a run with no new severities.
            return "Processo executado com sucesso! Nenhuma Severidade nova, não enviado e-mail.";
        }

        /// <summary>
        /// Mails SeveridadeImportados.csv. The fixed subject is "Importação de Severidade
        /// RENNOTIA".
        /// </summary>
        private string EnviarEmailSeveridade(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSeveridadeModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // A CorpoNoAssunto that equals the Intacto char turns the body text into the
                // subject.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Severidade RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "SeveridadeImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // A reply lacking the address or "Email enviado" leads to the exception below.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Without a destination the severities remain integrated and nothing is mailed.
            return "Email não configurado.";
        }
        #endregion

        #region [ _TipoUso_ ]

        /// <summary>
        /// Usage-type job. It passes the schedule filter to RennotiaIntegracaoTipoUsoService and
        /// mails the RennotiaTipoUsoModel rows it returns.
        /// </summary>
        public string ExecutarAgendaTipoUso(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoTipoUsoModel>(menu: menu, contador: contador);

            // IntegrarTipoUso may write a file and hand back its path through the out parameter.
            var listaIntegrados = new RennotiaIntegracaoTipoUsoService()
                .IntegrarTipoUso(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // Nothing further happens when the list is null or empty.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // The service's file wins over serializing the list.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaTipoUsoModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaTipoUsoModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // Null serializer output means an empty attachment.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The CSV text is encoded once into the attachment bytes.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // A BeltaroException from the sender reaches the caller unchanged.
                var retornoEmail = this.EnviarEmailTipoUso(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text for a run with no new usage types.
            return "Processo executado com sucesso! Nenhum Tipo de Uso novo, não enviado e-mail.";
        }

        /// <summary>
        /// Mails TipoUsoImportados.csv. The fixed subject is "Importação de Tipo de Uso RENNOTIA".
        /// </summary>
        private string EnviarEmailTipoUso(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoTipoUsoModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The body text becomes the subject only for the Intacto marker.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Tipo de Uso RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "TipoUsoImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // Both substrings must appear in the reply for the send to count as successful.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned when the schedule has no destination address.
            return "Email não configurado.";
        }
        #endregion

        #region [ _Implemento_ ]

        /// <summary>
        /// Implement job. It passes the schedule filter to RennotiaIntegracaoImplementoService and
        /// mails the RennotiaImplementoModel rows it returns.
        /// </summary>
        public string ExecutarAgendaImplemento(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoImplementoModel>(menu: menu, contador: contador);

            // IntegrarImplemento returns the integrated rows and an optional file path.
            var listaIntegrados = new RennotiaIntegracaoImplementoService()
                .IntegrarImplemento(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // The mail step is skipped for a null or empty result.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A reported, non-blank path means the existing file becomes the attachment.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaImplementoModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaImplementoModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // Skipped when the serializer returns null, leaving the CSV empty.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The attachment bytes are the UTF-8 encoding of the CSV text.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // The mail is sent after integration; a rejected send throws from here.
                var retornoEmail = this.EnviarEmailImplemento(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text for a run with no new implements.
            return "Processo executado com sucesso! Nenhum Implemento novo, não enviado e-mail.";
        }

        /// <summary>
        /// Mails ImplementoImportados.csv. The fixed subject is "Importação de Implemento
        /// RENNOTIA".
        /// </summary>
        private string EnviarEmailImplemento(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoImplementoModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The Intacto char in CorpoNoAssunto reuses the body text as the subject.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Implemento RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "ImplementoImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // The reply must name EmailDestino and say "Email enviado"; otherwise the method
                // throws status 503.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // No destination means no mail and a normal return.
            return "Email não configurado.";
        }
        #endregion

        #region [ _ProdServicos_ ]

        /// <summary>
        /// Products-and-services job. It passes the schedule filter to
        /// RennotiaIntegracaoProdServicosService and mails the RennotiaProdServicosModel rows it
        /// returns.
        /// </summary>
        public string ExecutarAgendaProdServicos(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoProdServicosModel>(menu: menu, contador: contador);

            // IntegrarProdServicos may also report the path of a file it wrote.
            var listaIntegrados = new RennotiaIntegracaoProdServicosService()
                .IntegrarProdServicos(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // Null or zero items end the job with the fixed text below.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A given path takes precedence over serializing the rows.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaProdServicosModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaProdServicosModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // Null serializer output leaves an empty CSV.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The CSV text becomes UTF-8 attachment bytes.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // Any send failure propagates after the rows were integrated.
                var retornoEmail = this.EnviarEmailProdServicos(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text when nothing new came back.
            return "Processo executado com sucesso! Nenhum Produtos e Serviços novo, não enviado e-mail.";
        }

        /// <summary>
        /// Mails ProdServicosImportados.csv. The fixed subject is "Importação de Produtos e
        /// Serviços RENNOTIA".
        /// </summary>
        private string EnviarEmailProdServicos(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoProdServicosModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The body text doubles as the subject only when CorpoNoAssunto is the Intacto
                // char.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Produtos e Serviços RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "ProdServicosImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // Success requires both the destination address and "Email enviado" in the reply.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned when EmailDestino is null or empty.
            return "Email não configurado.";
        }
        #endregion

        #region [ _VeiculoCliente_ ]

        /// <summary>
        /// Customer-vehicle job. It passes the schedule filter to
        /// RennotiaIntegracaoVeiculoClienteService and mails the RennotiaVeiculoClienteModel rows
        /// it returns.
        /// </summary>
        public string ExecutarAgendaVeiculoCliente(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoVeiculoClienteModel>(menu: menu, contador: contador);

            // IntegrarVeiculoCliente returns the vehicles and an optional generated file path.
            var listaIntegrados = new RennotiaIntegracaoVeiculoClienteService()
                .IntegrarVeiculoCliente(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // A null or empty list skips the mail.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // The reported file is preferred to serializing the list.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaVeiculoClienteModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaVeiculoClienteModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null result from the serializer produces an empty attachment.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The joined text is encoded into the attachment.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // Mail happens only after integration, so a failure here leaves the vehicles
                // integrated.
                var retornoEmail = this.EnviarEmailVeiculoCliente(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text for a run with no new customer vehicles.
            return "Processo executado com sucesso! Nenhum Veiculo Cliente novo, não enviado e-mail.";
        }

        /// <summary>
        /// Mails VeiculoClienteImportados.csv. The fixed subject is "Importação de Veiculo Cliente
        /// RENNOTIA".
        /// </summary>
        private string EnviarEmailVeiculoCliente(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVeiculoClienteModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The Intacto marker turns the body text into the subject; anything else uses the
                // vehicle subject.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Veiculo Cliente RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "VeiculoClienteImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // A reply missing either substring triggers the exception below.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // No recipient means no send.
            return "Email não configurado.";
        }
        #endregion


        #region [ _OperOnibus_ ]

        /// <summary>
        /// Bus-operation-area job. It passes the schedule filter to
        /// RennotiaIntegracaoOperOnibusService and mails the RennotiaOperOnibusModel rows it
        /// returns.
        /// </summary>
        public string ExecutarAgendaOperOnibus(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoOperOnibusModel>(menu: menu, contador: contador);

            // IntegrarOperOnibus may report a written file through the out parameter.
            var listaIntegrados = new RennotiaIntegracaoOperOnibusService()
                .IntegrarOperOnibus(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // Only a list with at least one item leads to a mail.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A non-blank path means the service's file is mailed as-is.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaOperOnibusModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaOperOnibusModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // Null serializer output gives an empty CSV.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The CSV text is converted to UTF-8 bytes.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // A BeltaroException from the sender ends the job with an exception instead of a
                // result string.
                var retornoEmail = this.EnviarEmailOperOnibus(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text when no bus operation areas came back.
            return "Processo executado com sucesso! Nenhuma Área Operacional Ônibus nova, não enviado e-mail.";
        }

        /// <summary>
        /// Mails OperOnibusImportados.csv. The fixed subject is "Importação de Área Operacional
        /// Ônibus RENNOTIA".
        /// </summary>
        private string EnviarEmailOperOnibus(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoOperOnibusModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The body text becomes the subject only for the Intacto char.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Área Operacional Ônibus RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "OperOnibusImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // Success needs both the address and "Email enviado" in the reply text.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned when EmailDestino is not set.
            return "Email não configurado.";
        }
        #endregion

        #region [ _AltVeicular_ ]

        /// <summary>
        /// Vehicle-alteration job. It passes the schedule filter to
        /// RennotiaIntegracaoAltVeicularService and mails the RennotiaAltVeicularModel rows it
        /// returns.
        /// </summary>
        public string ExecutarAgendaAltVeicular(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoAltVeicularModel>(menu: menu, contador: contador);

            // IntegrarAltVeicular returns the alterations and may report a file path.
            var listaIntegrados = new RennotiaIntegracaoAltVeicularService()
                .IntegrarAltVeicular(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // A null or empty result skips the mail.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // The reported file takes priority over serialization.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaAltVeicularModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaAltVeicularModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null line list leaves the attachment empty.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The attachment is the UTF-8 form of the CSV text.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // The send follows the integration; a rejected send throws.
                var retornoEmail = this.EnviarEmailAltVeicular(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text for a run with no new alterations.
            return "Processo executado com sucesso! Nenhuma Alteração Veicular nova, não enviado e-mail.";
        }

        /// <summary>
        /// Mails AltVeicularImportados.csv. The fixed subject is "Importação de Alteração Veicular
        /// RENNOTIA".
        /// </summary>
        private string EnviarEmailAltVeicular(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAltVeicularModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The Intacto char in CorpoNoAssunto selects the body text as the subject.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Alteração Veicular RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "AltVeicularImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // The reply must mention EmailDestino and "Email enviado", or the method throws.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // No destination address means nothing is sent.
            return "Email não configurado.";
        }
        #endregion

        #region [ _Aplicacao_ ]

        /// <summary>
        /// Application job. It passes the schedule filter to RennotiaIntegracaoAplicacaoService and
        /// mails the RennotiaAplicacaoModel rows it returns.
        /// </summary>
        public string ExecutarAgendaAplicacao(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoAplicacaoModel>(menu: menu, contador: contador);

            // IntegrarAplicacao returns the applications and, optionally, a generated file path.
            var listaIntegrados = new RennotiaIntegracaoAplicacaoService()
                .IntegrarAplicacao(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // The mail step needs at least one returned item.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A non-blank path means the existing file becomes the attachment.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaAplicacaoModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaAplicacaoModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null serializer result produces an empty CSV.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The finished text is encoded into the attachment bytes.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // Any send failure surfaces here after the applications were integrated.
                var retornoEmail = this.EnviarEmailAplicacao(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text when no applications came back.
            return "Processo executado com sucesso! Nenhuma Aplicação nova, não enviado e-mail.";
        }

        /// <summary>
        /// Mails AplicacaoImportados.csv. The fixed subject is "Importação de Aplicação RENNOTIA".
        /// </summary>
        private string EnviarEmailAplicacao(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The body text doubles as the subject for the Intacto marker only.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Aplicação RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "AplicacaoImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // Both the address and "Email enviado" must appear in the reply.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned without sending when EmailDestino is empty.
            return "Email não configurado.";
        }
        #endregion

        #region [ RennotiaIntegracaoItensVeiculoModel ]
        /// <summary>
        /// Vehicle-items job. A single integration call returns four categories, families, series,
        /// models and colours, each with its own item list and file path. Each category is mailed
        /// separately through EnviarEmailItensVeiculoArray, and the four results are joined into
        /// one string.
        /// </summary>
        public string ExecutarAgendaItensVeiculo(int menu, int contador)
        {
            // The entry is typed with RennotiaParametroAgendamentoItensVeiculoModel, and its
            // filter is what the series service receives.
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoItensVeiculoModel>(menu: menu, contador: contador);

            // This service returns one result object instead of a list with an out path; the
            // object holds FamiliasImportadas, SeriesImportadas, ModelosImportadas,
            // CoresImportadas and their matching FullPathArquivoGerado properties.
            var retornoProcesso = new RennotiaIntegracaoSerieVeiculoService()
                .IntegrarItensVeiculo(agenda.ParametrosFiltro);

            // Only a null result object falls through to the fixed text. A non-null object whose
            // four lists are all empty yields a string made only of line breaks and indentation.
            if (retornoProcesso != null)
            {
                // The verbatim interpolated string begins with a line break, and each category's
                // result sits on its own indented line. The calls run in order, Familias, Series,
                // Modelos, Cores; if one throws, mails for the earlier categories have already
                // been sent and the later ones are not attempted.
                return $@"
                    {EnviarEmailItensVeiculoArray(agenda, "Familias", retornoProcesso.FamiliasImportadas, retornoProcesso.FullPathArquivoGeradoFamilias)}
                    {EnviarEmailItensVeiculoArray(agenda, "Series", retornoProcesso.SeriesImportadas, retornoProcesso.FullPathArquivoGeradoSeries)}
                    {EnviarEmailItensVeiculoArray(agenda, "Modelos", retornoProcesso.ModelosImportadas, retornoProcesso.FullPathArquivoGeradoModelos)}
                    {EnviarEmailItensVeiculoArray(agenda, "Cores", retornoProcesso.CoresImportadas, retornoProcesso.FullPathArquivoGeradoCores)}";
            }

            // Reached only when the series service returned null.
            return "Processo executado com sucesso! Nenhum Item Veículo novo, não enviado e-mail.";
        }

        /// <summary>
        /// Builds and mails one category's attachment. T is the category's item type, constrained
        /// to classes so it can be handed to the serializer. nomeArquivo labels both the subject
        /// and the attachment name, and an empty or null category returns an empty string so it
        /// leaves a blank line in the caller's text.
        /// </summary>
        private string EnviarEmailItensVeiculoArray<T>(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoItensVeiculoModel> agenda, string nomeArquivo, IEnumerable<T> dados, string fullPathArquivoGerado)
            where T : class
        {
            // dados.Any() plays the role the Count check plays in the other jobs, because
            // IEnumerable<T> has no Count property.
            if (dados != null
                && dados.Any())
            {
                // Set by one of the two branches below before the sender uses it.
                byte[] arquivoEmByteArray = null;

                // The category's own generated file is used when its path is non-blank.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    // Reads that category's file in full; each category can point to a different
                    // file.
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Serializes the category items with their own type T, so each CSV has the
                    // columns of that category's model.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<T>(dados);
                    StringBuilder csv = new StringBuilder();
                    // A null line list yields an empty CSV for this category.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The category's CSV text is encoded as UTF-8.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // The category label is passed on so the subject and file name identify which of
                // the four lists this mail holds.
                var retornoEmail = this.EnviarEmailItensVeiculo(agenda, nomeArquivo, arquivoEmByteArray);
                // Each category's line carries its own success text and mail reply.
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // The empty string keeps a skipped category silent in the combined result.
            return "";
        }

        /// <summary>
        /// Mails one category of vehicle items. The subject and attachment name both include
        /// nomeArquivo, so the four mails of one run can be told apart.
        /// </summary>
        private string EnviarEmailItensVeiculo(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoItensVeiculoModel> agenda, string nomeArquivo, byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // Example: with nomeArquivo "Series" and a non-Intacto CorpoNoAssunto, the subject
                // is "Importação de Itens do Veículo RENNOTIA: Series". With the Intacto char, the
                // body text is the subject and the category label is not shown.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Itens do Veículo RENNOTIA: {nomeArquivo}";

                // The attachment name is the label followed by ItensVeiculoImportados.csv, for
                // example CoresItensVeiculoImportados.csv for the colours category.
                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    $"{nomeArquivo}ItensVeiculoImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // A reply lacking the address or "Email enviado" throws, which also stops the
                // categories not yet mailed.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    // The same 503 exception as the other senders, with the reply as its technical
                    // message.
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Without a recipient, each category returns this text and the caller repeats it once
            // per non-empty category.
            return "Email não configurado.";
        }
        #endregion

        #region [ FuncaoContato ]

        /// <summary>
        /// Contact-role job. It passes the schedule filter to
        /// RennotiaIntegracaoFuncaoContatoService and mails the RennotiaFuncaoContatoEntradaModel
        /// rows it returns.
        /// </summary>
        public string ExecutarAgendaFuncaoContato(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoFuncaoContatoModel>(menu, contador);
            // IntegrarFuncaoContato returns the roles and may report a generated file path.
            var listaIntegrados = new RennotiaIntegracaoFuncaoContatoService()
                .IntegrarFuncaoContato(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // A null or empty result skips the mail.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A reported file path is preferred over serialization.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaFuncaoContatoEntradaModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaFuncaoContatoEntradaModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null line list leaves the CSV empty.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The joined CSV text is encoded as UTF-8.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // The sender here is static, so it is called through the class name rather than
                // this.
                var retornoEmail = RennotiaAgendaProcessarService.EnviarEmailFuncaoContato(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text when no contact roles came back.
            return "Processo executado com sucesso! Nenhuma Função Contato nova, não enviado e-mail.";
        }

        /// <summary>
        /// Public and static, so it can send a contact-role CSV for any schedule entry of this type
        /// without an instance of the service. The attachment is FuncaoContatoImportados.csv, and
        /// the fixed subject is "Importação de Função Contato RENNOTIA".
        /// </summary>
        public static string EnviarEmailFuncaoContato(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoFuncaoContatoModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The Intacto char reuses the body text as the subject; any other value uses the
                // contact-role subject.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação de Função Contato RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "FuncaoContatoImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // Success needs both the destination address and "Email enviado" in the reply.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned when EmailDestino is null or empty.
            return "Email não configurado.";
        }
        #endregion
        #region [ VendaPerdida ]

        /// <summary>
        /// Lost-sale job. It passes the schedule filter to RennotiaIntegracaoVendaPerdidaService
        /// and mails the RennotiaVendaPerdidaDto rows it returns.
        /// </summary>
        public string ExecutarAgendaVendaPerdida(
            int menu,
            int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoVendaPerdidaModel>(menu, contador);
            // IntegrarVendaPerdida returns the lost sales and may report the path of a file it
            // wrote.
            var listaIntegrados = new RennotiaIntegracaoVendaPerdidaService()
                .IntegrarVendaPerdida(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // No mail is sent for a null or empty list.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // The service's file wins when its path is non-blank.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized with RennotiaVendaPerdidaDto as the row type.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaVendaPerdidaDto>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null serializer output gives an empty attachment.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The CSV text becomes UTF-8 bytes.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // A mail failure throws after the lost sales were integrated.
                var retornoEmail = this.EnviarEmailVendaPerdida(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text when no lost sales came back.
            return "Processo executado com sucesso! Nenhuma Venda Perdida nova, não enviado e-mail.";
        }

        /// <summary>
        /// Mails VendaPerdidaImportados.csv. The fixed subject is "Integração de Vendas Perdidas
        /// RENNOTIA".
        /// </summary>
        private string EnviarEmailVendaPerdida(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVendaPerdidaModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The body text is the subject only when CorpoNoAssunto is the Intacto char.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Integração de Vendas Perdidas RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "VendaPerdidaImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // The reply must name the address and contain "Email enviado".
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned when there is no destination.
            return "Email não configurado.";
        }
        #endregion

        #region [ _SINDESC_ ]

        /// <summary>
        /// Opportunity-sending job. Its endpoint URL and starting point come from
        /// RENNOTIAParametroModulo for the schedule's Empresa and Revenda, not from the schedule
        /// filter. A missing parameter record stops the job before anything is sent.
        /// </summary>
        public string ExecutarAgendaEnvioOport(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoEnvioOportunidadesModel>(menu: menu, contador: contador);

            // Reads UrlEnvioOportunidades and InicioEnvioOportunidades for this Empresa and
            // Revenda.
            var urlOport = new RENNOTIAParametroModulo().ObterParametrosEnvioOportunidades(agenda.Empresa, agenda.Revenda);
            // A null record means no endpoint is configured, so the job fails instead of calling
            // the service.
            if (urlOport is null)
            {
                // The message tells the user which RENNOTIA parameter screen must hold the
                // endpoint URL and start setting.
                throw new BeltaroParametrosRequestInvalidos("URL ou Inicio de Envio para integração do Envio de Oportunidades não definidos. Acesse Fábrica RENNOTIA => Parâmetros => Envio Oportunidades API: URL para Endpoint de Envio Oportunidades");
            }
            // EnvioManual false marks this as the scheduled path. Only the URL is copied here; the
            // start value is passed to the service separately.
            RennotiaParametroEnvioOportunidadesModel parametros = new()
            {
                UrlEnvioOportunidades = urlOport.UrlEnvioOportunidades,
                Empresa = agenda.Empresa,
                Revenda = agenda.Revenda,
                EnvioManual = false,
            };

            // InicioEnvioOportunidades is passed as-is together with the parameters and a false
            // flag. The service returns RennotiaObterRegistrosEnvioOportunidadesModel rows and may
            // report a file path.
            var listaIntegrados = new RennotiaIntegracaoEnvioOportunidadesService()
                .EnviarOportunidades(urlOport.InicioEnvioOportunidades, parametros, false,
                        out string fullPathArquivoGerado);
            // Only a non-empty result leads to a mail.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A reported file is attached as-is.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaObterRegistrosEnvioOportunidadesModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaObterRegistrosEnvioOportunidadesModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // Null serializer output leaves the CSV empty.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The attachment is the UTF-8 encoding of the CSV text.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // A send failure propagates after the opportunities were already sent.
                var retornoEmail = EnviarEmailEnvioOportunidades(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }
            // Fixed text when no opportunities were sent.
            return "Processo executado com sucesso! Nenhuma oportunidade enviada, não enviado e-mail.";
        }
        /// <summary>
        /// Mails OportunidadesExportadas.csv. The fixed subject is "Envio de Oportunidades para
        /// RENNOTIA".
        /// </summary>
        private string EnviarEmailEnvioOportunidades(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoEnvioOportunidadesModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The Intacto char makes the body text the subject as well.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Envio de Oportunidades para RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "OportunidadesExportadas.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // A reply missing the address or "Email enviado" raises the 503 exception below.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned without sending when EmailDestino is empty.
            return "Email não configurado.";
        }
        #endregion

        #region [ Aplicacao_Cig ]

        /// <summary>
        /// CIG application import job. It passes the schedule filter to
        /// RennotiaIntegracaoAplicacaoCigService and mails the RennotiaAplicacaoCigModel rows it
        /// returns.
        /// </summary>
        public string ExecutarAplicacaoCig(
            int menu,
            int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoAplicacaoCigModel>(menu, contador);
            // IntegrarAplicacaoCig returns the rows and may report a generated file path.
            var listaIntegrados = new RennotiaIntegracaoAplicacaoCigService()
                .IntegrarAplicacaoCig(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // A null or empty list skips the mail.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // The service's file takes priority over serialization.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaAplicacaoCigModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaAplicacaoCigModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // Null serializer output yields an empty CSV.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The CSV text is encoded as UTF-8 for the attachment.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // A mail failure throws after the rows were integrated.
                var retornoEmail = EnviarEmailAplicacaoCig(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text when no CIG applications came back.
            return "Processo executado com sucesso! Nenhum Aplicação CIG novo, não enviado e-mail.";
        }
        /// <summary>
        /// Mails AplicacaoCigImportados.csv. The fixed subject is "Importação da Aplicação CIG
        /// RENNOTIA".
        /// </summary>
        private string EnviarEmailAplicacaoCig(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoCigModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The body text is used as the subject only for the Intacto marker.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Importação da Aplicação CIG RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "AplicacaoCigImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // Both the address and "Email enviado" must appear in the reply text.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned when the schedule has no recipient.
            return "Email não configurado.";
        }
        #endregion

        #region [ _AplicacaCigPost_ ]

        /// <summary>
        /// CIG application posting job. It mirrors the CIG import job but uses the Post service and
        /// its RennotiaAplicacaoCigPostModel rows, with its own subject and attachment name.
        /// </summary>
        public string ExecutarAplicacaoCigPost(
            int menu,
            int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoAplicacaoCigPostModel>(menu, contador);
            // The Post service's method is also named IntegrarAplicacaoCig; what it returns is
            // serialized as RennotiaAplicacaoCigPostModel below.
            var listaIntegrados = new RennotiaIntegracaoAplicacaoCigPostService()
                .IntegrarAplicacaoCig(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // Nothing is mailed for a null or empty result.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A non-blank reported path means that file is attached.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized as RennotiaAplicacaoCigPostModel.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<RennotiaAplicacaoCigPostModel>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null line list produces an empty CSV.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The CSV text becomes UTF-8 attachment bytes.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // A send failure propagates after the rows were posted.
                var retornoEmail = EnviarEmailAplicacaoCigPost(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text when nothing was integrated.
            return "Processo executado com sucesso! Nenhum Aplicação CIG integrado, não enviado e-mail.";
        }
        /// <summary>
        /// Mails AplicacaoCigPostImportados.csv. The fixed subject is "Integração da Aplicação CIG
        /// com a RENNOTIA".
        /// </summary>
        private string EnviarEmailAplicacaoCigPost(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoCigPostModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The Intacto char replaces the fixed subject with the body text.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Integração da Aplicação CIG com a RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "AplicacaoCigPostImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // The reply must include both EmailDestino and "Email enviado" to count as sent.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned without a send when EmailDestino is empty.
            return "Email não configurado.";
        }
        #endregion


        #region [ _QuoteAgenda_ ]

        /// <summary>
        /// Proposal job. It passes the schedule filter to RennotiaIntegracaoEnvioPropostaService
        /// and mails the QuoteDto rows it returns.
        /// </summary>
        public string ExecutarAgendaProposta(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoPropostaModel>(menu: menu, contador: contador);

            // IntegrarProposta returns the proposals and may report the path of a file it wrote.
            var listaIntegrados = new RennotiaIntegracaoEnvioPropostaService()
                .IntegrarProposta(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // Null or empty results skip the mail.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // The service's file is attached when its path is non-blank.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized with QuoteDto as the row type.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<QuoteDto>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null serializer result leaves the CSV empty.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The CSV text is encoded as UTF-8.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // A mail failure throws after the proposals were integrated.
                var retornoEmail = this.EnviarEmailProposta(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text when no new proposals came back.
            return "Processo executado com sucesso! Nenhuma Proposta nova, não enviado e-mail.";
        }

        /// <summary>
        /// Mails PropostasImportadas.csv. The fixed subject is "Integração de Propostas RENNOTIA".
        /// </summary>
        private string EnviarEmailProposta(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoPropostaModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The body text becomes the subject when CorpoNoAssunto is the Intacto char.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Integração de Propostas RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "PropostasImportadas.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // Success requires the address and "Email enviado" in the reply.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned when there is no recipient.
            return "Email não configurado.";
        }
        #endregion

        #region [ _QuoteDetailAgenda_ ]

        /// <summary>
        /// Proposal-vehicle job. It passes the schedule filter to
        /// RennotiaIntegracaoEnvioPropostaVeiculoService and mails the QuoteDetailDto rows it
        /// returns.
        /// </summary>
        public string ExecutarAgendaPropVeiculo(int menu, int contador)
        {
            var agenda = this.agendamentoModulo
                .ObterAgendamentosMelveLin<RennotiaParametroAgendamentoPropostaVeiculoModel>(menu: menu, contador: contador);

            // IntegrarPropostaVeiculo returns the proposal vehicles and may report a generated
            // file path.
            var listaIntegrados = new RennotiaIntegracaoEnvioPropostaVeiculoService()
                .IntegrarPropostaVeiculo(agenda.ParametrosFiltro, out string fullPathArquivoGerado);
            // A null or empty list ends the job without a mail.
            if (listaIntegrados != null
                && listaIntegrados.Count > 0)
            {
                byte[] arquivoEmByteArray = null;

                // A reported file is attached instead of serializing the rows.
                if (!string.IsNullOrWhiteSpace(fullPathArquivoGerado))
                {
                    arquivoEmByteArray = File.ReadAllBytes(fullPathArquivoGerado);
                }
                else
                {
                    // Rows are serialized with QuoteDetailDto as the row type.
                    var conteudoSerializado = ExportarArquivoCsvService
                    .SerializarObjeto<QuoteDetailDto>(listaIntegrados);
                    StringBuilder csv = new StringBuilder();
                    // A null serializer output gives an empty attachment.
                    conteudoSerializado?
                        .ForEach(line =>
                        {
                            csv.AppendLine(line);
                        });
                    // The joined text is turned into UTF-8 bytes.
                    arquivoEmByteArray = Encoding.UTF8.GetBytes(csv.ToString());
                }

                // A rejected send throws after the vehicles were integrated.
                var retornoEmail = this.EnviarEmailPropostaVeiculo(agenda, arquivoEmByteArray);
                return $"Processo executado com sucesso! Retorno do email: ${retornoEmail}";
            }

            // Fixed text when no proposal vehicles came back.
            return "Processo executado com sucesso! Nenhum Veículo Proposta novo, não enviado e-mail.";
        }

        /// <summary>
        /// Mails VeiculosPropostaImportados.csv with the fixed proposal-vehicle subject unless the
        /// schedule asks for the body text as the subject.
        /// </summary>
        private string EnviarEmailPropostaVeiculo(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoPropostaVeiculoModel> agenda,
            byte[] anexo)
        {
            if (string.IsNullOrEmpty(agenda!.EmailDestino)
                == false)
            {
                // The Intacto char makes the body text the subject; any other value keeps the
                // fixed subject text shown here.
                string assunto = agenda?.CorpoNoAssunto == (char)EAssuntoEmail.Intacto ? agenda.TextoParaCorpoDaMensagem : $"Integração de Veículoas da Proposta RENNOTIA";

                var retornoEmail = new GerRevendaModulo().EnviaEmail(
                    agenda.Empresa,
                    agenda.Revenda,
                    agenda.EmailDestino,
                    assunto,
                    agenda.TextoParaCorpoDaMensagem,
                    "VeiculosPropostaImportados.csv",
                    false,
                    anexo,
                    new MimeKit.ContentType("application", "csv"));

                // A reply without the destination address or "Email enviado" leads to the 503
                // exception below.
                if (retornoEmail.Contains(agenda.EmailDestino) == false
                    || retornoEmail.Contains("Email enviado") == false)
                {
                    throw new BeltaroException(
                        usuarioMensagem: "Falha ao enviar o e-mail",
                        mensagem: retornoEmail,
                        httpStatusCode: (int)System.Net.HttpStatusCode.ServiceUnavailable,
                        parametrosMensagemMail: agenda.TextoParaCorpoDaMensagem);
                }

                return retornoEmail;
            }

            // Returned when EmailDestino is null or empty; the caller still reports success.
            return "Email não configurado.";
        }
        #endregion
    }
}
