/*
 * Maps routes under Oficina/Industrializacao/OfiIndRefCustoInd onto OfiIndRefCustoIndModulo to
 * list, read, create, update and delete records, and to build a selection list of costs. Each
 * action creates a fresh module and returns its result with HTTP 200, so the controller holds no
 * state between calls. Lists can be fetched for a whole Empresa and Revenda, or for one
 * TipoTransacao within them. Delete takes the full key from the route, with Custo as its last
 * part.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Industrializacao
{
    [Route("Oficina/Industrializacao/OfiIndRefCustoInd")]
    [ApiController]
    public class OfiIndRefCustoIndController : MelveLinControllerBase<OfiIndRefCustoIndController>
    {
        [HttpGetBeltaro("Lista/{Empresa}/{Revenda}")]
        public ActionResult<List<OfiIndRefCustoIndModel>> ListaRegistrosOfiIndRefCustoInd(int Empresa, int Revenda)
        {
            return Ok(new OfiIndRefCustoIndModulo().ObterListaOfiIndRefCustoInd(Empresa, Revenda));
        }

        /// <summary>
        /// This overload is chosen when the URL carries a third segment after Lista, so both
        /// actions can share one C# name without a routing clash. For example, Lista/1/2/X reaches
        /// this action with TipoTransacao set to X.
        /// </summary>
        [HttpGetBeltaro("Lista/{Empresa}/{Revenda}/{TipoTransacao}")]
        public ActionResult<List<OfiIndRefCustoIndModel>> ListaRegistrosOfiIndRefCustoInd(int Empresa, int Revenda, string TipoTransacao)
        {
            return Ok(new OfiIndRefCustoIndModulo().ObterListaOfiIndRefCustoInd(Empresa, Revenda, TipoTransacao));
        }


        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<OfiIndRefCustoIndModel> ObtemRegistroOfiIndRefCustoInd(OfiIndRefCustoIndBaseModel Identificador)
        {
            return Ok(new OfiIndRefCustoIndModulo().ObterRegistroOfiIndRefCustoInd(Identificador));
        }


        [HttpPostBeltaro("CriaRegistro")]
        public ActionResult<string> CriaRegistroOfiIndRefCustoInd(OfiIndRefCustoIndModel Registro)
        {
            return Ok(new OfiIndRefCustoIndModulo().CriaRegistroOfiIndRefCustoInd(Registro));
        }

        [HttpPutBeltaro("AlteraRegistro")]
        public ActionResult<string> AlteraRegistroOfiIndRefCustoInd(OfiIndRefCustoIndEstruturaUpdateModel Registro)
        {
            // The new data is passed first and the identifier of the existing record second,
            // matching the two parts of the update body.
            return Ok(new OfiIndRefCustoIndModulo().AlteraRegistroOfiIndRefCustoInd(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
        }

        [HttpDeleteBeltaro("ExcluiRegistro/{Empresa}/{Revenda}/{TipoTransacao}/{Custo}", 412)]
        public ActionResult<string> ExcluiRegistroOfiIndRefCustoInd(int Empresa, int Revenda, string TipoTransacao, int Custo)
        {
            // All four route values are forwarded unchanged as the key of the record to delete.
            return Ok(new OfiIndRefCustoIndModulo().ExcluiRegistroOfiIndRefCustoInd(Empresa, Revenda, TipoTransacao, Custo));
        }


        [HttpGetBeltaro("SelRegistroCusto/{Empresa}")]
        public ActionResult<SelRegistro> SelRegistroCusto(int Empresa, int Revenda, string TipoTransacao)
        {
            return Ok(new OfiIndRefCustoIndModulo().SelRegistroCusto(Empresa));
        }
    }
}
