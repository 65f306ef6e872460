/*
 * Imports ENVGLA files from SFTP into assortment records keyed by company, branch, old stock item
 * and new item. The segments ERA, ERB, ERC, ERF and ERG each contribute one record of shared data
 * per file. Each ERD row, paired with the ERE row of the same Item, yields one record. That record
 * is updated when its key is already known and created otherwise. Files are copied and logged one
 * by one as they finish; any exception is logged, put in messageRetorno and rethrown.
 */
using MelveLin.DTO.Generics;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEnvglaService : BaseModulo
    {
        public static void ProcessaArquivoEnvgla(ScaArquivoEnvglaRequest filtro, out string messageRetorno)
        {
            // The file type code, label and 'E' flag go to the SFTP helper. Its
            // scaDadosArquivoCores and scaArquivosCores are read later for logging and for the
            // result message.
            ScaArquivoCoresSftpService<ScaArquivoEnvglaRequest> scaArquivoCoresSftp = new ScaArquivoCoresSftpService<ScaArquivoEnvglaRequest>(filtro, "ENVGLA", "SORTIMENTO DE PEÇAS", 'E');            ScaArquivoCoresDadosService scaArquivoCoresDadosModulo = new ScaArquivoCoresDadosService();
            ScaSislogService scaSislogService = new ScaSislogService();
            ScaPecItemSortimentoService scaPecItemSortimentoModulo = new ScaPecItemSortimentoService();
            ScaParametroService conf = new ScaParametroService();
            // Parameters are loaded and checked outside the try block, so a failure here reaches
            // the caller without a Cores error log.
            ScaParametroModel parametro = conf.ObterRegistroScaParametro(new ScaParametroBaseModel() { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);
            parametro.SenhaSftp = conf.ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);
            conf.VerificaParametrosCores(parametro, filtro.Ftp);
            try
            {
                var ListaArquivos = scaArquivoCoresSftp.RetornaListaArquivos(parametro);
                if (ListaArquivos != null && ListaArquivos.Count > 0)
                {
                    // The existing assortment list is loaded once per run; pairs created during
                    // the run are added to it so a repeated pair is updated.
                    var listaPecItensSortimento = scaPecItemSortimentoModulo.ObterListaScaPecItemSortimento();
                    foreach (var arquivo in ListaArquivos)
                    {
                        // Only the first record of ERA, ERB, ERC, ERF and ERG is used. A file
                        // lacking any of these segments throws on the [0] index and ends the whole
                        // run through the catch block.
                        var ERA = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEraModel>(arquivo, "ERA")[0];
                        var ERB = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoErbModel>(arquivo, "ERB")[0];
                        var ERC = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoErcModel>(arquivo, "ERC")[0];
                        // ERD and ERE are kept as full lists: every ERD row becomes one record,
                        // while ERE rows are only looked up by Item.
                        var ERDS = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoErdModel>(arquivo, "ERD");
                        var ERES = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEreModel>(arquivo, "ERE");
                        var ERF = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoErfModel>(arquivo, "ERF")[0];
                        var ERG = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoErgModel>(arquivo, "ERG")[0];
                        foreach (var segErd in ERDS)
                        {
                            // Each ERD row needs an ERE row with the same Item. Without one,
                            // segErb is null and the following lines throw, ending the run. When
                            // several ERE rows match, Find takes the first.
                            var segErb = ERES.Find(ere => ere.Item == segErd.Item);
                            // The old stock item comes from the ERA Item, so it is the same for
                            // every ERD row of the file. All records from one file share one
                            // ItemEstoque and differ only by the new item.
                            var itemEstoque = ScaArquivoService.buscaItemEstoque(filtro.Empresa, ERA.Item.ToString()).ToString();
                            var itemEstoqueNovo = ScaArquivoService.buscaItemEstoque(filtro.Empresa, segErb.Item.ToString()).ToString();
                            // A record counts as existing when company, branch, the old stock item
                            // and the new item match; anything else is created.
                            if (listaPecItensSortimento != null && listaPecItensSortimento.Count > 0 && listaPecItensSortimento.Find(x => x.Empresa == filtro.Empresa && x.Revenda == filtro.Revenda && x.ItemEstoque == itemEstoque && x.ItemNovoScania == itemEstoqueNovo) != null)
                            {
                                // The four key fields travel in this filter. The update model
                                // below carries only the descriptive and quantity fields.
                                ScaPecItemSortimentoBaseModel filtroPecItemSortimento = new ScaPecItemSortimentoBaseModel
                                {
                                    Empresa = filtro.Empresa,
                                    Revenda = filtro.Revenda,
                                    ItemEstoque = itemEstoque,
                                    ItemNovoScania = itemEstoqueNovo
                                };
                                // Int32.Parse of ERA.Quantidade, ERG.QtdeItem and ERG.Classe
                                // throws FormatException on empty or non-numeric text, which ends
                                // the run through the catch. A Quantidade of "10", for example,
                                // gives 10.
                                ScaPecItemSortimentoModel scaPecItemSortimento = new ScaPecItemSortimentoModel()
                                {
                                    DesItemDenResumida = ERA.DenominacaoResumida,
                                    DesItemDenCompleta = ERA.DenominacaoCompleta,
                                    DesStatus = ERA.Status,
                                    CodAnalise = ERA.Codigo,
                                    QtdEmbalagemScania = Int32.Parse(ERA.Quantidade),
                                    ProcedenciaScania = ERA.Procedencia,
                                    PesoScania = ERA.Peso,
                                    ModeloAplicScania = ERB.Modelo,
                                    ObsUtilScania = ERB.Observacao,
                                    ObsItemScania = ERC.Observacao,
                                    ItemNovoScania = itemEstoqueNovo,
                                    QtdSubstituicao = segErd.Quantidade,
                                    ItemNovoObs = itemEstoqueNovo,
                                    ObsItemSubst = segErb.Observacao,
                                    CodComponenteScania = ERF.Componente,
                                    QtdKitScania = ERF.Quantidade,
                                    CodItemMaster = ERG.NroItemMaster,
                                    CodItemSlave = ERG.NroItemSlave,
                                    QtdeItem = Int32.Parse(ERG.QtdeItem),
                                    ClasseItemScania = Int32.Parse(ERG.Classe),
                                    AplicacaoItemScania = ERG.Aplicacao
                                };
                                scaPecItemSortimentoModulo.AlteraRegistroScaPecItemSortimento(scaPecItemSortimento, filtroPecItemSortimento);
                            }
                            else
                            {
                                // A new record carries the key fields in the model itself. All its
                                // other values are filled exactly as in the update branch.
                                ScaPecItemSortimentoModel scaPecItemSortimento = new ScaPecItemSortimentoModel()
                                {
                                    Empresa = filtro.Empresa,
                                    Revenda = filtro.Revenda,
                                    ItemEstoque = itemEstoque,
                                    DesItemDenResumida = ERA.DenominacaoResumida,
                                    DesItemDenCompleta = ERA.DenominacaoCompleta,
                                    DesStatus = ERA.Status,
                                    CodAnalise = ERA.Codigo,
                                    QtdEmbalagemScania = Int32.Parse(ERA.Quantidade),
                                    ProcedenciaScania = ERA.Procedencia,
                                    PesoScania = ERA.Peso,
                                    ModeloAplicScania = ERB.Modelo,
                                    ObsUtilScania = ERB.Observacao,
                                    ObsItemScania = ERC.Observacao,
                                    ItemNovoScania = itemEstoqueNovo,
                                    QtdSubstituicao = segErd.Quantidade,
                                    ItemNovoObs = itemEstoqueNovo,
                                    ObsItemSubst = segErb.Observacao,
                                    CodComponenteScania = ERF.Componente,
                                    QtdKitScania = ERF.Quantidade,
                                    CodItemMaster = ERG.NroItemMaster,
                                    CodItemSlave = ERG.NroItemSlave,
                                    QtdeItem = Int32.Parse(ERG.QtdeItem),
                                    ClasseItemScania = Int32.Parse(ERG.Classe),
                                    AplicacaoItemScania = ERG.Aplicacao
                                };
                                scaPecItemSortimentoModulo.CriaRegistroScaPecItemSortimento(scaPecItemSortimento);
                                // Adding the new record to the list means a later ERD row with the
                                // same item pair, in this file or a later one, takes the update
                                // path instead of inserting a second row.
                                listaPecItensSortimento.Add(scaPecItemSortimento);

                            }
                        }
                        // Reached only when every ERD row of the file succeeded. Files finished
                        // earlier in the run stay copied and logged even if a later file fails.
                        scaArquivoCoresDadosModulo.CopiaArquivoLidos(arquivo, parametro);
                        scaSislogService.GravaLogCores(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, 5);                    }
                    // The file name in both result messages comes from the SFTP helper's
                    // scaArquivosCores.
                    messageRetorno = "Arquivo(s) " + scaArquivoCoresSftp.scaArquivosCores.NomeArquivo + " processado(s) com sucesso!";
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (" + scaArquivoCoresSftp.scaArquivosCores.NomeArquivo + ") foi encontrado!";
                }

            }
            catch (Exception e)
            {
                // The log entry gets a new Exception prefixed with "Erro processamento: ", while
                // messageRetorno keeps the bare message. throw; then rethrows the original
                // exception with its stack trace.
                scaSislogService.GravaLogCoresErro(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, new Exception("Erro processamento: " + e.Message), 5);
                messageRetorno = e.Message;
                throw;
            }
        }
    }
}
