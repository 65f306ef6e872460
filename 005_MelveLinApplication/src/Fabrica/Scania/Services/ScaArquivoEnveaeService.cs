/*
 * Imports order item critiques from files whose name comes from the request. After the parameters
 * and SFTP password are loaded and checked, each listed file's EAE segments are matched to a
 * dealership by DN number. Each segment's published item is then resolved to an internal stock
 * item. Resolved segments update or create a critique row keyed by company, dealership, order and
 * stock item, and unresolved ones are logged with the item in the description. Critiques are
 * cached per dealership, with each dealership's rows loaded the first time a segment needs them.
 * Each finished file is copied and logged, and any exception is logged and rethrown.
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
    public class ScaArquivoEnveaeService : BaseModulo
    {
        public static void ProcessaArquivoEnveae(ScaArquivoEnveaeRequest filtro, out string messageRetorno)
        {
            var parametroService = new ScaParametroService();
            // The file name is taken from filtro.NomeArquivo rather than being a fixed name.
            var sftpArquivoName = new ScaArquivoCoresSftpService<ScaArquivoEnveaeRequest>(filtro, filtro.NomeArquivo, DescricaoArquivo: "CRITICA ITENS PEDIDO");
            ScaCriticaItensPedidoService scaCriticaItensPedidoService = new();
            ScaArquivoCoresDadosService arquivoDadosService = new();
            var sislog = new ScaSislogService();
            // Kept in a variable because the description is overwritten for each missing item and
            // must later be restored to this base text.
            var descArquivo = "CRITICA ITENS PEDIDO";
            ScaParametroModel param = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            });

            param.SenhaSftp = new ScaParametroService().ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            parametroService.VerificaParametrosCores(param, filtro.Ftp);
            List<ScaParametroModel> listaScaParametros = new ScaParametroService().ObterListaScaParametro();
            // The requesting dealership's critiques are preloaded; other dealerships matched by
            // segments are loaded on first use.
            List<ScaCriticaItensPedidoModel> listaScaCriticaItensPedido = new ScaCriticaItensPedidoService().ObterListaScaCriticaItensPedido(filtro.Empresa, filtro.Revenda);
            // Keys take the form "Empresa|Revenda". The requesting dealership is seeded here
            // because its rows were just loaded.
            var revendasCarregadas = new HashSet<string> { $"{filtro.Empresa}|{filtro.Revenda}" };

            try
            {
                var listaArquivo = sftpArquivoName.RetornaListaArquivos(param);
                if (listaArquivo != null && listaArquivo.Count > 0)
                {
                    foreach (var arquivo in listaArquivo)
                    {
                        var listaSegEae = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEaeModel>(arquivo, "EAE");

                        foreach (var segEae in listaSegEae)
                        {
                            // Segments whose DN number matches no parameter are skipped without a
                            // log. For example, CodConc 4521 needs a parameter with NumeroDn
                            // "4521".
                            var validaParametro = listaScaParametros.Find(x => x.NumeroDn == segEae.CodConc.ToString());
                            if (validaParametro != null)
                            {
                                var itemEstoque = 0;
                                // Only a result above zero counts as a found stock item; zero or
                                // below takes the logging branch.
                                itemEstoque = ScaArquivoService.buscaItemEstoque(validaParametro.Empresa, segEae.ItemEstoquePub);

                                if (itemEstoque > 0)
                                {
                                    var objScaItemPedido = new ScaCriticaItensPedidoModel
                                    {
                                        Empresa = validaParametro.Empresa,
                                        Revenda = validaParametro.Revenda,
                                        Segmento = segEae.Segmento,
                                        CodErro1 = segEae.CodigoErro1,
                                        ScaPedido = segEae.ScaPedido,
                                        CodErro2 = segEae.CodigoErro2,
                                        ItemEstoque = itemEstoque,
                                        CodErro3 = segEae.CodigoErro3,
                                        Quantidade = int.Parse(segEae.Quantidade),
                                        CodErro4 = segEae.CodigoErro4,
                                        Pendencia = segEae.Pendencia,
                                        CodErro5 = segEae.CodigoErro5,
                                    };

                                    // HashSet.Add returns true only the first time a key is seen,
                                    // so each dealership's critiques are fetched at most once per
                                    // run. For example, two segments for company 1, dealership 3
                                    // load its rows on the first segment and reuse them on the
                                    // second. Segments whose item was not found never trigger a
                                    // load.
                                    if (revendasCarregadas.Add($"{validaParametro.Empresa}|{validaParametro.Revenda}"))
                                    {
                                        listaScaCriticaItensPedido.AddRange(scaCriticaItensPedidoService.ObterListaScaCriticaItensPedido(validaParametro.Empresa, validaParametro.Revenda));
                                    }

                                    // Matches on the resolved stock item, not on the published
                                    // item code.
                                    var itemPedidoExiste = listaScaCriticaItensPedido.Find(x => x.Empresa == validaParametro.Empresa &&
                                                                                               x.Revenda == validaParametro.Revenda &&
                                                                                               x.ScaPedido == segEae.ScaPedido &&
                                                                                               x.ItemEstoque == itemEstoque);
                                    if (itemPedidoExiste != null)
                                    {
                                        var findObj = new ScaCriticaItensPedidoBaseModel
                                        {
                                            Empresa = validaParametro.Empresa,
                                            Revenda = validaParametro.Revenda,
                                            ScaPedido = segEae.ScaPedido,
                                            ItemEstoque = itemEstoque
                                        };
                                        scaCriticaItensPedidoService.AlteraRegistroScaCriticaItensPedido(objScaItemPedido, findObj);
                                    }
                                    else
                                    {
                                        scaCriticaItensPedidoService.CriaRegistroScaCriticaItensPedido(objScaItemPedido);
                                        // Added so that a repeat of the same order and item later
                                        // in the run is treated as an update instead of another
                                        // insert.
                                        listaScaCriticaItensPedido.Add(objScaItemPedido);
                                    }
                                }
                                else
                                {
                                    // The item text is written into the shared log record, and it
                                    // stays there until it is reset after the file or in the
                                    // catch.
                                    sftpArquivoName.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = $"{descArquivo} - Item {segEae.ItemEstoquePub} não encontrado.";
                                    sislog.GravaLogCores(sftpArquivoName.scaDadosArquivoCores, param, (int)LogType.Information);
                                }
                            }
                        }

                        // The file is copied and logged even when some items were not found or
                        // some DN numbers did not match.
                        arquivoDadosService.CopiaArquivoLidos(arquivo, param);
                        // Restoring the base description keeps the per-file log from carrying the
                        // last missing-item text.
                        sftpArquivoName.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = descArquivo;
                        sislog.GravaLogCores(sftpArquivoName.scaDadosArquivoCores, param, (int)LogType.Information);
                    }
                    messageRetorno = "Arquivo(s) (ENVEAE) processado(s) com sucesso!";
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (ENVEAE) foi encontrado!";
                }
            }
            catch (Exception ex)
            {
                // Restored here too, so the error log does not carry a missing-item description
                // left over from before the failure.
                sftpArquivoName.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = descArquivo;
                // Logs the message with the "Erro processamento: " prefix, sets the return message
                // and rethrows. The failing file is not copied, and later files are not read.
                sislog.GravaLogCoresErro(sftpArquivoName.scaDadosArquivoCores, param, new Exception(@"Erro processamento: " + ex.Message), (int)LogType.Information);
                messageRetorno = ex.Message;
                throw;
            }
        }
    }
}
