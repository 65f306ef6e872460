/*
 * Imports a batch of color input files. A security check on the batch's file data runs once; if it
 * passes, each file is moved to the secured path, its UNH header is read, and the DN from that
 * header is looked up in the parameters table before the file is dispatched by the header's
 * document name. Each file failure is logged and the file renamed as an error, while each success
 * is copied as read. The result carries "200" only if no file failed; otherwise it carries "500",
 * and a failure while renaming or copying ends the loop at once.
 */
using System;
using System.Collections.Generic;
using System.IO;

using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Seguranca;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaProcessaCoresEntradaService
    {
        public ScaErroResult ProcessaArquivos(List<ScaArquivoModel> listaArquivos, ScaDadosArquivoCoresModel dadosArquivoCores, ScaParametroModel parametro)
        {

            // Starts as a failure result; it is returned unchanged when the security check fails
            // or when any file ends with an error.
            ScaErroResult scaResult = new ScaErroResult()
            {
                StatusCode = "500"
            };

            // Built once for the whole batch; its CaminhoSeguro and NomeArquivoComAlias are reused
            // for every file in the loop.
            SegurancaArquivos<ScaArquivosCoresModel> arquivoSeguranca = new SegurancaArquivos<ScaArquivosCoresModel>(dadosArquivoCores.DadosArquivo, "SCA_PROC_", nameof(dadosArquivoCores.DadosArquivo.NomeArquivo));
            // A null IsValid counts as invalid, so the initial "500" result is returned without
            // touching any file.
            if (arquivoSeguranca.IsValid.GetValueOrDefault(false))
            {
                bool hasError = false;
                bool algumErro = false;
                foreach (ScaArquivoModel arquivo in listaArquivos)
                {
                    // Keeps the shared dadosArquivoCores in step with the current file, so the log
                    // calls below receive this file's name.
                    dadosArquivoCores.DadosArquivo.NomeArquivo = arquivo.ArquivoNome;

                    // Reset per file; the batch result is kept in algumErro.
                    hasError = false;

                    try
                    {
                        StreamReader file = null;

                        moduloCoresDados.MoveArquivo(arquivo.ArquivoCompleto, arquivoSeguranca.CaminhoSeguro);

                        //Atualiza o nome do arquivo na model para evitar problemas em futuras operações
                        arquivo.ArquivoNome = arquivoSeguranca.NomeArquivoComAlias;
                        try
                        {
                            file = new StreamReader(arquivo.ArquivoCompleto);

                            // The header is read through the same reader that RetornaDatasBGM uses
                            // below, so these two calls run in this order on a single open stream.
                            var headerDados = moduloCoresDados.RetornaHeaderUNH(file);

                            var parametroScania = moduloParametro.ObterRegistroScaParametro(new ScaParametroModel() { NumeroDn = headerDados.NumeroDn }, null);
                            // An unknown DN is logged and flagged without throwing. The message
                            // goes into scaResult, so when the batch fails it carries the last
                            // such message; exceptions caught below do not set it.
                            if(parametroScania == null)
                            {
                                scaResult.Mensagem = $"Importação do processo UNH da concessionária {parametro.NumeroDn} -DN {headerDados.NumeroDn} não identificado na tabela de Parâmetros -Arquivo: {arquivoSeguranca.NomeArquivo}";
                                moduloScaSislog.GravaLogCoresErro(dadosArquivoCores, parametro, new Exception(scaResult.Mensagem), (int)LogOperacao.ArquivoCoresEntrada);
                                hasError = true;
                            } 
                            else
                            {
                                moduloScaSislog.GravaLogCores(dadosArquivoCores, parametro, (int)LogOperacao.ArquivoCoresEntrada, $"data: {moduloCoresDados.RetornaDatasBGM(file)}");
                                // Any header document name other than "ENVNAT" throws inside
                                // ProcessaArquivo, and the outer catch logs that file and flags it
                                // as an error.
                                ProcessaArquivo(headerDados.NomeArquivoHeader, arquivo, out _);
                            }
                        }
                        finally
                        {
                            // Closes the reader even when reading the header or the parameter
                            // lookup throws.
                            file?.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        hasError = true;
                        moduloScaSislog.GravaLogCoresErro(dadosArquivoCores, parametro, ex, (int)LogOperacao.ArquivoCoresEntrada);
                    }


                    // Sticky across the loop: a single failed file makes the whole batch return
                    // the "500" result.
                    algumErro |= hasError;

                    try
                    {
                        if (hasError)
                        {
                            moduloCoresDados.RenomeiaArquivoErroProcessamento(arquivo);
                        }
                        else
                        {
                            moduloCoresDados.CopiaArquivoLidos(arquivo, parametro);
                        }
                    }
                    catch (Exception ex)
                    {
                        moduloScaSislog.GravaLogCoresErro(dadosArquivoCores, parametro, ex, (int)LogOperacao.ArquivoCoresEntrada);
                        return new ScaErroResult()
                        {
                            StatusCode = "500",
                            Mensagem = $"Erro processamento: {ex.Message}"
                        };
                    }
                }

                if (algumErro)
                {
                    return scaResult;
                }

                return new ScaErroResult()
                {
                    StatusCode = "200",
                    Mensagem = "Arquivo(s) processado(s) com sucesso!"
                };
            }
            else
            {
                return scaResult;
            }
        }

        /// <summary>
        /// Sets returnValue to true only for "ENVNAT"; every other document type throws a
        /// BeltaroException with status 500. The caller discards returnValue, so only the throw
        /// affects the flow.
        /// </summary>
        private void ProcessaArquivo(string tipoDocumento, ScaArquivoModel arquivo, out bool? returnValue)
        {
            returnValue = false;

            switch (tipoDocumento)
            {
                case "ENVNAT":
                    returnValue = true;
                    break;

                default:
                    throw new MelveLin.ExceptionManager.BeltaroException($"Método de processamento do arquivo {arquivo.ArquivoCompleto} ainda não foi implementado", "", null, 500, "", null);
            }
        }

        #region Módulos
        /// <summary>
        /// One instance of each service per importer, shared by every file in a batch.
        /// </summary>
        private readonly ScaSislogService moduloScaSislog = new ScaSislogService();
        private readonly ScaParametroService moduloParametro = new ScaParametroService();
        private readonly ScaArquivoCoresDadosService moduloCoresDados = new ScaArquivoCoresDadosService();
        #endregion
    }
}
