/*
 * Lists and reads failure files from a directory configured for each company and dealer.
 * BuscaArquivosDiretorio finds that directory through ObtemDiretorioArquivosFalhas, which reads
 * the DirFalhaSftpWhi parameter. It returns the files whose creation time falls strictly inside
 * the requested period. RealizaLeituraArquivo returns one file's full text. Both throw
 * BeltaroException with HTTP status 412 when the directory or file is missing.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Seguranca;

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaFalhasAtualizacaoDadosService
    {
        /// <summary>
        /// Created for each instance and used only to read the company and dealer parameter record.
        /// </summary>
        ScaParametroService scaParametroModulo = new ScaParametroService(); 
        /// <summary>
        /// Obtem caminho do diretório shared onde estão localizados as falhas de atualização de WHI. 
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        /// <returns></returns>
        public string ObtemDiretorioArquivosFalhas(ScaParametroBaseModel identificadorRegistro)
        {
            var scaParametro = scaParametroModulo.ObterRegistroScaParametroTodos(identificadorRegistro);
            // A null or empty DirFalhaSftpWhi makes Directory.Exists return false, so the caller
            // gets the 412 exception instead of a listing.
            return scaParametro.Parametro.DirFalhaSftpWhi;
        }
        /// <summary>
        /// Lista os arquivos do diretório de falhas criados dentro do período informado
        /// </summary>
        /// <param name="dadosRequest"></param>
        /// <returns></returns>
        public List<FalhasAtualizacaoDadosResult> BuscaArquivosDiretorio(ScaFalhasAtualizacaoDadosRequest dadosRequest)
        {
            // Only Empresa and Revenda identify the parameter record.
            var identificadorRegistro = new ScaParametroBaseModel
            {
                Empresa = dadosRequest.Empresa,
                Revenda = dadosRequest.Revenda
            };
            DateTime dataInicial = dadosRequest.DataInicial;
            DateTime dataFinal = dadosRequest.DataFinal;
            
            var diretorioFalhas = ObtemDiretorioArquivosFalhas(identificadorRegistro);
            if (Directory.Exists(diretorioFalhas))
            {
                DirectoryInfo diretorioInfo = new DirectoryInfo(diretorioFalhas);
                // GetFiles lists only the top level of the directory, without subfolders.
                FileInfo[] listaNomeArquivo = diretorioInfo.GetFiles();
                List<FalhasAtualizacaoDadosResult> listaArquivosFalhas = new List<FalhasAtualizacaoDadosResult>();
                for (int i = 0; i < listaNomeArquivo.Length; i++)
                {
                    // Both bounds are exclusive and compared against local creation time. With
                    // DataInicial 01:00 and DataFinal 02:00, a file created at 01:30 is listed,
                    // but one created exactly at 01:00 is not. When nothing matches, an empty list
                    // is returned.
                    if (listaNomeArquivo[i].CreationTime> dataInicial && listaNomeArquivo[i].CreationTime < dataFinal)
                    {
                        listaArquivosFalhas.Add(
                            new FalhasAtualizacaoDadosResult()
                            {
                                NomeArquivo = listaNomeArquivo[i].Name,
                                ArquivoCaminhoCompleto = listaNomeArquivo[i].FullName,
                                DataCriacaoArquivo = listaNomeArquivo[i].CreationTime
                            });

                    }
                   
                }
                return listaArquivosFalhas;
                
            }
            else
            {
                throw new BeltaroException("Diretório de falhas não existe!", httpStatusCode: 412);
            }
        }
        
        public string RealizaLeituraArquivo(string caminhoCompletoArquivo)
        {
            bool verificaSeExisteArquivo = System.IO.File.Exists(caminhoCompletoArquivo);
            // The path is split on backslashes and passed to SegurancaArquivos. The file is read
            // from CaminhoSeguro only if IsValid is true and the original path exists. Otherwise
            // the same 412 error is thrown for both cases.
            SegurancaArquivos caminhoArquivo = new SegurancaArquivos(caminhoCompletoArquivo.Split('\\'));
            if (caminhoArquivo.IsValid == true && verificaSeExisteArquivo)
            {
                return System.IO.File.ReadAllText(caminhoArquivo.CaminhoSeguro);
            }
            else
            {
                throw new BeltaroException("Arquivo não encontrado!", httpStatusCode: 412);
            }
        }
    }
}
