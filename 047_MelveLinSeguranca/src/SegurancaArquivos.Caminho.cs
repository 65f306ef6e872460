/*
 * Checks file names and directory paths before they are used and keeps the pieces. Each
 * constructor splits the directory into CaminhoOriginal on backslashes and calls a TestaArquivo
 * overload. That overload rejects names holding a slash or backslash, stores NomeArquivo and joins
 * directory and name into CaminhoSeguro. Every rejection throws BeltaroException, so an instance
 * that gets built has passed its check. IsFileNameValid is a separate static check: it resolves a
 * name inside a directory and refuses any result that lands outside it.
 */
using MelveLin.DTO.Models.Seguranca;
using MelveLin.ExceptionManager;
using System.Diagnostics;

namespace MelveLin.Seguranca
{
    public class SegurancaArquivos
    {
        /// <summary>
        /// Backing field for IsValid; it stays null until a check runs, and the getter reads null
        /// as false.
        /// </summary>
        private bool? isValid;
        public string[] CaminhoOriginal { get; private set; }
        public string[] CaminhoDestino { get; private set; }
        public string NomeArquivo { get; private set; }

        public string NomeArquivoDestino { get; private set; }
        public string NomeArquivoComAlias { get; private set; }
        public string CaminhoSeguro { get; private set; }
        /// <summary>
        /// The getter never returns null even though the type is nullable: an unset field reads as
        /// false.
        /// </summary>
        public bool? IsValid { get => isValid.GetValueOrDefault(false); private set => isValid = value; }

        public SegurancaArquivos(string fileName)
        {
            TestaArquivo(fileName);
        }
        public SegurancaArquivos(string[] caminhoCompleto)
        {
            // A combined path that ends in a separator names no file, so it is marked invalid and
            // the constructor throws below; for example {"C:\dados", "sub\"}.
            if (Path.EndsInDirectorySeparator(Path.Combine(caminhoCompleto)))
            {
                CaminhoOriginal = Path.GetFullPath(Path.Combine(caminhoCompleto)).Split('\\');
                isValid = false;
            }
            else
            {
                isValid = true;
                NomeArquivo = Path.GetFileName(Path.Combine(caminhoCompleto));
                // Example: {"C:\dados", "sub", "a.txt"} gives NomeArquivo "a.txt" and
                // CaminhoOriginal ["C:", "dados", "sub"], so CaminhoSeguro becomes
                // "C:\dados\sub\a.txt"; relative parts are first resolved against the current
                // directory by GetFullPath.
                CaminhoOriginal = Path.GetDirectoryName(Path.GetFullPath(Path.Combine(caminhoCompleto))).Split('\\');
            }

            if (isValid.GetValueOrDefault(false))
            {
                CaminhoSeguro = string.Join('\\', CaminhoOriginal.Append(NomeArquivo));
            }
            else
            {
                throw new BeltaroException("Ocorreu um erro ao tentar processar o arquivo, caminho desconhecido/inválido", new StackTrace(), source: "");
            }
        }

        public SegurancaArquivos(string originalPath, string fileName)
        {
            CaminhoOriginal = originalPath.Split('\\');
            TestaArquivo(originalPath, fileName);
        }

        public SegurancaArquivos(ArquivoOrigemDestinoModel arquivoOrigemDestino)
        {
            NomeArquivo = Path.GetFileName(arquivoOrigemDestino.ArquivoOrigem);
            NomeArquivoDestino = Path.GetFileName(arquivoOrigemDestino.ArquivoDestino);
            CaminhoOriginal = Path.GetDirectoryName(arquivoOrigemDestino.ArquivoOrigem).Split('\\');
            CaminhoDestino = Path.GetDirectoryName(arquivoOrigemDestino.ArquivoDestino).Split('\\');

            // The name check runs on the destination, so CaminhoSeguro ends up as the destination
            // path. TestaArquivo also overwrites NomeArquivo and CaminhoOriginal with destination
            // values, which is why both are set again from the origin right after.
            TestaArquivo(string.Join<string>('\\', CaminhoDestino.AsEnumerable()), NomeArquivoDestino);
            NomeArquivo = Path.GetFileName(arquivoOrigemDestino.ArquivoOrigem);
            CaminhoOriginal = Path.GetDirectoryName(arquivoOrigemDestino.ArquivoOrigem).Split('\\');
        }

        public SegurancaArquivos(string originalPath, string fileName, string prefixAlias)
        {
            CaminhoOriginal = originalPath.Split('\\');
            TestaArquivo(originalPath, prefixAlias, fileName);
        }

        private void TestaArquivo(string nomeArquivo)
        {
            var fileName = nomeArquivo;
            // Any slash or backslash rejects the name, so only a bare file name passes.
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
        private void TestaArquivo(string originalPath, string nomeArquivo)
        {
            var fileName = nomeArquivo;
            CaminhoOriginal = originalPath.Split('\\');
            // Besides separators, the exact name ".." is rejected, since joined to the directory
            // it would point to the parent.
            isValid = !fileName.Contains("\\") && !fileName.Contains("/") && fileName != "..";
            if (isValid.GetValueOrDefault(false))
            {
                NomeArquivo = fileName;
                if (CaminhoOriginal.Length > 0)
                {
                    CaminhoSeguro = string.Join('\\', CaminhoOriginal.Append(NomeArquivo));
                }
            }
            else
            {
                throw new BeltaroException("Ocorreu um erro ao tentar processar o arquivo, caminho desconhecido", new StackTrace(), source: "");
            }
        }

        private void TestaArquivo(string originalPath, string prefixAlias, string nomeArquivo)
        {

            // The prefix is glued on with no separator, e.g. "tmp_" + "a.txt" gives "tmp_a.txt",
            // and it is this combined name that gets checked and joined.
            string fileNameWithAlias = prefixAlias + nomeArquivo;

            CaminhoOriginal = originalPath.Split('\\');
            NomeArquivo = nomeArquivo;
            NomeArquivoComAlias = fileNameWithAlias;
            isValid = !fileNameWithAlias.Contains("\\") && !fileNameWithAlias.Contains("/");

            if (isValid.GetValueOrDefault(false))
            {
                // On success NomeArquivo holds the aliased name, not the one passed in; on failure
                // it keeps the plain name set above when the exception is thrown.
                NomeArquivo = fileNameWithAlias;
                if (CaminhoOriginal.Length > 0)
                {
                    CaminhoSeguro = string.Join('\\', CaminhoOriginal.Append(NomeArquivoComAlias));
                }
            }
            else
            {
                throw new BeltaroException("Ocorreu um erro ao tentar processar o arquivo, caminho desconhecido", new StackTrace(), source: "");
            }
        }

        /// <summary>
        /// Returns the resolved full path rather than a bool; a name that resolves outside the
        /// directory throws instead.
        /// </summary>
        public static string IsFileNameValid(string targetDirectory, string fileName)
        {
            if (!targetDirectory.EndsWith('\\'))
            {
                // The trailing separator makes the prefix test match whole folder names: without
                // it "C:\dados2\a.txt" would pass for the directory "C:\dados".
                targetDirectory += '\\';
            }
            // GetFullPath collapses ".." segments, e.g. "C:\dados\" with "..\x.txt" resolves to
            // "C:\x.txt", which then fails the prefix test.
            var resolvedPath = Path.GetFullPath(Path.Combine(targetDirectory, fileName));
            if (!resolvedPath.StartsWith(targetDirectory))
            {
                throw new BeltaroException("O caminho ou o nome do arquivo não estão em formato válido.", new StackTrace(true), source: "");
            }
            return resolvedPath;
        }

    }

}
