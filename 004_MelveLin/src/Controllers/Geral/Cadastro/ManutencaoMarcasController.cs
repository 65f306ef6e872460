/*
 * Serves brand records under the "Cadastro" prefix: listing brands, reading a brand logo as
 * Base64, inserting, updating the fields or the logo, and deleting. Every action delegates to
 * ManutencaoMarcasModulo inside the same try/catch. In the catch,
 * ExceptionManager.RetornaMensagemDeErro turns the exception into a status and a body, and 500 is
 * used when it supplies no status. The read actions fill the public dataSet property and then map
 * table 0 to models. The write actions turn nullable fields into strings before calling the
 * module.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Modulos.Geral.Cadastro;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using System.Text.Json;

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Cadastro")]
    [ApiController]
    public class ManutencaoMarcasController : ControllerBase
    {
        private ManutencaoMarcasModulo marcas = new ManutencaoMarcasModulo();
        /// <summary>
        /// Holds the last DataSet loaded by an action. A controller instance serves one request by
        /// default, so this value is not shared between requests.
        /// </summary>
        public System.Data.DataSet dataSet { get; private set; }

        [Route("ManutencaoMarcas")]
        [HttpGet]
        [ProducesResponseType(typeof(ManutencaoMarcasModels[]), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ManutencaoMarcasModels[]> Get()
        {
            try
            {
                // Every TryParse in the loop writes to these variables. After a failed parse they
                // hold a default value, which the ternaries discard in favour of null.
                int countable;
                char countableChar;

                dataSet = marcas.GetMarcas();                

                var marcas_listaMarcasModels = new ManutencaoMarcasModels[dataSet.Tables[0].Rows.Count];

                for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
                {
                    marcas_listaMarcasModels[i] = new ManutencaoMarcasModels();
                    marcas_listaMarcasModels[i].marca = dataSet.Tables[0].Rows[i]["MARCA"].ToString();
                    marcas_listaMarcasModels[i].nomeMarca = dataSet.Tables[0].Rows[i]["NOME_MARCA"].ToString();

                    marcas_listaMarcasModels[i].marcaSiga = Int32.TryParse(dataSet.Tables[0].Rows[i]["MARCA_SIGA"].ToString(), out countable) == true ? countable : (int?)null;
                    marcas_listaMarcasModels[i].marcaWebMotors = Int32.TryParse(dataSet.Tables[0].Rows[i]["MARCA_WEBMOTORS"].ToString(), out countable) == true ? countable : (int?)null;
                    // Char.TryParse succeeds only for text of exactly one character. So "S" gives
                    // 'S', while "SN" or the empty text from a database null gives null.
                    marcas_listaMarcasModels[i].sistematica = Char.TryParse(dataSet.Tables[0].Rows[i]["SISTEMATICA"].ToString(), out countableChar) == true ? countableChar : (char?)null;
                    marcas_listaMarcasModels[i].codigoEstoqueVeicMMC = Int32.TryParse(dataSet.Tables[0].Rows[i]["CODIGO_ESTOQUEVEIC_MMC"].ToString(), out countable) == true ? countable : (int?)null;
                    marcas_listaMarcasModels[i].idMarcaH3S = dataSet.Tables[0].Rows[i]["ID_MARCA_H3S"].ToString();
                    marcas_listaMarcasModels[i].inativa = Char.TryParse(dataSet.Tables[0].Rows[i]["INATIVA"].ToString(), out countableChar) == true ? countableChar : (char?)null;
                    marcas_listaMarcasModels[i].codigoABRAC = dataSet.Tables[0].Rows[i]["CODIGO_ABRAC"].ToString();
                    marcas_listaMarcasModels[i].codigoMarcaRalretor = dataSet.Tables[0].Rows[i]["COD_MARCA_RALRETOR"].ToString();
                }
                return marcas_listaMarcasModels;
            }
            catch (Exception ex)
            {
                var mensagen = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The mapped StatusCode is nullable; when it is null the response uses 500,
                // matching the declared error response type.
                return StatusCode(mensagen.StatusCode ?? 500, mensagen.Value);
            }
        }

        [Route("ManutencaoMarcasLogoMarca/{Marca}")]
        [HttpGet]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> GetLogoMarca(string Marca)
        {
            try
            {
                dataSet = marcas.GetLogoMarca(Marca);
                var logoMarca = new LogoMarca();
                // Only the first row is read. A missing row throws an index exception, and a
                // database null in LOGO_MARCA fails the byte-array cast; both end in the catch
                // below.
                logoMarca.logoMarca = (byte[])dataSet.Tables[0].Rows[0]["LOGO_MARCA"];

                // The raw bytes are sent as Base64 text, which uses four characters for every
                // three bytes; for example, a 3-byte logo becomes a 4-character string.
                string imageBase64 = Convert.ToBase64String(logoMarca.logoMarca);

                return Ok(imageBase64);
            }
            catch (Exception ex)
            {
                var mensagen = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagen.StatusCode ?? 500, mensagen.Value);
            }
        }

        [Route("ManutencaoMarcas")]
        [HttpPost]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult Post(ManutencaoMarcasModels marca)
        {
            try
            {
                // The insert upper-cases the code, the name and the two single-character flags;
                // for example, sistematica 's' is sent as "S". A null marca or nomeMarca throws
                // NullReferenceException, which the catch maps like any other error. Absent
                // nullable numbers become null strings through the ?. operator.
                marcas.PostMarcas(marca.marca.ToUpper(),
                                  marca.nomeMarca.ToUpper(),
                                  marca.marcaSiga?.ToString(),
                                  marca.marcaWebMotors?.ToString(),
                                  marca.sistematica?.ToString().ToUpper(),
                                  marca.codigoEstoqueVeicMMC?.ToString(),
                                  marca.idMarcaH3S,
                                  marca.inativa?.ToString().ToUpper(),
                                  marca.codigoABRAC,
                                  marca.codigoMarcaRalretor);                

                return Ok(String.Format("{0} inserido(a) com sucesso!", "Marca"));
            }
            catch (Exception ex)
            {
                var mensagen = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagen.StatusCode ?? 500, mensagen.Value);
            }
        }


        [Route("ManutencaoMarcasLogoMarca")]
        [HttpPut]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> PutLogoMarca(LogoMarca marca)
        {
            try
            {
                // Only the path text and the brand code are passed on; loading and storing the
                // image happens in the module.
                marcas.PutLogoMarca(marca.caminho, marca.marca);

                return Ok(String.Format("{0} alterado com sucesso!", "Logo Marca"));
            }
            catch (Exception ex)
            {
                var mensagen = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagen.StatusCode ?? 500, mensagen.Value);
            }
        }

        [Route("ManutencaoMarcas")]
        [HttpPut]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> Put(ManutencaoMarcasModels marca)
        {
            try
            {
                // Unlike the insert, the update does not upper-case the code, name or flags, so
                // they reach the module in the case the client sent.
                marcas.PutMarcas(marca.marca,
                                  marca.nomeMarca,
                                  marca.marcaSiga?.ToString(),
                                  marca.marcaWebMotors?.ToString(),
                                  marca.sistematica?.ToString(),
                                  marca.codigoEstoqueVeicMMC?.ToString(),
                                  marca.idMarcaH3S,
                                  marca.inativa?.ToString(),
                                  marca.codigoABRAC,
                                  marca.codigoMarcaRalretor);

                return Ok(String.Format("{0} alterado com sucesso!", "Marca"));
            }
            catch (Exception ex)
            {
                var mensagen = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagen.StatusCode ?? 500, mensagen.Value);
            }
        }

        [Route("ManutencaoMarcas/{Marca}")]
        [HttpDelete]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> Delete(string Marca)
        {
            try
            {
                // The brand code comes straight from the route segment and is passed to the module
                // unchanged.
                marcas.DeleteMarcas(Marca);                

                return Ok(String.Format("{0} excluído(s) com sucesso!", "Marca"));
            }
            catch (Exception ex)
            {
                var mensagen = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagen.StatusCode ?? 500, mensagen.Value);
            }
        }
    }
}
