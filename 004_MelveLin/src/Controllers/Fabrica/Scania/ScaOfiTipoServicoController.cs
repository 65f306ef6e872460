using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;


namespace MelveLin.Controllers.Fabrica.Scania
{
    #region Descrição CLASSE ScaOfiTipoServico
    /// <summary>
    /// <para>Classe ScaOfiTipoServico</para>
    /// <para>Responsável pelos Endponts referentes a tabela do banco de dados "ScaOfiTipoServico"</para>
    /// </summary>
    /// <returns>Retorna por padrão o StatusCode e o Object da mensagem resultante da n camada</returns>
    #endregion
    [Route(rota)]
    [ApiController]
    public class ScaOfiTipoServicoController : ControllerBase
    {
        /// <summary>
        /// All routes in this controller are relative to this prefix, so changing it moves every
        /// endpoint below and breaks existing clients.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaOfiTipoServico";
        #region Descrição Service
        /// <summary>
        /// <para>Descrição da classe:</para>
        /// <para>Instacia do Service: {modulo} que disponibliza os medodos que precisaremos de acesso para fazer a requisição nos endpoints</para>
        /// <para>Caso seja necessario adicionar métodos na camada Application você os acessara aqui atraves desta classe instanciada</para>
        /// <para>Caso seja uma classe nova não se esqueça de adiconar no Injetor de Dependencias para que funcione corretamente</para>
        /// </summary>
        #endregion
        readonly ScaOfiTipoServicoService modulo = new ScaOfiTipoServicoService();

        #region Métodos

        /// <summary>
        /// Empresa and Revenda are int route segments. With [ApiController], a segment that does
        /// not parse as int is rejected with 400 before this action runs.
        /// </summary>
        [HttpGet]
        [Route("ListaRevenda/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaOfiTipoServicoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método ObterListaScaOfiTipoServicoRevenda
        /// <summary>
        /// <para>Método ObterListaScaOfiTipoServicoRevenda: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOfiTipoServico</para>
        /// </summary> 
        #endregion
        public ActionResult<List<ScaOfiTipoServicoModel>> ObterListaScaOfiTipoServicoRevenda(int Empresa, int Revenda)
        {
            // Every action here uses the same pattern. Any exception from the service becomes a
            // status code and body chosen by RetornaMensagemDeErro, instead of propagating.
            try
            {
                return Ok(modulo.ObterListaScaOfiTipoServicoRevenda(Empresa, Revenda));
            }
            catch (System.Exception ex)
            {
                // RetornaMensagemDeErro decides the status, for example 412 with a message string
                // or 500 with a BeltaroExceptionModel, as listed in ProducesResponseType.
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode can be null on an ObjectResult, so the response falls back to 500
                // rather than sending an empty status.
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// This returns every row with no company or branch filter, unlike ListaRevenda, so the
        /// result size grows with the whole table.
        /// </summary>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaOfiTipoServicoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método ListaRegistrosScaOfiTipoServico
        /// <summary>
        /// <para>Método ListaRegistrosScaOfiTipoServico: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOfiTipoServico</para>
        /// </summary> 
        #endregion
        public ActionResult<List<ScaOfiTipoServicoModel>> ListaRegistrosScaOfiTipoServico()
        {
            try
            {
                return Ok(modulo.ObterListaScaOfiTipoServico());
            }
            catch (System.Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// The lookup uses POST so the composite key travels in the body. [ApiController] binds the
        /// complex parameter from the body without an explicit attribute.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaOfiTipoServicoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método ObtemRegistroScaOfiTipoServico
        /// <summary>
        /// <para>Método ObtemRegistroScaOfiTipoServico: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOfiTipoServico</para>
        /// </summary> 
        #endregion
        public ActionResult<ScaOfiTipoServicoModel> ObtemRegistroScaOfiTipoServico(ScaOfiTipoServicoBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaOfiTipoServico(Identificador));
            }
            catch (System.Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// The 200 response carries the string returned by the service, not the created record.
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método CriaRegistroScaOfiTipoServico
        /// <summary>
        /// <para>Método CriaRegistroScaOfiTipoServico: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOfiTipoServico</para>
        /// </summary> 
        #endregion
        public ActionResult<string> CriaRegistroScaOfiTipoServico(ScaOfiTipoServicoModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaOfiTipoServico(Registro));
            }
            catch (System.Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// The body wraps both the new values and the key of the row to change. The two are passed
        /// to the service separately, new data first.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método AlteraRegistroScaOfiTipoServico
        /// <summary>
        /// <para>Método AlteraRegistroScaOfiTipoServico: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOfiTipoServico</para>
        /// </summary> 
        #endregion
        public ActionResult<string> AlteraRegistroScaOfiTipoServico(ScaOfiTipoServicoEstruturaUpdateModel Registro)
        {
            try
            {
                // The argument order is new data, then identifier. Swapping them would update the
                // wrong row or fail to find it.
                return Ok(modulo.AlteraRegistroScaOfiTipoServico(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (System.Exception ex)
            {
                ObjectResult res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }

        /// <summary>
        /// The key is three route segments. TipoServico is a string, so it is matched as-is with no
        /// numeric check, while Empresa and Revenda must parse as int.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{TipoServico}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        #region Descrição Método ExcluiRegistroScaOfiTipoServico
        /// <summary>
        /// <para>Método ExcluiRegistroScaOfiTipoServico: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOfiTipoServico</para>
        /// </summary> 
        #endregion
        public ActionResult<string> ExcluiRegistroScaOfiTipoServico(int Empresa, int Revenda, string TipoServico)
        {
            // A missing TipoServico segment does not match this route, so it never reaches the
            // action.
            try
            {
                return Ok(modulo.ExcluiRegistroScaOfiTipoServico(Empresa, Revenda, TipoServico));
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
