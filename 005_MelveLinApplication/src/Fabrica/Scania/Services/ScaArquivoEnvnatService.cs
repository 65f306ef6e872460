/*
 * Imports ENVNAT files for one company and dealer, saving each EFQ row as a warranty campaign
 * nature record by inserting it or updating it. Parameters are loaded and checked first, and the
 * existing natures are loaded once into a list that decides, row by row, between insert and
 * update. Each listed file is parsed, its rows saved, the file passed to CopiaArquivoLidos, and a
 * success log written. The out message says whether any file was found, and any failure inside the
 * try block is logged as an error and rethrown.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEnvnatService : BaseModulo
    {
        protected ScaArquivoEnvnatService() { }
        /// <summary>
        /// filtro supplies the Empresa and Revenda that every saved record gets, plus the Ftp value
        /// used to check the parameters; messageRetorno is set on every normal return.
        /// </summary>
        public static void ProcessaArquivoEnvnat(ScaArquivoEnvnatRequest filtro, out string messageRetorno)
        {
            /*Instanciando classes*/
            ScaArquivoCoresSftpService<ScaArquivoEnvnatRequest> ScaArquivoCoresService = new ScaArquivoCoresSftpService<ScaArquivoEnvnatRequest>(filtro, NomeArquivo: "ENVNAT", DescricaoArquivo: "NATUREZA CAMPANHA GARANTIA");
            ScaArquivoCoresDadosService scaArquivoCoresDadosService = new ScaArquivoCoresDadosService();
            ScaSislogService scaSislogService = new ScaSislogService();
            ScaNaturezaCampanhaGarantiaService scaNaturezaCampanhaGarantiaService = new ScaNaturezaCampanhaGarantiaService();

            /*Recuperando parametro*/
            ScaParametroModel scaparametro = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            // The password is stored on the same model that is later passed to
            // VerificaParametrosCores, RetornaListaArquivos, CopiaArquivoLidos and the log calls,
            // so those calls all see it.
            scaparametro.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);

            /*Verificar parametro*/
            ScaParametroService scaParametroService = new ScaParametroService();
            // This check and the loads around it run before the try block, so a failure here
            // reaches the caller without the error log written in the catch.
            scaParametroService.VerificaParametrosCores(scaparametro, filtro.Ftp);
  
            /*Recuperando Natureza e Campanha de garanita*/
            List<ScaNaturezaCampanhaGarantiaModel> ListagarantiaAtu = new ScaNaturezaCampanhaGarantiaService().ObterListaScaNaturezaCampanhaGarantia(filtro.Empresa, filtro.Revenda);

            // Only failures from listing, parsing, saving, copying or logging are caught below.
            try
            {
                /*Recuperando Arquivos*/
                List<ScaArquivoModel> ListaArquivo = ScaArquivoCoresService.RetornaListaArquivos(parametro: scaparametro); /*RetornaListaArquivos*/

                /*Processando arquivos*/
                if ((ListaArquivo is not null) && (ListaArquivo.Count > 0))
                {
                    // Files are handled in list order, and a row that throws stops the current
                    // file and every file after it, while files already finished stay saved and
                    // copied.
                    foreach (ScaArquivoModel ObjScaArquivoModel in ListaArquivo)
                    {
                        /*Segmentos*/
                        List<ScaSegmentoEfqModel> LituraArquivo = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEfqModel>(ObjScaArquivoModel, "EFQ");

                        // Lookups run against the list loaded before the loop. A nature inserted
                        // earlier in this run is added to that list, so a repeated nature in a later
                        // row or file goes down the update path.
                        foreach (ScaSegmentoEfqModel ScaSegmentoEfqModel in LituraArquivo)
                        {
                            // Company and dealer come from the request rather than from the file,
                            // so every row is filed under the requested company and dealer.
                            ScaNaturezaCampanhaGarantiaModel natureza = new ScaNaturezaCampanhaGarantiaModel();
                            natureza.Empresa = filtro.Empresa;
                            natureza.Revenda = filtro.Revenda;
                            natureza.Natureza = ScaSegmentoEfqModel.Natureza;
                            natureza.Descricao = ScaSegmentoEfqModel.Descricao;
                            natureza.Tipo = ScaSegmentoEfqModel.Tipo;
                            natureza.Ativo = ScaSegmentoEfqModel.Ativo;
                            natureza.Autorizacao = ScaSegmentoEfqModel.Autorizacao;

                            /*verificar se existe*/
                            var exist = ListagarantiaAtu.Find(x => x.Empresa == filtro.Empresa && x.Revenda == filtro.Revenda && x.Natureza == ScaSegmentoEfqModel.Natureza);
                            // On the update path the list entry is left unchanged, because later
                            // lookups only compare Empresa, Revenda and Natureza, which are the
                            // same.
                            if (exist != null)
                            {
                                /*Alterar*/
                                var key = new ScaNaturezaCampanhaGarantiaBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda, Natureza = ScaSegmentoEfqModel.Natureza };
                                // The key holds the same three fields as the lookup, so it matches
                                // the row that was found.
                                scaNaturezaCampanhaGarantiaService.AlteraRegistroScaNaturezaCampanhaGarantia(natureza, key);
                            }else
                            {
                                /*Inserir*/
                                scaNaturezaCampanhaGarantiaService.CriaRegistroScaNaturezaCampanhaGarantia(natureza);
                                ListagarantiaAtu.Add(natureza);
                            }
                        }

                        // Reached only after every row of this file has been saved.
                        scaArquivoCoresDadosService.CopiaArquivoLidos(ObjScaArquivoModel, scaparametro);

                        /*Gravando Log*/
                        ScaArquivoCoresService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "NATUREZA CAMPANHA GARANTIA";
                        // One success log is written for each file, after it has been copied.
                        scaSislogService.GravaLogCores(ScaArquivoCoresService.scaDadosArquivoCores, scaparametro);
                    }

                    // Set once after the loop ends, so it stands for all files in the list.
                    messageRetorno = "Arquivo(s) (ENVNAT) processado(s) com sucesso!";
                }else 
                   
                    messageRetorno = "Nenhum Arquivo (ENVNAT) foi encontrado!";
                

                
            }
            catch (System.Exception exception)
            {
                /*Preencendo nome descricao do arquivo*/
                ScaArquivoCoresService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "NATUREZA CAMPANHA GARANTIA";
                /*Gravando log*/
                scaSislogService.GravaLogCoresErro(ScaArquivoCoresService.scaDadosArquivoCores, scaparametro, new System.Exception("Erro processamento: " + exception.Message));
                // The raw exception text is returned, while the log above has the same text with a
                // prefix.
                messageRetorno = exception.Message;
                // A bare throw keeps the original stack trace.
                throw;
            }
        }
    }
}
