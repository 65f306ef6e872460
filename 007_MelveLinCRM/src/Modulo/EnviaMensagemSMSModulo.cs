/*
 * Finds contacts and follow-up actions whose SMS is still pending, cancels selected ones, and
 * posts messages to two SOAP SMS gateways over HTTP. The two SELECT constants are joined by UNION,
 * either whole by GetSelectString or in part by ObterContatos, depending on which selected items
 * carry a Providencia. CancelarEnvioSMS reads the rows through ObterContatos and updates each one
 * in the table chosen by its Origem. The gateway methods do not touch the queries and return the
 * raw HTTP response for the caller to inspect.
 */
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
    public partial class EnviaMensagemSMSModulo : BaseModulo
    {
        /// <summary>
        /// Rows are contacts whose SMS status is null and whose country code, area code and number
        /// are all positive. DestinoSMS joins the three as text, so 55, 11 and 999999999 give
        /// 5511999999999. Providencia is fixed at 0 and Origem at 'C', which tells these rows apart
        /// from follow-up rows. The query ends inside its WHERE clause, so any filter appended to
        /// it must start with 'and'.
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
        /// Has the same sixteen columns in the same order as the contact query, so the two can be
        /// joined by UNION. Result column names come from the first query, so the aliases Data and
        /// ORIGEM here come out as DtaContato and Origem. Rows are marked with Origem 'P' and keep
        /// their real Providencia number.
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
        /// Each fragment follows its own query's open WHERE clause, so it must begin with 'and'.
        /// When a fragment is null, that half runs with only its built-in conditions.
        /// </summary>
        public string GetSelectString(string whereCacContato = null, string whereCacProvidencia = null) => $@"{SelectCacContato}
                      {whereCacContato}
                union {SelectCacProvidencia}
                      {whereCacProvidencia} ";

        public List<EnviaMensagemSMSModel> GetContatoEnviaMensagemSMS(int empresa, int revenda)
        {
            // Both halves of the union bind :Empresa and :Revenda from this one object.
            var contatos = DbContext.ObterLista<EnviaMensagemSMSModel>(GetSelectString(), new { Empresa = empresa, Revenda = revenda });

            return contatos;
        }

        /// <summary>
        /// Splits the selection by Providencia. Items with none, meaning null or 0, are looked up
        /// as contacts by id, and the rest as follow-ups. For example, Contatos {10, 0} and {11, 3}
        /// set ListaContatos to [10] and leave only {11, 3} in Contatos. The contact query with the
        /// IN filter is then joined by UNION to the follow-up query.
        /// </summary>
        private List<EnviaMensagemSMSModel> ObterContatos(EnviaSmsSelecionadosModel model)
        {
            var sql = new StringBuilder();
            if (model.Contatos.Exists(c => c.Providencia.GetValueOrDefault() == 0))
                model.ListaContatos = model.Contatos?.FindAll(c => c.Providencia.GetValueOrDefault() == 0)?.Select(c => c.Contato)?.ToList();

            if (model.ListaContatos?.Count > 0)
            {
                sql.Append(SelectCacContato);
                sql.Append(" and CC.CONTATO in :ListaContatos ");
                // Contatos is narrowed in place to the follow-up items, so the caller's model is
                // changed and the next check sees only what the contact half did not cover.
                model.Contatos = model.Contatos.FindAll(c => c.Providencia.GetValueOrDefault() != 0);
            }

            if (model.Contatos?.Count > 0)
            {
                if (sql.Length > 0) sql.Append(" union ");

                sql.Append(SelectCacProvidencia);
                // The helper gets the joined SQL, the model, the Contatos list and the columns
                // PR.CONTATO and PR.PROVIDENCIA, and its returned Sql and Valores are what runs.
                var parVal = CNPUtilsInfra.MontaSQLParametrosDinamicos(sql.ToString(), model
                                             , new List<string>() { "Contatos" }, model.Contatos, new List<string>() { "PR.CONTATO", "PR.PROVIDENCIA" });

                return DbContext.ObterLista<EnviaMensagemSMSModel>(parVal.Sql, parVal.Valores);
            }

            // Reached when no follow-ups remain, so :ListaContatos binds straight from the model.
            return DbContext.ObterLista<EnviaMensagemSMSModel>(sql.ToString(), model);
        }

        public string CancelarEnvioSMS(EnviaSmsSelecionadosModel model)
        {
            var retorno = ObterContatos(model);
            foreach (var item in retorno)
            {
                // Each row gets its own transaction, so rows already handled stay committed if a
                // later one fails.
                var transacao = DbContext.IniciaTransacao();
                try
                {
                    // Contact rows are also closed, with situation F and a closing time, while
                    // follow-up rows only get the CAN status. Because both selects require a null
                    // STATUS_SMS, a cancelled row is not listed again.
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
                    // The original exception is dropped, so callers see only this coded message.
                    throw new BeltaroException("[Erro 2567] Erro no cancelamento da mensagem.");
                }
            }

            return "Mensagem(ns) excluída(s) com sucesso";
        }

        /// <summary>
        /// Builds the SOAP envelope by string interpolation and posts it synchronously. Only the
        /// message text is XML-escaped, and the schedule is sent in yyyy-MM-ddTHH:mm:ss form with
        /// no time zone.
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
        /// Works the same way with fields from the request model, and returns the response without
        /// checking its status.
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
