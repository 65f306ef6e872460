/*
 * Exposes list, read, create, update, bulk-update and delete endpoints under
 * Faturamento/FatParcelasPagtoEspecial. Each action forwards its input to a single module instance
 * and wraps the module's return value in a 200 result. Every action passes null as the module's
 * final argument.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulos;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento
{
    [Route("Faturamento/FatParcelasPagtoEspecial")]
    [ApiController]
    public class FatParcelasPagtoEspecialController : MelveLinControllerBase<FatParcelasPagtoEspecialController>
    {
        #region Atributos

        private const string rota = "Faturamento/FatParcelasPagtoEspecial";
        /// <summary>
        /// Created with the controller and used by all six actions; readonly keeps the reference
        /// fixed for the controller's lifetime.
        /// </summary>
        private readonly MelveLin.Faturamento.Modulos.FatParcelasPagtoEspecialModulo modulo = new MelveLin.Faturamento.Modulos.FatParcelasPagtoEspecialModulo();

        #endregion

        #region Métodos

        /// <summary>
        /// Unlike the parameter controller, these actions have no try/catch. Error handling is left
        /// to the base controller and the Beltaro HTTP attributes, which declare MensagemDoUsuario
        /// as the user-message status.
        /// </summary>
        [HttpGetBeltaro("Lista/{Empresa}", (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        public ActionResult<List<FatParcelasPagtoEspecialModel>> ListaRegistrosFatParcelasPagtoEspecial(int Empresa)
        {
            // Lists by Empresa alone; no Condicao or Parcela filter is applied here.
            return Ok(modulo.ObterListaFatParcelasPagtoEspecial(Empresa, null));
        }

        /// <summary>
        /// A POST that carries the identifier in the body even though it only reads; the reply is
        /// typed as a list, not a single model.
        /// </summary>
        [HttpPostBeltaro("ObtemRegistro", (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        public ActionResult<List<FatParcelasPagtoEspecialModel>> ObtemRegistroFatParcelasPagtoEspecial(FatParcelasPagtoEspecialBaseModel Identificador)
        {
            return Ok(modulo.ObterRegistroFatParcelasPagtoEspecial(Identificador, null));
        }

        [HttpPostBeltaro("CriaRegistro", (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        public ActionResult<string> CriaRegistroFatParcelasPagtoEspecial(FatParcelasPagtoEspecialModel Registro)
        {
            // Returns whatever string the module produces as the body, rather than a fixed message
            // as the parameter controller does.
            return Ok(modulo.CriaRegistroFatParcelasPagtoEspecial(Registro, null));
        }

        [HttpPutBeltaro("AlteraRegistro", (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        public ActionResult<string> AlteraRegistroFatParcelasPagtoEspecial(FatParcelasPagtoEspecialEstruturaUpdateModel Registro)
        {
            // The update body bundles the new data with the identifier of the record to change;
            // they go to the module as separate arguments, new data first.
            return Ok(modulo.AlteraRegistroFatParcelasPagtoEspecial(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
        }

        [HttpPutBeltaro("AlteraLista", (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        public ActionResult<string> AlteraListaFatParcelasPagtoEspecial(FatParcelasPagtoEspecialAlteraListaModel Registro)
        {
            return Ok(modulo.AlteraListaFatParcelasPagtoEspecial(Registro, null));
        }

        /// <summary>
        /// All three route segments must be integers; together they identify the record passed to
        /// the module for removal.
        /// </summary>
        [HttpDeleteBeltaro("ExcluiRegistro/{Empresa}/{Condicao}/{Parcela}", (int)ExceptionManager.ExceptionManager.StatusCodeDeErro.MensagemDoUsuario)]
        public ActionResult<string> ExcluiRegistroFatParcelasPagtoEspecial(int Empresa, int Condicao, int Parcela)
        {
            return Ok(modulo.ExcluiRegistroFatParcelasPagtoEspecial(Empresa, Condicao, Parcela, null));
        }

        #endregion

    }
}
