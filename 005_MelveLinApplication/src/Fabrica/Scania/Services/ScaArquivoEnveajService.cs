/*
 * Imports order service value previews from ENVEAJ files. After the parameters and SFTP password
 * are loaded and checked, the existing previews of every configured dealership are cached. Each
 * file's EAJ segments are then matched to a dealership by their ScaConces number, and each one
 * updates or creates a preview keyed by company, dealership and order. Unlike the other imports, a
 * segment with an unknown DN number ends the run with an error. Each finished file is copied to
 * the read files and logged, and any exception is logged and rethrown.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEnveajService : BaseModulo
    {
        public static void ProcessaArquivoEnveaj(ScaArquivoEnveajRequest filtro, out string messageRetorno)
        {
            var sftpArquivoName = new ScaArquivoCoresSftpService<ScaArquivoEnveajRequest>(filtro, "ENVEAJ", DescricaoArquivo: "PREVIA VALOR ATENDIMENTO");
            ScaArquivoCoresDadosService arquivoDadosService = new();
            var sislog = new ScaSislogService();
            var parametroService = new ScaParametroService();
            var scaPreviaValAtend = new ScaPreviaValAtendimentoService();
            ScaParametroModel param = parametroService.ObterRegistroScaParametro(new ScaParametroBaseModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            });
            param.SenhaSftp = parametroService.ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            parametroService.VerificaParametrosCores(param, filtro.Ftp);
            // This is one query, followed by one preview query for each configured dealership in
            // the loop below, all before any file is read.
            List<ScaParametroModel> listaScaParametros = parametroService.ObterListaScaParametro();
            // Every configured dealership's previews are preloaded; previews inserted during the
            // run are added to this list, so a repeated order in the same run is updated.
            List<ScaPreviaValAtendimentoModel> listaScaPreviaValAtend = new();
            // If the parameter list is empty, the cache stays empty and any EAJ segment fails the
            // DN lookup below.
            foreach (var parametro in listaScaParametros)
            {
                listaScaPreviaValAtend.AddRange(scaPreviaValAtend.ObterListaScaPreviaValAtendimento(parametro.Empresa, parametro.Revenda));
            }

            try
            {
                var listaArquivos = sftpArquivoName.RetornaListaArquivos(param);

                if (listaArquivos != null && listaArquivos.Count > 0)
                {
                    foreach (var arquivo in listaArquivos)
                    {
                        var listaSegEaj = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEajModel>(arquivo, "EAJ");

                        foreach (var segEaj in listaSegEaj)
                        {
                            // ScaConces is compared as text with NumeroDn, so 4521 matches "4521".
                            // Find returns the first matching parameter.
                            var validaParametro = listaScaParametros.Find(x => x.NumeroDn == segEaj.ScaConces.ToString());
                            if (validaParametro != null)
                            {
                                var newObj = new ScaPreviaValAtendimentoModel
                                {
                                    Empresa = validaParametro.Empresa,
                                    Revenda = validaParametro.Revenda,
                                    ScaDesSegmento = segEaj.ScaDesSegmento,
                                    ScaPedido = segEaj.ScaPedido,
                                    ScaConces = segEaj.ScaConces,
                                    ScaValorAtendimento = segEaj.ScaValorAtendimento
                                };

                                // Within a dealership the key is the order alone, so a second EAJ
                                // line for the same order replaces the value from the first.
                                var scaPreviaExiste = listaScaPreviaValAtend.Find(x => x.Empresa == validaParametro.Empresa &&
                                                                                   x.Revenda == validaParametro.Revenda &&
                                                                                   x.ScaPedido == segEaj.ScaPedido);

                                if (scaPreviaExiste != null)
                                {
                                    var findObj = new ScaPreviaValAtendimentoBaseModel
                                    {
                                        Empresa = validaParametro.Empresa,
                                        Revenda = validaParametro.Revenda,
                                        ScaPedido = segEaj.ScaPedido
                                    };
                                    // newObj supplies the values, and findObj supplies the key of
                                    // the row to change.
                                    scaPreviaValAtend.AlteraRegistroScaPreviaValAtendimento(newObj, findObj);
                                }
                                else
                                {
                                    scaPreviaValAtend.CriaRegistroScaPreviaValAtendimento(newObj);
                                    // Remembering the new preview turns a repeat of its order,
                                    // later in this file or in another file, into an update.
                                    listaScaPreviaValAtend.Add(newObj);
                                }
                            }
                            else
                            {
                                // The error is logged here, and once the BeltaroException reaches
                                // the catch below it is logged again with the "Erro processamento:
                                // " prefix. This file is left uncopied and later files are not
                                // read.
                                sislog.GravaLogCoresErro(sftpArquivoName.scaDadosArquivoCores, param, new Exception(@"Número DN não encontrado"), (int)LogType.Information);
                                throw new BeltaroException("Número DN não encontrado, favor revisar arquivo!");
                            }
                        }

                        arquivoDadosService.CopiaArquivoLidos(arquivo, param);
                        // The description is set to this label right before each per-file log and
                        // again in the catch.
                        sftpArquivoName.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "PREVIA VALOR ATENDIMENTO";
                        sislog.GravaLogCores(sftpArquivoName.scaDadosArquivoCores, param, (int)LogType.Information);
                    }
                    messageRetorno = "Arquivo(s) (ENVEAJ) processado(s) com sucesso!";
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (ENVEAJ) foi encontrado!";
                }
            }
            catch (Exception ex)
            {
                sftpArquivoName.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "PREVIA VALOR ATENDIMENTO";
                // Logs, sets the return message from the exception (for an unknown DN this is the
                // BeltaroException text) and rethrows the original exception.
                sislog.GravaLogCoresErro(sftpArquivoName.scaDadosArquivoCores, param, new Exception(@"Erro processamento: " + ex.Message), (int)LogType.Information);
                messageRetorno = ex.Message;
                throw;
            }
        }
    }
}
