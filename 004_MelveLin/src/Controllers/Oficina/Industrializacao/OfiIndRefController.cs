/*
 * Maps routes under Oficina/Industrializacao/OfiIndRef onto OfiIndRefModulo to list, read, create,
 * update and delete records, and to build a selection list of transaction types. Each action
 * creates a new OfiIndRefModulo and returns its result with HTTP 200, so requests share no state
 * through this controller. List and delete take Empresa, Revenda and TipoTransacao from the route.
 * Reads, creates and updates take their keys and data from the posted body.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Industrializacao
{
    [Route("Oficina/Industrializacao/OfiIndRef")]
    [ApiController]
    public class OfiIndRefController : MelveLinControllerBase<OfiIndRefController>
    {
        [HttpGetBeltaro("Lista/{Empresa}/{Revenda}")]
        public ActionResult<List<OfiIndRefModel>> ListaRegistrosOfiIndRef(int Empresa, int Revenda)
        {
            return Ok(new OfiIndRefModulo().ObterListaOfiIndRef(Empresa, Revenda));
        }


        [HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<OfiIndRefModel> ObtemRegistroOfiIndRef(OfiIndRefBaseModel Identificador)
        {
            return Ok(new OfiIndRefModulo().ObterRegistroOfiIndRef(Identificador));
        }


        [HttpPostBeltaro("CriaRegistro")]
        public ActionResult<string> CriaRegistroOfiIndRef(OfiIndRefModel Registro)
        {
            return Ok(new OfiIndRefModulo().CriaRegistroOfiIndRef(Registro));
        }

        [HttpPutBeltaro("AlteraRegistro")]
        public ActionResult<string> AlteraRegistroOfiIndRef(OfiIndRefEstruturaUpdateModel Registro)
        {
            // The update body has two parts, the new data and the identifier of the record to
            // change, and they are passed to the module in that order.
            return Ok(new OfiIndRefModulo().AlteraRegistroOfiIndRef(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
        }

        [HttpDeleteBeltaro("ExcluiRegistro/{Empresa}/{Revenda}/{TipoTransacao}", 412)]
        public ActionResult<string> ExcluiRegistroOfiIndRef(int Empresa, int Revenda, string TipoTransacao)
        {
            return Ok(new OfiIndRefModulo().ExcluiRegistroOfiIndRef(Empresa, Revenda, TipoTransacao, null));
        }


        [HttpGetBeltaro("SelRegistroTipoTransacao/{Empresa}/{Revenda}")]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(int Empresa, int Revenda)
        {
            return Ok(new OfiIndRefModulo().SelRegistroTipoTransacao(Empresa, Revenda));
        }
    }
}
