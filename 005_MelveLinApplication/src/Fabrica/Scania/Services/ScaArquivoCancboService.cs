/*
 * Imports the CANCBO files for a company and branch: it loads and checks that branch's parameters,
 * lists the files through the SFTP helper, parses each file's E03 lines and creates or updates one
 * SCA_CANCELA_BO row per line. Each line goes to the dealership whose parameter NumeroDn matches
 * the line's dealer code, so one run can write rows for several companies and branches. When a
 * file's lines are done, the file is copied as read and a log entry is written; any error is
 * logged and rethrown.
 */
using System;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.ScaCancelaBo.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Imports backorder cancellation files (CANCBO): each E03 line is one cancelled backorder
    /// item, recorded in SCA_CANCELA_BO for the dealership whose DN is the line's dealer code.
    /// </summary>
    public static class ScaArquivoCancboService
    {
        public static void ProcessaArquivoCancbo(ScaArquivoCancboRequest filtro, out string messageRetorno)
        {
            // The helper is built from the request and the CANCBO code, and its
            // scaDadosArquivoCores is reused later as the data of every log entry.
            var sftpArquivoName = new ScaArquivoCoresSftpService<ScaArquivoCancboRequest>(filtro, "CANCBO", DescricaoArquivo: "CANCELAMENTO B.O.");
            ScaArquivoCoresDadosService arquivoDadosService = new();
            var sislog = new ScaSislogService();
            var cancelaBoModulo = new ScaCancelaBoModulo();

            var parametroService = new ScaParametroService();
            ScaParametroModel param = parametroService.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            param.SenhaSftp = parametroService.ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            // These setup calls sit outside the try, so an exception here reaches the caller
            // without the error log written in the catch.
            parametroService.VerificaParametrosCores(param, filtro.Ftp);
            // All parameter rows, used below to map each line's dealer code to its company and
            // branch. For example, a line whose CodConc is 1234 uses the row whose NumeroDn is
            // "1234" and takes that row's Empresa and Revenda, not the request's.
            var listaScaParametros = parametroService.ObterListaScaParametro();

            try
            {
                var listaArquivos = sftpArquivoName.RetornaListaArquivos(param);

                // A null or empty list only sets the not-found message; nothing is logged.
                if (listaArquivos != null && listaArquivos.Count > 0)
                {
                    foreach (var arquivo in listaArquivos)
                    {
                        var listaSegE03 = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoE03Model>(arquivo, "E03");

                        foreach (var segE03 in listaSegE03)
                        {
                            // Lines of a dealer code with no parameter row are skipped.
                            var validaParametro = listaScaParametros.Find(x => x.NumeroDn == segE03.CodConc.ToString());
                            if (validaParametro == null)
                                continue;

                            var registro = new ScaCancelaBoModel
                            {
                                Empresa = validaParametro.Empresa,
                                Revenda = validaParametro.Revenda,
                                Pedido = segE03.Pedido,
                                ItemEstoquePub = segE03.ItemEstoquePub,
                                DataBo = segE03.DataBo,
                                QtdBo = segE03.QtdBo,
                                DtaCancelBo = segE03.DtaCancelBo,
                                AnoPedido = segE03.AnoPedido,
                                TipoCancelamento = segE03.TipoCancelamento,
                                QtdCancelamento = segE03.QtdCancelamento
                            };

                            // SCA_CANCELA_BO rows are keyed by company, branch and order.
                            var chave = new ScaCancelaBoBaseModel
                            {
                                Empresa = validaParametro.Empresa,
                                Revenda = validaParametro.Revenda,
                                Pedido = segE03.Pedido
                            };

                            // Upsert by key: an existing row is updated, otherwise a new one is
                            // created, so a repeated order in the same run updates the row rather
                            // than duplicating it.
                            if (cancelaBoModulo.ObterRegistroScaCancelaBo(chave) != null)
                                cancelaBoModulo.AlteraRegistroScaCancelaBo(registro, chave);
                            else
                                cancelaBoModulo.CriaRegistroScaCancelaBo(registro);
                        }

                        // Reached only after every line of this file was handled without an
                        // exception.
                        arquivoDadosService.CopiaArquivoLidos(arquivo, param);
                        sftpArquivoName.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "CANCELAMENTO B.O.";
                        sislog.GravaLogCores(sftpArquivoName.scaDadosArquivoCores, param, (int)LogType.Information);
                    }
                    messageRetorno = "Arquivo(s) (Cancbo) processado(s) com sucesso!";
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (Cancbo) foi encontrado!";
                }
            }
            catch (Exception ex)
            {
                // Files finished earlier in the loop stay copied and logged. The bare throw
                // rethrows the original exception with its stack trace.
                sftpArquivoName.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "CANCELAMENTO B.O.";
                sislog.GravaLogCoresErro(sftpArquivoName.scaDadosArquivoCores, param, new Exception(@"Erro processamento: " + ex.Message), (int)LogType.Information);
                messageRetorno = ex.Message;
                throw;
            }
        }
    }
}
