/*
 * Maps routes under Oficina/Industrializacao/OfiIndRefNfTransf onto OfiIndRefNfTransfModulo to
 * list, read, create, update and delete records keyed by Empresa, Revenda, TipoTransacao and
 * TipoTransacaoNf. Each action creates a new module instance and returns its result with HTTP 200,
 * so nothing is shared across requests. Reads take the key from a posted
 * OfiIndRefNfTransfBaseModel. Delete takes the key from the route.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Industrializacao
{
    [Route("Oficina/Industrializacao/OfiIndRefNfTransf")]
    [ApiController]
    public class OfiIndRefNfTransfController : MelveLinControllerBase<OfiIndRefNfTransfController>
    {

        [HttpGetBeltaro("Lista/{Empresa}/{Revenda}")]
        public ActionResult<List<OfiIndRefNfTransfModel>> ListaRegistrosOfiIndRefNfTransf(int Empresa, int Revenda)
        {
            return Ok(new OfiIndRefNfTransfModulo().ObterListaOfiIndRefNfTransf(Empresa, Revenda));
        }
        /// <summary>
        /// The extra TipoTransacao segment selects this overload, which calls the module's
        /// three-argument list method instead of the Empresa and Revenda one.
        /// </summary>
        [HttpGetBeltaro("Lista/{Empresa}/{Revenda}/{TipoTransacao}")]
        public ActionResult<List<OfiIndRefNfTransfModel>> ListaRegistrosOfiIndRefNfTransf(int Empresa, int Revenda, string TipoTransacao)
        {
            return Ok(new OfiIndRefNfTransfModulo().ObterListaOfiIndRefNfTransf(Empresa, Revenda, TipoTransacao));
        }


        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<OfiIndRefNfTransfModel> ObtemRegistroOfiIndRefNfTransf(OfiIndRefNfTransfBaseModel Identificador)
        {
            return Ok(new OfiIndRefNfTransfModulo().ObterRegistroOfiIndRefNfTransf(Identificador));
        }


        [HttpPostBeltaro("CriaRegistro")]
        public ActionResult<string> CriaRegistroOfiIndRefNfTransf(OfiIndRefNfTransfModel Registro)
        {
            return Ok(new OfiIndRefNfTransfModulo().CriaRegistroOfiIndRefNfTransf(Registro));
        }

        [HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroOfiIndRefNfTransf(OfiIndRefNfTransfEstruturaUpdateModel Registro)
        {
            // The body carries the new data and the identifier of the record to change, and they
            // are passed to the module in that order.
            return Ok(new OfiIndRefNfTransfModulo().AlteraRegistroOfiIndRefNfTransf(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
        }

        [HttpDeleteBeltaro("ExcluiRegistro/{Empresa}/{Revenda}/{TipoTransacao}/{TipoTransacaoNf}", 412)]
        public ActionResult<string> ExcluiRegistroOfiIndRefNfTransf(int Empresa, int Revenda, string TipoTransacao, string TipoTransacaoNf)
        {
            // Both transaction-type strings come straight from the route, so each must be a single
            // URL segment.
            return Ok(new OfiIndRefNfTransfModulo().ExcluiRegistroOfiIndRefNfTransf(Empresa, Revenda, TipoTransacao, TipoTransacaoNf));
        }
    }
}
