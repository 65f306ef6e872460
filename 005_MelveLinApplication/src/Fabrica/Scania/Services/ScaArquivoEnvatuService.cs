/*
 * Imports ENVATU service-area files: it loads and checks the company's parameters and SFTP
 * password, then gets the files through ScaArquivoCoresSftpService under the name "ENVATU". Each
 * ESI record picks its parameter by matching CodConc to NumeroDn. The empresa, revenda and IBGE
 * code then decide whether the area row is updated or created, and records with no matching
 * parameter are skipped. After each file it calls CopiaArquivoLidos and logs the file; an
 * exception inside the loop is logged, set as the return message and rethrown.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.Infra.Modulos;

using MelveLin.ExceptionManager;
using System.Collections.Generic;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEnvatuService : BaseModulo
    {

        /// <summary>
        /// Static, so it is called without an instance; the out message reports whether any file
        /// was found.
        /// </summary>
        public static void ProcessaArquivoEnvatu(ScaArquivoEnvatuRequest filtro, out string messageRetorno)
        {
            var moduloScaArquivoCoresDados = new ScaArquivoCoresDadosService();
            var moduloScaSislog = new ScaSislogService();
            var moduloScaAreaAtuacao = new ScaAreaAtuacaoService();
            var scaParametroService = new ScaParametroService();

            var moduloArquivos = new ScaArquivoCoresSftpService<ScaArquivoEnvatuRequest>(filtro, "ENVATU", "AREA ATUACAO", 'E');

            // Parameter loading and validation run before the try, so their failures are not
            // logged with GravaLogCoresErro.
            var validaParametroSis = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            validaParametroSis.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            scaParametroService.VerificaParametrosCores(validaParametroSis, filtro.Ftp);

            List<ScaParametroModel> listaParametros = new ScaParametroService().ObterListaScaParametro();
            // The service-area list is read once. New rows are added to this list, so an IBGE code
            // repeated within the same run is updated rather than created again.
            List<ScaAreaAtuacaoModel> listaAreaAtuacao = new ScaAreaAtuacaoService().ObterListaScaAreaAtuacao();

            try
            {
                List<ScaArquivoModel> listaArquivos = moduloArquivos.RetornaListaArquivos(validaParametroSis);
                if (listaArquivos != null && listaArquivos.Count > 0)
                {
                    foreach (var arquivoLido in listaArquivos)
                    {
                        var listaSegEsi = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEsiModel>(arquivoLido, "ESI");

                        foreach (ScaSegmentoEsiModel segEsi in listaSegEsi)
                        {
                            // Unlike ENVARP, the dealer is resolved for every record, so one file
                            // can update areas of several companies.
                            var validaParametro = listaParametros.Find(x => x.NumeroDn == segEsi.CodConc.ToString());

                            // The area lookup runs only when a parameter matched; its key is
                            // empresa, revenda and IBGE code.
                            var itemAreaAtuacao = validaParametro == null ? null : listaAreaAtuacao.Find(x => x.Empresa == validaParametro.Empresa
                                                                         && x.Revenda == validaParametro.Revenda
                                                                         && x.IBGE == segEsi.CodIbge);
                            if (validaParametro != null)
                            {
                                if(itemAreaAtuacao != null)
                                {
                                    // The base model identifies the row to change; the model below
                                    // carries only the fields that change: NumeroDn, UF and
                                    // MUNICIPIO.
                                    var scaAreaAtuacaoBaseModel = new ScaAreaAtuacaoBaseModel
                                    {
                                        Empresa = validaParametro.Empresa,
                                        Revenda = validaParametro.Revenda,
                                        IBGE = segEsi.CodIbge,
                                    };

                                    var scaAreaAtuacaoModel = new ScaAreaAtuacaoModel
                                    {
                                        NumeroDn = segEsi.CodConc.ToString(),
                                        UF = segEsi.Uf,
                                        MUNICIPIO = segEsi.Municipio
                                    };

                                    moduloScaAreaAtuacao.AlteraRegistroScaAreaAtuacao(scaAreaAtuacaoModel, scaAreaAtuacaoBaseModel);
                                }
                                else
                                {
                                    var scaAreaAtuacaoModel = new ScaAreaAtuacaoModel
                                    {
                                        Empresa = validaParametro.Empresa,
                                        Revenda = validaParametro.Revenda,
                                        NumeroDn = segEsi.CodConc.ToString(),
                                        IBGE = segEsi.CodIbge,
                                        UF = segEsi.Uf,
                                        MUNICIPIO = segEsi.Municipio
                                    };
                                    moduloScaAreaAtuacao.CriaRegistroScaAreaAtuacao(scaAreaAtuacaoModel);
                                    // Adding the new row to the list means a later record with the
                                    // same key in this run takes the update path.
                                    listaAreaAtuacao.Add(scaAreaAtuacaoModel);
                                }
                            }
                        }

                        moduloScaArquivoCoresDados.CopiaArquivoLidos(arquivoLido, validaParametroSis);
                        // The logged description is still "AREA ATUACAO", set by the constructor,
                        // since this method never changes it.
                        moduloScaSislog.GravaLogCores(moduloArquivos.scaDadosArquivoCores, validaParametroSis);

                    }

                    messageRetorno = "Arquivo(s) (ENVATU) processado(s) com sucesso!";
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (ENVATU) foi encontrado!";
                }
            }
            catch (Exception ex)
            {
                moduloScaSislog.GravaLogCoresErro(moduloArquivos.scaDadosArquivoCores, validaParametroSis, new Exception("Erro processamento: " + ex.Message));
                // An out parameter is written through the caller's variable, so a caller that
                // catches the rethrown exception still sees this message.
                messageRetorno = ex.Message;
                throw;
            }

        }
    }

}
