/*
 * Sends e-mail through each branch's own SMTP account stored in GER_REVENDA, using MailKit and
 * MimeKit. EnviaEmail loads and validates the account and the recipients, builds a MIME message
 * with optional copies and at most one attachment, then connects, authenticates, sends and
 * disconnects. Every outcome is reported as a returned string rather than thrown.
 * EnviaEmailRennotia builds an HTML appointment notice through MontaHtmlRennotia, with every value
 * HTML-encoded, and sends it through EnviaEmail.
 */
using System;
using System.IO;
using System.Linq;
using MailKit.Net.Smtp;
using MailKit.Security;
using MelveLin.DTO.Models.Geral;
using MimeKit;

namespace MelveLin.Geral.Modulos
{
    public partial class GerRevendaModulo
    {
        /// <summary>
        /// Sends an e-mail through the mail account of the branch (GER_REVENDA USUARIO_EMAIL, SENHA_EMAIL,
        /// HOST_EMAIL, PORT_EMAIL, UTILIZA_SSL_EMAIL, UTILIZA_OFFICE_365, READTIMEOUT), from USUARIO_EMAIL
        /// under the branch's NOME_FANTASIA. <paramref name="para"/> may hold several addresses separated by
        /// ';' or ','. The attachment is <paramref name="fileStream"/> under <paramref name="nomeArquivo"/>;
        /// without bytes, an existing file at <paramref name="nomeArquivo"/> is attached from disk.
        /// Returns "Email enviado para {para}" on success, otherwise the reason it was not sent.
        /// </summary>
        public string EnviaEmail(int empresa, int revenda, string para, string subject, string body,
            string nomeArquivo = null, bool isHtml = false, byte[] fileStream = null, ContentType fileContentType = null,
            string emailCopia = null, bool copiaOculta = false)
        {
            var sqlCommandText = @"select USUARIO_EMAIL UsuarioEmail,
                                          SENHA_EMAIL SenhaEmail,
                                          HOST_EMAIL HostEmail,
                                          PORT_EMAIL PortEmail,
                                          UTILIZA_SSL_EMAIL UtilizaSslEmail,
                                          UTILIZA_OFFICE_365 UtilizaOffice365,
                                          READTIMEOUT Readtimeout,
                                          NOME_FANTASIA NomeFantasia,
                                          EMAIL_AGENDA EmailAgenda
                                     from GER_REVENDA
                                    where EMPRESA = :empresa
                                      and REVENDA = :revenda";

            // Binds empresa and revenda by name, unlike ValidaDadosEnvioEmail. A null result is
            // handled by the guard below.
            var configuracoesEmail = DbContext.Obter<GerRevendaEmailModel>(sqlCommandText, new { empresa, revenda });

            // Same completeness rule as ValidaDadosEnvioEmail.
            if (configuracoesEmail == null || string.IsNullOrEmpty(configuracoesEmail.UsuarioEmail) || string.IsNullOrEmpty(configuracoesEmail.SenhaEmail)
                || string.IsNullOrEmpty(configuracoesEmail.HostEmail) || !(configuracoesEmail.PortEmail > 0))
                return $"Dados de envio de e-mail não configurados na revenda {empresa}.{revenda}.";

            var destinatarios = (para ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(e => e.Trim()).Where(e => e.Length > 0).ToList();
            if (destinatarios.Count == 0)
                return "Destinatário do e-mail não informado.";

            try
            {
                var mensagem = new MimeMessage();
                // The display name falls back to the address when NOME_FANTASIA is null.
                // MailboxAddress.Parse throws ParseException on a malformed recipient, and the
                // catch below turns that into the failure text.
                mensagem.From.Add(new MailboxAddress(configuracoesEmail.NomeFantasia ?? configuracoesEmail.UsuarioEmail, configuracoesEmail.UsuarioEmail));
                foreach (var destinatario in destinatarios)
                    mensagem.To.Add(MailboxAddress.Parse(destinatario));

                if (!string.IsNullOrWhiteSpace(emailCopia))
                {
                    // Copies use the same split and trim rules as recipients. copiaOculta sends
                    // every copy address as Bcc instead of Cc.
                    foreach (var copia in emailCopia.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim()).Where(e => e.Length > 0))
                    {
                        if (copiaOculta)
                            mensagem.Bcc.Add(MailboxAddress.Parse(copia));
                        else
                            mensagem.Cc.Add(MailboxAddress.Parse(copia));
                    }
                }

                mensagem.Subject = subject ?? string.Empty;

                var corpo = new BodyBuilder();
                if (isHtml)
                    corpo.HtmlBody = body ?? string.Empty;
                else
                    corpo.TextBody = body ?? string.Empty;

                // Bytes take precedence over a path. Path.GetFileName drops any directory, so
                // "/tmp/nota.pdf" is attached as "nota.pdf", and an empty name becomes "anexo".
                // Without fileContentType, MimeKit picks the type from the file name's extension.
                if (fileStream != null)
                {
                    var nomeAnexo = Path.GetFileName(string.IsNullOrEmpty(nomeArquivo) ? "anexo" : nomeArquivo);
                    if (fileContentType != null)
                        corpo.Attachments.Add(nomeAnexo, fileStream, fileContentType);
                    else
                        corpo.Attachments.Add(nomeAnexo, fileStream);
                }
                else if (!string.IsNullOrEmpty(nomeArquivo) && File.Exists(nomeArquivo))
                {
                    // A path that does not exist is skipped, and the message goes out without an
                    // attachment.
                    corpo.Attachments.Add(nomeArquivo);
                }

                mensagem.Body = corpo.ToMessageBody();

                using (var cliente = new SmtpClient())
                {
                    // MailKit's Timeout is in milliseconds. A NULL or non-positive READTIMEOUT
                    // keeps the client's default.
                    if (configuracoesEmail.Readtimeout.GetValueOrDefault() > 0)
                        cliente.Timeout = configuracoesEmail.Readtimeout.Value;

                    // UtilizaOffice365 'S' forces StartTls even when UtilizaSslEmail is also 'S'.
                    // Otherwise UtilizaSslEmail 'S' gives Auto, which lets MailKit choose SSL or
                    // STARTTLS from the port, and anything else connects with None.
                    var seguranca = configuracoesEmail.UtilizaOffice365 == 'S' ? SecureSocketOptions.StartTls
                        : configuracoesEmail.UtilizaSslEmail == 'S' ? SecureSocketOptions.Auto
                        : SecureSocketOptions.None;

                    // PortEmail.Value cannot be null here, because the guard above required a port
                    // above 0.
                    cliente.Connect(configuracoesEmail.HostEmail, configuracoesEmail.PortEmail.Value, seguranca);
                    cliente.Authenticate(configuracoesEmail.UsuarioEmail, configuracoesEmail.SenhaEmail);
                    cliente.Send(mensagem);
                    // Disconnect(true) sends QUIT to the server before the using block disposes
                    // the client.
                    cliente.Disconnect(true);
                }

                // The text echoes para as received, not the parsed recipient list.
                return $"Email enviado para {para}";
            }
            catch (Exception ex)
            {
                // Every failure, from address parsing to sending, ends here, so callers must
                // inspect the returned text; nothing is thrown to them.
                return $"Falha ao enviar o e-mail para {para}: {ex.Message}";
            }
        }

        /// <summary>
        /// Sends the appointment confirmation of a Rennotia dealer to the customer's e-mail through
        /// the branch's mail account (EnviaEmail), with the customer, model, plate, date and hour of
        /// the appointment and the branch's address and phone. Returns EnviaEmail's result.
        /// </summary>
        public string EnviaEmailRennotia(EnviaEmailRennotiaRequest request, ContentType fileContentType = null, System.Data.IDbTransaction transaction = null)
        {
            // When ObterDadosEndereco returns null, the address and footer become empty strings
            // instead of failing.
            var endereco = ObterDadosEndereco(request.Empresa, request.Revenda);

            // Date and hour come from the single DataAgendamento value, formatted as dd/MM/yyyy
            // and HH:mm; a 2:30 pm appointment shows 14:30.
            var html = MontaHtmlRennotia(new MontaHtmlRennotiaRequest
            {
                Cliente = request.NomeCliente,
                Modelo = request.DesModelo,
                Placa = request.Placa,
                DataAgendamento = request.DataAgendamento.ToString("dd/MM/yyyy"),
                HoraAgendamento = request.DataAgendamento.ToString("HH:mm"),
                Endereco = endereco == null ? string.Empty : $"{endereco.Endereco}, {endereco.NroEndereco} - {endereco.Cidade}",
                EnderecoRodape = endereco == null ? string.Empty : endereco.RazaoSocial,
                Telefone = request.Telefone
            });

            // Sent as HTML under a fixed subject, with no attachment or copies.
            return EnviaEmail(request.Empresa, request.Revenda, request.Email, "Confirmação de agendamento", html, isHtml: true, fileContentType: fileContentType);
        }

        /// <summary>
        /// Every value goes through Codifica, so null becomes empty and characters such as &lt; or
        /// &amp; in customer data are encoded as text instead of changing the markup.
        /// </summary>
        private static string MontaHtmlRennotia(MontaHtmlRennotiaRequest dados)
        {
            string Codifica(string valor) => System.Net.WebUtility.HtmlEncode(valor ?? string.Empty);

            return "<html><body>" +
                   $"<p>Olá, {Codifica(dados.Cliente)}.</p>" +
                   "<p>Seu agendamento foi confirmado:</p>" +
                   "<ul>" +
                   $"<li>Veículo: {Codifica(dados.Modelo)}</li>" +
                   $"<li>Placa: {Codifica(dados.Placa)}</li>" +
                   $"<li>Data: {Codifica(dados.DataAgendamento)} às {Codifica(dados.HoraAgendamento)}</li>" +
                   $"<li>Endereço: {Codifica(dados.Endereco)}</li>" +
                   $"<li>Telefone: {Codifica(dados.Telefone)}</li>" +
                   "</ul>" +
                   $"<p><small>{Codifica(dados.EnderecoRodape)}</small></p>" +
                   "</body></html>";
        }
    }
}
