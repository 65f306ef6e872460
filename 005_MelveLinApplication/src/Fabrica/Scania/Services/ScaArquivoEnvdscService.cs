/*
 * Imports customer discount margins from ENVDSC files. The dealership's parameters and SFTP
 * password are loaded and checked, and the file list is then fetched with them. Each file's EYA
 * segments are matched to a configured dealership by DN number, and each one updates or creates a
 * discount row keyed by company, dealership, margin type and margin code. After a file is handled
 * it is copied to the read files and a success log is written. Any exception inside the try writes
 * an error log, sets the return message and is rethrown, so processing stops at the failing file.
 */
using System;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEnvdscService : BaseModulo
    {
        public static void ProcessaArquivoEnvdsc(ScaArquivoEnvdscRequest filtro, out string messageRetorno)
        {
            // The SFTP helper holds the log record (scaDadosArquivoCores) that every log call
            // below writes, so it is built first and shared by the success and error paths.
            var sftpArquivoName = new ScaArquivoCoresSftpService<ScaArquivoEnvdscRequest>(filtro, "ENVDSC", DescricaoArquivo: "DESCONTO CLIENTE");
            ScaArquivoCoresDadosService arquivoDadosService = new();
            var sislog = new ScaSislogService();
            var clienteDescService = new ScaClienteDescontoService();

            var parametroService = new ScaParametroService();
            ScaParametroModel param = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            });
            // The password is fetched separately and stored on the same parameter object, so the
            // file listing and the copy step below both get it through param.
            param.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            });
            // Runs before the try, so a failed check propagates without going through the error
            // log in the catch block.
            parametroService.VerificaParametrosCores(param, filtro.Ftp);

            // Parameters and existing margins are loaded once per run; rows inserted during this
            // run are added to this list, so a margin repeated later in the same file or in a
            // later file is updated.
            var listaScaParametros = new ScaParametroService().ObterListaScaParametro();

            // Lookups against this in-memory list take the place of a query per segment. An update
            // leaves the listed row unchanged, and only the four key fields are ever compared
            // against it.
            var listaScaClienteDesconto = new ScaClienteDescontoService().ObterListaScaClienteDesconto();

            try
            {
                var listaArquivos = sftpArquivoName.RetornaListaArquivos(param);

                // A null or empty list is not an error: the method returns the "Nenhum Arquivo"
                // message and writes no log.
                if (listaArquivos != null && listaArquivos.Count > 0)
                {
                    foreach (var arquivo in listaArquivos)
                    {
                        var listaSegEyas = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEyaModel>(arquivo, "EYA");

                        foreach (var segEya in listaSegEyas)
                        {
                            // CodConc is turned into text to compare with NumeroDn, so a code of
                            // 4521 matches a parameter whose NumeroDn is "4521". Find takes the
                            // first such parameter, and a segment with no match is skipped without
                            // a log.
                            var validaParametro = listaScaParametros.Find(x => x.NumeroDn == segEya.CodConc.ToString());
                            if (validaParametro != null)
                            {
                                var scaClienteDescExistente = listaScaClienteDesconto.Find(x => x.Empresa == validaParametro.Empresa &&
                                x.Revenda == validaParametro.Revenda &&
                                x.TipoMargem == segEya.TipoMargem &&
                                x.CodMargem == segEya.CodMargem);
                                if (scaClienteDescExistente != null)
                                {
                                    // Key-only object that tells the update which row to change;
                                    // the new values come from updObj.
                                    var findObj = new ScaClienteDescontoBaseModel
                                    {
                                        Empresa = validaParametro.Empresa,
                                        Revenda = validaParametro.Revenda,
                                        TipoMargem = segEya.TipoMargem,
                                        CodMargem = segEya.CodMargem

                                    };
                                    var updObj = new ScaClienteDescontoModel
                                    {
                                        Empresa = validaParametro.Empresa,
                                        Revenda = validaParametro.Revenda,
                                        TipoMargem = segEya.TipoMargem,
                                        CodMargem = segEya.CodMargem,
                                        DtaValidadeMargem = Convert.ToDateTime(segEya.DtaValidade),
                                        Percent1 = segEya.Percent1,
                                        Percent2 = segEya.Percent2,
                                        Percent3 = segEya.Percent3,
                                        Percent4 = segEya.Percent4,
                                        Percent5 = segEya.Percent5,
                                        TaxaJuros = segEya.TaxaJuros
                                    };

                                    clienteDescService.AlteraRegistroScaClienteDesconto(updObj, findObj);
                                }
                                else
                                {
                                    var newObj = new ScaClienteDescontoModel
                                    {
                                        Empresa = validaParametro.Empresa,
                                        Revenda = validaParametro.Revenda,
                                        TipoMargem = segEya.TipoMargem,
                                        CodMargem = segEya.CodMargem,
                                        DtaValidadeMargem = Convert.ToDateTime(segEya.DtaValidade),
                                        Percent1 = segEya.Percent1,
                                        Percent2 = segEya.Percent2,
                                        Percent3 = segEya.Percent3,
                                        Percent4 = segEya.Percent4,
                                        Percent5 = segEya.Percent5,
                                        TaxaJuros = segEya.TaxaJuros
                                    };
                                    clienteDescService.CriaRegistroScaClienteDesconto(newObj);
                                    // Added so that a second EYA segment with the same key, in
                                    // this file or a later one, is treated as an update instead of
                                    // a second insert.
                                    listaScaClienteDesconto.Add(newObj);
                                }
                            }
                        }

                        // The copy and the log come only after every segment of the file is done,
                        // so a file that fails partway is not copied.
                        arquivoDadosService.CopiaArquivoLidos(arquivo, param);
                        // Written once per file, at information level, with the record held by the
                        // SFTP helper.
                        sislog.GravaLogCores(sftpArquivoName.scaDadosArquivoCores, param, (int)LogType.Information);

                    }
                    messageRetorno = "Arquivo(s) (ENVDSC) processado(s) com sucesso!";
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (ENVDSC) foi encontrado!";
                }

            }
            catch (Exception ex)
            {
                // The new exception carries only the original message prefixed with "Erro
                // processamento: ". The bare throw then rethrows the original exception with its
                // stack trace.
                sislog.GravaLogCoresErro(sftpArquivoName.scaDadosArquivoCores, param, new Exception(@"Erro processamento: " + ex.Message), (int)LogType.Information);
                messageRetorno = ex.Message;
                throw;
            }
        }
    }
}
