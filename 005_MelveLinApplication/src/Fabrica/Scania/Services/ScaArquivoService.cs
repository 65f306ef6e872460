using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Utils;
using Renci.SshNet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Reading of the Scania Cores interface files: each line starts with its segment code (E01,
    /// EWH...) and the segment model takes the whole line in its constructor. Also the sending of
    /// generated files (Cores and NPS over SFTP, BI reports over FTP).
    /// </summary>
    public partial class ScaArquivoService
    {
        public static void CopyStream(Stream input, Stream output)
        {
            input.CopyTo(output);
        }

        /// <summary>
        /// The segment model of one line.
        /// </summary>
        public static T ProcessaLinhaArquivo<T>(string linha) where T : class
        {
            return (T)Activator.CreateInstance(typeof(T), linha);
        }

        /// <summary>
        /// The lines of the file that start with the segment code, each read into its model.
        /// </summary>
        public static List<T> ProcessaLinhasArquivo<T>(ScaArquivoModel arquivo, string segmento) where T : class
        {
            return File.ReadLines(Path.Combine(arquivo.ArquivoDiretorio ?? string.Empty, arquivo.ArquivoNome))
                .Where(linha => linha.StartsWith(segmento))
                .Select(ProcessaLinhaArquivo<T>)
                .ToList();
        }

        /// <summary>
        /// Writes an outgoing Cores file: one line per segment, in the order the file model declares
        /// them (a list gives one line per item; a group of segments, its segments in turn). A line
        /// holds the segment's fields in declared order, its code (Fixo) first: a field with
        /// MaxLength is cut or filled to that width, with zeros on the left when its DisplayFormat
        /// is "n", with spaces on the right otherwise; [NotMapped] fields are not written. The UNH
        /// header is laid out as its reader takes it: UNH, dealer, document type, 1, 005, SC.
        /// </summary>
        public void GravaArquivo<T>(T arquivo, string nomeArquivo) where T : class
        {
            var linhas = new List<string>();
            MontaLinhas(arquivo, linhas);
            File.WriteAllLines(nomeArquivo, linhas);
        }

        private static void MontaLinhas(object segmento, List<string> linhas)
        {
            if (segmento == null || CampoSimples(segmento.GetType()))
                return;

            if (segmento is IEnumerable lista && segmento is not string)
            {
                foreach (var item in lista)
                    MontaLinhas(item, linhas);
                return;
            }

            var propriedades = segmento.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.GetCustomAttribute<NotMappedAttribute>() == null)
                .ToList();

            // A group of segments (or the file itself) holds other segments, not fields.
            if (propriedades.Any(p => !CampoSimples(p.PropertyType)))
            {
                foreach (var propriedade in propriedades.Where(p => !CampoSimples(p.PropertyType)))
                    MontaLinhas(propriedade.GetValue(segmento), linhas);
                return;
            }

            if (segmento is ScaSegmentoUnhModel unh)
            {
                propriedades = new[] { nameof(unh.Fixo), nameof(unh.Concessionaria), nameof(unh.TipoDocumento), nameof(unh.Fixo4), nameof(unh.Fixo5), nameof(unh.Fixo6) }
                    .Select(nome => propriedades.First(p => p.Name == nome))
                    .ToList();
            }
            else
            {
                propriedades = propriedades.OrderBy(p => p.Name == "Fixo" ? 0 : 1).ToList();
            }

            linhas.Add(string.Concat(propriedades.Select(p => FormataCampo(p, p.GetValue(segmento)))));
        }

        private static bool CampoSimples(Type tipo)
        {
            tipo = Nullable.GetUnderlyingType(tipo) ?? tipo;
            return tipo.IsPrimitive || tipo.IsEnum || tipo == typeof(string) || tipo == typeof(decimal) || tipo == typeof(DateTime);
        }

        private static string FormataCampo(PropertyInfo propriedade, object valor)
        {
            var texto = Convert.ToString(valor) ?? string.Empty;
            var tamanho = propriedade.GetCustomAttribute<MaxLengthAttribute>()?.Length;
            if (tamanho == null)
                return texto;

            if (texto.Length > tamanho.Value)
                texto = texto.Substring(0, tamanho.Value);

            return propriedade.GetCustomAttribute<DisplayFormatAttribute>()?.DataFormatString == "n"
                ? texto.PadLeft(tamanho.Value, '0')
                : texto.PadRight(tamanho.Value, ' ');
        }

        /// <summary>
        /// The stock item (ITEM_ESTOQUE) of the company with that public code; 0 when there is none.
        /// </summary>
        public static int buscaItemEstoque(int empresa, string itemEstoquePub)
        {
            using var dbContext = new MelveLinDbContextBuilder().Build();
            return dbContext.ObterScalar<int?>(
                "SELECT MAX(ITEM_ESTOQUE) FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = :Empresa AND ITEM_ESTOQUE_PUB = :ItemEstoquePub",
                new { Empresa = empresa, ItemEstoquePub = itemEstoquePub }) ?? 0;
        }

        /// <summary>
        /// Whether the BI report directories of the branch's SCA_PARAMETRO row (files and sent
        /// files) are set and exist; the BI reports are generated only then.
        /// </summary>
        public bool ValidaDiretorio(int empresa, int revenda)
        {
            var parametro = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = empresa, Revenda = revenda });
            return parametro != null
                   && !string.IsNullOrEmpty(parametro.BiFtpDiretorioArquivos) && Directory.Exists(parametro.BiFtpDiretorioArquivos)
                   && !string.IsNullOrEmpty(parametro.BiFtpDiretorioEnvio) && Directory.Exists(parametro.BiFtpDiretorioEnvio);
        }

        /// <summary>
        /// Moves a file to a full destination path (folder and name), replacing a file already
        /// there under that name.
        /// </summary>
        public void MoverArquivo(string arquivoOrigem, string arquivoDestino)
        {
            File.Move(arquivoOrigem, arquivoDestino, true);
        }

        /// <summary>
        /// Uploads the BI report file, written under BiFtpDiretorioArquivos, to the BI FTP server
        /// (BiFtpHost, BiFtpPorta, BiFtpUsuario and BiFtpSenha, the password already decrypted by
        /// the caller). A failed upload throws.
        /// </summary>
        public void EnviarArquivoFTP(string nomeArquivo, ScaParametroModel parametro)
        {
            var uri = new UriBuilder(Uri.UriSchemeFtp, parametro.BiFtpHost, parametro.BiFtpPorta > 0 ? parametro.BiFtpPorta : 21, nomeArquivo).Uri;
#pragma warning disable SYSLIB0014 // FtpWebRequest is the framework's FTP client
            var request = (FtpWebRequest)WebRequest.Create(uri);
#pragma warning restore SYSLIB0014
            request.Method = WebRequestMethods.Ftp.UploadFile;
            request.Credentials = new NetworkCredential(parametro.BiFtpUsuario, parametro.BiFtpSenha);

            try
            {
                using (var arquivo = File.OpenRead(parametro.BiFtpDiretorioArquivos + "\\" + nomeArquivo))
                using (var destino = request.GetRequestStream())
                {
                    arquivo.CopyTo(destino);
                }
                using (request.GetResponse()) { }
            }
            catch (Exception e)
            {
                throw new BeltaroException($"Falha ao enviar o arquivo {nomeArquivo} por FTP ({parametro.BiFtpHost}): {e.Message}");
            }
        }

        /// <summary>
        /// Uploads a Cores file written to the branch's output directory (DiretorioSaidaSftp) to the
        /// Cores SFTP, logging the attempt, and archives it to the sent directory.
        /// </summary>
        public bool EnvioSFTPCores(int empresa, int revenda, string nomeArquivo, string descricaoArquivo)
        {
            var parametroService = new ScaParametroService();
            var filtro = new ScaParametroBaseModel { Empresa = empresa, Revenda = revenda };
            var parametro = parametroService.ObterRegistroScaParametro(filtro);
            parametro.SenhaSftp = parametroService.ObterSenhaSftp(filtro);

            var sftp = new ScaArquivoCoresSftpService<ScaArquivoCoresBaseRequest>(empresa, revenda, nomeArquivo, descricaoArquivo);
            return sftp.EnviaSFTP(sftp.scaDadosArquivoCores, parametro);
        }

        /// <summary>
        /// Uploads DiretorioArquivo/NomeArquivo to DiretorioNoSftp on the given SFTP server; the
        /// password comes as stored (encrypted) and is decrypted here.
        /// </summary>
        public void EnviaSftp(ScaArquivoSftpRequest dados)
        {
            var senha = BeltaroUtilsComponentes.DeCript(dados.Senha);
            using (var sftpClient = new SftpClient(new Renci.SshNet.ConnectionInfo(dados.Host, dados.Porta, dados.Usuario, new PasswordAuthenticationMethod(dados.Usuario, senha))))
            {
                try
                {
                    sftpClient.Connect();
                    if (!string.IsNullOrEmpty(dados.DiretorioNoSftp))
                        sftpClient.ChangeDirectory(dados.DiretorioNoSftp);

                    using (var arquivo = File.OpenRead(Path.Combine(dados.DiretorioArquivo ?? string.Empty, dados.NomeArquivo)))
                    {
                        sftpClient.UploadFile(arquivo, dados.NomeArquivo);
                    }
                }
                catch (Exception e)
                {
                    throw new BeltaroException($"Falha ao enviar o arquivo {dados.NomeArquivo} por SFTP ({dados.Host}): {e.Message}");
                }
                finally
                {
                    if (sftpClient.IsConnected)
                        sftpClient.Disconnect();
                }
            }
        }
    }
}
