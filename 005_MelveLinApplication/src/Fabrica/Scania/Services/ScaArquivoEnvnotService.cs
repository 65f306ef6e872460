/*
 * Imports ENVNOT files, turning each ECD note header together with its matching ECE item rows into
 * one goods receipt record per stock item. Each header is linked to a company and dealer through
 * the DN on its row, which is looked up in the full parameter list, not in the request. For each
 * item, its header fields and its own fields are merged into one model. That model is inserted, or
 * updated when a record with the same company, dealer, series, number and stock item already
 * exists. Items whose stock code cannot be resolved are logged and skipped, and any failure inside
 * the try block is logged as an error and rethrown.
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
    public class ScaArquivoEnvnotService : BaseModulo
    {
        protected ScaArquivoEnvnotService() { }
        /// <summary>
        /// The request's Empresa and Revenda only choose the parameter record used to list, copy
        /// and log files; the saved records take their company and dealer from the DN match.
        /// </summary>
        public static void ProcessaArquivoEnvnot(ScaArquivoEnvnotRequest filtro, out string messageRetorno)
        {

            /*Instanciando classes*/
            ScaArquivoCoresSftpService<ScaArquivoEnvnotRequest> ScaArquivoCoresService = new ScaArquivoCoresSftpService<ScaArquivoEnvnotRequest>(filtro, NomeArquivo: "ENVNOT", DescricaoArquivo: "ESPELHO NOTA FISCAL DE GARANTIA");
            ScaArquivoCoresDadosService scaArquivoCoresDadosService = new ScaArquivoCoresDadosService();
            ScaSislogService scaSislogService = new ScaSislogService();
            ScaRecebimentoNfPecaService scaRecebimentoNfPecaService = new ScaRecebimentoNfPecaService();

            /*Recuperando parametro*/
            ScaParametroModel scaparametro = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);
            // The password is put on the model that the verification, listing, copy and log calls
            // below receive.
            scaparametro.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);

            /*Verificar parametro*/
            ScaParametroService scaParametroService = new ScaParametroService();
            // This check and the list loads that follow run outside the try block, so their
            // failures are not written to the error log.
            scaParametroService.VerificaParametrosCores(scaparametro, filtro.Ftp);

            /*Recuperando Lista de todos os DNS do cores*/
            List<ScaParametroModel> ListaDns = new ScaParametroService().ObterListaScaParametro();

            /*Recuperando recebimento nf peca atual*/
            List<ScaRecebimentoNfPecaModel> recebimentoAtu = new ScaRecebimentoNfPecaService().ObterListaScaRecebimentoNfPeca();

            // The receipt list was loaded for all companies, so the lookup below filters it by
            // company and dealer itself.
            try
            {
                /*Recuperando Arquivos*/
                List<ScaArquivoModel> ListaArquivo = ScaArquivoCoresService.RetornaListaArquivos(parametro: scaparametro); /*RetornaListaArquivos*/

                /*Processando arquivos*/
                if ((ListaArquivo is not null) && (ListaArquivo.Count > 0))
                {
                    // Rows that throw, such as an unparseable issue date, stop the current file
                    // and the files after it, and skip the copy and success log of the current
                    // file.
                    foreach (ScaArquivoModel ObjScaArquivoModel in ListaArquivo)
                    {
                        /*Segmentos*/
                        List<ScaSegmentoEcdModel> ListScaSegmentoEcd = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEcdModel>(ObjScaArquivoModel, "ECD");//Espelho nota garantia
                        List<ScaSegmentoEceModel> ListScaSegmentoEce = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEceModel>(ObjScaArquivoModel, "ECE");//Nota garantia peça

                        foreach (ScaSegmentoEcdModel segEcd in ListScaSegmentoEcd)
                        {
                            /*Verificar se existe DN do ECD igual ao parametro*/
                            ScaParametroBaseModel validaParametro = ListaDns.Find(x => x.NumeroDn == segEcd.CodConc.ToString());

                            // ECD rows whose DN matches no parameter record are skipped without a
                            // log. The DN comparison is on text, so a CodConc of 123 matches a
                            // NumeroDn of "123" but not "0123".
                            if (validaParametro != null)
                            {
                                // Every ECE row is checked against each ECD row, so one note
                                // header can produce several records, one for each matching item.
                                foreach (ScaSegmentoEceModel segEce in ListScaSegmentoEce)
                                {
                                    /*Verificar Serie e Numero da nota*/
                                    if (segEce.SerieNotaFiscal == segEcd.SerieNotaFiscal && segEce.NumeroNotaFiscal == segEcd.NumeroNotaFiscal)
                                    {
                                        // The stock item is looked up for the company found
                                        // through the DN, and only a result above zero is treated
                                        // as found.
                                        int itemEstoque = 0;
                                        /*Buscar Item Estoque - Validar Item*/
                                        itemEstoque = ScaArquivoService.buscaItemEstoque(validaParametro.Empresa, segEce.ItemEstoquePub);
                                        if (itemEstoque > 0)
                                        {
                                            /*Instancia modelo*/
                                            ScaRecebimentoNfPecaModel recebimentoNfPecaModel = new ScaRecebimentoNfPecaModel();
                                            // Company and dealer come from the DN match, so one
                                            // file can write records for several companies.
                                            recebimentoNfPecaModel.Empresa = validaParametro.Empresa;
                                            recebimentoNfPecaModel.Revenda = validaParametro.Revenda;
                                            recebimentoNfPecaModel.SerieNotaFiscal = segEcd.SerieNotaFiscal;
                                            recebimentoNfPecaModel.NumeroNotaFiscal = segEcd.NumeroNotaFiscal;

                                            recebimentoNfPecaModel.SerieNotaFiscal = segEcd.SerieNotaFiscal;
                                            // Convert.ToDateTime throws when the text cannot be
                                            // read as a date, and that ends the whole run through
                                            // the catch below.
                                            recebimentoNfPecaModel.DataEmissao = Convert.ToDateTime(segEcd.DataEmissao);
                                            recebimentoNfPecaModel.ScaCfop = segEcd.Cfop;
                                            recebimentoNfPecaModel.CodTransportadora = segEcd.CodTransportadora;
                                            recebimentoNfPecaModel.ScaViaTransporte = segEcd.ViaTransporte;
                                            recebimentoNfPecaModel.ScaResFrete = segEcd.ResFrete;
                                            recebimentoNfPecaModel.Condicao = segEcd.Condicao;
                                            // Header values such as totals, weight and volume are
                                            // copied into every item record of the same note.
                                            recebimentoNfPecaModel.ValTotalMerc = segEcd.ValTotalMerc;
                                            recebimentoNfPecaModel.ValTotalNf = segEcd.ValTotalNotaFiscal;
                                            recebimentoNfPecaModel.ValIpi = segEcd.ValIpi;
                                            recebimentoNfPecaModel.BaseIcmsSubst = segEcd.BaseIcmsSubst;
                                            recebimentoNfPecaModel.ValIcmsSubst = segEcd.ValIcmsSubst;
                                            recebimentoNfPecaModel.CnpjEmpresa = segEcd.CnpjEmpresa;
                                            recebimentoNfPecaModel.ScaPeso = segEcd.Peso;
                                            recebimentoNfPecaModel.QtdVolume = segEcd.Quantidade;
                                            // The order number is taken from the item row even
                                            // though it sits among the header fields.
                                            recebimentoNfPecaModel.ScaPedido = segEce.ScaPedido;

                                            // Item-level fields from the ECE row follow, with the
                                            // stock item resolved above rather than the published
                                            // code.
                                            recebimentoNfPecaModel.ItemEstoque = itemEstoque;
                                            recebimentoNfPecaModel.Quantidade = segEce.Quantidade;
                                            recebimentoNfPecaModel.ValUnitario = segEce.ValUnitario;
                                            recebimentoNfPecaModel.BaseCalcIcms = segEce.BaseCalcIcms;
                                            recebimentoNfPecaModel.AliquotaIcms = segEce.AliquotaIcms;
                                            recebimentoNfPecaModel.ValIcms = segEce.ValIcms;
                                            recebimentoNfPecaModel.AliquotaIpi = segEce.AliquotaIpi;
                                            // This replaces the ValIpi set from the ECD row a few
                                            // lines above, so the saved value is the item's own.
                                            recebimentoNfPecaModel.ValIpi = segEce.ValIpi;
                                            recebimentoNfPecaModel.PedidoOriginal = segEce.PedidoOriginal;
                                            recebimentoNfPecaModel.ScaCst = segEce.Cst;
                                            recebimentoNfPecaModel.Packing = segEce.Packing;

                                            /*Verificar se já possui registro*/
                                            var exist = recebimentoAtu.Find(x => x.Empresa == validaParametro.Empresa && x.Revenda == validaParametro.Revenda && x.SerieNotaFiscal == segEcd.SerieNotaFiscal && x.NumeroNotaFiscal == segEcd.NumeroNotaFiscal && x.ItemEstoque == itemEstoque);
                                            // The match uses the resolved stock item, so two ECE
                                            // rows of the same note with the same item end up as
                                            // one record: the first inserts it and the second
                                            // updates it.
                                            if (exist != null)
                                            { /*Alterar*/
                                                // The key repeats the five fields used by the
                                                // lookup, so the update targets the record that was
                                                // found.
                                                ScaRecebimentoNfPecaBaseModel rec = new ScaRecebimentoNfPecaBaseModel();
                                                rec.Empresa = validaParametro.Empresa;
                                                rec.Revenda = validaParametro.Revenda;
                                                rec.SerieNotaFiscal = segEcd.SerieNotaFiscal;
                                                rec.NumeroNotaFiscal = segEcd.NumeroNotaFiscal;
                                                rec.ItemEstoque = itemEstoque;

                                                scaRecebimentoNfPecaService.AlteraRegistroScaRecebimentoNfPeca(recebimentoNfPecaModel, rec);
                                            }
                                            else
                                            {/*Inserir*/
                                                scaRecebimentoNfPecaService.CriaRegistroScaRecebimentoNfPeca(recebimentoNfPecaModel);
                                                // Adding the new record to the in-memory list lets
                                                // later rows in this run, from this file or from
                                                // later ones, take the update path.
                                                recebimentoAtu.Add(recebimentoNfPecaModel);
                                            }
                                        }
                                        else
                                        {/*Log*/
                                            // The item-specific text overwrites the file
                                            // description on the shared log object, which is why
                                            // it is reset before the success log below.
                                            ScaArquivoCoresService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "ESPELHO NOTA FISCAL DE PEÇAS - Item " + segEce.ItemEstoquePub + " não encontrado.";
                                            scaSislogService.GravaLogCores(ScaArquivoCoresService.scaDadosArquivoCores, scaparametro);
                                        }
                                    }
                                }
                            }
                        }

                        // Reached only after every header and item of this file has been handled
                        // without an exception.
                        scaArquivoCoresDadosService.CopiaArquivoLidos(ObjScaArquivoModel, scaparametro);

                        /*Gravando Log*/
                        ScaArquivoCoresService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "ESPELHO NOTA FISCAL DE GARANTIA";
                        // Written with the file-level description restored, once per file.
                        scaSislogService.GravaLogCores(ScaArquivoCoresService.scaDadosArquivoCores, scaparametro);
                    }

                    // Reported even when every row was skipped for an unknown DN or item, because
                    // skipped rows do not count as failures.
                    messageRetorno = "Arquivo(s) (ENVNOT) processado(s) com sucesso!";
                }else

                    messageRetorno = "Nenhum Arquivo (ENVNOT) foi encontrado!";
                                
            }
            catch (System.Exception exception)
            {
                /*Preencendo nome descricao do arquivo*/
                ScaArquivoCoresService.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "ESPELHO NOTA FISCAL DE GARANTIA";
                /*Gravando log*/
                scaSislogService.GravaLogCoresErro(ScaArquivoCoresService.scaDadosArquivoCores, scaparametro, new System.Exception("Erro processamento: " + exception.Message));
                // messageRetorno is not assigned on this path; the error only goes to the log and
                // to the rethrown exception.
                throw;
            }
        }
    }
}
