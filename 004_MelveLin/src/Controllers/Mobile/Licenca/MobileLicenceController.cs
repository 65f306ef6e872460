/*
 * Serves the mobile licence area: reading licence data, importing or renewing a licence, adding,
 * pairing and deleting devices, photo conversion, data sync and a model mapping. Every action
 * delegates to one MobileLicenceModulo. Actions whose module call yields no result answer with a
 * fixed true, so a failure shows up only as an exception thrown from the module.
 */
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Mobile.Licenca
{
    [Route("Mobile/Licence")]
    [ApiController]
    public class MobileLicenceController : MelveLinControllerBase<MobileLicenceController>
    {
        private readonly MobileLicenceModulo modulo = new();

        [HttpGetBeltaro("")]
        public ActionResult<MobileLicenceResponse> Obter()
        {
            return Ok(modulo.ObterDados());
        }

        [HttpPostBeltaro("ConverteFotos")]
        public ActionResult<bool> ConverteFotos()
        {
            return Ok(modulo.ConverteFotos());
        }

        [HttpPostBeltaro("Licenca/Importar", 412)]
        [Consumes("multipart/form-data")]
        public async Task<ActionResult<bool>> ImportarLicenca()
        {
            // GetForm is awaited with the name Licenca, and only then is its result handed to the
            // import. True is returned only if ImportarLicenca returns without throwing.
            modulo.ImportarLicenca(await GetForm("Licenca"));
            return Ok(true);
        }

        [HttpGetBeltaro("Licenca/Renovar/{CodigoSeguranca}", 412)]
        public ActionResult<bool> RenovarLicenca(string CodigoSeguranca)
        {
            // The security code taken from the URL path goes to ObterLicenca, and any result is
            // discarded. The caller learns only that no exception occurred.
            modulo.ObterLicenca(CodigoSeguranca);
            return Ok(true);
        }

        [HttpPostBeltaro("Dispositivo", 412)]
        public ActionResult<string> InsereDispositivo(MobileLicenceDispositivoRequest parametros)
        {
            // Only the Alias from the request reaches the module, and the string the module
            // returns becomes the response body.
            return Ok(modulo.InsereDispositivo(parametros.Alias));
        }

        [HttpDeleteBeltaro("Dispositivo/{Id}")]
        public ActionResult<bool> DeletaDispositivo(int Id)
        {
            modulo.DeletaDispositivo(Id);
            return Ok(true);
        }

        [HttpPostBeltaro("Dispositivo/Parear")]
        public ActionResult<bool> ParearDispositivo(MobileLicenceDispositivoParearRequest parametros)
        {
            // Pairing needs both the device Id and the PinTemp from the request body. Both are
            // passed in that order.
            modulo.ParearDispositivo(parametros.Id, parametros.PinTemp);
            return Ok(true);
        }

        [HttpPostBeltaro("SincronizaDados", 412)]
        public ActionResult<bool> SincronizaDados()
        {
            modulo.SincronizaDados();
            return Ok(true);
        }

        /// <summary>
        /// GET and POST both use the Modelo route and are told apart only by the HTTP verb. This
        /// GET reads the mapping and the POST below saves it.
        /// </summary>
        [HttpGetBeltaro("Modelo")]
        public ActionResult<MobileLicenceDeParaModeloResponse> ObterDeParaModelo()
        {
            return Ok(modulo.ObterDeParaModelo());
        }

        [HttpPostBeltaro("Modelo")]
        public ActionResult<bool> AtualizaDeParaModelos(MobileLicenceDeParaModeloRequest parametros)
        {
            modulo.AtualizaDeParaModelo(parametros);
            return Ok(true);
        }
    }
}
