/*
 * Exposes the Braritia integration operations under the BraritiaIntegration route. Each action
 * takes empresa and revenda plus the arguments of its operation, passes them unchanged to one
 * shared BraritiaJobcardModulo, and wraps whatever the module returns in a 200 OK. The controller
 * itself does no validation, paging arithmetic or error handling, and it catches nothing, so any
 * exception from the module leaves the action as it is. Every action is registered through
 * HttpPostBeltaro with the same single enabled version, TMA_6_1_2.
 */
using MelveLin.DTO.Models.Fabrica.Braritia;
using MelveLin.Fabrica.Braritia.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Braritia
{
    /// <summary>
    /// Prefix joined to each action's own template, so getVehicle, for example, is reached under
    /// BraritiaIntegration.
    /// </summary>
    [Route("BraritiaIntegration")]
    [ApiController]
    public class BraritiaJobcardController : MelveLinControllerBase<BraritiaJobcardController>
    {
        private const string rota = "BraritiaIntegration";

        /// <summary>
        /// Holds all the operation logic and database work. It is built in the constructor from the
        /// injected context, so every call this controller instance makes goes through that one
        /// context.
        /// </summary>
        private readonly BraritiaJobcardModulo modulo;

        public BraritiaJobcardController(IMelveLinDbContext dbContext)
        {
            this.modulo = new BraritiaJobcardModulo(dbContext);
        }

        /// <summary>
        /// Each action lists only TMA_6_1_2 as its enabled version. Enabling another version means
        /// editing every attribute in this class one by one.
        /// </summary>
        [HttpPostBeltaro("getVehicle", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<getVehicleResponseDto> GetVehicle(int empresa, int revenda, string sapCode, string vehicleID)
        {
            return Ok(modulo.GetVehicle(empresa: empresa, revenda: revenda, sapCode: sapCode, vehicleID: vehicleID));
        }

        [HttpPostBeltaro("getEmployeeData", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<getEmployeeDataResponseDto> GetEmployeeData(int empresa, int revenda, string sapCode, string fromDate, string toDate)
        {
            // fromDate and toDate reach the module as raw strings. Parsing them, and rejecting bad
            // formats, is left entirely to the module.
            return Ok(modulo.GetEmployeeData(empresa: empresa, revenda: revenda, sapCode: sapCode, fromDate: fromDate, toDate: toDate));
        }
  
        [HttpPostBeltaro("getCustomer", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<getCustomerResponseDto> GetCustomer(int empresa, int revenda, string locationID, string dealerManagementSystemID)
        {
            // The last two arguments are positional after named ones. This compiles only because
            // the named arguments sit in their own positions. If the module's parameter order
            // changed, locationID and dealerManagementSystemID could bind to the wrong parameters
            // without any error.
            return Ok(modulo.GetCustomer(empresa: empresa, revenda: revenda, locationID, dealerManagementSystemID));
        }

        /// <summary>
        /// Both pageNumber and limit come with a companion Specified flag. The pairs are forwarded
        /// as they are, and deciding which value counts when its flag is false is the module's job.
        /// </summary>
        [HttpPostBeltaro("getOperationsMaster", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<getOperationsMasterResponseDto> GetOperationsMaster(int empresa, int revenda, string sapCode, string fromDate, string toDate, int pageNumber, bool pageNumberSpecified, int limit, bool limitSpecified)
        {
            return Ok(modulo.GetOperationsMaster(empresa: empresa, revenda: revenda, sapCode: sapCode, fromDate: fromDate, toDate: toDate, pageNumber: pageNumber, pageNumberSpecified: pageNumberSpecified, limit: limit, limitSpecified: limitSpecified));
        }

        [HttpPostBeltaro("isAlive", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<string> IsAlive(int empresa, int revenda)
        {
            return Ok(modulo.IsAlive(empresa: empresa, revenda: revenda));
        }

        /// <summary>
        /// Takes the same filters as the paged listings plus a type string, but no pageNumber,
        /// since the module answers with a page count rather than a page.
        /// </summary>
        [HttpPostBeltaro("getPageNumber", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<getPageNumberResponseDto> GetPageNumber(int empresa, int revenda, string sapCode, string fromDate, string toDate, string type, int limit, bool limitSpecified)
        {
            return Ok(modulo.GetPageNumber(empresa: empresa, revenda: revenda, sapCode: sapCode, fromDate: fromDate, toDate: toDate, type: type, limit: limit, limitSpecified: limitSpecified));
        }

        /// <summary>
        /// Under ApiController inference, complex parameters such as this parts array are bound
        /// from the request body. Simple ones like sapCode come from the route or query string.
        /// </summary>
        [HttpPostBeltaro("getPartsAvailability", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<getPartsAvailabilityResponseDto> GetPartsAvailability(int empresa, int revenda, string sapCode, parts[] parts)
        {
            return Ok(modulo.GetPartsAvailability(empresa: empresa, revenda: revenda, sapCode: sapCode, parts: parts));
        }

        [HttpPostBeltaro("isAppointmentInUse", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<isAppointmentInUseResponseDto> IsAppointmentInUse(int empresa, int revenda, bookingDto booking)
        {
            return Ok(modulo.IsAppointmentInUse(empresa: empresa, revenda: revenda, booking: booking));
        }

        [HttpPostBeltaro("getPartsMaster", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<getPartsMasterResponseDto> GetPartsMaster(int empresa, int revenda, string sapCode, string fromDate, string toDate, int pageNumber, bool pageNumberSpecified, int limit, bool limitSpecified)
        {
            return Ok(modulo.GetPartsMaster(empresa: empresa, revenda: revenda, sapCode: sapCode, fromDate: fromDate, toDate: toDate, pageNumber: pageNumber, pageNumberSpecified: pageNumberSpecified, limit: limit, limitSpecified: limitSpecified));
        }

        [HttpPostBeltaro("getShifts", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<getShiftsResponseDto> GetShifts(int empresa, int revenda, string sapCode)
        {
            return Ok(modulo.GetShifts(empresa: empresa, revenda: revenda, sapCode: sapCode));
        }

        [HttpPostBeltaro("getSyncCustomers", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<getSyncCustomersResponseDto> GetSyncCustomers(int empresa, int revenda, string sapCode, string fromDate, string toDate, int pageNumber, bool pageNumberSpecified, int limit, bool limitSpecified)
        {
            return Ok(modulo.GetSyncCustomers(empresa: empresa, revenda: revenda, sapCode: sapCode, fromDate: fromDate, toDate: toDate, pageNumber: pageNumber, pageNumberSpecified: pageNumberSpecified, limit: limit, limitSpecified: limitSpecified));
        }

        /// <summary>
        /// The whole UpsertOrderRequest body is handed over. Nothing is checked here, not even
        /// whether it is null.
        /// </summary>
        [HttpPostBeltaro("upsertOrder", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<upsertOrderResponseDto> UpsertOrder(int empresa, int revenda, UpsertOrderRequest request)
        {
            return Ok(modulo.UpsertOrder(empresa: empresa, revenda: revenda, request: request));
        }

        [HttpPostBeltaro("getSyncVehicles", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<getSyncVehiclesResponseDto> GetSyncVehicles(int empresa, int revenda, string sapCode, string fromDate, string toDate, int pageNumber, bool pageNumberSpecified, int limit, bool limitSpecified)
        {
            return Ok(modulo.GetSyncVehicles(empresa: empresa, revenda: revenda, sapCode: sapCode, fromDate: fromDate, toDate: toDate, pageNumber: pageNumber, pageNumberSpecified: pageNumberSpecified, limit: limit, limitSpecified: limitSpecified));
        }

        /// <summary>
        /// The response type is the same jobStatusDto the caller posted, as produced by the module.
        /// </summary>
        [HttpPostBeltaro("postSpellTime", versoesHabilitadas: new[] { (int)Versao.TMA_6_1_2 })]
        public ActionResult<jobStatusDto> PostSpellTime(int empresa, int revenda, string sapCode, jobStatusDto jobStatus)
        {
            return Ok(modulo.PostSpellTime(empresa: empresa, revenda: revenda, sapCode: sapCode, jobStatus: jobStatus));
        }
    }
}
