using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Fabrica.VW.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.VW
{
    /// <summary>
    /// This controller relies on the project base class and the Beltaro attributes for error
    /// handling, so its actions have no try/catch of their own.
    /// </summary>
    [Route("Fabrica/VW/ManutencaoCampanhasRecall")]
    [ApiController]
    public class ManutencaoCampanhasRecallController : MelveLinControllerBase<ManutencaoCampanhasRecallController>
    {
        /// <summary>
        /// The module is created once per controller instance, which ASP.NET Core makes per
        /// request.
        /// </summary>
        private readonly VwbRecallModulo modulo = new VwbRecallModulo();
        private const string rota = "Fabrica/VW/ManutencaoCampanhasRecall";

        #region Métodos de Acesso ao aquivo VwbRecall

        /// <summary>
        /// Método que obtem a lista de todos os registros no arquivo VwbRecall.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("Lista")]
        public ActionResult<List<VwbRecallModel>> ListaRegistrosVwbRecall(int empresa)
        {
            // empresa is a simple int on a POST, so it binds from the query string, not the body.
            return Ok(modulo.ObterListaVwbRecall(empresa));
        }

        /// <summary>
        /// Método que obtem um registro específico no arquivo VwbRecall.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<VwbRecallModel> ObtemRegistroVwbRecall(VwbRecallBaseModel identificador)
        {
            return Ok(modulo.ObterRegistroVwbRecall(identificador));
        }

        /// <summary>
        /// Método que cria um registro no arquivo VwbRecall.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroVwbRecall(VwbRecallModel registro)
        {
            return Ok(modulo.CriaRegistroVwbRecall(registro));
        }

        /// <summary>
        /// Método que update um registro no arquivo VwbRecall.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroVwbRecall(VwbRecallEstruturaUpdateModel registro)
        {
            // The update model carries both the new data and the key of the record to change, so
            // the key itself can be altered in one call.
            return Ok(modulo.AlteraRegistroVwbRecall(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        /// <summary>
        /// Método que deleta um registro no arquivo VwbRecall.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("ExcluiRegistro", 412)]
        public ActionResult<string> ExcluiRegistroVwbRecall(VwbRecallBaseModel registro)
        {
            return Ok(modulo.ExcluiRegistroVwbRecall(registro));
        }

        /// <summary>
        /// Returns the fixed list of campaign types with string codes for selection fields; it
        /// takes no input.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("SelRegistroTipoCampanha", 412)]
        public ActionResult<Utils.CNPComponentes.SelRegistroListaFixa<Utils.CNPComponentes.SelRegistroListaFixaStringCodigoModel>> SelRegistroTipoCampanha()
        {
            return Ok(modulo.SelRegistroTipoCampanha());
        }

        #endregion

    }
}
