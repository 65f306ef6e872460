/*
 * Sends one vehicle sale proposal to an external integration API. The proposal model is built from
 * the company, store and proposal ids, serialized to JSON, logged, then posted with an
 * authorization header from getToken. Validation failures return plain text messages, while a
 * completed request returns a JSON string that wraps the HTTP status description and the response
 * body.
 */
using System;
using System.Collections.Generic;
using MelveLin.Veiculo.Modulo;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Fabrica.Obvavex.Modulo
{
    public class DatamartVendaVeiculoModulo : DatamartObvavexModulo
    {
        public DatamartVendaVeiculoModulo(string empresa, string revenda) : base(empresa, revenda) { }

        /// <summary>
        /// Reports missing input as a returned message instead of throwing. The company, store and
        /// proposal values must also be numeric, because int.Parse throws on anything else.
        /// </summary>
        public string EnviarVendaVeiculo(string idProposta)
        {
            if (string.IsNullOrEmpty(idProposta))
                return "ID da proposta, não informado";
            if (string.IsNullOrEmpty(empresa))
                return "Empresa de acesso, não informado";
            if (string.IsNullOrEmpty(revenda))
                return "Revenda de acesso, não informado";
            // Both integrator settings must be non-empty; if either is blank, nothing is sent.
            if (string.IsNullOrEmpty(parametros.ApiIntegradorAtiva) || string.IsNullOrEmpty(parametros.ApiIntegradorVeiculos))
                return "Integração para veiculos não habilitada";

            string jsonReturn = JsonConvert.SerializeObject(new VeiPropostaModulo().GetModeloPropostaDatamartPRIVOVIA(int.Parse(empresa), int.Parse(revenda), int.Parse(idProposta)));

            String conteudoJson;
            // JsonConvert writes a null model as the text "null", so this branch runs only when a
            // proposal model was found.
            if (jsonReturn != "null")
            {
                requisicao.SalvarJsonLog(jsonReturn, int.Parse(empresa), int.Parse(revenda));
                Dictionary<string, string> headerParam = new Dictionary<string, string>();
                Dictionary<string, string> bodyParam = new Dictionary<string, string>();
                headerParam.Add("Authorization", getToken()); 
                headerParam.Add("Content-Type", "application/json; charset=utf-8");
                IRestResponse retorno = requisicao.ExecutarRequisicao(parametros.ApiIntegradorUrl + "/sta_veiculos/", Method.POST, headerParam, bodyParam, jsonReturn);
                try
                {
                    // The response content is inserted unquoted, so it sits as raw JSON inside the
                    // wrapper.
                    conteudoJson = "{ \"StatusDescription\": \"" + retorno.StatusDescription + "\",  \"Retorno\" : " + retorno.Content + "}";

                }
                catch (Exception e)
                {
                    conteudoJson = "{ \"StatusDescription\": \"" + retorno.StatusDescription + "\", \"erro\" : \"" + e.Message + "\",  \"Retorno\" : " + retorno.Content + "}";
                }
            }
            else
            {
                return "{ \"StatusDescription\": \"Valor não encontrado  \",  \"Retorno\" :\" Não é permitido transmitir proposta de venda direta \" }";
            }
            return conteudoJson;
        }
    }
}
