/*
 * Exposes HTTP endpoints that list, add, delete and update vehicle location records by handing
 * each call to one VeiLocalizacaoVeiculoModulo instance held in a field. Delete and update first
 * ask that module whether the code exists (VerificaBanco) and answer 404 when it does not. Any
 * exception from the module's main call becomes a 400 whose body is the exception message. After
 * an insert, the response carries a fresh read of the location data rather than the posted object.
 */
using System;
using System.Data;
using MelveLin.DTO.Models.Veiculo.Cadastro;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Modulos.Veiculo.Cadastro;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos

{
    [Route("Veiculo/Cadastro")]
    [ApiController]
    public class VeiLocalizacaoVeiculoController : ControllerBase
    {
        /// <summary>
        /// Every action in this controller uses this one module instance for its database work.
        /// </summary>
        private VeiLocalizacaoVeiculoModulo veiculo = new VeiLocalizacaoVeiculoModulo();

        public DataSet dataSet { get; private set; }

        [AcceptVerbs("GET")]
        [Route("GetLocalizacaoVeiculo")]
        public ActionResult<VeiLocalizacaoVeiculoModels> GetLocalizacaoVeiculo()
        {

                try
                {
                    // The module's result goes back unchanged as the 200 body.
                    var dados = veiculo.GetLocalizacaoVeiculo();

                    return Ok(dados);
                }
                catch (Exception e)
                {
                    return StatusCode(400, e.Message);
                }
            }

        [AcceptVerbs("POST")]
        [Route("IncluirLocalizacaoVeiculo")]
        public ActionResult<VeiLocalizacaoVeiculoModels> PostLocalizacaoVeiculo(VeiLocalizacaoVeiculoModels localizacao)
        {
            try
            {
                veiculo.Post(localizacao);

                // Re-reads the data after the insert, so the response shows the saved state rather
                // than echoing the request.
                return Ok(veiculo.GetLocalizacaoVeiculo());
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }

        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarLocalizacaoVeiculo/{localizacao}")]
        public ActionResult<VeiLocalizacaoVeiculoModels> DeleteLocalizacaoVeiculo(String localizacao)
        {
            // The existence check sits outside the try, so an exception from VerificaBanco is not
            // turned into the 400 response below.
            if (veiculo.VerificaBanco(localizacao)) {
                try
                {
                veiculo.Delete(localizacao);
                    return Ok();
                }
                catch (Exception e)
                {
                    return StatusCode(400, e.Message);
                }
            } else
            {
                // The missing code is placed in the message, so a call for code "X9" answers 404
                // with "Não foi encontrado o código X9 para excluí-lo.".
                return StatusCode(404, "Não foi encontrado o código " + localizacao + " para excluí-lo.");
            }
        }

        [AcceptVerbs("PUT")]
        [Route("UpdateLocalizacaoVeiculo")]
        public ActionResult<VeiLocalizacaoVeiculoModels> UpdateLocalizacaoVeiculo(VeiLocalizacaoVeiculoRequest localizacao)
        {
            // Only LocalizacaoAlterada is checked for existence before the whole request object
            // goes to Update.
            if (veiculo.VerificaBanco(localizacao.LocalizacaoAlterada))
            {
                try
                {
                    veiculo.Update(localizacao);

                    return Ok();
                }
                catch (Exception e)
                {
                    return StatusCode(400, e.Message);
                }
            }
            else
            {
                return StatusCode(404, "Não foi encontrado o código " + localizacao.LocalizacaoAlterada + " para alterá-lo.");
            }
        }
    }
}
