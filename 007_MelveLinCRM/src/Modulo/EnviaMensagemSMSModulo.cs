using MelveLin.DTO.Models.CRM.SMS;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;

namespace MelveLin.CRM.Modulo
{
    /// <summary>
    /// Lists pending SMS messages from contacts and follow-ups, sends them through the gateway
    /// configured for the store or cancels them, and records the returned status.
    /// </summary>
    public class EnviaMensagemSMSModulo : BaseModulo
    {
        readonly FuncoesGerais funcoesGerais = new();
        readonly CacContatoModulo cacContatoModulo = new();
        readonly CacProvidenciaModulo cacProvidenciaModulo = new();

        /// <summary>
        /// Selects automatic contacts (ORIGEM 'A') with no SMS status yet and a complete phone
        /// number. Providencia is fixed at 0 and Origem at 'C', so the callers send these rows down
        /// the contact path.
        /// </summary>
        private const string SelectCacContato = @"Select  CC.EMPRESA as Empresa, 
                                       CC.REVENDA as Revenda, 
                                       CC.CONTATO as Contato, 
                                       CC.SMS as SMS, 
                                       CC.PAIS_CELULAR_SMS as PaisCelularSMS, 
                                       CC.DDD_CELULAR_SMS as DDDCelularSMS, 
                                       CC.CELULAR_SMS as CelularSMS, 
                                       cast(CC.PAIS_CELULAR_SMS as varchar(100))+cast(CC.DDD_CELULAR_SMS as varchar(100))+cast(CC.CELULAR_SMS as varchar(100)) DestinoSMS, 
                                       CC.STATUS_SMS as StatusSMS, 
                                       CC.TIPO_SMS as TipoSMS, 
                                       FC.NOME as Nome, 
                                       CC.DTA_CONTATO as DtaContato, 
                                       cast(0 as numeric(10)) Providencia, 
                                       cast('C' as varchar(1)) Origem, 
                                       cast('Contato' as varchar(12))  DesOrigem, 
                                       cast('S' as varchar(1)) Grava
                               From CAC_CONTATO CC 
                               Inner join FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE) 
                               Where
                                CC.EMPRESA = :Empresa and CC.REVENDA = :Revenda and CC.ORIGEM = 'A' 
                                and CC.STATUS_SMS IS NULL and CC.PAIS_CELULAR_SMS > 0 and CC.DDD_CELULAR_SMS > 0 and CC.CELULAR_SMS > 0";

        /// <summary>
        /// Follow-up rows get Origem 'P' and their real Providencia. Both selects must keep the
        /// same column order and types, or the union in GetSelectString fails.
        /// </summary>
        private const string SelectCacProvidencia = @"Select  PR.EMPRESA as Empresa, 
                                       PR.REVENDA as Revenda, 
                                       PR.CONTATO as Contato, 
                                       PR.SMS as SMS,
                                       PR.PAIS_CELULAR_SMS as PaisCelularSMS, 
                                       PR.DDD_CELULAR_SMS as DDDCelularSMS,
                                       PR.CELULAR_SMS as CelularSMS, 
                                       cast(PR.PAIS_CELULAR_SMS as varchar(100)) + cast(PR.DDD_CELULAR_SMS as varchar(100)) + cast(PR.CELULAR_SMS as varchar(100)) DestinoSMS, 
                                       PR.STATUS_SMS as StatusSMS, 
                                       PR.TIPO_SMS as TipoSMS, 
                                       FC.NOME as Nome, 
                                       PR.DTA_PROVIDENCIA Data,
                                       PR.PROVIDENCIA as Providencia, 
                                       cast('P' as varchar(1)) ORIGEM, 
                                       cast('Providência' as varchar(12)) DesOrigem, 
                                       cast('S' as varchar(1)) Grava
                               From CAC_CONTATO CC
                               Inner join CAC_PROVIDENCIA PR on(CC.EMPRESA = PR.EMPRESA and CC.REVENDA = PR.REVENDA and CC.CONTATO = PR.CONTATO)
                               Inner join FAT_CLIENTE FC on(FC.CLIENTE = CC.CLIENTE)
                               Where
                                PR.EMPRESA = :Empresa and PR.REVENDA = :Revenda and PR.STATUS_SMS IS NULL and PR.PAIS_CELULAR_SMS > 0 and PR.DDD_CELULAR_SMS > 0 and
                                PR.CELULAR_SMS > 0";
        /// <summary>
        /// Each optional filter is placed right after its select's WHERE clause, so it must start
        /// with "and". Both filters are null by default, which lists every pending message.
        /// </summary>
        public string GetSelectString(string whereCacContato = null, string whereCacProvidencia = null) => $@"{SelectCacContato}
                      {whereCacContato}
                union {SelectCacProvidencia}
                      {whereCacProvidencia} ";

        public List<EnviaMensagemSMSModel> GetContatoEnviaMensagemSMS(int empresa, int revenda)
        {
            var contatos = DbContext.ObterLista<EnviaMensagemSMSModel>(GetSelectString(), new { Empresa = empresa, Revenda = revenda });

            return contatos;
        }

        private List<EnviaMensagemSMSModel> ObterContatos(EnviaSmsSelecionadosModel model)
        {
            var sql = new StringBuilder();
            // Items with Providencia 0 or null are contacts and are sent by number through
            // ListaContatos. They are then removed from Contatos, so only follow-ups reach the
            // dynamic filter.
            if (model.Contatos.Exists(c => c.Providencia.GetValueOrDefault() == 0))
                model.ListaContatos = model.Contatos?.FindAll(c => c.Providencia.GetValueOrDefault() == 0)?.Select(c => c.Contato)?.ToList();

            if (model.ListaContatos?.Count > 0)
            {
                sql.Append(SelectCacContato);
                sql.Append(" and CC.CONTATO in :ListaContatos ");
                model.Contatos = model.Contatos.FindAll(c => c.Providencia.GetValueOrDefault() != 0);
            }

            if (model.Contatos?.Count > 0)
            {
                // The follow-up select is joined by union only when the contact select was already
                // appended.
                if (sql.Length > 0) sql.Append(" union ");

                sql.Append(SelectCacProvidencia);
                // Adds a filter on each (PR.CONTATO, PR.PROVIDENCIA) pair from the remaining
                // items. The contact select's :ListaContatos parameter has to come out of this
                // same model.
                var parVal = CNPUtilsInfra.MontaSQLParametrosDinamicos(sql.ToString(), model
                                             , new List<string>() { "Contatos" }, model.Contatos, new List<string>() { "PR.CONTATO", "PR.PROVIDENCIA" });

                return DbContext.ObterLista<EnviaMensagemSMSModel>(parVal.Sql, parVal.Valores);
            }

            // Reached only when there are no follow-ups. If there are no contacts either, the SQL
            // is empty.
            return DbContext.ObterLista<EnviaMensagemSMSModel>(sql.ToString(), model);
        }

        /// <summary>
        /// Cancels each message in its own transaction, so rows committed before a failure stay
        /// cancelled. The first failure rolls back only that row and stops the loop.
        /// </summary>
        public string CancelarEnvioSMS(EnviaSmsSelecionadosModel model)
        {
            var retorno = ObterContatos(model);
            foreach (var item in retorno)
            {
                var transacao = DbContext.IniciaTransacao();
                try
                {
                    // A cancelled contact is also closed (SITUACAO 'F' with a closing date). A
                    // follow-up only gets its SMS status changed.
                    if (item.Origem == "C")
                        DbContext.Execute(@"update CAC_CONTATO set 
                                                 STATUS_SMS = 'CAN', 
                                                 SITUACAO = 'F', 
                                                 DTA_FECHAMENTO = :dataHora
                                where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato"
                                            , new { empresa = item.Empresa, revenda = item.Revenda, contato = item.Contato, dataHora = DateTime.Now }, transacao);
                    else
                        DbContext.Execute(@"update CAC_PROVIDENCIA set STATUS_SMS = 'CAN' where EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato and PROVIDENCIA = :Providencia"
                                            , item, transacao);

                    DbContext.CommitTransaction(transacao);
                }
                catch (Exception)
                {
                    DbContext.RollbackTransaction(transacao);
                    throw new BeltaroException("[Erro 2567] Erro no cancelamento da mensagem.");
                }
            }

            return "Mensagem(ns) excluída(s) com sucesso";
        }

        /// <summary>
        /// Builds one report line per message. A failed send still produces a line, because the
        /// send methods return a status code instead of throwing.
        /// </summary>
        public List<string> EnviarSMS(EnviaSmsSelecionadosModel model)
        {
            var retornoEnvio = new List<string>();

            var retorno = ObterContatos(model);

            foreach (var item in retorno)
            {
                string retornoApi = "";
                if (item.Origem == "C")
                    retornoApi = EnviaSMSContato(item.Empresa, item.Revenda, item.Contato);
                else
                    retornoApi = EnviaSMSProvidencia(item.Empresa, item.Revenda, item.Contato, item.Providencia);

                // The name is cut or padded to exactly 50 characters so the report columns line
                // up. A null Nome would throw here and stop the whole batch.
                retornoEnvio.Add((item.Contato.ToString() + " " + item.PaisCelularSMS.ToString() + item.DDDCelularSMS.ToString() + item.CelularSMS.ToString() + " " + item.TipoSMS + " " + item.Nome.Substring(0, 50 < item.Nome.Length ? 50 : item.Nome.Length).PadRight(50, ' ') + " - " + retornoApi));
            }
            return retornoEnvio;
        }

        /// <summary>
        /// Returns "999" when the send fails or throws, or when the contact is not found. Otherwise
        /// it returns the first 3 characters of the gateway reply, which are stored as the status.
        /// </summary>
        public string EnviaSMSContato(int empresa, int revenda, int contato)
        {
            string retorno = "999";
            try
            {
                var contatoSMS = cacContatoModulo.ObterContatoSMS(empresa, revenda, contato);

                if (contatoSMS != null)
                {
                    // The SMS id is taken from the CAC_CONTATO SMS sequence only the first time. A
                    // resend reuses it, so the gateway message id stays the same.
                    if (!contatoSMS.SmsId.HasValue)
                        contatoSMS.SmsId = funcoesGerais.BuscaProximoNumero(empresa, revenda, "CAC_CONTATO", "SMS", 1, "", 0);

                    // Se encontrar o link do serviço interativo no SMS, monta o link completo e substitui no SMS
                    if (contatoSMS.Mensagem.IndexOf("<URL SERVICO INTERATIVO>") > -1)
                    {
                        var urlServicoSMS = new CacParametroModulo().ObterUrlServicoSMS(empresa, revenda);
                        if (!string.IsNullOrEmpty(urlServicoSMS))
                        {
                            // Garante a barra no fim da URL (se não existir)
                            urlServicoSMS = FuncoesGerais.ReverseString(urlServicoSMS);
                            // After reversing, a trailing slash becomes a leading one. For example
                            // "x.com/app" reverses to "ppa/moc.x", gets "/" added in front, and
                            // reverses back to "x.com/app/".
                            if (urlServicoSMS.IndexOf('/') != 0)
                                urlServicoSMS = '/' + urlServicoSMS;
                            urlServicoSMS = FuncoesGerais.ReverseString(urlServicoSMS);

                            urlServicoSMS = $"{urlServicoSMS}agendamentos?ID1={empresa}&ID2={revenda}&ID3={contatoSMS.ContatoOrigemSms?.ToString()}&ID4={contatoSMS.ContatoOrigemSms?.ToString()}&OP=CONSULTA";

                            // Encurta o link acima
                            urlServicoSMS = UCompactaModulo.EncurtaUrl(urlServicoSMS);
                            // If the link cannot be shortened, the message is not sent and its
                            // status is not changed, so it stays pending.
                            if (string.IsNullOrEmpty(urlServicoSMS))
                            {
                                retorno = "Erro durante o envio";
                                return retorno;
                            }

                            // Adiciona o link encurtado no SMS
                            contatoSMS.Mensagem = contatoSMS.Mensagem.Replace("<URL SERVICO INTERATIVO>", urlServicoSMS);

                            // The message with the link filled in is saved back to the contact
                            // description before sending.
                            cacContatoModulo.AtualizaDescricaoContato(empresa, revenda, contato, contatoSMS.Mensagem);
                        }
                    }

                    retorno = EnviaSMSProvedor(contatoSMS);

                    if (!string.IsNullOrEmpty(retorno))
                    { 
                        // Substring(0, 3) throws if the reply is shorter than 3 characters. The
                        // catch then returns "999" and the status is not saved.
                        retorno = retorno.Substring(0, 3);
                        cacContatoModulo.AtualizaStatusSMS(new AtualizaStatusSMSModel()
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            Contato = contato,
                            Situacao = 'F',
                            SmsId = contatoSMS.SmsId,
                            DtaHora = contatoSMS.DtaHora,
                            Status = retorno
                        });
                    }
                }
            }
            catch { }

            return retorno;
        }

        /// <summary>
        /// Works like EnviaSMSContato, but it uses the follow-up's own record and strips the "ENVIO
        /// DE MENSAGEM SMS :" label from the text.
        /// </summary>
        public string EnviaSMSProvidencia(int empresa, int revenda, int contato, long providencia)
        {
            string retorno = "999";
            try
            {
                var contatoSMS = cacProvidenciaModulo.ObterProvidenciaSMS(empresa, revenda, contato, providencia);

                if (contatoSMS != null)
                {
                    if (!contatoSMS.SmsId.HasValue)
                        contatoSMS.SmsId = funcoesGerais.BuscaProximoNumero(empresa, revenda, "CAC_CONTATO", "SMS", 1, "", 0);

                    contatoSMS.Mensagem = contatoSMS.Mensagem.Replace("ENVIO DE MENSAGEM SMS :", "").Trim();

                    retorno = EnviaSMSProvedor(contatoSMS);

                    if (!string.IsNullOrEmpty(retorno))
                    {
                        retorno = retorno.Substring(0, 3);
                        cacProvidenciaModulo.AtualizaStatusSMS(new AtualizaStatusSMSModel()
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            Contato = contato,
                            SmsId = contatoSMS.SmsId,
                            DtaHora = DateTime.Now,
                            Status = retorno,
                            Providencia = providencia
                        });
                    }
                }
            }
            catch { }

            return retorno;
        }

        /// <summary>
        /// Returns null when no credentials are configured, when the provider code is unknown, or
        /// when the gateway reply has no result element. Callers then leave the status unchanged.
        /// </summary>
        private string EnviaSMSProvedor(EnvioSMSModel parametrosEnvio)
        {
            var TipoProvedor = new CacParametroModulo().ObterProvedorSMS(parametrosEnvio.Empresa, parametrosEnvio.Revenda);
            var consultaEnvioSms = new GerRevendaModulo().ObterDadosSMS(parametrosEnvio.Empresa, parametrosEnvio.Revenda);

            // Providers 'H' and 'M' need a user and password. Provider 'S' can use a token
            // instead.
            if ((!string.IsNullOrEmpty(consultaEnvioSms?.Usuario) && !string.IsNullOrEmpty(consultaEnvioSms?.Senha)) || (TipoProvedor == 'S' && !string.IsNullOrEmpty(consultaEnvioSms?.Token)))
            {
                // The message id is the company (2 digits), the store (2 digits) and the SMS id (8
                // digits). For example company 1, store 3, SMS 42 gives "010300000042".
                string idMensagem = parametrosEnvio.Empresa.ToString().PadLeft(2, '0') + parametrosEnvio.Revenda.ToString().PadLeft(2, '0') + parametrosEnvio.SmsId.ToString().PadLeft(8, '0');
                if (TipoProvedor == 'H')
                {
                    var MSMS = new SendSmsRequestModel()
                    {
                        account = consultaEnvioSms.Usuario,
                        code = consultaEnvioSms.Senha,
                        msg = parametrosEnvio.Mensagem,
                        mobile = parametrosEnvio.DDI + parametrosEnvio.DDD + parametrosEnvio.Celular,
                        id = idMensagem
                    };
                    // A schedule is sent only for a future time. Otherwise schedule keeps its
                    // default value.
                    if (parametrosEnvio.DtaHora > DateTime.Now)
                        MSMS.schedule = parametrosEnvio.DtaHora;
                    var response = HumamMobileSOAP(MSMS);

                    XmlDocument xmlDoc = new();
                    xmlDoc.LoadXml(response.Content);
                    if (!string.IsNullOrEmpty(xmlDoc.GetElementsByTagName("sendSmsReturn")[0]?.InnerText))
                        return (xmlDoc.GetElementsByTagName("sendSmsReturn")[0].InnerText);

                }
                if (TipoProvedor == 'M')
                {
                    // This gateway always gets a schedule date, so a past date is moved up to now.
                    if (parametrosEnvio.DtaHora < DateTime.Now)
                        parametrosEnvio.DtaHora = DateTime.Now;

                    var response = MaxMobilitySOAP(idMensagem, consultaEnvioSms.Usuario, consultaEnvioSms.Senha, parametrosEnvio.DDD, parametrosEnvio.Celular, parametrosEnvio.Mensagem, parametrosEnvio.DtaHora);

                    XmlDocument xmlDoc = new();
                    xmlDoc.LoadXml(response.Content);
                    if (!string.IsNullOrEmpty(xmlDoc.GetElementsByTagName("SendResult")[0]?.InnerText))
                        return (xmlDoc.GetElementsByTagName("SendResult")[0].InnerText);
                }
                if (TipoProvedor == 'S')
                    return new MobsimModulo().EnviaSMS(idMensagem, consultaEnvioSms.Token,
                        parametrosEnvio.DDD, parametrosEnvio.Celular, parametrosEnvio.Mensagem);

            }
            return null;
        }

        /// <summary>
        /// SOAP call with no timeout (-1). Only the message text is XML-escaped, so the other
        /// fields must not contain XML markup.
        /// </summary>
        public IRestResponse MaxMobilitySOAP(string idMensagem, string usuario, string senha, string ddd, string telefone, string mensagem, DateTime DataHora)
        {

            var client = new RestClient("http://www.maxmobilitysystem.com.br/Beltaro/WSBeltaro.asmx");
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);
            request.AddHeader("soapAction", "http://maxmobilitysystem.com.br/Send");
            request.AddHeader("Content-Type", "text/xml");
            request.AddParameter("text/xml", $@"<Envelope xmlns=""http://schemas.xmlsoap.org/soap/envelope/"">
    <Body>
        <Send xmlns=""http://maxmobilitysystem.com.br/"">
            <idMensagem>{idMensagem}</idMensagem>
            <usuario>{usuario}</usuario>
            <senha>{senha}</senha>
            <ddd>{ddd}</ddd>
            <telefone>{telefone}</telefone>
            <mensagem>{SecurityElement.Escape(mensagem)}</mensagem>
            <dataAgendamento>{DataHora.ToString("s")}</dataAgendamento>
        </Send>
    </Body>
</Envelope>", ParameterType.RequestBody);
            return client.Execute(request);
        }

        /// <summary>
        /// SOAP call with no timeout. The schedule element is always sent, and without a future
        /// date it holds the default DateTime.
        /// </summary>
        public IRestResponse HumamMobileSOAP(SendSmsRequestModel MSMS)
        {

            var client = new RestClient("http://system.human.com.br/GatewayIntegration/services/Sms");
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "text/xml");
            request.AddHeader("soapAction", "sendSmsRequest");
            request.AddParameter("text/xml", $@"<Envelope xmlns=""http://schemas.xmlsoap.org/soap/envelope/"">
    <Body>
        <sendSms xmlns=""http://system.human.com.br/GatewayIntegration/services/Sms"">
            <sendSmsRequest>
                <account>{MSMS.account}</account>
                <code>{MSMS.code}</code>
                <msg>{SecurityElement.Escape(MSMS.msg)}</msg>
                <from>{MSMS.from}</from>
                <mobile>{MSMS.mobile}</mobile>
                <id>{MSMS.id}</id>
                <schedule>{MSMS.schedule.ToString("s")}</schedule>
            </sendSmsRequest>
        </sendSms>
    </Body>
</Envelope>", ParameterType.RequestBody);
            return client.Execute(request);
        }
    }
}
