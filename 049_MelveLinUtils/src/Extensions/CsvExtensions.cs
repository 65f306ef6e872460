using CsvHelper;
using CsvHelper.Configuration;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace MelveLin.Utils
{
    public static class CsvExtensions
    {
        /// <summary>
        /// Lê o texto CSV (separador detectado: vírgula, ponto e vírgula, tabulação...) como uma
        /// lista de linhas dinâmicas. Cada coluna é lida pelo nome do cabeçalho sem diferenciar
        /// maiúsculas nem espaços, hífens e sublinhados ("E-mail Contato" responde a
        /// linha.emailcontato); sem cabeçalho, pelos nomes coluna0, coluna1... Uma coluna que não
        /// existe ou está vazia dá null. Com ignorarQuebradeLinha, as quebras de linha dentro de um
        /// valor entre aspas viram espaço.
        /// </summary>
        public static List<dynamic> CsvToDynamic(this string conteudo, bool semCabecalho = false, bool ignorarQuebradeLinha = false)
        {
            var linhas = new List<dynamic>();
            if (string.IsNullOrWhiteSpace(conteudo))
            {
                return linhas;
            }

            var configuracao = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                HasHeaderRecord = !semCabecalho,
                DetectDelimiter = true,
                IgnoreBlankLines = true,
                TrimOptions = TrimOptions.Trim,
                BadDataFound = null,
                MissingFieldFound = null
            };

            using var leitor = new StringReader(conteudo);
            using var csv = new CsvReader(leitor, configuracao);

            string[] cabecalho = null;
            if (!semCabecalho)
            {
                if (!csv.Read())
                {
                    return linhas;
                }
                csv.ReadHeader();
                cabecalho = csv.HeaderRecord;
            }

            while (csv.Read())
            {
                var valores = new Dictionary<string, object>();
                for (int i = 0; i < csv.Parser.Count; i++)
                {
                    string valor = csv.GetField(i);
                    if (ignorarQuebradeLinha && valor != null)
                    {
                        valor = valor.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ');
                    }

                    string nome = cabecalho != null && i < cabecalho.Length ? cabecalho[i] : $"coluna{i}";
                    valores[CsvLinhaDinamica.NormalizaNome(nome)] = string.IsNullOrEmpty(valor) ? null : valor;
                }

                linhas.Add(new CsvLinhaDinamica(valores));
            }

            return linhas;
        }
    }

    /// <summary>
    /// Uma linha do CSV como objeto dinâmico: o nome do membro é procurado sem diferenciar
    /// maiúsculas, espaços, hífens e sublinhados; membro inexistente dá null.
    /// </summary>
    public class CsvLinhaDinamica : DynamicObject
    {
        private readonly Dictionary<string, object> valores;

        public CsvLinhaDinamica(Dictionary<string, object> valores)
        {
            this.valores = valores;
        }

        internal static string NormalizaNome(string nome)
        {
            return new string((nome ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            valores.TryGetValue(NormalizaNome(binder.Name), out result);
            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return valores.Keys;
        }
    }
}
