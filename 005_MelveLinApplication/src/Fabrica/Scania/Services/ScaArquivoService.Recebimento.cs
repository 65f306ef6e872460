/*
 * Imports parts-order files fetched over SFTP. Each file's E01 order lines and E02 item lines are
 * parsed, and every E01 order whose dealer number matches a configured parameter is checked
 * against the parts order table. For each E02 item with a stock item, a parts-order record is
 * created or updated, and missing stock items or orders are logged. After its orders are handled,
 * each file is passed to CopiaArquivoLidos and a per-file log entry is written. The caller gets a
 * status message, and on error the failure is logged before the exception is rethrown.
 */
using System;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.ScaArquivoEspped;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Pecas.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaArquivoEsppedService
    {
        private readonly ScaParametroService scaParametroModulo = new ScaParametroService();
        private readonly ScaSislogService scaSislogModulo = new ScaSislogService();
        private readonly ScaArquivoCoresDadosService scaArquivoCoresDadosModulo = new ScaArquivoCoresDadosService();
        private readonly ScaPedidoPecasService scaPedidoPecasModulo = new ScaPedidoPecasService();
        private readonly MelveLin.Pecas.Modulos.PecPedidoModulo pecPedidoModulo =
            new MelveLin.Pecas.Modulos.PecPedidoModulo();

        /// <summary>
        /// Built anew on each call, because it carries per-run state such as the company, dealer
        /// and log description read by the loop below.
        /// </summary>
        private ScaArquivoCoresSftpService<ScaArquivoEsppedRequest> scaArquivoCoresSftp;

        public void ProcessaArquivoEspped(ScaArquivoEsppedRequest filtro, out string messageRetorno)
        {
            // This setup runs outside the try, so failures here are not logged through
            // GravaLogCoresErro.
            var parametroRetorno =
                scaParametroModulo.ObterRegistroScaParametro(
                    new ScaParametroBaseModel()
                        { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            parametroRetorno.SenhaSftp =
                scaParametroModulo.ObterSenhaSftp(
                    new ScaParametroBaseModel() { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            // Checks the loaded parameters, and their password, against the request's Ftp flag
            // before any file is read.
            scaParametroModulo.VerificaParametrosCores(parametroRetorno, filtro.Ftp);

            // All parameter records are loaded so each order can be matched to its company and
            // dealer by its NumeroDn.
            var parametro = scaParametroModulo.ObterListaScaParametro();
            // Loaded once per call: records created later in this call are not in this list, so
            // repeat lookups still find nothing.
            var lstScaPedidoPecas =
                scaPedidoPecasModulo.ObterListaScaPedidoPecas(filtro.Empresa, filtro.Revenda);

            // Created before the try so the catch block can use its log data.
            scaArquivoCoresSftp = new ScaArquivoCoresSftpService<ScaArquivoEsppedRequest>(filtro,
                filtro.NomeArquivo, "PEDIDO PEÇAS REPOSIÇÃO", 'E');
            try
            {
                var lstRetornarRetorno =
                    this.scaArquivoCoresSftp.RetornaListaArquivos(parametroRetorno);
            
                if (lstRetornarRetorno != null && lstRetornarRetorno.Count > 0)
                {
                    // A single model is reused for every file, order and item, and each create or
                    // update overwrites its fields.
                    var ScaPedPecaBaseModel = new ScaPedidoPecasModel();

                    foreach (var item in lstRetornarRetorno)
                    {
                        // Both segment lists come from the whole file, so every E02 item is paired
                        // with every E01 order in it.
                        var lstPedidoPeca =
                            ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoE01Model>(item, "E01");
                        
                        var lstPedidoItem =
                            ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoE02Model>(item, "E02");

                        foreach (var pedidoPeca in lstPedidoPeca)
                        {
                            // Orders whose CodConc matches no NumeroDn are skipped with no log
                            // entry.
                            var scaParametro = parametro.Find(x => x.NumeroDn == pedidoPeca.CodConc.ToString());

                            if (scaParametro != null)
                            {
                                // When this lookup finds nothing, the items below are created
                                // rather than updated.
                                var scaPedidoPecas = lstScaPedidoPecas.Find(x =>
                                    x.Empresa == scaParametro.Empresa && x.Revenda == scaParametro.Revenda &&
                                    x.Pedido == pedidoPeca.Pedido);
                                PecPedidoBaseModel filtroModel = new PecPedidoBaseModel();
                                // The parts order is checked under the file's company and dealer,
                                // not under the matched parameter's values.
                                filtroModel.Empresa = (int)scaArquivoCoresSftp.scaDadosArquivoCores.Empresa;
                                filtroModel.Revenda = (int)scaArquivoCoresSftp.scaDadosArquivoCores.Revenda;
                                filtroModel.Pedido = pedidoPeca.Pedido.ToString();
                                var validaPedido =
                                    this.pecPedidoModulo.ObterRegistroPecPedido(filtroModel);

                                // Items are handled only when the parts order exists; otherwise
                                // the flow falls through to the "pedido não encontrado" log.
                                if (validaPedido != null &&
                                    lstPedidoItem != null)
                                {
                                    foreach (var item2 in lstPedidoItem)
                                    {
                                        ScaPedPecaBaseModel.Empresa = scaParametro.Empresa;
                                        ScaPedPecaBaseModel.Revenda = scaParametro.Revenda;
                                        ScaPedPecaBaseModel.CodSegmento = "E01";
                                        ScaPedPecaBaseModel.Pedido = pedidoPeca.Pedido;
                                        // A bad year or date string throws here, which sends
                                        // control to the catch block, where the error is logged
                                        // and rethrown.
                                        ScaPedPecaBaseModel.AnoPedido = decimal.Parse(pedidoPeca.Ano);
                                        ScaPedPecaBaseModel.DataCadastro = Convert.ToDateTime(pedidoPeca.Data);
                                        ScaPedPecaBaseModel.Caracteristica = pedidoPeca.Caracteristica.ToString();
                                        ScaPedPecaBaseModel.TipoEntrada = pedidoPeca.TipoEntrada;

                                        var itemEstoque = ScaArquivoService.buscaItemEstoque(scaParametro.Empresa, item2.Peca.ToString());

                                        // A stock item number of 0 or less means the part was not
                                        // found, so that item is logged and nothing is saved.
                                        if (itemEstoque > 0)
                                        {
                                            ScaPedPecaBaseModel.CodSegmentoPeca = "E02";
                                            ScaPedPecaBaseModel.ItemEstoque = itemEstoque.ToString();
                                            ScaPedPecaBaseModel.Quantidade = item2.Qtde;

                                            if (scaPedidoPecas == null)
                                            {
                                                scaPedidoPecasModulo.CriaRegistroScaPedidoPecas(ScaPedPecaBaseModel);
                                            }
                                            else
                                            {
                                                // The key of the existing record is rebuilt from the
                                                // current values so the update can find it.
                                                var scaPedidoPecaModel = new ScaPedidoPecasBaseModel
                                                {
                                                    Empresa = scaParametro.Empresa,
                                                    Revenda = scaParametro.Revenda,
                                                    CodSegmento = ScaPedPecaBaseModel.CodSegmento,
                                                    CodSegmentoPeca = ScaPedPecaBaseModel.CodSegmentoPeca,
                                                    Pedido = pedidoPeca.Pedido,
                                                    ItemEstoque = itemEstoque.ToString(),
                                                };

                                                scaPedidoPecasModulo.AlteraRegistroScaPedidoPecas(
                                                    ScaPedPecaBaseModel,
                                                    scaPedidoPecaModel);
                                            }
                                        }
                                        else
                                        {
                                            // The base description is set again each time, so log
                                            // messages do not pile up from one item to the next.
                                            scaArquivoCoresSftp.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo =
                                                scaArquivoCoresSftp.scaArquivosCores.DescricaoArquivo +
                                                $" Item Estoque {item2.Peca} não encontrado.";

                                            scaSislogModulo.GravaLogCores(scaArquivoCoresSftp.scaDadosArquivoCores,
                                                parametroRetorno);
                                        }
                                    }
                                    // Skips the order-not-found log once the order's items have
                                    // been handled.
                                    continue;
                                }

                                scaArquivoCoresSftp.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo =
                                    scaArquivoCoresSftp.scaArquivosCores.DescricaoArquivo +
                                    $" Pedido {pedidoPeca.Pedido} não encontrado.";

                                scaSislogModulo.GravaLogCores(scaArquivoCoresSftp.scaDadosArquivoCores, parametroRetorno);
                            }
                        }

                        // Runs once per file after all its orders, even if some were skipped or
                        // logged.
                        scaArquivoCoresDadosModulo.CopiaArquivoLidos(item, parametroRetorno);

                        // Resets the description to the base text so the per-file log entry has no
                        // leftover item or order suffix.
                        scaArquivoCoresSftp.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo =
                            scaArquivoCoresSftp.scaArquivosCores.DescricaoArquivo;

                        scaSislogModulo.GravaLogCores(scaArquivoCoresSftp.scaDadosArquivoCores, parametroRetorno);
                    }

                    messageRetorno =
                        $"Arquivo(s) {scaArquivoCoresSftp.scaArquivosCores.NomeArquivo} processado(s) com sucesso!";
                }
                else
                {
                    // Reached when the SFTP listing is null or empty, so nothing is written or
                    // logged.
                    messageRetorno = $"Nenhum Arquivo ({scaArquivoCoresSftp.scaArquivosCores.NomeArquivo}) foi encontrado!";
                }
            }
            catch (Exception e)
            {
                // The message is built before the rethrow and passed on as the logged exception.
                messageRetorno = $"Erro processamento: {e.Message}";
                scaArquivoCoresSftp.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo =
                    scaArquivoCoresSftp.scaArquivosCores.DescricaoArquivo;
                scaSislogModulo.GravaLogCoresErro(scaArquivoCoresSftp.scaDadosArquivoCores, parametroRetorno, new Exception(messageRetorno));
                // After logging, the caller still gets the original exception.
                throw;
            }
        }
    }
}
