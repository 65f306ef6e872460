/*
 * Calls the spreadsheet export action directly, without a host, and reopens the returned bytes
 * with ClosedXML to check the layout. Row 1 holds the property names of the records as headers,
 * and each record follows on its own row in input order.
 */
using System.IO;
using ClosedXML.Excel;
using MelveLin.Controllers.Geral;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MelveLin.Tests.Geral
{
    public class ExportacaoArquivoXLSTests
    {
        [Fact]
        public void GerarPlanilha_writes_a_header_of_property_names_and_a_row_per_record()
        {
            // As the JSON body hands them to the controller.
            var dados = new object[] { JObject.Parse("{\"Codigo\":7,\"Nome\":\"ANA\"}"), JObject.Parse("{\"Codigo\":9,\"Nome\":\"RUI\"}") };

            var arquivo = Assert.IsType<FileContentResult>(new ExportacaoArquivoXLSController().GetConsultaClientes(dados));

            using var workbook = new XLWorkbook(new MemoryStream(arquivo.FileContents));
            var planilha = workbook.Worksheet(1);
            Assert.Equal(("Codigo", "Nome"), (planilha.Cell(1, 1).GetString(), planilha.Cell(1, 2).GetString()));
            // Numbers keep a numeric cell type and are read back as int.
            Assert.Equal((7, "ANA"), (planilha.Cell(2, 1).GetValue<int>(), planilha.Cell(2, 2).GetString()));
            Assert.Equal((9, "RUI"), (planilha.Cell(3, 1).GetValue<int>(), planilha.Cell(3, 2).GetString()));
        }
    }
}
