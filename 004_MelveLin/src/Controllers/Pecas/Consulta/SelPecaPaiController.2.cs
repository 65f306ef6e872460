/*
 * Accepts a posted PecEstoqueSefazFiltroModel, asks a new PecEstoqueSefazModulo for the matching
 * PecEstoqueSefazModel and returns it with status 200. Any exception goes through
 * RetornaMensagemDeErro, whose status code and value form the error response.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Geral.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Tordavo.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Model;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Consulta
{
    public partial class SelPecaPaiController
    {
        // ############################################################################################# 
        // ############################################################################################# 
        // ###############                    SELEÇÃO DE PEÇAS - ESTOQUE SEFAZ           ############### 
        // ############################################################################################# 
        // ############################################################################################# 

        [Route("ObtemRegistroEstoqueSefaz")]
        [ProducesResponseType(200, Type = typeof(PecEstoqueSefazModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<PecEstoqueSefazModel> ListaRegistrosEstoqueSefaz(PecEstoqueSefazFiltroModel filtroModel)
        {
            try
            {
                // A new module is created for each request, so this action shares nothing between
                // calls. The filter is passed on unchanged, with no checks in the controller.
                var ret = new PecEstoqueSefazModulo().ObterRegistroEstoqueSefaz(filtroModel);

                return Ok(ret);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // StatusCode ?? 500 keeps a code the mapper set, so 412 stays 412, and uses 500
                // when the code is null.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
