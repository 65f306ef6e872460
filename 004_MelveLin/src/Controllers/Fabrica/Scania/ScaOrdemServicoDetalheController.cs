using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;


namespace MelveLin.Controllers.Fabrica.Scania
{
    #region Descrição CLASSE ScaOrdemServicoDetalhe
    /// <summary>
    /// <para>Classe ScaOrdemServicoDetalhe</para>
    /// <para>Responsável pelos Endponts referentes a tabela do banco de dados "ScaOrdemServicoDetalhe"</para>
    /// </summary>
    /// <returns>Retorna por padrão o StatusCode e o Object da mensagem resultante da n camada</returns>
    #endregion
    [Route(rota)]
    [ApiController]
    public class ScaOrdemServicoDetalheController : ControllerBase
    {
        /// <summary>
        /// This prefix uses the short form ScaOSDetalhe, not the class name, so clients must call
        /// this path rather than one derived from the controller name.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaOSDetalhe";
        #region Descrição Service
        /// <summary>
        /// <para>Descrição da classe:</para>
        /// <para>Instacia do Service: {modulo} que disponibliza os medodos que precisaremos de acesso para fazer a requisição nos endpoints</para>
        /// <para>Caso seja necessario adicionar métodos na camada Application você os acessara aqui atraves desta classe instanciada</para>
        /// <para>Caso seja uma classe nova não se esqueça de adiconar no Injetor de Dependencias para que funcione corretamente</para>
        /// </summary>
        #endregion
        readonly ScaOrdemServicoDetalheService modulo = new ScaOrdemServicoDetalheService();

        #region Métodos

        /// <summary>
        /// This lists all detail lines with no filter on company, branch or work order.
        /// </summary>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaOrdemServicoDetalheCodModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método ListaRegistrosScaOrdemServicoDetalhe
        /// <summary>
        /// <para>Método ListaRegistrosScaOrdemServicoDetalhe: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoDetalhe</para>
        /// </summary> 
        #endregion
        public ActionResult<List<ScaOrdemServicoDetalheCodModel>> ListaRegistrosScaOrdemServicoDetalhe()
        {
            // Errors are translated locally as in the other controllers. If RetornaMensagemDeErro
            // gives no status, the response is 500.
            try
            {
                return Ok(modulo.ObterListaScaOrdemServicoDetalhe());
            }
            catch (System.Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// The route "ObtemRegistroPorId" binds a ScaOrdemServicoDetalheBaseModel. The route names
        /// and method names of the two lookups do not line up, so check the route string before
        /// changing either one.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistroPorId")]
        [ProducesResponseType(200, Type = typeof(ScaOrdemServicoDetalheCodModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método ObtemRegistroScaOrdemServicoDetalhe
        /// <summary>
        /// <para>Método ObtemRegistroScaOrdemServicoDetalhe: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoDetalhe</para>
        /// </summary> 
        #endregion
        public ActionResult<ScaOrdemServicoDetalheCodModel> ObtemRegistroScaOrdemServicoDetalhe(ScaOrdemServicoDetalheBaseModel Identificador)
        {
            // This calls the service overload that takes the base model key.
            try
            {
                return Ok(modulo.ObterRegistroScaOrdemServicoDetalhe(Identificador));
            }
            catch (System.Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// The route "ObtemRegistro" binds a ScaOrdemServicoDetalheIdRequest, and C# overload
        /// resolution sends it to the service overload taking that type.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaOrdemServicoDetalheCodModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método ObtemRegistroScaOrdemServicoDetalhePorId
        /// <summary>
        /// <para>Método ObtemRegistroScaOrdemServicoDetalhePorId: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoDetalhe</para>
        /// </summary> 
        #endregion
        public ActionResult<ScaOrdemServicoDetalheCodModel> ObtemRegistroScaOrdemServicoDetalhePorId(ScaOrdemServicoDetalheIdRequest Identificador)
        {
            // The same service method name is called as in the other lookup. Only the argument
            // type selects which overload runs.
            try
            {
                return Ok(modulo.ObterRegistroScaOrdemServicoDetalhe(Identificador));
            }
            catch (System.Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// Create takes the full Cod model. The 200 body is the service's message string.
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método CriaRegistroScaOrdemServicoDetalhe
        /// <summary>
        /// <para>Método CriaRegistroScaOrdemServicoDetalhe: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoDetalhe</para>
        /// </summary> 
        #endregion
        public ActionResult<string> CriaRegistroScaOrdemServicoDetalhe(ScaOrdemServicoDetalheCodModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaOrdemServicoDetalhe(Registro));
            }
            catch (System.Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// The update body carries NovosDadosRegistro and IdentificadorRegistro. They are passed to
        /// the service in that order.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método AlteraRegistroScaOrdemServicoDetalhe
        /// <summary>
        /// <para>Método AlteraRegistroScaOrdemServicoDetalhe: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoDetalhe</para>
        /// </summary> 
        #endregion
        public ActionResult<string> AlteraRegistroScaOrdemServicoDetalhe(ScaOrdemServicoDetalheEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroScaOrdemServicoDetalhe(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (System.Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// The detail line is deleted by a single long id, unlike the composite keys used in the
        /// other controllers. A value that does not parse as long is rejected with 400.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistroScaOrdemServicoDetalhe/{IdOsDetalhe}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método ExcluiRegistroScaOrdemServicoDetalhe
        /// <summary>
        /// <para>Método ExcluiRegistroScaOrdemServicoDetalhe: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoDetalhe</para>
        /// </summary> 
        #endregion
        public ActionResult<string> ExcluiRegistroScaOrdemServicoDetalhe(long IdOsDetalhe)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaOrdemServicoDetalhe(IdOsDetalhe));
            }
            catch (System.Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// This attaches a checklist to a work order in one call. It uses POST because the request
        /// object is bound from the body.
        /// </summary>
        [HttpPost]
        [Route("AlocarCheckListNaOS")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método AlocarCheckListNaOS
        /// <summary>
        /// <para>Método AlocarCheckListNaOS: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoDetalhe</para>
        /// </summary> 
        #endregion
        public ActionResult<string> AlocarCheckListNaOS(ScaOrdemServicoDetalheAlocarCheckListRequest Request)
        {
            // Failures inside the service come back through RetornaMensagemDeErro like the other
            // actions, so a partial failure still yields a single status code.
            try
            {
                return Ok(modulo.AlocarCheckListNaOS(Request));
            }
            catch (System.Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
        #endregion
    }
}
