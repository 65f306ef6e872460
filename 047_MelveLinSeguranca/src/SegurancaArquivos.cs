/*
 * Reads a file name through reflection from a named string property of any object, optionally
 * prefixed, and accepts it only if it has no backslash or forward slash. Otherwise the constructor
 * throws BeltaroException. On success NomeArquivo holds the checked name and IsValid reads true.
 * CaminhoOriginal, NomeArquivoComAlias and CaminhoSeguro are never assigned here.
 */
using MelveLin.ExceptionManager;
using System.Diagnostics;
using System.Reflection;

namespace MelveLin.Seguranca
{
    public class SegurancaArquivos<T> where T : class
    {
        private bool? isValid;
        public T ClasseValidacao { get; set; }
        public string[] CaminhoOriginal { get; private set; }
        public string NomeArquivo { get; private set; }
        public string NomeArquivoComAlias { get; private set; }
        public string CaminhoSeguro { get; private set; }
        /// <summary>
        /// GetValueOrDefault(false) makes a never-tested state read as false rather than null.
        /// </summary>
        public bool? IsValid { get => isValid.GetValueOrDefault(false); private set => isValid = value; }

        public SegurancaArquivos(T validaClasse, string validaNomeCampoArquivo)
        {

            // A missing property or a non-string value throws here. A null value passes the cast
            // but fails on Contains inside TestaArquivo.
            string fileName = (string)validaClasse.GetType().GetProperty(validaNomeCampoArquivo).GetValue(validaClasse, null);

            ClasseValidacao = validaClasse;

            TestaArquivo(fileName);



        }

        public SegurancaArquivos(T validaClasse, string prefixAlias, string validaNomeCampoArquivo)
        {
            PropertyInfo? prop = validaClasse.GetType().GetProperty(validaNomeCampoArquivo);

            // The prefix is joined before the check, so a slash in prefixAlias also causes
            // rejection, and NomeArquivo stores the prefixed name.
            string fileNameWithAlias = prefixAlias + (string)prop.GetValue(validaClasse, null);

            ClasseValidacao = validaClasse;

            TestaArquivo(fileNameWithAlias);

        }

        private void TestaArquivo(string fileName)
        {
            // For example, "rel.pdf" passes, while "../rel.pdf" or "a\b.txt" fails and throws
            // before NomeArquivo is set.
            isValid = !fileName.Contains("\\") && !fileName.Contains("/");
            if (isValid.GetValueOrDefault(false))
            {
                NomeArquivo = fileName;
            }
            else
            {
                throw new BeltaroException("Ocorreu um erro ao tentar processar o arquivo, caminho desconhecido", new StackTrace(), source: "");
            }
        }
    }



}
