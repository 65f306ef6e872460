using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// This prefix includes Cadastros, unlike the movement controller; clients must use this exact
    /// path.
    /// </summary>
    [Route("Pecas/Cadastros/PecPedido")]
    [ApiController]
    public class PecPedidoController : ControllerBase
    {

        /// <summary>
        /// One module per controller instance, which is one per request.
        /// </summary>
        private readonly PecPedidoModulo modulo = new();


        /// <summary>
        /// Método que retorna a lista de registros da tabela 
        /// </summary>
        /// <param name="Empresa">Indica o código da empresa a ser pesquisada</param>
        /// <param name="Revenda">Indica o código da revenda a ser pesquisada</param>
        /// <returns>Retorna uma lista de <see cref="PecPedidoModel"/> do cliente que consumir a rota</returns>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<PecPedidoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecPedidoModel>> ListaRegistrosPecPedido(int Empresa, int Revenda)
        {
            try
            {
                // Lists all orders for the empresa and revenda given in the URL, with no period
                // filter.
                return Ok(modulo.ObterListaPecPedido(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Método que retorna a lista de registros da tabela 
        /// </summary>
        /// <param name="Filtro">Indica os dados para filtrar o período</param>
        /// <returns>Retorna uma lista de <see cref="PecPedidoModel"/> do cliente que consumir a rota</returns>
        [AcceptVerbs("POST")]
        [Route("ListaPorPeriodo")]
        [ProducesResponseType(200, Type = typeof(List<PecPedidoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecPedidoModel>> ListaRegistrosPecPedidoPeriodo(PecPedidoPeriodoRequest Filtro)
        {
            try
            {
                // Calls the same module method as ListaPorPedidos, so both routes return the same
                // result for the same filter.
                return Ok(modulo.ObterListaPecPedidos(Filtro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

         /// <summary>
        /// Método que retorna a lista de registros da tabela 
        /// </summary>
        /// <param name="Filtro">Indica os dados para filtrar o período</param>
        /// <returns>Retorna uma lista de <see cref="PecPedidoModel"/> do cliente que consumir a rota</returns>
        [AcceptVerbs("POST")]
        [Route("ListaPorPedidos")]
        [ProducesResponseType(200, Type = typeof(List<PecPedidoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecPedidoModel>> ListaRegistrosPecPedidos(PecPedidoPeriodoRequest Filtro)
        {
            try
            {
                // Same module call as ListaPorPeriodo; a change to one route's behaviour has to be
                // made in the module and then affects both.
                return Ok(modulo.ObterListaPecPedidos(Filtro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Médodo responsável por retornar um PecPedido
        /// </summary>
        /// <param name="Identificador">Indica os identificadores do registro a ser pesquisado</param>
        /// <returns>Retorna um <see cref="PecPedidoModel"/> do cliente que consumir a rota</returns>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(PecPedidoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecPedidoModel> ObtemRegistroPecPedido(PecPedidoBaseModel Identificador)
        {
            try
            {
                // POST is used because the composite identifier comes in the body.
                return Ok(modulo.ObterRegistroPecPedido(Identificador));


            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

       /// <summary>
        /// Médodo responsável por criar um PecPedido
        /// </summary>
        /// <param name="Registro">Indica o PecPedido a ser criado</param>
        /// <returns>Retorna uma string do cliente que consumir a rota</returns>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecPedido(PecPedidoModel Registro)
        {
            try
            {
                // The module returns the string that is sent back to the client as the result of
                // the create.
                return Ok(modulo.CriaRegistroPecPedido(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

         /// <summary>
        /// Médodo responsável por alterar um PecPedido
        /// </summary>
        /// <param name="Registro">Indica os valores que irão ser alterados do PecPedido</param>
        /// <returns>Retorna "ok" do cliente que consumir a rota</returns>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecPedido(PecPedidoEstruturaUpdateModel Registro)
        {
            try
            {
                // The PUT body holds the new values and the identifier of the record to change,
                // passed to the module separately.
                return Ok(modulo.AlteraRegistroPecPedido(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

    /// <summary>
        /// Médodo responsável por excluir um PecPedido
        /// </summary>
        /// <param name="Empresa">Indica o código da empresa do registro a ser excluído</param>
        /// <param name="Revenda">Indica o código da revenda do registro a ser excluído</param>
        /// <param name="Pedido">Indica o Pedido do registro a ser excluído</param>
        /// <returns>Retorna "ok" do cliente que consumir a rota</returns>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{Pedido}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroPecPedido(int Empresa, int Revenda, string Pedido)
        {
            try
            {
                // The order key is a string taken from the URL, so it can hold any text segment;
                // the empresa and revenda segments must bind to int.
                return Ok(modulo.ExcluiRegistroPecPedido(Empresa, Revenda, Pedido));
            }
            catch (Exception ex)
            {
                // The status code and body come from the exception manager, which is how a 412
                // result reaches the client.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Falls back to 500 when the manager's result gives no status code.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

                   
    }
}
