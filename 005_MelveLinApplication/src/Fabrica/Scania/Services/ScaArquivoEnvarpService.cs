/*
 * Imports ENVARP repurchase files: it loads and checks the company's parameters and SFTP password,
 * gets the files through ScaArquivoCoresSftpService and parses each file's EPA, EPB, EPC, EPD and
 * EPE segments. The dealer is found by matching the first EPB record's CodConc with a parameter's
 * NumeroDn. Each EPD item whose stock item resolves to a positive code becomes a repurchase row,
 * updated when its empresa, revenda, order and sequence already exist and created otherwise;
 * header values come from the first EPA, EPB, EPC and EPE records. Each file is then handed to
 * CopiaArquivoLidos and logged, and any exception inside the loop is logged as an error and
 * rethrown.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;

using MelveLin.ExceptionManager;
using System.Collections.Generic;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Holds a single static entry point; the protected constructor blocks creating instances
    /// outside derived classes.
    /// </summary>
    public class ScaArquivoEnvarpService
    {
        protected ScaArquivoEnvarpService() { }

        public static void ProcessaArquivoEnvarp(ScaArquivoEnvarpRequest filtro, out string messageRetorno)
        {
            // With the request's Ftp flag set, "ENVARP" becomes the SFTP name filter; otherwise
            // the request's own NomeArquivo is used.
            var moduloArquivos = new ScaArquivoCoresSftpService<ScaArquivoEnvarpRequest>(filtro, "ENVARP", "RECOMPRA PECA", 'E');

            var moduloScaArquivoCoresDados = new ScaArquivoCoresDadosService();
            var moduloScaSislog = new ScaSislogService();
            var moduloScaRecompraPeca = new ScaRecompraPecaService();

            var scaParametroService = new ScaParametroService();

            // These parameter lookups and checks run before the try, so their failures propagate
            // without a GravaLogCoresErro entry.
            var validaParametroSis = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            validaParametroSis.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            new ScaParametroService().VerificaParametrosCores(validaParametroSis, filtro.Ftp);

            // Parameters and existing repurchase rows are loaded once before the loop. Rows
            // created during this run are added to the list, so repeated order and sequence pairs
            // inside one run are updated.
            List<ScaParametroModel> listaParametros = new ScaParametroService().ObterListaScaParametro();
            List<ScaRecompraPecaModel> listaRecompraPeca = new ScaRecompraPecaService().ObterListaScaRecompraPeca();

            try
            {
                List<ScaArquivoModel> listaArquivos = moduloArquivos.RetornaListaArquivos(validaParametroSis);
                if (listaArquivos != null && listaArquivos.Count > 0)
                {
                    foreach (var arquivoLido in listaArquivos)
                    {
                        // The same file is parsed once per segment code, giving five independent
                        // lists.
                        List<ScaSegmentoEpaModel> listaSegEpa = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEpaModel>(arquivoLido, "EPA");
                        List<ScaSegmentoEpbModel> listaSegEpb = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEpbModel>(arquivoLido, "EPB");
                        List<ScaSegmentoEpcModel> listaSegEpc = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEpcModel>(arquivoLido, "EPC");
                        List<ScaSegmentoEpdModel> listaSegEpd = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEpdModel>(arquivoLido, "EPD");
                        List<ScaSegmentoEpeModel> listaSegEpe = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEpeModel>(arquivoLido, "EPE");

                        // A file without EPB records throws here on index 0, and the catch below
                        // logs and rethrows. When no parameter matches, no items are imported but
                        // the file is still copied and logged.
                        var validaParametro = listaParametros.Find(x => x.NumeroDn == listaSegEpb[0].CodConc.ToString());
                        if (validaParametro != null)
                        {
                            foreach (ScaSegmentoEpdModel segEpd in listaSegEpd)
                            {
                                // The stock lookup uses the company of the matched parameter, not
                                // the request's; a result of zero or less counts as not found.
                                var itemEstoque = ScaArquivoService.buscaItemEstoque(validaParametro.Empresa, segEpd.ItemEstoquePub);

                                if (itemEstoque > 0)
                                {
                                    var recompraPeca = new ScaRecompraPecaModel
                                    {
                                        Empresa = validaParametro.Empresa,
                                        Revenda = validaParametro.Revenda,
                                        CabRecompraPecas = listaSegEpa[0].Cabecalho,
                                        DataRec = listaSegEpb[0].DataRec,
                                        HoraRec = listaSegEpb[0].HoraRec,
                                        Municipio = listaSegEpb[0].Municipio,
                                        Uf = listaSegEpb[0].Uf,
                                        MesAnoRef = listaSegEpb[0].MesAnoRef,
                                        ScaPedido = listaSegEpb[0].ScaPedido,
                                        CabEsp01 = listaSegEpc[0].CabecalhoEspecial01,
                                        CabEsp02 = listaSegEpc[0].CabecalhoEspecial02,
                                        CabEsp03 = listaSegEpc[0].CabecalhoEspecial03,
                                        CabEsp04 = listaSegEpc[0].CabecalhoEspecial04,
                                        SequenciaItem = segEpd.SequenciaItem,
                                        ItemEstoque = itemEstoque,
                                        DesItemEstoque = segEpd.DescricaoItemEstoque,
                                        PesoItem = segEpd.PesoPeca,
                                        CabEsp05 = segEpd.CabecalhoEspecial05,
                                        Quantidade = segEpd.Quantidade,
                                        ValUnitario = segEpd.ValorUnitarioPeca,
                                        AliquotaIcms = segEpd.AliquotaIcms,
                                        ValPeca = listaSegEpe[0].ValorPeca,
                                        ValIcms = listaSegEpe[0].ValorIcms
                                    };

                                    // The key is empresa, revenda, order number and item sequence;
                                    // the list holds the rows loaded before the loop plus those
                                    // created in this run.
                                    var recompraPecaEncontrada = listaRecompraPeca.Find(x => x.Empresa == validaParametro.Empresa && x.Revenda == validaParametro.Revenda && x.ScaPedido == listaSegEpb[0].ScaPedido && x.SequenciaItem == segEpd.SequenciaItem);

                                    if (recompraPecaEncontrada != null)
                                    {
                                        ScaRecompraPecaBaseModel recompraPecaBaseModel = new ScaRecompraPecaBaseModel
                                        {
                                            Empresa = validaParametro.Empresa,
                                            Revenda = validaParametro.Revenda,
                                            ScaPedido = listaSegEpb[0].ScaPedido,
                                            SequenciaItem = segEpd.SequenciaItem
                                        };
                                        // The base model carries the key fields, and the full
                                        // model carries the new values.
                                        moduloScaRecompraPeca.AlteraRegistroScaRecompraPeca(recompraPeca, recompraPecaBaseModel);
                                    }
                                    else
                                    {
                                        moduloScaRecompraPeca.CriaRegistroScaRecompraPeca(recompraPeca);
                                        listaRecompraPeca.Add(recompraPeca);
                                    }
                                }
                                else
                                {
                                    // The description is replaced for each missing item and
                                    // logged, then reset to "RECOMPRA PECA" once the file is done.
                                    moduloArquivos.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "RECOMPRA PECA - Item " + segEpd.ItemEstoquePub + " não encontrado.";
                                    moduloScaSislog.GravaLogCores(moduloArquivos.scaDadosArquivoCores, validaParametroSis);
                                }
                            }
                        }
                        // Runs for every parsed file, whether or not its dealer or items were
                        // found.
                        moduloScaArquivoCoresDados.CopiaArquivoLidos(arquivoLido, validaParametroSis);

                        moduloArquivos.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "RECOMPRA PECA";
                        moduloScaSislog.GravaLogCores(moduloArquivos.scaDadosArquivoCores, validaParametroSis);
                    }

                    messageRetorno = "Arquivo(s) (ENVARP) processado(s) com sucesso!";
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (ENVARP) foi encontrado!";
                }
            }
            catch (Exception ex)
            {
                moduloArquivos.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "RECOMPRA PECA";
                // Only the message of the original exception is wrapped for the log; the bare
                // throw rethrows the original exception with its stack trace.
                moduloScaSislog.GravaLogCoresErro(moduloArquivos.scaDadosArquivoCores, validaParametroSis, new Exception("Erro processamento: " + ex.Message));
                throw;
            }

            messageRetorno = "Sucesso";

        }
    }

}
