using MelveLin.ExceptionManager;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Utils
{
    public partial class HTMLModulo
    {
        /// <summary>
        /// Monta o HTML e CSS divididos
        /// </summary>
        /// <param name="html">Código HTML</param>
        /// <param name="css">Lista de Css divididos</param>
        /// <returns></returns>
        static string MontaHTMLCss(string html, List<string> css = null)
        {
            // Each stylesheet is inserted just before the first </head>, so later items end up
            // after earlier ones and the CSS order is kept; without a </head> the CSS is silently
            // dropped.
            if (css != null)
            {
                var tagFimHead = "</head>";
                foreach (var estiloCss in css)
                {
                    // Searching the lowered copy matches </HEAD> in any case; the index is valid
                    // for the original string because only letter case changes.
                    int posicaoFimHead = html.ToLower().IndexOf(tagFimHead);
                    if (posicaoFimHead >= 0)
                    {
                        string inicio = html.Substring(0, posicaoFimHead);
                        string fim = html.Substring(posicaoFimHead);
                        html = inicio + "<style type='text/css'>" + estiloCss + "</style>" + fim;
                    }
                }

            }
            return html;
        }
        /// <summary>
        /// Monta o HTML e executa o JavaScript
        /// </summary>
        /// <param name="html">Código HTML</param>
        /// <param name="pDados">Dados a serem preenchidos</param>
        /// <param name="css">Lista de css dividido</param>
        /// <returns></returns>
        public static string MontaHTML(string html, object pDados = null, List<string> css = null)
        {
            //Caso exista CSS da página
            html = MontaHTMLCss(html, css);
            if (pDados != null)
            {
                // pDados must implement IDictionary<string, object>, such as an ExpandoObject; any
                // other object throws InvalidCastException.
                foreach (KeyValuePair<string, object> dado in (IDictionary<string, object>)pDados)
                {
                    if (dado.Value is List<string>)
                    {
                        // A List<string> becomes a JS array literal, e.g. ["a","b"] gives
                        // ["a","b"], and an empty list gives []; values are not escaped.
                        List<string> listValues = ((List<string>)dado.Value).Cast<string>().ToList();
                        var arrayJs = "[";
                        foreach (var value in listValues)
                        {
                            arrayJs += "\"" + value + "\",";
                        }
                        if (arrayJs[arrayJs.Length - 1] == ',')
                            arrayJs = arrayJs.Substring(0, arrayJs.Length - 1);
                        arrayJs += "]";
                        html = html.Replace("{" + dado.Key + "}", arrayJs.ToString());
                    }
                    else
                    {
                        // A null value here throws NullReferenceException; placeholders with no
                        // matching key stay in the HTML.
                        html = html.Replace("{" + dado.Key + "}", dado.Value.ToString());
                    }
                }
            }
            //remove o código JAVASCRIPT do HTML final
            if (html.ToLower().Contains("<script type=\"text/javascript\""))
            {
                //executa o corpo do javascript
                html = ExecuteJS(html);
                //verifica se o texto ainda contém o código <script type="text/javascript" no HTML transformado com JS e se sim, remove
                var indexOfScript = html.ToLower().IndexOf("<script type=\"text/javascript\"");
                if (indexOfScript >= 0)
                {
                    string endScript = $"</script>";
                    // Everything from the first remaining script tag to the last </script> is cut,
                    // so scripts must be the last thing in the body.
                    int indexOfEndScript = html.ToLower().LastIndexOf(endScript);
                    if (indexOfScript < indexOfEndScript)
                    {
                        string inicio = html.Substring(0, indexOfScript);
                        string fim = html.Substring(indexOfEndScript + endScript.Length);
                        html = inicio + fim;
                    }
                    else
                    {
                        throw new BeltaroException("Formato do template incorreto. Os scripts JAVASCRIPT devem estar no final da tag <BODY>.");
                    }
                }

                //verifica se ainda existe javascript no final pela extenção da string
                if (html.ToLower().Contains("javascript"))
                {
                    throw new BeltaroException("Formato do template incorreto. Ainda existem scripts JAVASCRIPT no template final.");
                }
            }
            return html;
        }
    }
    public class ExecutaJSModel
    {
        public string HTML { get; set; }
    }
    public class RespotaExecutaJSModel
    {
        public string HTML { get; set; }
        public int Codigo { get; set; }
    }
}
