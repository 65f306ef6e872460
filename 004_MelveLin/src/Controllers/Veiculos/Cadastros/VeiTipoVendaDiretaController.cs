/*
 * Exposes read, insert, update and delete endpoints for tipo de venda direta records of an
 * empresa, delegating each to the controller's VeiTipoVendaDiretaModulo field. Any exception
 * inside the try blocks becomes a 400 whose body is the text from
 * Conexao.GetInstance().RetornaMensagemUsuario. Updates and deletes first ask the module, through
 * VerificaBanco, whether the record can be identified.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace MelveLin.Controllers.Veiculos.Cadastros
{
    [Route("Veiculos/Cadastros/TipoVendaDireta")]
    [ApiController]
    public class VeiTipoVendaDiretaController : ControllerBase
    {
        VeiTipoVendaDiretaModulo modulo = new VeiTipoVendaDiretaModulo();

        [HttpGet]
        [Route("GetVeiTipoVendaDireta/{Empresa}")]
        public ActionResult GetVeiTipoVendaDireta(int Empresa)
        {
            try
            {
                return Ok(modulo.GetVeiTipoVendaDireta(Empresa));
            }
            catch (Exception ex)
            {
                // Unlike the tipo retorno endpoints, errors here become 400 whatever the exception
                // is, with an empty string as the second argument.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpPost]
        [Route("PostVeiTipoVendaDireta")]
        public ActionResult PostVeiTipoVendaDireta(VeiTipoVendaDiretaModel model)
        {
            try
            {
                modulo.PostVeiTipoVendaDireta(model);

                return this.Ok(string.Format("{0} inserido(a) com sucesso!", "Tipo de Venda Direta"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpPut]
        [Route("PutVeiTipoVendaDireta/{TipoVendaVd}")]
        public ActionResult PutVeiTipoVendaDireta(VeiTipoVendaDiretaModel model, string TipoVendaVd)
        {
            // The check runs before the try. A false result returns a fixed 400 text without
            // calling the update, and an exception thrown by the check itself is not converted by
            // the catch below.
            if (modulo.VerificaBanco(model.Empresa, TipoVendaVd) == false)
            {
                return BadRequest("Erro ao identificar a informação");
            }

            try
            {
                // The route's TipoVendaVd is passed alongside the model, while the check above
                // uses the model's Empresa, so both sources feed the update.
                modulo.PutVeiTipoVendaDireta(model, TipoVendaVd);
                return this.Ok(string.Format("{0} alterado com sucesso!", "Tipo de Venda Direta"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpDelete]
        [Route("DeleteVeiTipoVendaDireta/{Empresa}/{TipoVendaVd}")]
        public ActionResult DeleteVeiTipoVendaDireta(int Empresa, string TipoVendaVd)
        {
            // This is the same guard as the update: the route's Empresa and TipoVendaVd must pass
            // VerificaBanco before deletion is attempted, and exceptions from the check bypass the
            // catch.
            if (modulo.VerificaBanco(Empresa, TipoVendaVd) == false)
            {
                return BadRequest("Erro ao identificar a informação");
            }

            try
            {
                modulo.DeleteVeiTipoVendaDireta(Empresa, TipoVendaVd);
                return this.Ok(string.Format("{0} excluído(s) com sucesso!", "Tipo de Venda Direta"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }
    }
}
