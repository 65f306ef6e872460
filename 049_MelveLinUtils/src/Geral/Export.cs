/*
 * Produces a downloadable HTTP response: text is written into an in-memory stream, which is
 * rewound and wrapped as the OK response's content with a text/csv type and an attachment
 * disposition named Export.csv.
 */
using MelveLin.Utils.Enums;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http;
using NPOI.XSSF.UserModel;
using NPOI.SS.Formula.Functions;
using Newtonsoft.Json;

namespace MelveLin.Utils.Geral
{
    public class Export
    {

        public HttpResponseMessage Exportar(TipoArquivoEnum tipoArquivo, List<T> data)
        {
            var stream = new MemoryStream();
            var sw = new StreamWriter(stream);

            sw.Write("Hello, World!");
            sw.Flush();

            // StreamContent reads from the current position, so without rewinding the body would
            // be empty.
            stream.Position = 0;

            HttpResponseMessage result = new HttpResponseMessage(HttpStatusCode.OK);
            result.Content = new StreamContent(stream);
            result.Content.Headers.ContentType = new MediaTypeHeaderValue("text/csv");
            result.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment")
            {
                FileName = "Export.csv"
            };

            return result;
        }
    }
}
