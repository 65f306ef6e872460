using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    #region Descrição CLASSE ScaOrdemServicoMotorista
    /// <summary>
    /// <para>Classe ScaOrdemServicoMotorista</para>
    /// <para>Responsável pelos Endponts referentes a tabela do banco de dados "ScaOrdemServicoMotorista"</para>
    /// </summary>
    /// <returns>Retorna por padrão o StatusCode e o Object da mensagem resultante da n camada</returns>
    #endregion
    [Route(rota)]
    [ApiController]
    public class ScaOrdemServicoMotoristaController : MelveLinControllerBase<ScaOrdemServicoMotoristaController>
    {
        /// <summary>
        /// This is the route prefix for driver endpoints. The action routes come from the custom
        /// Http*Beltaro attributes, not from [Route].
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaOSMotorista";
        #region Descrição Service
        /// <summary>
        /// <para>Descrição da classe:</para>
        /// <para>Instacia do Service: {modulo} que disponibliza os medodos que precisaremos de acesso para fazer a requisição nos endpoints</para>
        /// <para>Caso seja necessario adicionar métodos na camada Application você os acessara aqui atraves desta classe instanciada</para>
        /// <para>Caso seja uma classe nova não se esqueça de adiconar no Injetor de Dependencias para que funcione corretamente</para>
        /// </summary>
        #endregion
        readonly ScaOrdemServicoMotoristaService modulo = new ScaOrdemServicoMotoristaService();

        #region Métodos

        #region Descrição Método ListaRegistrosScaOrdemServicoMotorista
        /// <summary>
        /// <para>Método ListaRegistrosScaOrdemServicoMotorista: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoMotorista</para>
        /// </summary> 
        #endregion
        [HttpGetBeltaro("Lista/{Empresa}/{Revenda}", new int[] { 412 })]
        public ActionResult<List<ScaOrdemServicoMotoristaModel>> ListaRegistrosScaOrdemServicoMotorista(int Empresa, int Revenda)
        {
            // This controller has no try/catch. An exception from the service leaves the action,
            // so its handling depends on the base class and the Beltaro attributes.
            return Ok(modulo.ObterListaScaOrdemServicoMotorista(Empresa, Revenda));
        }

        #region Descrição Método ObtemRegistroScaOrdemServicoMotorista
        /// <summary>
        /// <para>Método ObtemRegistroScaOrdemServicoMotorista: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoMotorista</para>
        /// </summary> 
        #endregion
        [HttpPostBeltaro("ObtemRegistro", new int[] { 412 })]
        public ActionResult<ScaOrdemServicoMotoristaModel> ObtemRegistroScaOrdemServicoMotorista(ScaOrdemServicoMotoristaBaseModel Identificador)
        {
            // The identifier is a body-bound complex model. There is no null check here before it
            // reaches the service.
            return Ok(modulo.ObterRegistroScaOrdemServicoMotorista(Identificador));
        }

        #region Descrição Método CriaRegistroScaOrdemServicoMotorista
        /// <summary>
        /// <para>Método CriaRegistroScaOrdemServicoMotorista: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoMotorista</para>
        /// </summary> 
        #endregion
        [HttpPostBeltaro("CriaRegistro", new int[] { 412 })]
        public ActionResult<string> CriaRegistroScaOrdemServicoMotorista(ScaOrdemServicoMotoristaModel Registro)
        {
            // The 200 body is the string returned by the service.
            return Ok(modulo.CriaRegistroScaOrdemServicoMotorista(Registro));
        }

        #region Descrição Método AlteraRegistroScaOrdemServicoMotorista
        /// <summary>
        /// <para>Método AlteraRegistroScaOrdemServicoMotorista: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoMotorista</para>
        /// </summary> 
        #endregion
        [HttpPutBeltaro("AlteraRegistro", new int[] { 412 })]
        public ActionResult<string> AlteraRegistroScaOrdemServicoMotorista(ScaOrdemServicoMotoristaEstruturaUpdateModel Registro)
        {
            // If the body lacks a wrapper, accessing Registro's properties throws before the
            // service is called, and with no local catch that exception leaves the action.
            return Ok(modulo.AlteraRegistroScaOrdemServicoMotorista(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
        }

        #region Descrição Método ExcluiRegistroScaOrdemServicoMotorista
        /// <summary>
        /// <para>Método ExcluiRegistroScaOrdemServicoMotorista: Método responsável pelo acesso ao Endpoint contido em Route(rota) para realizar a consulta a tabela ScaOrdemServicoMotorista</para>
        /// </summary> 
        #endregion
        [HttpDeleteBeltaro("ExcluiRegistroScaOrdemServicoMotorista/{Empresa}/{Revenda}/{Contato}", new int[] { 412 })]
        public ActionResult<string> ExcluiRegistroScaOrdemServicoMotorista(int Empresa, int Revenda, long Contato)
        {
            // A driver is deleted by company, branch and contact. Contato is long, so an id that
            // does not fit in int still binds.
            return Ok(modulo.ExcluiRegistroScaOrdemServicoMotorista(Empresa, Revenda, Contato));
        }
        #endregion
    }
}
