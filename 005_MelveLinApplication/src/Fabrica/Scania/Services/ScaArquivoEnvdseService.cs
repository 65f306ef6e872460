/*
 * Imports item critiques from ENVDSE files. After the dealership parameters and SFTP password are
 * loaded and checked, each listed file is read as ETA, ETB and ETC segments. The first ETA segment
 * names the dealership and supplies the date, the first ETB segment supplies the header, and each
 * ETC segment becomes one critique row. Rows are keyed by company, dealership, transaction and
 * part: an existing key is updated, and a new one is inserted and remembered in the preloaded
 * list. Each finished file is copied to the read files and logged, and any exception is logged and
 * rethrown.
 */
using System;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;


namespace MelveLin.Application.Fabrica.Scania.Services
{
    public static class ScaArquivoEnvdseService
    {
        public static void ProcessaArquivoEnvdse(ScaArquivoEnvdseRequest filtro, out string messageRetorno)
        {
            var sftpArquivoName = new ScaArquivoCoresSftpService<ScaArquivoEnvdseRequest>(filtro, "ENVDSE", DescricaoArquivo: "CRÍTICA DE ITENS");
            ScaArquivoCoresDadosService arquivoDadosService = new();
            var sislog = new ScaSislogService();
            var criticaService = new ScaCriticaItensDsmService();

            var parametroService = new ScaParametroService();
            // One parameter service instance serves the record, password, check and list calls
            // that follow.
            ScaParametroModel param = parametroService.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            param.SenhaSftp = parametroService.ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            // Runs outside the try, so a failed check propagates without the error log below.
            parametroService.VerificaParametrosCores(param, filtro.Ftp);
            var listaScaParametros = parametroService.ObterListaScaParametro();
            // Existing critiques are loaded once per run for all dealerships; records inserted
            // during the run are added to this list.
            var listaScaCriticaDsm = criticaService.ObterListaScaCriticaItensDsm();

            try
            {
                var listaArquivos = sftpArquivoName.RetornaListaArquivos(param);

                if (listaArquivos != null && listaArquivos.Count > 0)
                {
                    foreach (var arquivo in listaArquivos)
                    {
                        // The same file is read three times, once for each segment tag.
                        var listaSegEta = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEtaModel>(arquivo, "ETA");
                        var listaSegEtb = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEtbModel>(arquivo, "ETB");
                        var listaSegEtc = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEtcModel>(arquivo, "ETC");
                        // Only the first ETA segment picks the dealership for the whole file; a
                        // file with no ETA segment finds no dealership.
                        var validaParametro = listaScaParametros.Find(x => listaSegEta.Count > 0 && x.NumeroDn == listaSegEta[0].CodConc.ToString());
                        // A file whose dealership is not found writes no rows, but it is still
                        // copied and logged as processed.
                        if (validaParametro != null)
                        {
                            foreach (var segEtc in listaSegEtc)
                            {
                                // Day, month, year and header come from the file's first ETA and
                                // ETB segments, so every ETC row of one file gets the same date
                                // and header. Only the ETC fields vary from row to row.
                                var newObj = new ScaCriticaItensDsmModel
                                {
                                    Empresa = validaParametro.Empresa,
                                    Revenda = validaParametro.Revenda,
                                    Dia = listaSegEta[0].Dia,
                                    Mes = listaSegEta[0].Mes,
                                    Ano = listaSegEta[0].Ano,
                                    Cabecalho = listaSegEtb[0].Cabecalho,
                                    ScaTransacao = segEtc.ScaTransacao,
                                    Procedencia = segEtc.Procedencia,
                                    ScaPecas = segEtc.ScaPecas,
                                    Quantidade = segEtc.Quantidade,
                                    Mensagem = segEtc.Mensagem
                                };

                                // The lookup uses the key only. For example, two ETC lines with
                                // the same transaction and part in one file give one insert and
                                // then one update, and the later line's values win.
                                var scaCriticaExist = listaScaCriticaDsm.Find(x => x.Empresa == validaParametro.Empresa &&
                                                                             x.Revenda == validaParametro.Revenda &&
                                                                             x.ScaTransacao == segEtc.ScaTransacao &&
                                                                             x.ScaPecas == segEtc.ScaPecas);
                                if (scaCriticaExist != null)
                                {
                                    var findObj = new ScaCriticaItensDsmBaseModel
                                    {
                                        Empresa = validaParametro.Empresa,
                                        Revenda = validaParametro.Revenda,
                                        ScaTransacao = segEtc.ScaTransacao,
                                        ScaPecas = segEtc.ScaPecas,
                                    };

                                    // The object built above is passed as the new values, while
                                    // findObj holds only the key.
                                    criticaService.AlteraRegistroScaCriticaItensDsm(newObj, findObj);
                                }
                                else
                                {
                                    criticaService.CriaRegistroScaCriticaItensDsm(newObj);
                                    // Remembering the inserted row turns a repeat of its key,
                                    // later in this file or in another file, into an update.
                                    listaScaCriticaDsm.Add(newObj);
                                }
                            }
                        }

                        arquivoDadosService.CopiaArquivoLidos(arquivo, param);
                        // The description is set to this label right before each log call, both
                        // here and in the catch.
                        sftpArquivoName.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "CRÍTICA DE ITENS";
                        sislog.GravaLogCores(sftpArquivoName.scaDadosArquivoCores, param, (int)LogType.Information);
                    }
                    messageRetorno = "Arquivo(s) (Envdse) processado(s) com sucesso!";
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (Envdse) foi encontrado!";
                }
            }
            catch (Exception ex)
            {
                sftpArquivoName.scaDadosArquivoCores.DadosArquivo.DescricaoArquivo = "CRÍTICA DE ITENS";
                // The original message is logged with the "Erro processamento: " prefix, the
                // return message is set, and the original exception is rethrown. Later files are
                // not read, and this file is not copied.
                sislog.GravaLogCoresErro(sftpArquivoName.scaDadosArquivoCores, param, new Exception(@"Erro processamento: " + ex.Message), (int)LogType.Information);
                messageRetorno = ex.Message;
                throw;
            }
        }
    }
}
