/*
 * Two POST actions work through PpsVWModulo. IniciarPps loads the company, reseller and customer
 * data for the given identification and checks the customer's e-mail, name and CPF/CNPJ. If those
 * are present, it posts the loaded data set to an external gateway picked by the homolog flag.
 * ValidaChassi passes the chassis to the module and returns its result. Both actions turn
 * exceptions into 400 responses using Conexao's user message.
 */
using static MelveLin.DTO.Models.Oficina.PpsVwModel;
using MelveLin.Financeiro.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace MelveLin.Controllers.PpsVW
{
    [Route("PpsVW")]
    [ApiController]
    public class PpsVWController : Controller
    {
        [HttpPost]
        public ActionResult<Object> IniciarPps(IdentificacaoPps dados)
        {
            PpsVWModulo modulo = new PpsVWModulo();
            string urlIntegracao="",rotaIntegracao="";
            var consultaDados = modulo.DadosPps(dados);

            // Messages build up so that every missing field is reported at once. For example, a
            // row with no e-mail and no name yields "\nE-mail do Cliente é obrigatório\nNome do
            // Cliente é obrigatório".
            string erro = "";
            if (consultaDados.Tables[0].Rows.Count == 0)
            {
                erro += "\nEmpresa / Revenda / Cliente não encontrado";
            }
            else
            {
                // Only the first row of the first table is checked; any other rows are ignored.
                if (consultaDados.Tables[0].Rows[0]["fat_e_mail_casa"].ToString() == "")
                {
                    erro += "\nE-mail do Cliente é obrigatório";
                }

                if (consultaDados.Tables[0].Rows[0]["fat_nome"].ToString() == "")
                {
                    erro += "\nNome do Cliente é obrigatório";
                }

                // Either document is enough; the check fails only when both are empty.
                if (consultaDados.Tables[0].Rows[0]["fat_cpf"].ToString() == "" && consultaDados.Tables[0].Rows[0]["fat_cnpj"].ToString() == "")
                {
                    erro += "\nCPF/CNPJ do Cliente é obrigatório";
                }
            }
            if (!string.IsNullOrEmpty(erro))
            {
                string restorno = "{'resposta': { 'Message': '" + erro + "'}}";
                // The body is a plain string, not an object.
                return StatusCode(412, restorno);
            }
            try
            {
                if (!dados.homolog)
                {
                    urlIntegracao = "http://pps-gateway.example";
                    rotaIntegracao = "/pps/api/pps/register";
                }
                else
                {
                    // If the parameter lookup returns null, the fallback base is used; the route
                    // matches production.
                    urlIntegracao = MelveLin.Infra.ConexaoDatModelFactory.TagConexaoDatParam("URL_PPS_HOMOLOGACAO") ?? "http://203.0.113.10/pps/api/pps/";
                    rotaIntegracao = "/pps/api/pps/register";
                }

                // The whole data set from DadosPps is sent as the request body.
                var resultado = new IntegracaoRestApisExternas(new Uri(urlIntegracao), "application/json").Post(rotaIntegracao, consultaDados);

                return Ok(resultado.Result);
            }
            catch (Exception e)
            {
                // Also catches a UriFormatException thrown by new Uri when the configured URL is
                // malformed.
                var errosRetornados = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, errosRetornados);
            }

            
        }


        [HttpPost]
        [Route("ValidaChassi")]
        public ActionResult<Object> ValidaChassi(Chassi dados)
        {
            try
            {
                var tenteiIssoMasDeuRuim = new PpsVWModulo();

                return Ok(tenteiIssoMasDeuRuim.ValidaChassiPps(dados));


            }
            catch (Exception e)
            {
                var errosRetornados = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, errosRetornados);
            }
        }
    }
}
