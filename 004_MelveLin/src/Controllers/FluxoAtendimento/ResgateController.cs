/*
 * Exposes the rescue-related HTTP endpoints under the FluxoAtendimento/Resgate route. Each action
 * builds a fresh module object for the request, passes its route or body values straight through,
 * and wraps the result in a 200 response. Any exception thrown by a module becomes a 400 response
 * whose body is only the exception message. The controller keeps no state between actions, so the
 * endpoints can be called in any order.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Serviços referente as opcations de Resgate
    /// </summary>
    [ApiController]
    [Route(rota)]
    public class ResgateController : ControllerBase
    {
        /// <summary>
        /// The Route attribute on the class reads this value, so it must stay a compile-time
        /// constant. Changing it moves every endpoint below, because each action's template is
        /// appended to it.
        /// </summary>
        private const string rota = "FluxoAtendimento/Resgate";

        /// <summary>
        /// Método responsavel por buscar os resgates
        /// </summary>
        /// <returns>Ok e a mensagem BadRequest com descrição do erro </returns>
        [HttpGet]
        [Route("Efetuar")]
        public ActionResult Efetuar()
        {
            try
            {
                // A new module is created on every request, so nothing carries over between calls.
                ResgateModulo _resgateModulo = new();
                // Any value returned here is discarded, so a successful call always answers with
                // an empty 200.
                _resgateModulo.BuscaResgate();
                return Ok();
            }
            catch (Exception e)
            {
                // Every exception type ends up here, so server faults are also reported as 400.
                // The client gets the message text but no stack trace.
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        /// Método responsável por Retornar os resgate aguardando resgate
        /// </summary>
        /// <param name="filtro">Empresa, Revenda, qtd</param>
        /// <returns>Ok e a mensagem BadRequest com descrição do erro </returns>
        [HttpPost("ObterResgateRevalidacao")]
        public ActionResult<List<ResgateRevalidacaoModel>> ObterResgateRevalidacao(ObterResgateRevalidacaoModel filtro)
        {
            try
            {
                // Because the class has ApiController, the complex filtro parameter is bound from
                // the request body. If binding fails, a 400 is sent before this line runs. This
                // action delegates to CacFichaModulo rather than ResgateModulo.
                return Ok(new CacFichaModulo().ObterResgateRevalidacao(filtro));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        /// Método responsável que monta o formulário para a ficha de Resgate
        /// </summary>
        /// <param name="Empresa">Filtra pela Empresa</param>
        /// <param name="Revenda">Filtra pela Revenda relacionada a Empresa</param>
        /// <param name="Ficha">Filtra pela ficha selecionada</param>
        /// <param name="Usuario">Filtra pelo usuario que está acessando a ficha</param>
        /// <returns>Comunica se ocorreu um sucesso retornando os dados do questionário ou emite uma mensagem de erro caso ocorra um problema</returns>
        [HttpGet("ObterQuestionarioResgate/{Empresa}/{Revenda}/{Ficha}/{Usuario}")]
        public ActionResult<DadosQuestionarioResgate> ObterQuestionarioResgate(int Empresa, int Revenda, long Ficha, int Usuario)
        {
            try
            {
                // The four path segments go to the module in the same order as the route template.
                // Ficha is a long, so values beyond the int range still bind. A non-numeric
                // segment makes model binding fail, and the automatic 400 is returned before this
                // code runs.
                return Ok(new ResgateModulo().ObterQuestionarioResgate(Empresa, Revenda, Ficha, Usuario));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        ///  Método responsável por gravar na base de dados as informações selecionadas na tela relacionadas a ficha do resgate
        /// </summary>
        /// <param name="questionario">Informações  tipo de questionario, observação, estrategia, o vendedor podera ser alterado </param>
        /// <param name="Empresa">Filtra pela Empresa</param>
        /// <param name="Revenda">Filtra pela Revenda relacionada a Empresa</param>
        /// <param name="Ficha">Filtra pela ficha selecionada</param>
        /// <param name="Usuario">Filtra pelo usuario que está acessando a ficha</param>
        /// <param name="Atividade">Filtra pela atividade que está acessando a ficha</param>
        /// <returns>Comunica se ocorreu um sucesso ou emite uma mensagem de erro caso ocorra um problema</returns>
        [HttpPost("ManterQuestionarioResgate/{Empresa}/{Revenda}/{Ficha}/{Usuario}/{Atividade}")]
        public ActionResult ManterQuestionarioResgate(int Empresa, int Revenda, long Ficha, int Usuario, int Atividade, [FromBody] QuestionarioResgate questionario)
        {
            try
            {
                // The questionnaire comes from the body and the five identifiers come from the
                // path. After the save, the response is an empty 200, so the client must fetch the
                // questionnaire again to see the stored values.
                new ResgateModulo().ManterQuestionarioResgate(Empresa, Revenda, Ficha, Usuario, Atividade, questionario);
                return Ok();
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        /// Método responsável por buscar os itens de modelo de acordo com os filtros passados.
        /// </summary>
        /// <param name="Empresa">Empresa para ser filtrada.</param>
        /// <returns>Ok com a lista de modelos, caso ocorra um erro será retornado BadRequest com a mensagem</returns>
        [HttpGet("ObterModelosInteresse/{Empresa}")]
        public ActionResult<VeiModeloModel[]> ObterModelosInteresse(int Empresa)
        {
            try
            {
                // Only Empresa is passed here. Unlike the brand and model lookups below, the
                // results are not narrowed by Revenda.
                return Ok(new VeiModeloModulo().GetModelo(Empresa));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        /// Método responsável por buscar as marcas contidas no banco de dados da montadora referente a Empresa e Revenda.
        /// </summary>
        /// <param name="Empresa">Campo para determinar o valor do parâmetro empresa na busca.</param>
        /// <param name="Revenda">Campo para determinar o valor do parâmetro revenda na busca.</param>
        /// <returns>Retorna o Ok com as informações necessárias, caso contrário retorna BadRequest com a mensagem de erro</returns>
        [HttpGet("ObterMarcas/{Empresa}/{Revenda}")]
        public ActionResult<List<ToyAutomakerMarcasModel>> ObterMarcas(int Empresa, int Revenda)
        {
            try
            {
                // The last argument is always true, and clients of this endpoint have no way to
                // change it.
                return Ok(new ToyAutomakerMarcasModulo().ObterMarcas(Empresa, Revenda, true));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        /// Método responsável por buscar os modelos contidas no banco de dados da montadora referente a Empresa, Revenda e Marca.
        /// </summary>
        /// <param name="Empresa">Campo para determinar o valor do parâmetro empresa na busca.</param>
        /// <param name="Revenda">Campo para determinar o valor do parâmetro revenda na busca.</param>
        /// <param name="Marca">Campo para determinar o valor do parâmetro marca na busca.</param>
        /// <returns>Retorna o Ok com as informações necessárias, caso contrário retorna BadRequest com a mensagem de erro</returns>
        [HttpGet("ObterModelosMarca/{Empresa}/{Revenda}/{Marca}")]
        public ActionResult<List<ToyAutomakerModelosModel>> ObterModelosMarca(int Empresa, int Revenda, int Marca)
        {
            try
            {
                // Marca comes from a path segment, so a client normally takes it from the
                // ObterMarcas response first. As in that call, the trailing true is fixed.
                return Ok(new ToyAutomakerModelosModulo().ObterModelos(Empresa, Revenda, Marca, true));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        /// <summary>
        /// Método responsável por Retornar as marcas de veículos de empresas concorrentes
        /// </summary>
        /// <param name="Empresa">Empresa do usuario</param>
        /// <param name="Revenda">Grupo da revenda</param>
        /// <returns>Ok e a mensagem BadRequest com descrição do erro </returns>
        [HttpGet("ObterEmpresasConcorrentes/{Empresa}/{Revenda}")]
        public ActionResult<List<CacEmpresaConcorrenteModel>> ObterEmpresasConcorrentes(int Empresa, int Revenda)
        {
            try
            {
                // The result goes back unchanged inside Ok, so its shape is whatever the module
                // returns.
                return Ok(new CacEmpresaConcorrenteModulo().GetCacEmpresaConcorrente(Empresa, Revenda));
            }
            catch (Exception e)
            {
                // The error handling is the same as in every other action, so clients can treat
                // any 400 from this controller the same way.
                return BadRequest(e.Message);
            }
        }
    }
}
