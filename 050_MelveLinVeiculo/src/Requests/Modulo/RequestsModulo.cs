/*
 * Sends HTTP requests through RestSharp and writes outgoing JSON payloads to disk when the stored
 * configuration allows it. ExecutarRequisicao builds a new client for each call, copies every
 * header and form parameter, and attaches JsonBody as the raw body when it is not empty.
 * SalvarJsonLog picks a parameter table and a column pair from the brand of the empresa/revenda
 * pair. It writes the file only when that table's log flag is "S".
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using RestSharp;
using MelveLin.Infra.Modulos;
using System.IO;
using System;
using System.Linq;
using MelveLin.Infra.Interfaces;

namespace Requests.Modulo
{
    public class RequestsModulo : BaseModulo
    {
        public IRestResponse ExecutarRequisicao(
            string pathUrl,
            Method metodo,
            Dictionary<string, string> headers,
            Dictionary<string, string> parametros,
            string JsonBody = ""
        )
        {
            var client = new RestClient(pathUrl);
            // A timeout of -1 makes the request wait without a client-side limit until the server
            // answers or the connection fails.
            client.Timeout = -1;
            var request = new RestRequest(metodo);

            foreach (KeyValuePair<string, string> entry in headers)
            {
                request.AddHeader(entry.Key, entry.Value);
            }

            foreach (KeyValuePair<string, string> entry in parametros)
            {
                request.AddParameter(entry.Key, entry.Value);
            }

            // The default "" skips the raw body, so GET and form-encoded calls send only their
            // parameters.
            if (JsonBody != "")
            {
                request.AddParameter("application/json", JsonBody, ParameterType.RequestBody);
            }

            return client.Execute(request);
        }

        public void SalvarJsonLog(string pJson, int empresa, int revenda)
        {

            // Brands in this list read the API_INTEGRADOR columns of CHE_PARAMETRO. Any other
            // brand, including null, reads the API_NEGOCIACAO columns of VEI_PARAMETRO.
            string[] marcasAPIIntegrador = new[] { "CHE", "CH", "CHER", "CAOA" };

            string procedure = "";
            string item = "";
            string pathitem = "";

            string marca = DbContext.ExecuteScalar<string>("SELECT marca FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda", new { empresa = empresa, revenda = revenda });

            if (marcasAPIIntegrador.Contains(marca))
            {
                procedure = "CHE_PARAMETRO";
                pathitem = "API_INTEGRADOR_PATHLOG";
                item = "API_INTEGRADOR_LOG";
            }
            else
            {
                procedure = "VEI_PARAMETRO";
                pathitem = "API_NEGOCIACAO_PATHLOG";
                item = "API_NEGOCIACAO_LOG";
            }

            //1. verifycar se o parametro de log esta ligado
            var LogAtivo = DbContext.ExecuteScalar<string>("SELECT " + item + "  FROM  " + procedure + " p WHERE p.EMPRESA = :empresa AND p.REVENDA = :revenda", new { empresa = empresa, revenda = revenda });

            if (LogAtivo == "S")
            {
                //2. Buscar na tabela de parâmetros o path que vai ser guardado o json 
                var path = DbContext.ExecuteScalar<string>("SELECT " + pathitem + "  FROM  " + procedure + " p WHERE p.EMPRESA = :empresa AND p.REVENDA = :revenda", new { empresa = empresa, revenda = revenda });

                //3. Criar o arquivo na pasta desejada
                var nomearq = "JSON_ENVIADO_" + DateTime.Parse(DateTime.Now.ToString()).ToString("yyyyMMdd_HH_mm_ss") + ".json";
                string json = pJson;
                // The stored path is joined to the file name with no separator added, so it must
                // already end with one.
                File.WriteAllText(path + nomearq, json);
            }
        }
    }
}
