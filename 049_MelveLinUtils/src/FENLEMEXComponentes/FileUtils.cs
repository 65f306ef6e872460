/*
 * Checks that a Windows directory can be used by the current process, and offers small file
 * helpers. TestaDiretorio is the entry point: it requires an absolute path and creates the
 * directory if it is absent. It then reads the directory's access rules through ValidaRulesFiles
 * and finally confirms them with TesteForcado, which really creates, rewrites and deletes a file.
 * SalvaArquivo runs that check before each write and turns every failure into false. The other
 * helpers gzip a file or byte array in memory, append a directory separator and extract a file
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using MelveLin.ExceptionManager;

namespace MelveLin.Utils.FENLEMEXComponentes
{
    public  static class FileUtils
    {
        public static bool TestaDiretorio(string directoryPath, bool exception = true)
        {
            
            try
            {
                // Paths marked "[OBSOLETO]" are refused without an exception, whatever the flag
                // says.
                if (String.IsNullOrEmpty(directoryPath) || directoryPath.Contains("[OBSOLETO]"))
                    return false;
                    string fullPath = Path.GetFullPath(directoryPath);
                    // A path passes only when GetFullPath keeps it as its own prefix, as an
                    // already absolute path normally does. A relative one such as "dados" becomes
                    // something like "C:\app\dados", which no longer starts with "dados".
                    if (fullPath.StartsWith(directoryPath, StringComparison.Ordinal))
                    {
                            if (!Directory.Exists(fullPath))
                            {
                                // The directory must exist before its ACL can be read, so it is
                                // created first; a creation failure falls into the catch below.
                                Directory.CreateDirectory(fullPath);
                            }

                            if (!ValidaRulesFiles(fullPath, exception))
                                return false;

                            // The ACL check only reads rules, while this step performs the
                            // operations themselves; any exception it throws also reaches the
                            // catch.
                            TesteForcado(directoryPath);
                            return true;
                    }
                    else
                    {
                        if (exception)
                            throw new BeltaroException("Informe o diretorio completo.", statusCode: 412);
                    }
                    
                }
            catch (Exception)
            {
                // Rethrows the original exception, keeping its stack, including the
                // BeltaroException raised above.
                if (exception)
                    throw;
            }
            // Reached when the prefix test fails with exception false, or when any step threw with
            // exception false.
            return false;
        }



        /// <summary>
        /// Only Allow rules whose identity is the current user's SID or one of the user's group
        /// SIDs count, so rights granted through groups are recognised as well.
        /// </summary>
        public static bool ValidaRulesFiles(string directoryPath, bool exception)
        {
                // Same absolute-path test as TestaDiretorio; a relative path returns false here
                // even when exception is true.
                string fullPath = Path.GetFullPath(directoryPath);
                if (fullPath.StartsWith(directoryPath, StringComparison.Ordinal))
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(fullPath);
                    // Both explicit and inherited rules are read, with identities as
                    // SecurityIdentifier, so they compare directly with the user and group SIDs of
                    // the current Windows identity.
                    AuthorizationRuleCollection rules = dirInfo.GetAccessControl().GetAccessRules(true, true, typeof(SecurityIdentifier));

                    bool writeAllowed = false;
                    bool addFilesAllowed = false;
                    bool deleteAllowed = false;
                    bool userRuleExists = false;
                    WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent();

                    // Rights accumulate across rules, so CreateFiles from one group and Delete
                    // from another together satisfy the checks. Deny rules are not consulted.
                    foreach (FileSystemAccessRule rule in rules)
                    {
                        if (rule.AccessControlType == AccessControlType.Allow && (rule.IdentityReference == currentIdentity.User || (currentIdentity.Groups != null && currentIdentity.Groups.Contains(rule.IdentityReference))))
                        {
                            if ((rule.FileSystemRights & FileSystemRights.CreateFiles) == FileSystemRights.CreateFiles)
                                addFilesAllowed = true;

                            // Write is a composite flag, so a rule must carry all of its bits. A
                            // rule granting only WriteData leaves writeAllowed false, although it
                            // sets addFilesAllowed, which shares WriteData's bit.
                            if ((rule.FileSystemRights & FileSystemRights.Write) == FileSystemRights.Write)
                                writeAllowed = true;

                            if ((rule.FileSystemRights & FileSystemRights.Delete) == FileSystemRights.Delete)
                                deleteAllowed = true;

                            userRuleExists = true;
                        }
                    }

                    // The checks run in this order, and the first missing right decides the
                    // message. Each one raises status 412 or returns false, depending on
                    // exception.
                    if (!userRuleExists)
                    {
                        if (exception)
                            throw new BeltaroException($"O usuario [{WindowsIdentity.GetCurrent().Name}] utilizado pelo MelveLin não possui permissão para acessar o diretório especificado [{directoryPath}].", statusCode: 412);
                        else
                            return false;
                    }
                    if (!addFilesAllowed)
                    {
                        if (exception)
                            throw new BeltaroException($"O usuario [{WindowsIdentity.GetCurrent().Name}] utilizado pelo MelveLin não possui permissão para criar arquivos no diretório [{directoryPath}].", statusCode: 412);
                        else
                            return false;
                    }

                    if (!writeAllowed)
                    {
                        if(exception)
                            throw new BeltaroException($"O usuario [{WindowsIdentity.GetCurrent().Name}] utilizado pelo MelveLin não possui permissão para escrever em arquivos dentro do diretório especificado. [{directoryPath}]", statusCode: 412);
                        else
                            return false;
                    }

                    if (!deleteAllowed)
                    {
                        if (exception)
                            throw new BeltaroException($"O usuario [{WindowsIdentity.GetCurrent().Name}] utilizado pelo MelveLin não possui permissão para excluir arquivos no diretório. [{directoryPath}]", statusCode: 412);
                        else
                            return false;
                    }
                    return true;
                }
            return false;
        }

        public static void TesteForcado(string directoryPath)
        {
            // A random 32-bit number, possibly negative (e.g. "teste-1234.txt"), makes a clash
            // with an existing file unlikely.
            using (var prng = RandomNumberGenerator.Create())
            {
                var randomBytes = new byte[4];
                prng.GetBytes(randomBytes);
                int randomInt = BitConverter.ToInt32(randomBytes, 0);

                var fileName = Path.GetFullPath(Path.Combine(directoryPath, $"teste{randomInt}.txt"));

                // The first write creates the file, the second overwrites it and the delete
                // removes it, exercising create, write and delete in turn. Nothing is caught here,
                // so failures propagate to the caller.
                File.WriteAllText(fileName, "Conteúdo inicial do arquivo");
                File.WriteAllText(fileName, "Novo conteúdo do arquivo");
                File.Delete(fileName);
            }
        }
        
        public static bool SalvaArquivo(string directoryPath, string fileName, byte[] fileByte)
        {
            try 
            {
                // Validation runs with exception false, so an unusable directory, like any write
                // error caught below, yields false instead of throwing.
                if(TestaDiretorio(directoryPath, false))
                {
                    // An existing file with the same name is overwritten.
                    File.WriteAllBytes(Path.Combine(directoryPath, fileName), fileByte);
                    return true;
                }
            }
            catch { }
            return false;
        }

        public static string IncludeTrailingPathDelimiter(string path)
        {
            // Only Path.DirectorySeparatorChar is checked. On Windows "C:\dados" becomes
            // "C:\dados\", and a path ending in the alternate separator gets a second separator.
            if(!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                path += Path.DirectorySeparatorChar.ToString();
            }
            return path;
        }

        public static byte[] CompressPathToGzip(string filePath)
        {
            // Abre o arquivo e cria uma instância da classe FileStream para ele
            using FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            // Cria uma instância da classe MemoryStream
            using (MemoryStream memoryStream = new MemoryStream())
            {
               
                // The GZipStream is closed before ToArray so that its final block and gzip trailer
                // reach the MemoryStream. ToArray still works after the gzip stream has closed it.
                using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                {
                    fileStream.CopyTo(gzipStream);
                }
                return memoryStream.ToArray();
            }
        }

        public static byte[] CompressFileToGzip(Byte[] file)
        {
            
            // Cria uma instância da classe MemoryStream
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Cria uma instância da classe GZipStream para compactar o volume em formato gzip
                using (GZipStream gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
                {
                    // Escreve o conteúdo do arquivo no fluxo de saída compactado
                    gzipStream.Write(file, 0, file.Length);
                }
                // Read after the inner using ends, as in CompressPathToGzip, because only then are
                // all compressed bytes written.
                return memoryStream.ToArray();
            }
        }


        public static string OterNomeArquivo(string filePath, bool retornarExtencao = false)
        {
            // For "C:\notas\relatorio.pdf", true gives "relatorio.pdf" and false gives
            // "relatorio".
            if(retornarExtencao)
            {
                return Path.GetFileName(filePath);
            }
            else
            {
                return Path.GetFileNameWithoutExtension(filePath);
            }
        }



    }
}
