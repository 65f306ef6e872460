using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Responses.Geral;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.VW
{
    /// <summary>
    /// Unlike the recall controller, this one uses GET, PUT and DELETE verbs with path parameters
    /// for listing, updating and deleting.
    /// </summary>
    [Route("Fabrica/VW/VwbPpa")]
    [ApiController]
    public class ManutencaoPpaController : MelveLinControllerBase<ManutencaoPpaController>
    {
        private readonly VwbPpaModulo modulo = new VwbPpaModulo();
        private const string rota = "Fabrica/VW/VwbPpa";

        #region Métodos de Acesso ao aquivo VwbPpa

        /// <summary>
        /// Método que obtem a lista de todos os registros no arquivo VwbPpa.
        /// </summary>
        [Infra.Atributos.HttpGetBeltaro("Lista/{empresa}/{revenda}")]
        public ActionResult<List<VwbPpaModel>> ListaRegistrosVwbPpa(int empresa, int revenda)
        {
            // Records are listed per company and reseller, both taken from the path.
            return Ok(modulo.ObterListaVwbPpa(empresa, revenda));
        }

        /// <summary>
        /// Método que obtem um registro específico no arquivo VwbPpa.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("ObtemRegistro")]
        public ActionResult<VwbPpaModel> ObtemRegistroVwbPpa(VwbPpaBaseModel identificador)
        {
            return Ok(modulo.ObterRegistroVwbPpa(identificador));
        }

        /// <summary>
        /// Método que cria um registro no arquivo VwbPpa.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroVwbPpa(VwbPpaModel registro)
        {
            return Ok(modulo.CriaRegistroVwbPpa(registro));
        }

        /// <summary>
        /// Método que atualiza um registro no arquivo VwbPpa.
        /// </summary>
        [Infra.Atributos.HttpPutBeltaro("AlteraRegistro", 412)]
        public ActionResult<string> AlteraRegistroVwbPpa(VwbPpaEstruturaUpdateModel registro)
        {
            return Ok(modulo.AlteraRegistroVwbPpa(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        /// <summary>
        /// Método que deleta um registro no arquivo VwbPpa.
        /// </summary>
        [Infra.Atributos.HttpDeleteBeltaro("ExcluiRegistro/{empresa}/{revenda}/{anoRef}/{mesRef}", 412)]
        public ActionResult<string> ExcluiRegistroVwbPpa(int empresa, int revenda, int anoRef, int mesRef)
        {
            // All four path values must match for the record to be removed.
            return Ok(modulo.ExcluiRegistroVwbPpa(empresa, revenda, anoRef, mesRef));
        }

        /// <summary>
        /// Método que Exporta o registro do arquivo VwbPpa.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("Exportar", 412)]
        public ActionResult<string> Exportar(VwbPpaBaseModel filtro)
        {
            return Ok(modulo.Exportar(filtro));
        }

        /// <summary>
        /// Método que obtém a seleção de Mês no arquivo VwbPpa.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("SelRegistroMes", 412)]
        public ActionResult<SelRegistroListaFixa<SelRegistroListaFixaModel>> SelRegistroMes()
        {
            return Ok(modulo.SelRegistroMes());
        }

        /// <summary>
        /// Imprimir maunteção da ppa
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="usuario"></param>
        /// <returns></returns>
        [Infra.Atributos.HttpPostBeltaro("Imprimir", 412)]
        public ActionResult<byte[]> Imprimir(VwbPpaBaseModel filtro, int usuario)
        {
            // The file name carries the server local time, for example
            // RelatorioManutencaoPpa_-20240105-143000.pdf; the format starts with a dash, so it
            // follows the underscore.
            return new FileResponse(new RelManutencaoPpaModulo().GeraRelatorio(filtro, usuario), $"RelatorioManutencaoPpa_{DateTime.Now:-yyyyMMdd-HHmmss}.pdf", "application/pdf");
        }
        #endregion

    }
}
