/*
 * Fetches the Clara claim financial summary for a date range, using the empresa and revenda passed
 * to the base class. The filter dates are reparsed, checked to span less than seven days,
 * formatted as yyyyMMdd and sent in a GET request with the base class's UID. A successful body is
 * deserialized into the summary response. A failed body is read as an error list, logged and
 * turned into a 412 exception.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara;
using MelveLin.DTO.Responses.Fabrica.RENNOTIA;
using MelveLin.Infra;
using MelveLin.SisLog;
using Newtonsoft.Json;
using RestSharp;
using System;

namespace MelveLin.Fabrica.RENNOTIA.Modulo.GarantiaClara
{
    public class RennotiaConsultaInformacaoFinanceiraModulo : RennotiaSGClaraBaseModulo
    {
        public RennotiaConsultaInformacaoFinanceiraModulo(int empresa, int revenda) : base(empresa, revenda)
        {
        }

        public RennotiaClaraResumoFinanceiroResponse ObterResumoFinanceiro(RennotiaClaraResumofinanceiroFiltroModel filtro)
        {
            // The filter value's ToString output must match dd/MM/yyyy HH:mm:ss exactly, or
            // ParseExact throws a FormatException before any request is made.
            DateTime dataInicial = DateTime.ParseExact(filtro.DataInicial.ToString(), 
                                                       "dd/MM/yyyy HH:mm:ss", 
                                                       System.Globalization.CultureInfo.InvariantCulture);

            DateTime dataFinal = DateTime.ParseExact(filtro.DataFinal.ToString(),
                                                     "dd/MM/yyyy HH:mm:ss",
                                                       System.Globalization.CultureInfo.InvariantCulture);

            // This holds the initial date and is what the URL sends as startDate; the value on the
            // next line is the final date, sent as endDate.
            string dataFinalFormatada = dataInicial.ToString("yyyyMMdd");

            string dataInicialFormatada = dataFinal.ToString("yyyyMMdd");

            TimeSpan diferencaDatas = dataFinal - dataInicial;

            // Days counts whole days only, so a span of 6 days and 23 hours gives 6 and passes,
            // while exactly 7 days is rejected.
            if(diferencaDatas.Days < 7)
            {
                string urlApi = $"cfs_oa2/v1.0/claimFinancialSummary?startDate={dataFinalFormatada}&endDate={dataInicialFormatada}&uid={UID}";

                var apiResult = ConsumirApiClaraRennotia(string.Empty, urlApi, Method.GET, ProductType.CLARA);

                if (apiResult.IsSuccessful)
                    return JsonConvert.DeserializeObject<RennotiaClaraResumoFinanceiroResponse>(apiResult.Content);
                else
                {
                    System.Text.StringBuilder msgRetornoPedido = new System.Text.StringBuilder();

                    var retornoPedido = JsonConvert.DeserializeObject<RennotiaClaraClaimErrorResponse>(apiResult.Content);

                    // If the error body has no detail list, the message stays empty, but the call
                    // is still logged and still throws.
                    if (retornoPedido?.ListaDetalhesErros?.Count > 0)
                    {
                        foreach (var item in retornoPedido.ListaDetalhesErros)
                        {
                            msgRetornoPedido.AppendLine($"{ item.CampoErro} - {item.Mensagem} ");

                        }

                    }

                    GravarLogInformacao(99, $"Erro ao consultar detalhes reclamação Clara: {msgRetornoPedido}");

                    throw new ExceptionManager.BeltaroException("Erro ao obter detalhes da reclamação.", "", null, 412, "", null);
                }
            }
            else
            {
                throw new ExceptionManager.BeltaroException("A diferença entre as datas deve ser menor que 7 dias.", "", null, 412, "", null);
            }            
        }
    }
}
