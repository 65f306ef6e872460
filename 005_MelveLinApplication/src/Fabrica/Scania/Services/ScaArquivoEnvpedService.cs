/*
 * Imports ENVPED files, saving each EAD row as an item-versus-replenishment review record by
 * inserting it or updating it. A row is used only when its DN matches a parameter record and its
 * service order number resolves to an existing service order for that company and dealer. Rows
 * with a known DN but an unknown order are logged with their order number, and rows with an
 * unknown DN are skipped. Each finished file is copied and logged, and any failure inside the try
 * block is logged as an error and rethrown.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEnvpedService : BaseModulo
    {
        protected ScaArquivoEnvpedService() { }
        /// <summary>
        /// The request only chooses the parameter record used for listing, copying and logging,
        /// while each saved row gets its company and dealer from its own DN.
        /// </summary>
        public static void ProcessaArquivoEnvped(ScaArquivoEnveadRequest filtro, out string messageRetorno)
        {

            /*Instanciando classes*/
            ScaArquivoCoresSftpService<ScaArquivoEnveadRequest> ScaArquivoCoresService = new ScaArquivoCoresSftpService<ScaArquivoEnveadRequest>(filtro, NomeArquivo: "ENVPED", DescricaoArquivo: "CRITICA ITENS REPOS");
            ScaArquivoCoresDadosService scaArquivoCoresDadosService = new ScaArquivoCoresDadosService();
            ScaSislogService scaSislogService = new ScaSislogService();
            ScaCriticaItensReposService scaCriticaItensReposService = new ScaCriticaItensReposService();

            /*Recuperando parametro*/
            ScaParametroModel scaparametro = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            scaparametro.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);

            /*Verificar parametro*/
            ScaParametroService scaParametroService = new ScaParametroService();
            // Parameter checks and the list loads below run outside the try block, so their
            // failures are not written to the error log.
            scaParametroService.VerificaParametrosCores(scaparametro, filtro.Ftp);

            /*Recuperando Lista de todos os DNS do cores*/
            List<ScaParametroModel> ListaDns = new ScaParametroService().ObterListaScaParametro();

            /*Natureza Pedidos Atu*/
            List<ScaCriticaItensReposModel> criticaItensAtu = new ScaCriticaItensReposService().ObterListaScaCriticaItensRepos();

            // The review list was loaded for all companies, and the lookup below filters it by
            // company and dealer.
            try
            {
                /*Recuperando Arquivos*/
                List<ScaArquivoModel> ListaArquivo = ScaArquivoCoresService.RetornaListaArquivos(parametro: scaparametro); /*RetornaListaArquivos*/

                /*Processando arquivos*/
                if ((ListaArquivo is not null) && (ListaArquivo.Count > 0))
                {
                    // An exception from any row ends the loop, and the copy and success log of
                    // that file and of the files after it are skipped.
                    foreach (ScaArquivoModel ObjScaArquivoModel in ListaArquivo)
                    {
                        /*Segmentos*/
                        List<ScaSegmentoEadModel> ListScaSegmentoEad = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEadModel>(ObjScaArquivoModel, "EAD");

                        // Each EAD row stands alone, and no other segment type is read from these
                        // files.
                        foreach (ScaSegmentoEadModel segEad in ListScaSegmentoEad)
                        {
                            /*Verificar se existe DN do EAd igual ao parametro*/
                            ScaParametroBaseModel validaParametro = ListaDns.Find(x => x.NumeroDn == segEad.CodConc.ToString());

                            // Rows whose DN matches no parameter record are skipped without a log,
                            // and the DN is compared as text.
                            if (validaParametro != null)
                            {
                                // A service order number that is empty or not numeric is treated
                                // as not found. A row is saved only when
                                // looking up the service order for the row's company and dealer
                                // returns a value greater than zero.
                                if (int.TryParse(segEad.NroOs, out int nroOsValido) && (new MelveLin.Oficina.Modulo.OfiOrdemServicoModulo()).ObterContato(validaParametro.Empresa, validaParametro.Revenda, nroOsValido) > 0)
                                {/*Validar se OS existe*/

                                    /*Preencher Crítica Item x Repos*/
                                    ScaCriticaItensReposModel criticaItens = new ScaCriticaItensReposModel();

                                    // Company and dealer come from the matched DN, so one file can
                                    // update several companies.
                                    criticaItens.Empresa = validaParametro.Empresa;
                                    criticaItens.Revenda = validaParametro.Revenda;
                                    criticaItens.Segmento = segEad.Segmento;
                                    criticaItens.CodErro1 = segEad.CodigoErro1;
                                    criticaItens.ScaPedido = segEad.ScaPedido;
                                    criticaItens.CodErro2 = segEad.CodigoErro2;
                                    criticaItens.CaracteristicaPedido = segEad.CaracteristicaPedido;
                                    criticaItens.CodErro3 = segEad.CodigoErro3;
                                    criticaItens.ViaTransporte = segEad.ViaTransporte;
                                    criticaItens.CodErro4 = segEad.CodigoErro4;
                                    criticaItens.Transportadora = segEad.Transportadora;
                                    criticaItens.CodErro5 = segEad.CodigoErro5;
                                    // int.Parse cannot fail here, because TryParse above accepted
                                    // the same text with the same default number style; for
                                    // example "0042" becomes 42 in both.
                                    criticaItens.NroOs = int.Parse(segEad.NroOs);
                                    criticaItens.CodErro6 = segEad.CodigoErro6;
                                    criticaItens.ChassiMotor = segEad.ChassiMotor;
                                    criticaItens.CodErro7 = segEad.CodigoErro7;

                                    /*Verificar se já possui registro*/
                                    var exist = criticaItensAtu.Find(x => x.Empresa == validaParametro.Empresa && x.Revenda == validaParametro.Revenda && x.ScaPedido == segEad.ScaPedido && x.CaracteristicaPedido == segEad.CaracteristicaPedido);
                                    // The match uses only company, dealer, order and order
                                    // characteristic, so two rows that differ only in their
                                    // service order update the same record, and the last one wins.
                                    if (exist != null)
                                    { /*Alterar*/
                                        // The key repeats the lookup fields, so the update reaches
                                        // the record that was found.
                                        ScaCriticaItensReposBaseModel key = new ScaCriticaItensReposBaseModel();
                                        key.Empresa = validaParametro.Empresa;
                                        key.Revenda = validaParametro.Revenda;
                                        key.ScaPedido = segEad.ScaPedido;
                                        key.CaracteristicaPedido = segEad.CaracteristicaPedido;

                                        scaCriticaItensReposService.AlteraRegistroScaCriticaItensRepos(criticaItens, key);
                                    }
                                    else
                                    {/*Inserir*/
                                        // Adding the new record to the list makes a repeated order
                                        // and characteristic later in the run go to the update
                                        // path.
                                        scaCriticaItensReposService.CriaRegistroScaCriticaItensRepos(criticaItens);
                                        criticaItensAtu.Add(criticaItens);
                                    }
                                }
                                else
                                {/*Log*/
                                    // The raw order text, which may be empty or not numeric, goes
                                    // into the description that is reset to the file-level text
                                    // before the success log.
                                    ScaArquivoCoresService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "CRITICA ITENS REPOS - Ordem de Serviço " + segEad.NroOs + " não encontrada.";
                                    scaSislogService.GravaLogCores(ScaArquivoCoresService.scaDadosArquivoCores, scaparametro);
                                }
                            }
                        }

                        // Reached only after every row of this file has been handled without an
                        // exception.
                        scaArquivoCoresDadosService.CopiaArquivoLidos(ObjScaArquivoModel, scaparametro);

                        /*Gravando Log*/
                        ScaArquivoCoresService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "CRITICA ITENS REPOS";
                        // One success log per file, written with the plain description restored.
                        scaSislogService.GravaLogCores(ScaArquivoCoresService.scaDadosArquivoCores, scaparametro);
                         
                    }
                    // Reported even when every row was skipped or only logged, because those cases
                    // do not count as failures.
                    messageRetorno = "Arquivo(s) (ENVPED) processado(s) com sucesso!";
                }else

                    messageRetorno = "Nenhum Arquivo (ENVPED) foi encontrado!";                

            }
            catch (System.Exception exception)
            {
                /*Preencendo nome descricao do arquivo*/
                ScaArquivoCoresService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "CRITICA ITENS REPOS";
                /*Gravando log*/
                scaSislogService.GravaLogCoresErro(ScaArquivoCoresService.scaDadosArquivoCores, scaparametro, new System.Exception("Erro processamento: " + exception.Message));
                // The raw exception text is returned, and the bare throw after it keeps the
                // original stack trace for the caller.
                messageRetorno = exception.Message;
                throw;
            }
        }
    }
}
