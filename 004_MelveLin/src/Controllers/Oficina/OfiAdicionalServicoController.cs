/*
 * Maps list, read, create, update and delete routes onto one OfiAdicionalServicoModulo held by the
 * controller. Each action passes its arguments straight to the matching module method, adds null
 * as the last argument, and wraps the result in 200 OK. The write actions name
 * StatusCodes.Status412PreconditionFailed in their route attributes. Reads take the company from
 * the route or an identifier model from the body. Updates take a body that carries the new data
 * and the identifier separately.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// Classe controller de OfiAdicionalServico.
    /// </summary>
    [Route("Oficina/OfiAdicionalServico")]
    [ApiController]
    #pragma warning disable CS0618
    public class OfiAdicionalServicoController : MelveLinControllerBase<OfiAdicionalServicoController>
    #pragma warning restore CS0618
    {
        /// <summary>
        /// Holds the same path string as the class Route attribute.
        /// </summary>
        private const string rota = "Oficina/OfiAdicionalServico";

        /// <summary>
        /// The one module instance that all five actions call.
        /// </summary>
        private readonly OfiAdicionalServicoModulo modulo = new OfiAdicionalServicoModulo();

        /// <summary>
        ///     Lista todos os registros da tabela Oficina.dbo.OfiAdicionalServico onde [Empresa] atende a
        ///     condição e parametro.
        /// </summary>
        ///
        /// <returns>Lista de Objeto OfiAdicionalServicoModel.</returns>
        ///
        /// <param name="Empresa">Representa [Empresa] da tabela no banco de dados.</param>
        ///
        [HttpGetBeltaroAttribute("Lista/{Empresa}")]
        public ActionResult<List<OfiAdicionalServicoModel>> ListaRegistrosOfiAdicionalServico(int Empresa)
        {
            // Empresa comes from the route segment, so GET Lista/3 lists the records for Empresa
            // 3. The module's second argument is always null here.
            return Ok(modulo.ObterListaOfiAdicionalServico(Empresa, null));
        }

        /// <summary>
        ///     Obtém um objeto do tipo OfiAdicionalServicoModel.
        /// </summary>
        ///
        /// <returns>Objeto do tipo MelveLin.DTO.Models.Oficina.OfiAdicionalServicoModel.</returns>
        ///
        /// <param name="Identificador">Informações necessárias para busca do registro.</param>
        ///
        [HttpPostBeltaroAttribute("ObtemRegistro")]
        public ActionResult<OfiAdicionalServicoModel> ObtemRegistroOfiAdicionalServico(OfiAdicionalServicoBaseModel Identificador)
        {
            // The identifier model from the POST body selects the single record to return.
            return Ok(modulo.ObterRegistroOfiAdicionalServico(Identificador, null));
        }

        /// <summary>
        ///     Cria um novo registro de OfiAdicionalServicoModel.
        /// </summary>
        ///
        /// <returns>String.</returns>
        ///
        /// <param name="Registro">Objeto que representa o registro a ser inserido.</param>
        ///
        [HttpPostBeltaroAttribute("CriaRegistro", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> CriaRegistroOfiAdicionalServico(OfiAdicionalServicoModel Registro)
        {
            // The module's string result is returned as-is with status 200.
            return Ok(modulo.CriaRegistroOfiAdicionalServico(Registro, null));
        }

        /// <summary>
        ///     Efetua alteração do OfiAdicionalServicoModel.
        /// </summary>
        ///
        /// <returns>String.</returns>
        ///
        /// <param name="Registro">Objeto que representa o registro a ter os dados alterados e que tenha
        ///     registro correspondente na tabela se refere.</param>
        ///
        [HttpPutBeltaroAttribute("AlteraRegistro", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> AlteraRegistroOfiAdicionalServico(OfiAdicionalServicoEstruturaUpdateModel Registro)
        {
            // The body is split in two: NovosDadosRegistro goes in as the new values and
            // IdentificadorRegistro as the key of the existing row, in that order.
            return Ok(modulo.AlteraRegistroOfiAdicionalServico(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
        }

        /// <summary>
        ///     Exclui o registro corresponde OfiAdicionalServicoModel.
        /// </summary>
        ///
        /// <returns>String.</returns>
        ///
        /// <param name="Empresa">Representa [Empresa] da tabela no banco de dados.</param>
        ///
        /// <param name="AdicionalServico">Representa [AdicionalServico] da tabela no banco de dados.</param>
        ///
        [HttpDeleteBeltaroAttribute("ExcluiRegistro/{Empresa}/{AdicionalServico}", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> ExcluiRegistroOfiAdicionalServico(int Empresa, string AdicionalServico)
        {
            // Both keys come from the route. For example, DELETE ExcluiRegistro/3/ABC passes
            // Empresa 3 and AdicionalServico "ABC".
            return Ok(modulo.ExcluiRegistroOfiAdicionalServico(Empresa, AdicionalServico, null));
        }

    }
}
