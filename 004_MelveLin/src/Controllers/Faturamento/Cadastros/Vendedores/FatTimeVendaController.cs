/*
 * Exposes HTTP endpoints for sales teams (Time Venda) and for the link between sellers and those
 * teams. Each action is a thin wrapper that passes its route or body values to one of two module
 * objects and turns the result into a response. Team listing, creation, deletion, update, record
 * selection and member lookup go to FatTimeVendaModulo, while removing and updating a seller's
 * team link go to FatVendedorModulo. Every action catches any exception, asks the shared error
 * manager for a status code and body, and answers with that code, or with 500 when none is given.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.Cadastros.Vendedores
{
    [Route("Faturamento/Cadastros/Vendedores/MntTimeVenda")]
    [ApiController]
    public class FatTimeVendaController : ControllerBase
    {
        /// <summary>
        /// Both module instances are created with the controller, and ASP.NET Core builds a new
        /// controller for each request by default, so each request gets its own pair.
        /// </summary>
        private readonly FatTimeVendaModulo modulo = new FatTimeVendaModulo();
        private readonly FatVendedorModulo moduloFatVendedor = new FatVendedorModulo();

        [AcceptVerbs("GET")]
        [Route("GetTimeVenda/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<FatTimeVendaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatTimeVendaModel>> GetTimeVenda(int empresa, int revenda)
        {
            try
            {
                // Whatever list the module returns is sent as-is with status 200, so an empty list
                // is a 200 with an empty array rather than a 404.
                return Ok(modulo.Get(empresa, revenda));
            }
            catch (Exception err)
            {
                // The error manager decides both the HTTP status and the body, and a null
                // StatusCode falls back to 500, so an error it does not classify still reaches the
                // client as a server error.
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostTimeVenda")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostTimeVenda(FatTimeVendaModel model)
        {
            try
            {
                // The success message is fixed text built here, not anything the module returns,
                // so a 200 only means Insert did not throw.
                modulo.Insert(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Time Venda"));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteTimeVenda/{empresa}/{revenda}/{timeVenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteTimeVenda(int empresa, int revenda, int timeVenda)
        {
            try
            {
                // The team is addressed by the empresa, revenda and timeVenda route values
                // together.
                modulo.Delete(empresa, revenda, timeVenda);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Time Venda"));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("UpdateTimeVenda/{timeVendaOriginal}")]
        [ProducesResponseType(200, Type = typeof(List<FatTimeVendaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UpdateTimeVenda(FatTimeVendaModel model, int timeVendaOriginal)
        {
            try
            {
                // The model comes from the body while timeVendaOriginal comes from the URL, so the
                // module receives the route's team code separately from whatever code the model
                // carries.
                modulo.Update(model, timeVendaOriginal);
                return Ok(string.Format("{0} alterado com sucesso!", "Time Venda"));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteVendedorTimeVenda/{empresa}/{revenda}/{codVendedor}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteVendedorTimeVenda(int empresa, int revenda, int codVendedor)
        {
            try
            {
                // Unlike DeleteTimeVenda, this delete goes to the seller module and is keyed by
                // codVendedor instead of a team code, yet it returns the same success text.
                moduloFatVendedor.DeleteTimeVendaVendedor(empresa, revenda, codVendedor);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Time Venda"));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroTimeVenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTimeVenda(SelRegistroTimeVendaVendedor pfiltro)
        {
            try
            {
                // A POST is used so that the filter object binds from the request body, and the
                // literal true is passed unchanged to SelRegistroVendedor.
                return Ok(modulo.SelRegistroVendedor(pfiltro, true));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutTimeVendaVendedor")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PutTimeVendaVendedor(RequestTimeVendaVendedor model)
        {
            try
            {
                // The try path only ever answers 200, so the 208 and 412 responses declared above
                // can reach the client only through the status the error manager picks for a
                // thrown exception.
                moduloFatVendedor.UpdateTimeVendaVendedor(model);
                return Ok(string.Format("{0} alterado com sucesso!", "Time Venda"));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetTimeVendaVendedor/{empresa}/{revenda}/{timeVenda}")]
        [ProducesResponseType(200, Type = typeof(TimeVendaVendedores))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TimeVendaVendedores> GetTimeVendaVendedor(int empresa, int revenda, int timeVenda)
        {
            try
            {
                // Returns the members of a single team, looked up with the same three route keys
                // that DeleteTimeVenda uses.
                return Ok(modulo.GetTimeVendaVendedores(empresa, revenda, timeVenda));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }
    }
}
