/*
 * Finds a method's XML documentation text. It builds the method's documentation ID and looks that
 * ID up among the member entries of all XML files in the application base directory. The files are
 * parsed only once, on the first lookup, into a dictionary that holds method members only, and
 * each MethodInfo's ID is cached after it is first built. The text of the matched element has runs
 * of whitespace collapsed to single spaces and is trimmed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace MelveLin.Utils
{
    /// <summary>
    /// Reads an action's XML documentation (the *.XML files beside the application, the same ones
    /// Startup gives Swagger): GetSummaryMethod the &lt;summary&gt;, GetDescriptionMethod the
    /// &lt;remarks&gt;. Null when the method has no documentation.
    /// </summary>
    public static class DocumentacaoMetodoExtensions
    {
        /// <summary>
        /// Lazy&lt;T&gt; with only a factory is thread-safe, so CarregaDocumentacao runs once.
        /// Files added after that first lookup are not seen.
        /// </summary>
        private static readonly Lazy<Dictionary<string, XElement>> membros = new Lazy<Dictionary<string, XElement>>(CarregaDocumentacao);
        /// <summary>
        /// This caches the built ID per MethodInfo so that the reflection work in NomeDoMembro runs
        /// once per method.
        /// </summary>
        private static readonly ConcurrentDictionary<MethodInfo, string> nomes = new ConcurrentDictionary<MethodInfo, string>();

        public static string GetSummaryMethod(this MethodInfo metodo)
        {
            return ObterTexto(metodo, "summary");
        }

        public static string GetDescriptionMethod(this MethodInfo metodo)
        {
            return ObterTexto(metodo, "remarks");
        }

        private static string ObterTexto(MethodInfo metodo, string elemento)
        {
            if (metodo == null)
                return null;

            var nome = nomes.GetOrAdd(metodo, NomeDoMembro);
            if (!membros.Value.TryGetValue(nome, out var membro))
                return null;

            var texto = membro.Element(elemento)?.Value;
            if (string.IsNullOrWhiteSpace(texto))
                return null;

            // For example, "Lists\n      the items " becomes "Lists the items".
            return Regex.Replace(texto, @"\s+", " ").Trim();
        }

        private static Dictionary<string, XElement> CarregaDocumentacao()
        {
            var resultado = new Dictionary<string, XElement>();
            var diretorio = AppDomain.CurrentDomain.BaseDirectory;

            // Only files directly in the base directory are read; subfolders are skipped.
            foreach (var arquivo in Directory.GetFiles(diretorio, "*.XML", SearchOption.TopDirectoryOnly))
            {
                try
                {
                    var documento = XDocument.Load(arquivo);
                    foreach (var membro in documento.Descendants("member"))
                    {
                        var nome = membro.Attribute("name")?.Value;
                        // Only method IDs are kept. When two files hold the same ID, the file read
                        // later replaces the earlier entry.
                        if (nome != null && nome.StartsWith("M:"))
                            resultado[nome] = membro;
                    }
                }
                catch (Exception)
                {
                    // Arquivo XML que não é documentação: ignorado.
                }
            }

            return resultado;
        }

        /// <summary>
        /// The documentation ID of a method: M:Namespace.Type.Method(Param.Type,...).
        /// </summary>
        private static string NomeDoMembro(MethodInfo metodo)
        {
            // The declaring type is built without the parameter form, so a generic type keeps its
            // backtick arity, as in MyType`1.
            var nome = "M:" + NomeDoTipo(metodo.DeclaringType, false) + "." + metodo.Name;
            if (metodo.IsGenericMethod)
                nome += "``" + metodo.GetGenericArguments().Length;

            var parametros = metodo.GetParameters();
            // A method without parameters gets no parentheses at all, for example M:Ns.C.Get,
            // which is how documentation IDs write it.
            if (parametros.Length > 0)
                nome += "(" + string.Join(",", parametros.Select(p => NomeDoTipo(p.ParameterType, true))) + ")";

            return nome;
        }

        private static string NomeDoTipo(Type tipo, bool comoParametro)
        {
            // ref and out parameters are marked with @ after their element type, such as
            // System.Int32@.
            if (tipo.IsByRef)
                return NomeDoTipo(tipo.GetElementType(), comoParametro) + "@";
            if (tipo.IsArray)
                return NomeDoTipo(tipo.GetElementType(), comoParametro) + "[]";
            if (tipo.IsGenericParameter)
                return (tipo.DeclaringMethod != null ? "``" : "`") + tipo.GenericParameterPosition;

            // A nested type is joined to its declaring type with ".", for example Ns.Outer.Inner.
            var nome = (tipo.IsNested ? NomeDoTipo(tipo.DeclaringType, false) + "." + tipo.Name : (tipo.Namespace != null ? tipo.Namespace + "." : "") + tipo.Name);

            if (tipo.IsGenericType && comoParametro)
            {
                // Trace for List<int> as a parameter: the name "System.Collections.Generic.List`1"
                // is cut at the backtick, and the {System.Int32} suffix is then appended.
                nome = nome.Substring(0, nome.IndexOf('`') < 0 ? nome.Length : nome.IndexOf('`'));
                nome += "{" + string.Join(",", tipo.GetGenericArguments().Select(a => NomeDoTipo(a, true))) + "}";
            }

            return nome;
        }
    }
}
