/*
 * Renders RDLC reports with AspNetCore.Reporting. Each render loads the named .rdlc from the
 * Relatorios folder beside the executing assembly and can turn on external images. It registers
 * every table of the DataSet as a data source under its table name and executes the report to
 * bytes, PDF unless another RenderType is given. Other overloads pass report parameters or write
 * the bytes to a file, and two helpers map a bool to CHECK or PREENCHIDO, or to an empty string
 * when false.
 */
using AspNetCore.Reporting;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;

namespace MelveLin.Infra.Modulos
{
    public class RelatoriosModulo
    {
        private const string DIR_RDLC_DEPLOY = "Relatorios";
        private const string CHECK = "P";
        private const string NAO_CHECK = "";
        private const string PREENCHIDO = "¢";

        public static byte[] GeraRelatorio(string pNomeRelatorio, DataSet pDataSets, bool pHabilitaImagensExternas = false, RenderType tipoArquivo = RenderType.Pdf)
        {
            var localReport = new LocalReport(ObtemCaminhoRelatorio(pNomeRelatorio));

            if (pHabilitaImagensExternas)
            {
                HabilitaImagensExternas(ref localReport);
            }

            var dataSets = GerenciadorDataSet.ObtemDataSets(pDataSets);
            foreach (string key in dataSets.Keys)
            {
                // The table name is the data source name the report looks up.
                localReport.AddDataSource(key, dataSets[key]);
            }
            
            var memoryStream = localReport.Execute(tipoArquivo).MainStream;

            return memoryStream;
        }

        /// <summary>
        /// The same render in the form callers write with the file type named renderType and no
        /// external images.
        /// </summary>
        public static byte[] GeraRelatorio(string pNomeRelatorio, DataSet pDataSets, RenderType renderType)
        {
            return GeraRelatorio(pNomeRelatorio, pDataSets, false, renderType);
        }
        public static byte[] GeraRelatorio(string pNomeRelatorio, DataSet pDataSets, Dictionary<string, string> parametros, bool pHabilitaImagensExternas = false, RenderType tipoArquivo = RenderType.Pdf)
        {
            var localReport = new LocalReport(ObtemCaminhoRelatorio(pNomeRelatorio));

            if (pHabilitaImagensExternas)
            {
                HabilitaImagensExternas(ref localReport);
            }

            var dataSets = GerenciadorDataSet.ObtemDataSets(pDataSets);
            foreach (string key in dataSets.Keys)
            {
                localReport.AddDataSource(key, dataSets[key]);
            }

            // Same flow as the first overload, except that the parameter dictionary goes to
            // Execute with the report.
            var memoryStream = localReport.Execute(tipoArquivo, 1, parametros).MainStream;

            return memoryStream;
        }
        public static string GeraRelatorio(string pNomeRelatorio, DataSet pDataSets, string pDiretorioSaida, string pNomeArquivoSaida, bool pHabilitaImagensExternas = false, RenderType tipoArquivo = RenderType.Pdf)
        {
            var result = GeraRelatorio(pNomeRelatorio, pDataSets, pHabilitaImagensExternas, tipoArquivo);

            if (!Directory.Exists(pDiretorioSaida))
            {
                Directory.CreateDirectory(pDiretorioSaida);
            }

            // Joined with a backslash and no extension added, so ("C:\saida", "rel.pdf") gives
            // C:\saida\rel.pdf. File.WriteAllBytes overwrites any existing file.
            string diretorioFinal = pDiretorioSaida + "\\" + pNomeArquivoSaida;
            File.WriteAllBytes(diretorioFinal, result);

            return diretorioFinal;
        }
        public static string ObterCheck(bool valor)
        {
            return valor ? CHECK : NAO_CHECK;
        }
        public static string ObterPreenchido(bool valor)
        {
            return valor ? PREENCHIDO : NAO_CHECK;
        }

        private static string ObtemCaminhoRelatorio(string pNomeRelatorio)
        {
            // For pNomeRelatorio Vendas this is the assembly folder followed by
            // \Relatorios\Vendas.rdlc.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) +
                       $"\\{DIR_RDLC_DEPLOY}\\{pNomeRelatorio}.rdlc";
        }
        private static void HabilitaImagensExternas(ref LocalReport localReport)
        {
            BindingFlags flags = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Reaches the non-public localReport field of LocalReport by reflection and sets its
            // EnableExternalImages property, so this depends on those member names inside the
            // library.
            object coreReport = localReport.GetType().GetField("localReport", flags).GetValue(localReport);
            coreReport.GetType().GetProperty("EnableExternalImages").SetValue(coreReport, true, null);
        }
    }
}
