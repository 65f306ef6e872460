/*
 * Loads the SFTP and key settings for an empresa/revenda, PGP-encrypts an uploaded file in memory
 * with the configured public key, and uploads the result over SFTP with private-key
 * authentication. EnviarArquivoSftp drives the sequence: CarregarDadosParametros, then
 * EncriptarArquivo, then connect, upload and disconnect. Failures at each stage are turned into
 * BeltaroException with a short message.
 */
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using Microsoft.AspNetCore.Http;
using PgpCore;
using PgpCore.Abstractions;
using Renci.SshNet;
using System;
using System.IO;

namespace MelveLin.Fabrica.Drabetix.Modulo
{
    public class NisDclParametroModulo : BaseModulo
    {
        public NisDclParametroModel CarregarDadosParametros(int empresa, int revenda)
        {
            var query = @"SELECT 
                        NIS_DCL_EMPRESA NisDclEmpresa,
						NIS_DCL_REVENDA NisDclRevenda,
						NIS_DCL_HOST NisDclHost,
						NIS_DCL_PORT NisDclPort,
						NIS_DCL_USERNAME NisDclUsername,
						NIS_DCL_PASSWORD NisDclPassword,
						NIS_DCL_PUBLIC_KEY_PATH NisDclPublicKeyPath,
						NIS_DCL_PRIVATE_KEY_PATH NisDclPrivateKeyPath,
						NIS_DCL_PATH_REMOTE NisDclPathRemote,
						NIS_DCL_USERNAME_DMS NisDclUsernameDms,
						NIS_DCL_PASSWORD_DMS NisDclPasswordDms 
                      FROM NIS_DCL_PARAMETRO 
                      WHERE NIS_DCL_EMPRESA = :pEmpresa AND 
                            NIS_DCL_REVENDA = :pRevenda";

            var resultado = DbContext.Obter<NisDclParametroModel>(query, new { pEmpresa = empresa, pRevenda = revenda });

            // No row, or a row whose NisDclEmpresa is 0, is treated as missing configuration.
            if (resultado is null || resultado.NisDclEmpresa == 0)
            {
                throw new BeltaroException("Não há parâmetros cadastrados para a empresa " + empresa + " e revenda. " + revenda);
            }

            return resultado;
        }

        /// <summary>
        /// Drops any directory and extension and appends .pgp, so dados.csv gives dados.pgp.
        /// </summary>
        private string getFileNameEncripted(string fileName)
        {
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            return Path.Combine(fileNameWithoutExtension + ".pgp");
        }

        private Stream EncriptarArquivo(IFormFile arquivo, string publicKeyPath)
        {
            try
            {
                using var pgp = new PGP(new EncryptionKeys(new FileInfo(publicKeyPath)));
                var memoryStream = new MemoryStream();

                using var inputFileStream = arquivo.OpenReadStream();
                // The two true flags request armored output with an integrity check. The stream is
                // rewound so the upload reads from its start, and the caller owns and disposes it.
                pgp.EncryptStream(inputFileStream, memoryStream, true, true, null, null);
                memoryStream.Seek(0, SeekOrigin.Begin);

                return memoryStream;
            }
            catch (Exception ex)
            {
                // The message carries only the file name; the caught exception is not attached.
                throw new BeltaroException("Erro ao encriptar o arquivo " + arquivo.FileName + ".");
            }

        }

        public void EnviarArquivoSftp(int empresa, int revenda, IFormFile arquivo)
        {
            var parametros = CarregarDadosParametros(empresa, revenda);

            using var encryptedFileStream = EncriptarArquivo(arquivo, parametros.NisDclPublicKeyPath);
            // The remote path is the configured directory, the fixed text 0760*, and the file's
            // base name with .pgp.
            var remoteFilePath = parametros.NisDclPathRemote + "0760*" + Path.GetFileNameWithoutExtension(arquivo.FileName) + ".pgp";

            try
            {
                using var privateKeyFileStream = new FileStream(parametros.NisDclPrivateKeyPath, FileMode.Open);
                // NisDclPassword serves as the passphrase of the private key file.
                var privateKeyFile = new PrivateKeyFile(privateKeyFileStream, parametros.NisDclPassword);

                var authenticationMethod = new PrivateKeyAuthenticationMethod(parametros.NisDclUsername, privateKeyFile);

                using var sftpClient = new SftpClient(new Renci.SshNet.ConnectionInfo(parametros.NisDclHost, parametros.NisDclPort, parametros.NisDclUsername, authenticationMethod));
                try
                {
                    sftpClient.Connect();
                    sftpClient.UploadFile(encryptedFileStream, remoteFilePath);
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Erro ao conectar ao servidor SFTP");
                }
                finally
                {
                    // Disconnects only if Connect succeeded, whether or not the upload failed.
                    if (sftpClient.IsConnected)
                    {
                        sftpClient.Disconnect();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure after encryption, including the inner SFTP BeltaroException, reaches
                // the caller with this message. Errors from loading parameters or encrypting
                // surface with their own messages.
                throw new BeltaroException("Erro ao enviar o arquivo");
            }
        }
    }
}
