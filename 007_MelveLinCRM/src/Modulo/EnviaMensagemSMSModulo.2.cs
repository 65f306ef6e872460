/*
 * Sends SMS messages for CRM contacts and follow-ups through a provider chosen per company and
 * branch. EnviarSMS gets the selected items from ObterContatos and routes each one: origin "C"
 * goes to EnviaSMSContato, anything else to EnviaSMSProvidencia. Both senders load the message
 * record, give it a sequence number as SmsId when it has none, call EnviaSMSProvedor, and save the
 * first three characters of its answer as the status. EnviaSMSProvedor picks the provider from the
 * parameter code 'H', 'M' or 'S' and returns the provider's reply text, or null when credentials
 * are missing or no reply text is found.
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
    public partial class EnviaMensagemSMSModulo
    {
        readonly FuncoesGerais funcoesGerais = new();
        readonly CacContatoModulo cacContatoModulo = new();
        readonly CacProvidenciaModulo cacProvidenciaModulo = new();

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

                // One report line per item: contact, phone as country code, DDD and number with no
                // separators, SMS type, and the name cut to 50 characters and right-padded to 50
                // so the columns line up (a name "Ana" becomes "Ana" plus 47 spaces), then the
                // sender's return.
                retornoEnvio.Add((item.Contato.ToString() + " " + item.PaisCelularSMS.ToString() + item.DDDCelularSMS.ToString() + item.CelularSMS.ToString() + " " + item.TipoSMS + " " + item.Nome.Substring(0, 50 < item.Nome.Length ? 50 : item.Nome.Length).PadRight(50, ' ') + " - " + retornoApi));
            }
            return retornoEnvio;
        }

        public string EnviaSMSContato(int empresa, int revenda, int contato)
        {
            // The result stays "999" when no SMS record is found or an exception is raised before
            // the provider call returns, since the empty catch hides every exception.
            string retorno = "999";
            try
            {
                var contatoSMS = cacContatoModulo.ObterContatoSMS(empresa, revenda, contato);

                if (contatoSMS != null)
                {
                    // The number is only set in memory here and reaches storage through
                    // AtualizaStatusSMS after the send; both senders draw from the same
                    // "CAC_CONTATO"/"SMS" sequence.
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
                            if (urlServicoSMS.IndexOf('/') != 0)
                                urlServicoSMS = '/' + urlServicoSMS;
                            urlServicoSMS = FuncoesGerais.ReverseString(urlServicoSMS);

                            // A null ContatoOrigemSms yields empty ID3 and ID4 values through the
                            // ?. operator.
                            urlServicoSMS = $"{urlServicoSMS}agendamentos?ID1={empresa}&ID2={revenda}&ID3={contatoSMS.ContatoOrigemSms?.ToString()}&ID4={contatoSMS.ContatoOrigemSms?.ToString()}&OP=CONSULTA";

                            // Encurta o link acima
                            urlServicoSMS = UCompactaModulo.EncurtaUrl(urlServicoSMS);
                            // A failed shortening ends the send before the provider call, so no
                            // status is written for this contact.
                            if (string.IsNullOrEmpty(urlServicoSMS))
                            {
                                retorno = "Erro durante o envio";
                                return retorno;
                            }

                            // Adiciona o link encurtado no SMS
                            contatoSMS.Mensagem = contatoSMS.Mensagem.Replace("<URL SERVICO INTERATIVO>", urlServicoSMS);

                            // The contact's description is updated before the send, so it holds
                            // the final text with the link even if the send then fails.
                            cacContatoModulo.AtualizaDescricaoContato(empresa, revenda, contato, contatoSMS.Mensagem);
                        }
                    }

                    retorno = EnviaSMSProvedor(contatoSMS);

                    if (!string.IsNullOrEmpty(retorno))
                    { 
                        // A reply shorter than three characters throws here, and the catch then
                        // returns the full reply without updating the status.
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

                    // Drops that prefix wherever it occurs in the text and trims it, so the
                    // follow-up is sent without it.
                    contatoSMS.Mensagem = contatoSMS.Mensagem.Replace("ENVIO DE MENSAGEM SMS :", "").Trim();

                    retorno = EnviaSMSProvedor(contatoSMS);

                    if (!string.IsNullOrEmpty(retorno))
                    {
                        retorno = retorno.Substring(0, 3);
                        // Unlike the contact path, no Situacao is set and the status time is the
                        // current time rather than the record's time.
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

        private string EnviaSMSProvedor(EnvioSMSModel parametrosEnvio)
        {
            var TipoProvedor = new CacParametroModulo().ObterProvedorSMS(parametrosEnvio.Empresa, parametrosEnvio.Revenda);
            var consultaEnvioSms = new GerRevendaModulo().ObterDadosSMS(parametrosEnvio.Empresa, parametrosEnvio.Revenda);

            // User and password pass this check for any provider code. A code other than 'H', 'M'
            // or 'S' matches no branch below and returns null.
            if ((!string.IsNullOrEmpty(consultaEnvioSms?.Usuario) && !string.IsNullOrEmpty(consultaEnvioSms?.Senha)) || (TipoProvedor == 'S' && !string.IsNullOrEmpty(consultaEnvioSms?.Token)))
            {
                // Company is padded to 2 digits, branch to 2 and SmsId to 8: company 1, branch 3,
                // SmsId 456 give "010300000456".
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
                    // Only a future time is sent as a schedule; otherwise the field stays unset.
                    if (parametrosEnvio.DtaHora > DateTime.Now)
                        MSMS.schedule = parametrosEnvio.DtaHora;
                    var response = HumamMobileSOAP(MSMS);

                    XmlDocument xmlDoc = new();
                    // The inner text of the first sendSmsReturn element is returned. If it is
                    // missing or empty, the method falls through to the final null.
                    xmlDoc.LoadXml(response.Content);
                    if (!string.IsNullOrEmpty(xmlDoc.GetElementsByTagName("sendSmsReturn")[0]?.InnerText))
                        return (xmlDoc.GetElementsByTagName("sendSmsReturn")[0].InnerText);

                }
                if (TipoProvedor == 'M')
                {
                    // This provider always receives a time, so past times are moved to now.
                    if (parametrosEnvio.DtaHora < DateTime.Now)
                        parametrosEnvio.DtaHora = DateTime.Now;

                    var response = MaxMobilitySOAP(idMensagem, consultaEnvioSms.Usuario, consultaEnvioSms.Senha, parametrosEnvio.DDD, parametrosEnvio.Celular, parametrosEnvio.Mensagem, parametrosEnvio.DtaHora);

                    XmlDocument xmlDoc = new();
                    xmlDoc.LoadXml(response.Content);
                    if (!string.IsNullOrEmpty(xmlDoc.GetElementsByTagName("SendResult")[0]?.InnerText))
                        return (xmlDoc.GetElementsByTagName("SendResult")[0].InnerText);
                }
                // The token replaces user and password, and no DDI is passed on this path.
                if (TipoProvedor == 'S')
                    return new MobsimModulo().EnviaSMS(idMensagem, consultaEnvioSms.Token,
                        parametrosEnvio.DDD, parametrosEnvio.Celular, parametrosEnvio.Mensagem);

            }
            return null;
        }
    }
}
