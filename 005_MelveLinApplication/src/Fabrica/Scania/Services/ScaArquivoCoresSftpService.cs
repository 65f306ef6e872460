/*
 * Moves colour-integration files between a configured SFTP server, local folders and uploaded byte
 * arrays, and logs communication attempts and downloads through the sislog service. The filter
 * constructor copies Empresa, Revenda, Menu, Contador, NomeArquivo, Arquivo and Ftp from any
 * filter object by reflection into a file model, a data model and a base request that
 * RetornaListaArquivos reads later. RetornaListaArquivos then either downloads matching remote
 * files with BuscaSFTP or writes the uploaded bytes to a local folder, and RetornaLinhasArquivo
 * reads such a file back line by line. EnviaSFTP uploads a local file and moves it to the sent
 * folder. EnviaSFTP and BuscaSFTP overwrite SenhaSftp on the parameter object they receive with
 * its decrypted value, so passing the same object again decrypts it a second time.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Renci.SshNet;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using System.Linq;

using System.Reflection;
using MelveLin.Seguranca;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// T is the type of the filter object whose properties the second constructor reads by name;
    /// any reference type is accepted, and properties it lacks come back as defaults.
    /// </summary>
    public class ScaArquivoCoresSftpService<T> where T : class
    {
        /// <summary>
        /// Each service instance has its own sislog service; EnviaSFTP and BuscaSFTP use it to
        /// record the connection attempt and every downloaded file.
        /// </summary>
        private readonly ScaSislogService moduloScaSislog = new ScaSislogService();

        /// <summary>
        /// Both constructors put the same instance into scaDadosArquivoCores.DadosArquivo, so a
        /// change made through either property, such as BuscaSFTP setting NomeArquivo or callers
        /// setting DescricaoArquivo before logging, shows in both.
        /// </summary>
        public ScaArquivosCoresModel scaArquivosCores { get; set; }
        public ScaDadosArquivoCoresModel scaDadosArquivoCores { get; set; }
        /// <summary>
        /// Only the filter constructor sets this request; RetornaListaArquivos dereferences it, so
        /// that method needs an instance built with the filter constructor.
        /// </summary>
        public ScaArquivoCoresBaseRequest scaArquivoCoresBaseRequest { get; set; }
        public T Filtro { get; set; }

        /// <summary>
        /// Leaves every property null; EnviaSFTP, BuscaSFTP, ImportacaoLocal and
        /// RetornaLinhasArquivo take their data as arguments and can still be called.
        /// </summary>
        public ScaArquivoCoresSftpService() { }
        
        /// <summary>
        /// Sets IndicadorEntradaSaida to 'S' and links the file model into the data model; Menu and
        /// Contador keep their defaults and no base request or filter is stored.
        /// </summary>
        public ScaArquivoCoresSftpService(int empresa, int revenda, string nomeArquivo, string descricaoArquivo)
        {
            scaArquivosCores = new ScaArquivosCoresModel { NomeArquivo = nomeArquivo, DescricaoArquivo = descricaoArquivo, IndicadorEntradaSaida = 'S' };
            scaDadosArquivoCores = new ScaDadosArquivoCoresModel { Empresa = empresa, Revenda = revenda, DadosArquivo = scaArquivosCores };
        }

        /// <summary>
        /// For example, ScaArquivoEnvarpService passes its request with "ENVARP", "RECOMPRA PECA"
        /// and 'E'; a null indicator becomes '\0' through GetValueOrDefault. Properties the filter
        /// lacks give 0, false or null.
        /// </summary>
        public ScaArquivoCoresSftpService(T filtro, string NomeArquivo, string DescricaoArquivo = null, char? IndicadorEntradaSaida = null)
        {
            Filtro = filtro;
            scaArquivosCores = new ScaArquivosCoresModel { NomeArquivo = NomeArquivo, DescricaoArquivo = DescricaoArquivo, IndicadorEntradaSaida = IndicadorEntradaSaida.GetValueOrDefault() };
            scaDadosArquivoCores = new ScaDadosArquivoCoresModel
            {
                Empresa = GetPropertyValueOrDefault<int>(filtro, nameof(ScaDadosArquivoCoresModel.Empresa)),
                Revenda = GetPropertyValueOrDefault<int>(filtro, nameof(ScaDadosArquivoCoresModel.Revenda)),
                Menu = GetPropertyValueOrDefault<int>(filtro, nameof(ScaDadosArquivoCoresModel.Menu)),
                Contador = GetPropertyValueOrDefault<int>(filtro, nameof(ScaDadosArquivoCoresModel.Contador))
            };
            // The file name depends on the filter's Ftp flag: when true the name passed in (e.g.
            // "ENVARP") is used, later becoming the SFTP name filter; when false, or when the
            // filter has no Ftp property, the filter's own NomeArquivo is used.
            scaArquivoCoresBaseRequest = new ScaArquivoCoresBaseRequest
            {
                Empresa = GetPropertyValueOrDefault<int>(filtro, nameof(ScaArquivoCoresBaseRequest.Empresa)),
                Revenda = GetPropertyValueOrDefault<int>(filtro, nameof(ScaArquivoCoresBaseRequest.Revenda)),
                Menu = GetPropertyValueOrDefault<int>(filtro, nameof(ScaArquivoCoresBaseRequest.Menu)),
                Contador = GetPropertyValueOrDefault<int>(filtro, nameof(ScaArquivoCoresBaseRequest.Contador)),
                NomeArquivo = GetPropertyValueOrDefault<bool>(filtro, nameof(ScaArquivoCoresBaseRequest.Ftp)) ? NomeArquivo : GetPropertyValueOrDefault<string>(filtro, nameof(ScaArquivoCoresBaseRequest.NomeArquivo)),
                Arquivo = GetPropertyValueOrDefault<byte[]>(filtro, nameof(ScaArquivoCoresBaseRequest.Arquivo)),
                Ftp = GetPropertyValueOrDefault<bool>(filtro, nameof(ScaArquivoCoresBaseRequest.Ftp))
            };
            // The initializer above leaves DadosArquivo unset, so the link to the shared file
            // model is made here.
            scaDadosArquivoCores.DadosArquivo = scaArquivosCores;
        }

        /// <summary>
        /// GetProperty looks up a public property by its exact, case-sensitive name. A missing
        /// property or a null value returns DefaultValue. Otherwise Convert.ChangeType converts the
        /// value; a value that is not IConvertible, such as a byte array, is returned only when its
        /// type already equals TProp, and any other mismatch throws InvalidCastException.
        /// </summary>
        private TProp GetPropertyValueOrDefault<TProp>(object Obj, string Nome, TProp DefaultValue = default)
        {
            PropertyInfo objetoPropriedade = Obj.GetType().GetProperty(Nome);

            if (objetoPropriedade != null)
            {
                var value = objetoPropriedade.GetValue(Obj);
                if (value != null)
                {
                    return (TProp)Convert.ChangeType(value, typeof(TProp));
                }
            }
            return DefaultValue;

        }

        /// <summary>
        /// Only builds the client with password authentication; it is not connected here, and the
        /// callers connect, disconnect and dispose it.
        /// </summary>
        private SftpClient ConfiguraConexao(ScaParametroModel parametro)
        {
            string FtpHost = parametro.CaminhoSftp;
            int PortNumber = (int)parametro.PortaComunicacaoSftp;
            string UserName = parametro.UsuarioSftp;
            string Password = parametro.SenhaSftp;

            List<AuthenticationMethod> Methods = new List<AuthenticationMethod>();
            Methods.Add(new PasswordAuthenticationMethod(UserName, Password));

            return new SftpClient(new Renci.SshNet.ConnectionInfo(FtpHost, PortNumber, UserName, Methods.ToArray()));
        }

        /// <summary>
        /// Order matters: decrypt the password, log the attempt, connect, ensure the remote output
        /// directory exists and enter it, upload, disconnect, then move the local file to the sent
        /// folder. Every failure surfaces as an exception, so the method only ever returns true.
        /// </summary>
        public bool EnviaSFTP(ScaDadosArquivoCoresModel dadosArquivoCores, ScaParametroModel parametro)
        {
            parametro.SenhaSftp = BeltaroUtilsComponentes.DeCript(parametro.SenhaSftp);
            // Despite the variable name, this holds the local output directory; the file name is
            // appended when the stream is opened.
            string NomeArquivo = parametro.DiretorioSaidaSftp;
            this.moduloScaSislog.GravaLogCores(dadosArquivoCores, parametro, (short)SislogSituacaoType.TentativaComunicacao);

            using (SftpClient sftpClient = this.ConfiguraConexao(parametro))
            {
                try
                {
                    sftpClient.Connect();
                }
                catch (Exception)
                {
                    // Only the company, revenda and file details go into the new exception's
                    // message; the connection exception itself is not passed on.
                    throw new BeltaroException($"Falha ao conectar SFTP: empresa = {dadosArquivoCores.Empresa}, revenda = {dadosArquivoCores.Revenda}, arquivo = {dadosArquivoCores.DadosArquivo.Arquivo} - {dadosArquivoCores.DadosArquivo.NomeArquivo}", new StackTrace(true));
                }

                try
                {
                    try
                    {
                        if (!sftpClient.Exists(parametro.DiretorioCoresSaida))
                        {
                            sftpClient.CreateDirectory(parametro.DiretorioCoresSaida);
                        }

                        sftpClient.ChangeDirectory(parametro.DiretorioCoresSaida);
                    }
                    catch (Exception)
                    {
                        throw new BeltaroException($"Falha ao criar diretório SFTP: {parametro.DiretorioCoresSaida}, empresa = {dadosArquivoCores.Empresa}, revenda = {dadosArquivoCores.Revenda}, arquivo = {dadosArquivoCores.DadosArquivo.Arquivo} - {dadosArquivoCores.DadosArquivo.NomeArquivo}", new StackTrace(true));
                    }

                    // FileMode.Open throws when the local file is missing; that exception is not
                    // wrapped, and the finally block still disconnects.
                    using (FileStream fileStream = new FileStream(NomeArquivo + "/" + dadosArquivoCores.DadosArquivo.NomeArquivo, FileMode.Open))
                    {
                        sftpClient.UploadFile(fileStream, dadosArquivoCores.DadosArquivo.NomeArquivo);
                    }
                }
                finally
                {
                    // Disconnect runs whether the directory step or the upload failed, before the
                    // using block disposes the client.
                    sftpClient.Disconnect();
                }
            }

            // Reached only after a successful upload. CopyTo without overwrite throws IOException
            // when the sent folder already has a file of that name, and then the local file is not
            // deleted.
            var file = new FileInfo(parametro.DiretorioSaidaSftp + "/" + dadosArquivoCores.DadosArquivo.NomeArquivo);
            file.CopyTo(parametro.DiretorioSaidaSftpEnviados + "/" + dadosArquivoCores.DadosArquivo.NomeArquivo);
            file.Delete();

            return true;
        }

        /// <summary>
        /// Downloads every regular file in the remote input directory whose name contains
        /// filtroNomeArquivo, ignoring case, into DiretorioEntradaSftp and deletes each from the
        /// server after its download. An empty filter keeps all files. Returns one entry per
        /// downloaded file, or an empty list.
        /// </summary>
        public List<ScaArquivoModel> BuscaSFTP(ScaDadosArquivoCoresModel dadosArquivoCores, ScaParametroModel parametro, string filtroNomeArquivo = "")
        {
            var listaArquivos = new List<ScaArquivoModel>();

            parametro.SenhaSftp = BeltaroUtilsComponentes.DeCript(parametro.SenhaSftp);
            this.moduloScaSislog.GravaLogCores(dadosArquivoCores, parametro, (short)SislogSituacaoType.TentativaComunicacao);

            using (SftpClient sftpClient = this.ConfiguraConexao(parametro))
            {
                try
                {
                    sftpClient.Connect();
                }
                catch (Exception)
                {
                    throw new BeltaroException($"Falha ao conectar SFTP: empresa = {dadosArquivoCores.Empresa}, revenda = {dadosArquivoCores.Revenda}, arquivo = {dadosArquivoCores.DadosArquivo.Arquivo}-{dadosArquivoCores.DadosArquivo.NomeArquivo}", new StackTrace(true));
                }

                try
                {
                    try
                    {
                        if (!sftpClient.Exists(parametro.DiretorioCoresEntrada))
                        {
                            // This exception is thrown inside the try, so the catch below replaces
                            // it and callers see the "Falha ao conectar diretório leitura" message
                            // instead.
                            throw new BeltaroException($"Falha: Diretório leitura SFTP inexistente: {parametro.DiretorioCoresEntrada}, empresa = {dadosArquivoCores.Empresa}, revenda = {dadosArquivoCores.Revenda}, arquivo = {dadosArquivoCores.DadosArquivo.Arquivo}-{dadosArquivoCores.DadosArquivo.NomeArquivo}", new StackTrace(true));
                        }

                        sftpClient.ChangeDirectory(parametro.DiretorioCoresEntrada);
                    }
                    catch (Exception)
                    {
                        throw new BeltaroException($"Falha ao conectar diretório leitura SFTP: {parametro.DiretorioCoresEntrada}, empresa = {dadosArquivoCores.Empresa}, revenda = {dadosArquivoCores.Revenda}, arquivo = {dadosArquivoCores.DadosArquivo.Arquivo}-{dadosArquivoCores.DadosArquivo.NomeArquivo}", new StackTrace(true));
                    }

                    // The listing can include directory entries; these are skipped in the loop
                    // below.
                    IEnumerable<Renci.SshNet.Sftp.ISftpFile> files = sftpClient.ListDirectory(parametro.DiretorioCoresEntrada);

                    if (!String.IsNullOrEmpty(filtroNomeArquivo))
                    {
                        // Both sides are upper-cased for a case-insensitive match; for example,
                        // filter "ENVARP" keeps "envarp_01.txt".
                        files = files.ToList().FindAll(x => x.Name.ToUpper().Contains(filtroNomeArquivo.ToUpper()));
                    }

                    foreach (var file in files)
                    {
                        if (file.IsDirectory)
                        {
                            continue;
                        }

                        // SegurancaArquivos checks the remote name against the local input
                        // directory; a name it does not mark valid, or leaves null, is skipped and
                        // stays on the server.
                        var arquivoLocal = new SegurancaArquivos(parametro.DiretorioEntradaSftp, file.Name);

                        if (!(arquivoLocal.IsValid ?? false))
                        {
                            continue;
                        }

                        // The remote path is joined with a forward slash, like the paths used
                        // elsewhere.
                        string remoteFileName = parametro.DiretorioCoresEntrada + "/" + file.Name;

                        // Create truncates an existing local file before the download is written.
                        using (var fileStream = new FileStream(arquivoLocal.CaminhoSeguro, FileMode.Create))
                        {
                            // The download comes before the delete, so a failed download leaves
                            // the remote file in place; if the delete fails, the local copy
                            // already exists and the exception ends the whole loop.
                            sftpClient.DownloadFile(remoteFileName, fileStream);
                            sftpClient.DeleteFile(remoteFileName);
                            // Writes into the shared file model so the log entry names this file;
                            // after the loop it still holds the last downloaded name.
                            dadosArquivoCores.DadosArquivo.NomeArquivo = file.Name;
                            this.moduloScaSislog.GravaLogCores(dadosArquivoCores, parametro, (short)SislogSituacaoType.DownloadArquivo);
                            listaArquivos.Add(new ScaArquivoModel { ArquivoNome = file.Name, ArquivoDiretorio = parametro.DiretorioEntradaSftp });                            
                        }
                    }
                }
                finally
                {
                    sftpClient.Disconnect();
                }
            }

            // Empty when the directory holds no matching valid files.
            return listaArquivos;
        }

        /// <summary>
        /// Writes the uploaded bytes to DiretorioCoresEntrada, not to DiretorioEntradaSftp, under
        /// the validated name. A null name is checked as an empty string; an invalid name returns
        /// an empty list and writes nothing.
        /// </summary>
        public List<ScaArquivoModel> ImportacaoLocal(ScaArquivoCoresBaseRequest filtro, ScaParametroModel parametro)
        {
            var listaArquivos = new List<ScaArquivoModel>();

            var arquivoSeguro = new SegurancaArquivos(parametro.DiretorioCoresEntrada, filtro.NomeArquivo ?? "");

            if (arquivoSeguro.IsValid ?? false)
            {
                var memoryStream = new MemoryStream(filtro.Arquivo);

                using (FileStream fileStream = System.IO.File.Create(arquivoSeguro.CaminhoSeguro))
                {
                    ScaArquivoService.CopyStream(memoryStream, fileStream);
                }

                listaArquivos.Add(new ScaArquivoModel { ArquivoNome = arquivoSeguro.NomeArquivo, ArquivoDiretorio = parametro.DiretorioCoresEntrada });
            }

            return listaArquivos;
        }

        /// <summary>
        /// The request's file name is validated against DiretorioEntradaSftp before either branch,
        /// even when the files come from SFTP. In the SFTP branch the data model's file name, such
        /// as "ENVARP", is the download filter.
        /// </summary>
        public List<ScaArquivoModel> RetornaListaArquivos(ScaParametroModel parametro)
        {
            var listaArquivos = new List<ScaArquivoModel>();

            var arquivoSeguro = new SegurancaArquivos(parametro.DiretorioEntradaSftp, scaArquivoCoresBaseRequest.NomeArquivo ?? "");

            if (arquivoSeguro.IsValid ?? false)
            {
                if (scaArquivoCoresBaseRequest.Ftp)
                {
                    listaArquivos = BuscaSFTP(scaDadosArquivoCores, parametro, scaDadosArquivoCores.DadosArquivo.NomeArquivo);
                }
                else
                {
                    using (var memoryStream = new MemoryStream(scaArquivoCoresBaseRequest.Arquivo))
                    using (FileStream fileStream = System.IO.File.Create(arquivoSeguro.CaminhoSeguro))
                    {
                        ScaArquivoService.CopyStream(memoryStream, fileStream);
                    }

                    // Unlike the SFTP branch, the directory reported here comes from the path
                    // SegurancaArquivos recorded, joined with backslashes.
                    listaArquivos.Add(new ScaArquivoModel { ArquivoNome = arquivoSeguro.NomeArquivo, ArquivoDiretorio = string.Join('\\', arquivoSeguro.CaminhoOriginal) });
                }


            }

            return listaArquivos;

        }

        /// <summary>
        /// Reads the whole validated file into memory, one entry per line without line terminators;
        /// an invalid name gives an empty list.
        /// </summary>
        public List<string> RetornaLinhasArquivo(string diretorioEntradaSftp, string arquivoNome)
        {
            List<string> linhas = new List<string>(); 
            
            var arquivoSeguro = new SegurancaArquivos(diretorioEntradaSftp, arquivoNome);

            if (arquivoSeguro.IsValid ?? false)
            {
                using (var stream = new StreamReader(arquivoSeguro.CaminhoSeguro))
                {
                    while (!stream.EndOfStream)
                    {
                        linhas.Add(stream.ReadLine());
                    }
                }
            }
            return linhas;
        }

        private static T GetPropertyValue<T>(object obj, string name)
        {
            return (T)Convert.ChangeType(obj.GetType().GetProperties().First(a => a.Name == name).GetValue(obj), typeof(T));
        }
    }
}
