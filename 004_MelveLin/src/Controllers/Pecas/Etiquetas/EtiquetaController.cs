/*
 * Exposes create, read, update and delete endpoints for layouts (EtqLayoutCapa) and their data
 * rows (EtqLayoutDados), plus print and preview generation. All of this is delegated to a single
 * EtqEtiquetasModulo held by the controller. Most actions just forward route values or the request
 * body to the module and wrap its result in a 200. A layout is addressed by IdLayout alone, while
 * a data row needs both IdLayout and IdDado. The preview actions chain two module calls: first
 * they produce the print output for a layout, or for a layout combined with a stock item, and then
 * they render that output into a PNG stream that is returned as a file.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using System.IO;

namespace MelveLin.Controllers.Pecas.Etiquetas
{
    /// <summary>
    /// Routes are taken from the Beltaro verb attributes on each action, under the "Pecas" prefix;
    /// this file's actions carry no try/catch, so error handling is left to the base class or
    /// pipeline.
    /// </summary>
    [Route("Pecas")]
    [ApiController]
    public class EtiquetaController : MelveLinControllerBase<EtiquetaController>
    {
        
		#region Variáveis privadas
		
		/// <summary>
		/// One module instance is created with each controller instance and serves every action on
		/// it. ASP.NET Core creates controllers per request by default, so the module is not shared
		/// between requests.
		/// </summary>
		private readonly EtqEtiquetasModulo modulo = new EtqEtiquetasModulo();
		
		private const string rota = "Pecas";
		
		#endregion

		#region Métodos HTTP

        [HttpGetBeltaro("CamposEtiquetas/Lista")]
        public ActionResult<List<CamposEtiquetasModel>> ListaCamposEtiquetas()
        {
            return Ok(modulo.ObterListaCampos());
        }
        
        [HttpGetBeltaro("EtqLayoutCapa/Lista")]
        public ActionResult<List<EtqLayoutCapaModel>> ListaRegistrosEtqLayoutCapa()
        {
            return Ok(modulo.ObterListaEtqLayoutCapa());
        }
        
        [HttpPostBeltaro("EtqLayoutCapa/ObtemRegistro")]
        public ActionResult<EtqLayoutCapaModel> ObtemRegistroEtqLayoutCapa(EtqLayoutCapaBaseModel identificador)
        {
            // The identifier body is passed whole to the module, which returns the matching layout
            // record.
            return Ok(modulo.ObterRegistroEtqLayoutCapa(identificador));
        }
        
        [HttpPostBeltaro("EtqLayoutCapa/CriaRegistro")]
        public ActionResult<string> CriaRegistroEtqLayoutCapa(EtqLayoutCapaModel registro)
        {
            return Ok(modulo.CriaRegistroEtqLayoutCapa(registro));
        }
        
        [HttpPutBeltaro("EtqLayoutCapa/AlteraRegistro")]
        public ActionResult<string> AlteraRegistroEtqLayoutCapa(EtqLayoutCapaEstruturaUpdateModel registro)
        {
            // The update body bundles the new values with the key of the record to change. The
            // module receives the new data first and the identifier second.
            return Ok(modulo.AlteraRegistroEtqLayoutCapa(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }
        
        [HttpDeleteBeltaro("EtqLayoutCapa/ExcluiRegistro/{IdLayout}")]
        public ActionResult<string> ExcluiRegistroEtqLayoutCapa(int IdLayout)
        {
            // The layout to delete comes only from the route segment, and the module's string
            // result is returned as is.
            return Ok(modulo.ExcluiRegistroEtqLayoutCapa(IdLayout));
        }
        
        [HttpPostBeltaro("EtqLayoutCapa/DuplicarRegistro/{IdLayout}")]
        public ActionResult<string> DuplicaRegistroEtqLayoutCapa(int IdLayout)
        {
            // Duplication is a POST whose only input is the IdLayout route segment. No request
            // body is read.
            return Ok(modulo.DuplicaRegistroEtqLayoutCapa(IdLayout));
        }
        
        [HttpGetBeltaro("EtqLayoutDados/Lista/{IdLayout}")]
        public ActionResult<List<EtqLayoutDadosModel>> ListaRegistrosEtqLayoutDados(int IdLayout)
        {
            // Data rows are listed per layout, so the route IdLayout restricts the result to that
            // layout's rows.
            return Ok(modulo.ObterListaEtqLayoutDados(IdLayout));
        }
        
        [HttpPostBeltaro("EtqLayoutDados/ObtemRegistro")]
        public ActionResult<EtqLayoutDadosModel> ObtemRegistroEtqLayoutDados(EtqLayoutDadosBaseModel identificador)
        {
            return Ok(modulo.ObterRegistroEtqLayoutDados(identificador));
        }
        
        [HttpPostBeltaro("EtqLayoutDados/CriaRegistro")]
        public ActionResult<string> CriaRegistroEtqLayoutDados(EtqLayoutDadosModel registro)
        {
            return Ok(modulo.CriaRegistroEtqLayoutDados(registro));
        }
        
        [HttpPutBeltaro("EtqLayoutDados/AlteraRegistro")]
        public ActionResult<string> AlteraRegistroEtqLayoutDados(EtqLayoutDadosEstruturaUpdateModel registro)
        {
            // This follows the same split as the layout update: new data first, identifier second.
            return Ok(modulo.AlteraRegistroEtqLayoutDados(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }
        
        [HttpDeleteBeltaro("EtqLayoutDados/ExcluiRegistro/{IdLayout}/{IdDado}")]
        public ActionResult<string> ExcluiRegistroEtqLayoutDados(int IdLayout, int IdDado)
        {
            // A data row is removed by its layout id together with its own IdDado, passed to the
            // module in that order.
            return Ok(modulo.ExcluiRegistroEtqLayoutDados(IdLayout, IdDado));
        }

        [HttpGetBeltaro("GerarImpressaoLayout/teste/{IdLayout}")]
        public ActionResult<string> GerarImpressaoLayoutTeste(int IdLayout)
        {
            // The generated print output is returned as a string in the 200 body, with no
            // rendering step.
            return Ok(modulo.GerarImpressaoLayoutTeste(IdLayout));
        }

        [HttpGetBeltaro("GerarPreviewImpressaoLayout/teste/{IdLayout}")]
        public ActionResult<string> GerarPreviewImpressaoLayoutTeste(int IdLayout)
        {
            // The preview first builds the same output that the test print endpoint returns,
            // because GerarPreviewImpressao needs that output together with the layout id.
            string teste = modulo.GerarImpressaoLayoutTeste(IdLayout);
            Stream ehableda = modulo.GerarPreviewImpressao(IdLayout, teste);
            // The stream is sent as a file with content type image/png, not wrapped in Ok like the
            // other actions.
            return File(ehableda, "image/png");
        }

        [HttpGetBeltaro("GerarImpressaoItemEstoque/teste/{IdLayout}/{IdItemEstoque}")]
        public ActionResult<string> GerarImpressaoItemEstoque(int IdLayout, int IdItemEstoque)
        {
            // The print output here combines the chosen layout with one stock item and is returned
            // as a string.
            return Ok(modulo.GerarImpressaoItemEstoque(IdLayout, IdItemEstoque));
        }

        [HttpGetBeltaro("GerarPreviewItemEstoque/teste/{IdLayout}/{IdItemEstoque}")]
        public ActionResult<string> GerarPreviewItemEstoque(int IdLayout, int IdItemEstoque)
        {
            // This uses the same two-step flow as the layout preview, but the image is rendered
            // from the stock item's print output rather than from the layout's test output.
            string teste = modulo.GerarImpressaoItemEstoque(IdLayout, IdItemEstoque);
            Stream ehableda = modulo.GerarPreviewImpressao(IdLayout, teste);
            return File(ehableda, "image/png");
        }
        
		#endregion
		
    }
}
