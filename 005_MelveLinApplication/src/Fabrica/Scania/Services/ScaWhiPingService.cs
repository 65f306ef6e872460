/*
 * Tests connectivity to the WHI read web service for one empresa and revenda pair. Their
 * parameters supply the endpoint, a fixed SOAP envelope is posted there with RestSharp, and the
 * outcome is written to SisLog. Every failure, including the parameter lookup, is caught, logged
 * with its exception and turned into false, so callers never receive an exception.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.SisLog.Modulo;
using RestSharp;
using System;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaWhiPingService
    {
        private const string ProgramName = "MelveLin";
        private readonly ScaParametroService moduloParametros = new ScaParametroService();
        
        /// <summary>
        /// Metodo que tem por intuito realizar a consulta no WS do WHI para testar a conectividade.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        public bool Ping(int empresa, int revenda)
        {
            try
            {
                // Looks up the parameters for this empresa and revenda; WebserviceLeituraWhi is
                // the URL the ping is sent to.
                var scaParametro = moduloParametros.ObterRegistroScaParametro(new ScaParametroBaseModel() { Empresa = empresa,Revenda = revenda });
                var client = new RestClient(scaParametro.WebserviceLeituraWhi);
                // A timeout of -1 disables the client timeout, so an endpoint that never answers
                // holds this call until the connection itself fails.
                client.Timeout = -1;
                var request = new RestRequest(Method.POST);
                request.AddHeader("Content-Type", "application/xml");
                // The body is fixed and only names the exporting program; empresa and revenda
                // change nothing but the target URL.
                string ws =
                "\n                <?xml version=\"1.0\" encoding=\"utf-8\"?>\n                <soap:Envelope \n                        xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" \n                        xmlns:v2=\"http://xmlns.scania.com/WHIService/v2\">\n                    <soap:Header/>\n                    <soap:Body>\n                        <v2:exporterProgramName>\n                            MelveLin\n                        </v2:exporterProgramName>\n                    </soap:Body>\n                </soap:Envelope>\n                ";
                request.AddParameter("application/xml", ws, ParameterType.RequestBody);
                var response = client.Execute(request);
                // A transport failure rethrows RestSharp's ErrorException; an unsuccessful HTTP
                // answer without one becomes, for example, HTTP 503 Service Unavailable; both land
                // in the catch below.
                if (!response.IsSuccessful)
                    throw response.ErrorException ?? new Exception("HTTP " + (int)response.StatusCode + " " + response.StatusDescription);
                var logProcesso = new SisLogBaseModel() { Processo = EnumListaProcessos.ServicoWHI, Operacao = (int)EnumOperacao.Conexao, Descricao = "Ping bem sucedido."};
                // The log write is not awaited, so true is returned without waiting for it to
                // finish.
                SisLogSingleton.GravarLogAsync(logProcesso, EnumListaSeveridades.INFO);
                return true;
            }
            catch (Exception ex)
            {
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel() { Processo = EnumListaProcessos.ServicoWHI, Operacao = (int)EnumOperacao.Conexao, Descricao = "Ping com erro."}, ex);
                return false;
            }
        }

    }
}
