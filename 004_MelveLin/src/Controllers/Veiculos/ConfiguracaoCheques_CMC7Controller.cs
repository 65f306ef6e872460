/*
 * Provides HTTP endpoints for CMC7 cheque configuration records and delegates all storage to the
 * ConfiguracaoCheques_CMC7Modulo held by each controller instance. Any exception from a module
 * call inside a try becomes a 400 response carrying the exception message. Delete and update first
 * check with VerificaNroBanco that the bank number exists and answer 404 if it does not. That
 * check runs outside the try, so a failure within it is not converted to 400.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Configuracao.Cadastro;
using MelveLin.DTO.Requests.Configuracao.Cadastro;
using MelveLin.Modulos.Configuracao.Cadastro;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Configuracao/Cadastro/ConfiguracaoChequesCMC7")]
    [ApiController]
    public class ConfiguracaoCheques_CMC7Controller : ControllerBase
    {
        ConfiguracaoCheques_CMC7Modulo configuracao = new ConfiguracaoCheques_CMC7Modulo();

        [Microsoft.AspNetCore.Mvc.HttpGet("ObterLista")]
        public ActionResult<ConfiguracaoCheques_CMC7Models> GetLocalizacaoVeiculo()
        {
            try
            {
                return Ok(configuracao.Get());
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [Microsoft.AspNetCore.Mvc.HttpPost("IncluirConfiguracao")]
        public ActionResult<ConfiguracaoCheques_CMC7Models> PostLocalizacaoVeiculo(ConfiguracaoCheques_CMC7Models listConfiguracaoCheques)
        {
            try
            {
                configuracao.Post(listConfiguracaoCheques);
                // After the insert the whole list is read again and returned, so the client
                // receives the refreshed configuration set rather than only the new record.
                return Ok(configuracao.Get());
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [Microsoft.AspNetCore.Mvc.HttpDelete("DeletarConfiguracao/{nro_banco}")]
        public ActionResult<ConfiguracaoCheques_CMC7Models> DeleteLocalizacaoVeiculo(int nro_banco)
        {

            if (configuracao.VerificaNroBanco(nro_banco))
            {
                try
                {
                    configuracao.Delete(nro_banco);
                    // Success returns an empty 200, unlike the insert, which returns the list.
                    return Ok();
                }
                catch (Exception ex)
                {
                    return StatusCode(400, ex.Message);
                }
            }

            return StatusCode(404, "Não foi encontrado o código " + nro_banco.ToString() + " para excluí-lo.");
        }

        [Microsoft.AspNetCore.Mvc.HttpPut("AlterarConfiguracao")]
        public ActionResult<ConfiguracaoCheques_CMC7Models> PutLocalizacaoVeiculo(ConfiguracaoCheques_CMC7Request listConfiguracaoCheques)
        {
            // Existence is checked with Nro_Banco_Alterado from the request, so that field must
            // name an existing record for Put to run, and the 404 message reports it.
            if (configuracao.VerificaNroBanco(listConfiguracaoCheques.Nro_Banco_Alterado))
            {
                try
                {
                    configuracao.Put(listConfiguracaoCheques);
                    return Ok();
                }
                catch (Exception ex)
                {
                    return StatusCode(400, ex.Message);
                }
            }
            return StatusCode(404, "Não foi encontrado o código " + listConfiguracaoCheques.Nro_Banco_Alterado.ToString() + " para alterá-lo.");
        }
    }
}
