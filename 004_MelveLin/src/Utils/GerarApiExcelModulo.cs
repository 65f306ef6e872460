/*
 * Exports the application's API endpoints into an Excel workbook. ObtemAPICatalogo and
 * ObtemTodasAPI walk the controllers held by ObtemAPISwagger.ControllersSystem and turn each
 * action into one row per MethodGroup attribute found on the action or on its controller. Each
 * row's path comes from RouteAPI. CriarExcel picks one of the two lists, writes it to a single
 * sheet and returns the file bytes.
 */
using MelveLin.Conventions;
using MelveLin.DTO.Models.Geral;
using MelveLin.Modulos;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using ClosedXML.Excel;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;

namespace MelveLin.Utils
{
    public class GerarApiExcelModulo
    {

        public List<GerarApiExcelModel> ObtemAPICatalogo()
        {

            List<GerarApiExcelModel> arrayLista = new List<GerarApiExcelModel>();

            // Only rows tagged with MethodGroup are collected here, so an action with no such
            // attribute on itself or its controller is left out of this list.
            foreach (var controller in MelveLin.Conventions.ObtemAPISwagger.ControllersSystem.ToList())
            {
                var attributes = controller.Attributes;
                var routeController = attributes.OfType<RouteAttribute>().FirstOrDefault()?.Template;



                #region Busca todos os MethodGroup, ignorando todas as Tags

                var atributosController = attributes.OfType<MethodGroupAttribute>().ToList();

                // A controller-level group applies to every action of that controller, and these
                // rows carry no Description. An action under a controller group that also has its
                // own group gets a row for each.
                foreach (var atributoController in atributosController)
                {
                    controller.Actions.ToList().ForEach(x => { arrayLista.Add(new GerarApiExcelModel { NomeAPI = x.ActionName, GrupoAPI = atributoController.GroupName, Summary = x.ActionMethod.GetSummaryMethod(), Route = RouteAPI(routeController, x.Attributes) }); });
                }

                #endregion

                #region Busca todos os Methods e MethodGroup que possuem
                foreach (var action in controller.Actions)
                {
                    var atributosApi = action.Attributes.OfType<MethodGroupAttribute>().ToList();

                    foreach (var atributoApi in atributosApi)
                    {
                        arrayLista.Add(new GerarApiExcelModel { NomeAPI = action.ActionName, GrupoAPI = atributoApi.GroupName, Summary = action.ActionMethod.GetSummaryMethod(), Description = action.ActionMethod.GetDescriptionMethod(), Route = RouteAPI(routeController, action.Attributes) });

                    }
                }
                #endregion
            }

            // How duplicate rows collapse depends on GerarApiExcelModel's equality. OrderBy is
            // stable, so rows within one group keep the order in which they were collected.
            return arrayLista.Distinct().OrderBy(x => x.GrupoAPI).ToList();
        }


        /// <summary>
        /// Collects the same rows as ObtemAPICatalogo, plus one row per action under its
        /// ApiExplorer group, so untagged actions are listed as well.
        /// </summary>
        public List<GerarApiExcelModel> ObtemTodasAPI()
        {

            List<GerarApiExcelModel> arrayLista = new List<GerarApiExcelModel>();

            foreach (var controller in ObtemAPISwagger.ControllersSystem.ToList())
            {
                var attributes = controller.Attributes;
                var routeController = attributes.OfType<RouteAttribute>().FirstOrDefault()?.Template;



                #region Busca todos os MethodGroup, ignorando todas as Tags

                var atributosController = attributes.OfType<MethodGroupAttribute>().ToList();

                foreach (var atributoController in atributosController)
                {
                    controller.Actions.ToList().ForEach(x => { arrayLista.Add(new GerarApiExcelModel { NomeAPI = x.ActionName, GrupoAPI = atributoController.GroupName, Summary = x.ActionMethod.GetSummaryMethod(), Route = RouteAPI(routeController, x.Attributes) }); });
                }

                #endregion

                #region Busca todos os Methods e MethodGroup que possuem
                foreach (var action in controller.Actions)
                {
                    var atributosApi = action.Attributes.OfType<MethodGroupAttribute>().ToList();

                    foreach (var atributoApi in atributosApi)
                    {
                        arrayLista.Add(new GerarApiExcelModel { NomeAPI = action.ActionName, GrupoAPI = atributoApi.GroupName, Summary = action.ActionMethod.GetSummaryMethod(), Description = action.ActionMethod.GetDescriptionMethod(), Route = RouteAPI(routeController, action.Attributes) });

                    }
                    // This row is added for every action, tagged or not; its GrupoAPI is null when
                    // no explorer group name is set.
                    arrayLista.Add(new GerarApiExcelModel { NomeAPI = action.ActionName, GrupoAPI = action.ApiExplorer.GroupName, Summary = action.ActionMethod.GetSummaryMethod(), Description = action.ActionMethod.GetDescriptionMethod(), Route = RouteAPI(routeController, action.Attributes) });
                }
                #endregion
            }

            return arrayLista.Distinct().OrderBy(x => x.GrupoAPI).ToList();
        }

        /// <summary>
        /// Joins the controller route with the first template found on the action, checking Route,
        /// HttpGet, HttpPost, HttpPut and HttpDelete in that order; other verbs are not consulted.
        /// Example: "api/vendas" with [HttpGet("{id}")] gives "api/vendas/{id}". A null controller
        /// route gives "{id}", a controller route with no action template gives "api/vendas/", and
        /// neither gives "".
        /// </summary>
        public string RouteAPI(string routeController, IReadOnlyList<object> AttributesAPI)
        {
            if (!string.IsNullOrEmpty(routeController))
                routeController += "/";

            var routeMethod = AttributesAPI.OfType<RouteAttribute>().FirstOrDefault()?.Template;

            if (string.IsNullOrEmpty(routeMethod))
                routeMethod = AttributesAPI.OfType<HttpGetAttribute>().FirstOrDefault()?.Template;

            if (string.IsNullOrEmpty(routeMethod))
                routeMethod = AttributesAPI.OfType<HttpPostAttribute>().FirstOrDefault()?.Template;

            if (string.IsNullOrEmpty(routeMethod))
                routeMethod = AttributesAPI.OfType<HttpPutAttribute>().FirstOrDefault()?.Template;

            if (string.IsNullOrEmpty(routeMethod))
                routeMethod = AttributesAPI.OfType<HttpDeleteAttribute>().FirstOrDefault()?.Template;


            // C# concatenation treats a null operand as empty, so a missing part never throws
            // here.
            return routeController + routeMethod;

        }

        /// <summary>
        /// Passing true exports every action through ObtemTodasAPI; the default exports only the
        /// MethodGroup catalogue.
        /// </summary>
        public byte[] CriarExcel(bool todasApi = false)

        {
            List<GerarApiExcelModel> result = new List<GerarApiExcelModel>();
            if (todasApi)
            {
                result = ObtemTodasAPI();
            }
            else
            {
                result = ObtemAPICatalogo();
            }

            XLWorkbook workbook = new XLWorkbook();
            IXLWorksheet workSheet = workbook.Worksheets.Add("ArquivoExportação");

            workSheet.Style.Font.SetFontName("Tahoma");
            workSheet.Style.Font.FontSize = 8;

            // Header row. The first column, CLASSIFICAÇÃO, receives the group, and GRUPO receives
            // the action name.
            workSheet.Cell(1, 1).Value = "CLASSIFICAÇÃO";
            workSheet.Cell(1, 2).Value = "GRUPO";
            workSheet.Cell(1, 3).Value = "ENDPOINT";
            workSheet.Cell(1, 4).Value = "SUMMARY";
            workSheet.Cell(1, 5).Value = "DESCRIÇÃO";


            // Data starts below the header, so three items fill rows 2 to 4.
            var countRow = 2;
            foreach (var item in result)
            {
                workSheet.Cell(countRow, 1).Value = item.GrupoAPI;
                workSheet.Cell(countRow, 2).Value = item.NomeAPI;
                workSheet.Cell(countRow, 3).Value = item.Route;
                workSheet.Cell(countRow, 4).Value = item.Summary;
                workSheet.Cell(countRow, 5).Value = item.Description;

                countRow++;
            }

            // Column widths are fitted after all rows are written, so each width accounts for the
            // longest value in its column.
            workSheet.Columns().AdjustToContents();

            using (var stream = new MemoryStream())
            {
                workbook.SaveAs(stream);

                // ToArray copies the whole buffer regardless of the stream position, so no rewind
                // is needed after SaveAs.
                var content = stream.ToArray();
                workbook.Dispose();

                return content;
            }
        }
    }
}
