/*
 * Delegates spreadsheet generation for the given rows to ExportarExcel and returns the resulting
 * bytes.
 */
using MelveLin.Utils.Excel;

namespace MelveLin.Geral.Modulos
{
    public class ExportacaoArquivoXLSModulo
    {
        public byte[] GerarPlanilha(object[] dados)
        {
            var exportarExcel = new ExportarExcel();
            return exportarExcel.GerarPlanilha(dados);
        }
    }
}
