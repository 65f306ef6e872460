/*
 * Serves HTTP endpoints for mão-de-obra records, with the insert, update, delete, read and list
 * actions passing their data to an OfiMaoDeObraModulo field. Read, insert and update failures come
 * back as 400 with the user text that Conexao builds from the exception. Delete and the list query
 * let ExceptionManager pick the status and fall back to 500. Update and delete first ask
 * VerificaBanco whether the code exists for the company and return 400 before any write if it does
 * not. ObterInputVisiveis does not use the module: it reads the dealership's brand and parameters
 * to decide which optional fields the client shows.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [Route("Oficina/Cadastros/MntMaoDeObra")]
    [ApiController]
    public class OfiMaoDeObraController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller for each request by default, so this module instance
        /// is built per request and is not shared across requests through this field.
        /// </summary>
        readonly OfiMaoDeObraModulo modulo = new OfiMaoDeObraModulo();

        [HttpGet("OfiMntMaoDeObra/{empresa}")]
        public ActionResult<OfiMaoDeObraModel> GetMntMaoDeObra(int empresa)
        {
            try
            {
                return Ok(modulo.GetOfiMntMaoDeObra(empresa));
            }
            catch (Exception ex)
            {
                // Every exception, whatever its kind, becomes a 400, and only the message text
                // from RetornaMensagemUsuario tells the caller what failed.
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        [HttpGet("ObterInputVisiveis/{empresa}/{revenda}")]
        public ActionResult<dynamic> ObterInputVisiveis(int empresa, int revenda)
        {
            try
            {
                // All six flags start false, and each is switched on only by its own brand test
                // below, so a marca that matches no branch returns every flag false.
                var usaIntegracaoCrmLANRERIA = false;
                var usaSituacaoReparo = false;
                var usaCodigoKit = false;
                var usaMotivoSituacaoReparo = false;
                var usaNumeroCosRevisaoVW = false;
                var usaCodigoVeiculoExterno = false;

                // Only Marca is used from this dealership lookup, and every test below compares it
                // with ==, which for strings is an exact, case-sensitive match.
                var gerRevendaModulo = new GerRevendaModulo(empresa, revenda);
                var marca = gerRevendaModulo.Marca;

                // RALRETOR, CHRY and JEEP share one parameter lookup. The CRM flag is set only when
                // that parameter is exactly "S"; null or any other value leaves it false.
                if (marca == "RALRETOR" || marca == "CHRY" || marca == "JEEP")
                {
                    var utilizaIntegracaoCrm = new MelveLin.Fabrica.Ralretor.Modulo.LanreriaParametroModulo(empresa, revenda).UtilizaIntegracaoCrm;
                    if (utilizaIntegracaoCrm != null && utilizaIntegracaoCrm == "S")
                    {
                        usaIntegracaoCrmLANRERIA = true;
                    }
                }

                // This brand turns on usaSituacaoReparo, usaCodigoKit and usaMotivoSituacaoReparo
                // together from the brand alone, with no parameter lookup.
                if (gerRevendaModulo.Marca == "TOYO")
                {
                    usaSituacaoReparo = true;
                    usaCodigoKit = true;
                    usaMotivoSituacaoReparo = true;
                }

                if (gerRevendaModulo.Marca == "VW")
                {
                    usaNumeroCosRevisaoVW = true;
                }

                // The && short-circuits, so GmcParametroModulo is created and VerificaEnviaOssGM
                // is queried only when the brand already matches.
                if (marca == "GM" && new MelveLin.Fabrica.GM.Modulo.GmcParametroModulo().VerificaEnviaOssGM(empresa, revenda))
                {
                    usaCodigoVeiculoExterno = true;
                }

                // The response keys come from these anonymous property names, so renaming a
                // property changes the JSON the client receives.
                return Ok(new
                {
                    integracaocrmfca = usaIntegracaoCrmLANRERIA,
                    situacaoreparo = usaSituacaoReparo,
                    codigokit = usaCodigoKit,
                    motivositreparo = usaMotivoSituacaoReparo,
                    cosrevisaovw = usaNumeroCosRevisaoVW,
                    codigoveiculoexterno = usaCodigoVeiculoExterno
                });
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }


        [HttpPost("SelRegistroSelecaoId")]
        public SelRegistro SelRegistroSelecaoId(MelveLin.Fabrica.Ralretor.Modulo.LanreriaTabelasApiModulo pFiltro)
        {
            // The request body is bound into a LanreriaTabelasApiModulo used only as the filter
            // for a fresh instance, and execute() runs on the returned SelRegistro before it is
            // serialized. Exceptions here are not wrapped in a 400 as in the other actions.
            var sp = new MelveLin.Fabrica.Ralretor.Modulo.LanreriaTabelasApiModulo();
            SelRegistro result = sp.SelRegistroSelecaoId(pFiltro);
            result.execute();
            return result;
        }

        [HttpPost("InserirOfiMntMaoDeObra")]
        public ActionResult PostMntMaoDeObra(OfiMaoDeObraModel model)
        {
            try
            {
                modulo.PostOfiMntMaoDeObra(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção da Mão-De-Obra"));
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        [HttpPut("AlterarOfiMntMaoDeObra")]
        public ActionResult PutMntMaoDeObra(OfiMaoDeObraUpdate model)
        {
            // MaoDeObraUpdate is the key both checked here and handed to PutOfiMntMaoDeObra to
            // select the record. This check sits outside the try, so an exception from it is not
            // turned into the 400 message below.
            if (!modulo.VerificaBanco(model.Empresa, model.MaoDeObraUpdate))
            {
                return StatusCode(400, "Erro ao identificar o campo Código " + model.MaoDeObraUpdate);
            }

            try
            {
                modulo.PutOfiMntMaoDeObra(model, model.MaoDeObraUpdate);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção da Mão-De-Obra"));
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        /// <summary>
        /// Deleta um registro da tabela ofimaodeobra utilizando o modelo
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        /// <response code="200">OK</response>
        /// <response code="412">Retorna mensagem de aviso ao usuário</response>
        /// <response code="500">Mensagem de erro da exception</response>
        [HttpPost("DeletarOfiMntMaoDeObra")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult DeleteMntMaoDeObra(OfiMaoDeObraModel model)
        {
            // The record is identified by Empresa and Maodeobra from the posted model. An unknown
            // code returns 400 and DeleteOfiMntMaoDeObra is never called.
            if (!modulo.VerificaBanco(model.Empresa, model.Maodeobra))
            {
                return StatusCode(400, "Erro ao identificar o campo Código " + model.Maodeobra);
            }

            try
            {
                modulo.DeleteOfiMntMaoDeObra(model.Empresa, model.Maodeobra);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção da Mão-De-Obra"));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro supplies both the status and the body. When its StatusCode
                // is null, the response uses 500.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpGet("ValidaCheckCosRevisaoVW/{maodeobra}")]
        public ActionResult<dynamic> ValidaCheckCosRevisaoVW(string maodeobra)
        {
            try
            {
                // Only the maodeobra code from the route drives this lookup, with no company, and
                // the result is returned under the key statusedicao.
                var result = modulo.BuscaStatusEdicaoCosRevisaoVW(maodeobra);
                return Ok(new { statusedicao = result });
            }
            catch (Exception ex)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, msg);
            }
        }

        /// <summary>
        /// Retorna a lista de OfiMaoDeObra a partir do modelo de request
        /// </summary>
        /// <param name="request">Request de chaves para consulta</param>
        /// <returns></returns>
        /// <response code="200"></response>
        /// <response code="500"></response>
        [HttpPost]
        [Route("ObterListaOfiMaodeObra")]
        [ProducesResponseType(200, Type = typeof(List<OfiMaoDeObraModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiMaoDeObraModel>> ObterListaOfiMaoDeObra(OfiMaoDeObraModelRequest request)
        {
            try
            {
                // The request's keys go straight to ObterListaOfiMaoDeobra, and its list is the
                // 200 body as returned.
                return Ok(modulo.ObterListaOfiMaoDeobra(request));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

    }
}
