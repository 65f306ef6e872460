/*
 * Imports ENVGAT files. Each file is listed through the SFTP service, read line by line, and its
 * segments are written as a RetornoGarantia header plus labor, other-cost, part and total rows.
 * ProcessaArquivoEnvgat resolves the parameters, lists the files and, for each file, runs
 * ProcessaArquivo, then CopiaArquivoLidos, then a log entry. ProcessaArquivo carries one header
 * model, a current id and four item lists from line to line: an EFJ line starts a record and picks
 * its id, EFK, EFL and EFM lines append text, EFN, EFO, EFP and EFR lines queue items, and a UNT
 * line writes everything when an id is set. Each write step looks up an existing row by key fields
 * and updates it, or takes a new number and inserts, then clears its list.
 */
using System;
using System.Text.RegularExpressions;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Every member is static, so callers use the type directly; the state for one file lives only
    /// in ProcessaArquivo's locals, which it hands to the helpers by ref.
    /// </summary>
    public class ScaArquivoEnvgatService : BaseModulo
    {
        protected ScaArquivoEnvgatService()
        {
        }

        /// <summary>
        /// Método utilizado para processar os arquivos ENVGAT
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="messageRetorno"></param>
        public static void ProcessaArquivoEnvgat(ScaArquivoEnvgatRequest filtro, out string messageRetorno)
        {
            // The one scaDadosArquivoCores instance of this service goes to ProcessaArquivo, to
            // the success log and to the error log, so all of them refer to the same run.
            var _scaArquivoCoresSftp = new ScaArquivoCoresSftpService<ScaArquivoEnvgatRequest>(filtro, "ENVGAT", "RETORNO GARANTIA", 'E');
            var _scaArquivoCoresDados = new ScaArquivoCoresDadosService();
            var _scaSislog = new ScaSislogService();
            // Runs before the try, so a failure while loading or verifying parameters reaches the
            // caller without the error log below and without messageRetorno being set.
            var parametro = PreparaParametros(filtro);

            try
            {
                // A null or empty list writes nothing and only sets the "not found" message.
                var listaArquivosProcessar = _scaArquivoCoresSftp.RetornaListaArquivos(parametro);

                if (listaArquivosProcessar != null && listaArquivosProcessar.Count > 0)
                {
                    // Order per file: parse and write, then CopiaArquivoLidos, then the log with
                    // code 5. If ProcessaArquivo throws, that file is neither copied nor logged as
                    // done, the remaining files are not touched, and files finished earlier stay
                    // written.
                    listaArquivosProcessar.ForEach(arquivo =>
                    {
                        ProcessaArquivo(_scaArquivoCoresSftp.scaDadosArquivoCores, parametro, arquivo);
                        _scaArquivoCoresDados.CopiaArquivoLidos(arquivo, parametro);
                        _scaSislog.GravaLogCores(_scaArquivoCoresSftp.scaDadosArquivoCores, parametro, 5);
                    });

                    // Set only after every file has gone through all three steps.
                    messageRetorno = "Arquivo(s) (ENVGAT) processado(s) com sucesso!";
                }
                else
                    messageRetorno = "Nenhum Arquivo (ENVGAT) foi encontrado!";
            }
            catch (Exception ex)
            {
                // Logs with an "Erro processamento: " prefix, puts the raw message in
                // messageRetorno and rethrows with throw;, which keeps the original stack trace.
                _scaSislog.GravaLogCoresErro(_scaArquivoCoresSftp.scaDadosArquivoCores, parametro, new Exception("Erro processamento: " + ex.Message), 5);
                messageRetorno = ex.Message;
                throw;
            }
        }

        /// <summary>
        /// Valida se o registro Retorno Garantia ja existe
        /// </summary>
        /// <param name="scaSegmentoEfjModel"></param>
        /// <returns></returns>
        private static ScaRetornoGarantiaModel ExisteRetornoGarantia(ScaSegmentoEfjModel scaSegmentoEfjModel, int empresa, int revenda)
        {
            // The match uses the OS number and both RR numbers from the EFJ line, with empresa and
            // revenda taken from the parameter row matched by DN rather than from the filter. A
            // non-null result marks an existing record, whose id is reused and which is later
            // updated instead of inserted.
            var _scaRetornoGarantiaService = new ScaRetornoGarantiaService();
            var request = new ScaRetornoGarantiaExisteRetornoGarantiaRequest()
            {
                NroOs = scaSegmentoEfjModel.NroOs,
                NroRrMatriz = scaSegmentoEfjModel.NroRrMatriz,
                NroRrRevenda = scaSegmentoEfjModel.NroRrRevenda,
                Empresa = empresa,
                Revenda = revenda
            };

            // Returns the found model or null; PreparaSegmentoEfj and GravaScaRetornoGarantia both
            // rely on null meaning "new record".
            return _scaRetornoGarantiaService.ExisteScaRetornoGarantia(request);
        }

        /// <summary>
        /// Prepara os parametros ftp para coleta e processamento dos arquivos
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        private static ScaParametroModel PreparaParametros(ScaArquivoEnvgatRequest filtro)
        {
            // Looks up the parameter row by the filter's empresa and revenda.
            var _scaParametroService = new ScaParametroService();
            var parametro = _scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            // The password is read in a separate call and placed on the model before verification,
            // so VerificaParametrosCores sees the complete model together with filtro.Ftp.
            parametro.SenhaSftp = _scaParametroService.ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            _scaParametroService.VerificaParametrosCores(parametro, filtro.Ftp);

            return parametro;
        }

        /// <summary>
        /// Faz processamento do arquivo
        /// </summary>
        /// <param name="scaDadosArquivoCores"></param>
        /// <param name="parametro"></param>
        /// <param name="arquivo"></param>
        private static void ProcessaArquivo(ScaDadosArquivoCoresModel scaDadosArquivoCores, ScaParametroModel parametro, ScaArquivoModel arquivo)
        {
            // Null after an EFJ means the current record is new; PreparaSegmentoEfj sets it and
            // GravaScaRetornoGarantia reads it.
            ScaRetornoGarantiaModel atualizacaoRetornoGarantia = null;
            // A single header instance is reused for every record in the file; each EFJ overwrites
            // its fields, and only the three text fields are reset explicitly.
            var retornoGarantia = new ScaRetornoGarantiaModel();
            // A new service instance, built without a filter, reads the lines of the file from the
            // input directory configured in parametro.
            var listaLinhasEnvgat = new ScaArquivoCoresSftpService<ScaArquivoEnvgatRequest>().RetornaLinhasArquivo(parametro.DiretorioEntradaSftp, arquivo.ArquivoNome);
            // Zero means no open record. EFJ sets it, it is copied into each queued item, and it
            // returns to zero after a UNT write.
            var idRetornoGarantia = 0L;
            var listaItensMaoObra = new System.Collections.Generic.List<ScaRetornoGarantiaItensMoModel>();
            var listaItensOutrosCustos = new System.Collections.Generic.List<ScaRetornoGarantiaItensOcModel>();
            var listaItensPecas = new System.Collections.Generic.List<ScaRetornoGarantiaItensPecModel>();
            var listaTotais = new System.Collections.Generic.List<ScaRetornoGarantiaTotaisModel>();

            foreach (var linha in listaLinhasEnvgat)
            {
                // The regex runs on exactly three characters, so it works as a case-insensitive
                // match against UUU, UNH or BGM, and those lines are skipped. The comparisons
                // below are ordinal and case-sensitive. A line shorter than three characters makes
                // Substring throw, which aborts the whole file.
                if (!RegexExtensions.Match(linha.Substring(0, 3), "UUU|UNH|BGM", RegexOptions.IgnoreCase, null).Success)
                {
                    if (linha.Substring(0, 3) == "EFJ")
                    {
                        // Cleared before the new header is prepared so that the EFK, EFL and EFM
                        // lines that follow concatenate only this record's text and not the
                        // previous record's.
                        retornoGarantia.MotivoReclamacao = "";
                        retornoGarantia.ObsFormulario = "";
                        retornoGarantia.ObsTecnica = "";

                        // Fills the header, resolves the id and decides between update and insert;
                        // it throws when the DN number has no parameter row.
                        PreparaSegmentoEfj(linha, scaDadosArquivoCores, parametro, ref idRetornoGarantia, ref retornoGarantia, ref atualizacaoRetornoGarantia);

                    }
                    else if (linha.Substring(0, 3) == "EFK")
                        retornoGarantia.MotivoReclamacao += ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoEfkModel>(linha).MotivoReclamacao;
                    else if (linha.Substring(0, 3) == "EFL")
                        retornoGarantia.ObsFormulario += ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoEflModel>(linha).ObsFormulario;
                    else if (linha.Substring(0, 3) == "EFM")
                        retornoGarantia.ObsTecnica += ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoEfmModel>(linha).ObsTecnica;
                    else if (linha.Substring(0, 3) == "EFN")
                    {
                        // Labor, other-cost, part and total lines are only queued here with the
                        // current id. Nothing reaches storage until a UNT line arrives while an id
                        // is set.
                        PreparaSegmentoEfn(linha, idRetornoGarantia, ref listaItensMaoObra);
                    }
                    else if (linha.Substring(0, 3) == "EFO")
                    {
                        PreparaSegmentoEfo(linha, idRetornoGarantia, ref listaItensOutrosCustos);
                    }
                    else if (linha.Substring(0, 3) == "EFP")
                    {
                        PreparaSegmentoEfp(linha, idRetornoGarantia, ref listaItensPecas);
                    }
                    else if (linha.Substring(0, 3) == "EFR")
                    {
                        PreparaSegmentoEfr(linha, idRetornoGarantia, ref listaTotais);
                    }
                    // A separate if, not part of the chain above; UNT matches none of the earlier
                    // codes. The header is written first, then the four item lists in fixed order.
                    // A record whose block has no UNT line is never written.
                    if (linha.Substring(0, 3) == "UNT")
                    {
                        if (idRetornoGarantia > 0)
                        {
                            GravaScaRetornoGarantia(ref retornoGarantia, ref atualizacaoRetornoGarantia);
                            GravaScaRetornoGarantiaItensMo(ref listaItensMaoObra);
                            GravaScaRetornoGarantiaItensOc(ref listaItensOutrosCustos);
                            GravaScaRetornoGarantiaItensPec(ref listaItensPecas);
                            GravaScaRetornoGarantiaTotais(ref listaTotais);
                            // Zeroing the id means a later UNT without a new EFJ writes nothing.
                            // The lists were already cleared by the write steps.
                            idRetornoGarantia = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Faz preparação do segmento EFJ
        /// </summary>
        /// <param name="linha"></param>
        /// <param name="scaDadosArquivoCores"></param>
        /// <param name="parametro"></param>
        /// <param name="idRetornoGarantia"></param>
        /// <param name="retornoGarantia"></param>
        /// <param name="atualizacaoRetornoGarantia"></param>
        private static void PreparaSegmentoEfj(string linha, ScaDadosArquivoCoresModel scaDadosArquivoCores, ScaParametroModel parametro,
            ref long idRetornoGarantia, ref ScaRetornoGarantiaModel retornoGarantia, ref ScaRetornoGarantiaModel atualizacaoRetornoGarantia)
        {
            // A new parameter service is created on every EFJ line, and the full parameter list is
            // reloaded each time.
            var _scaParametroService = new ScaParametroService();
            // The caller's id is zeroed before anything else, so the previous record's id stops
            // being current as soon as a new EFJ starts.
            idRetornoGarantia = 0;

            var segEfj = ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoEfjModel>(linha);
            var parametroLista = _scaParametroService.ObterListaScaParametro();
            // The dealer code is compared as a string with NumeroDn; Find returns the first
            // matching row, or null when none matches.
            var parametroEmpFil = parametroLista.Find(x => x.NumeroDn == segEfj.CodConc.ToString());

            if (parametroEmpFil != null)
            {
                // All three dates use positions 0–1 for the day, 2–3 for the month and 4–7 for the
                // year, with the time at midnight and DateTimeKind.Local. A day or month outside
                // its range makes the DateTime constructor throw ArgumentOutOfRangeException and
                // stops the file.
                var dataEncerramento = new DateTime(segEfj.DtaEncerramento.Substring(4, 4).ToInt(),
                    segEfj.DtaEncerramento.Substring(2, 2).ToInt(), segEfj.DtaEncerramento.Substring(0, 2).ToInt(), 0, 0, 0,
                    DateTimeKind.Local);
                var dataRecebimento = new DateTime(segEfj.DtaRecebimento.Substring(4, 4).ToInt(),
                    segEfj.DtaRecebimento.Substring(2, 2).ToInt(), segEfj.DtaRecebimento.Substring(0, 2).ToInt(), 0, 0, 0,
                    DateTimeKind.Local);
                var dataNota = new DateTime(segEfj.DtaNota.Substring(4, 4).ToInt(),
                    segEfj.DtaNota.Substring(2, 2).ToInt(), segEfj.DtaNota.Substring(0, 2).ToInt(), 0, 0, 0,
                    DateTimeKind.Local);
                // Any 'L' anywhere in Situacao gives 'L'; everything else, including an empty
                // value, gives 'E'. For example "XL" becomes 'L' and "X" becomes 'E'.
                var situacao = segEfj.Situacao.Contains('L') ? 'L' : 'E';
                // An existing record keeps its id. Otherwise a new id comes from
                // BuscaProximoNumero for SCA_RETORNO_GARANTIA / ID_RETORNO_GARANTIA, and it is
                // only stored when the UNT line triggers the insert.
                atualizacaoRetornoGarantia = ExisteRetornoGarantia(segEfj, parametroEmpFil.Empresa, parametroEmpFil.Revenda);
                if (atualizacaoRetornoGarantia != null)
                    idRetornoGarantia = atualizacaoRetornoGarantia.IdRetornoGarantia;
                else
                    idRetornoGarantia = new MelveLin.Geral.FuncoesGerais()
                        .BuscaProximoNumero(1, 1, "SCA_RETORNO_GARANTIA", "ID_RETORNO_GARANTIA", 1, "", 0);

                retornoGarantia.IdRetornoGarantia = idRetornoGarantia;
                retornoGarantia.Empresa = parametroEmpFil.Empresa;
                retornoGarantia.Revenda = parametroEmpFil.Revenda;
                retornoGarantia.NroRrMatriz = segEfj.NroRrMatriz;
                retornoGarantia.AnoMatriz = segEfj.AnoMatriz;
                // The filial fields receive the same empresa and revenda as the main fields, both
                // from the parameter row matched by DN.
                retornoGarantia.EmpresaFilial = parametroEmpFil.Empresa;
                retornoGarantia.RevendaFilial = parametroEmpFil.Revenda;
                retornoGarantia.NroRrRevenda = segEfj.NroRrRevenda;
                retornoGarantia.AnoRevenda = segEfj.AnoRevenda;
                retornoGarantia.TipoProduto = segEfj.TipoProduto;
                retornoGarantia.Chassi = segEfj.Chassi;
                retornoGarantia.Motor = segEfj.Motor;
                retornoGarantia.CodNaturezaGarantia = segEfj.CodNaturezaGarantia;
                retornoGarantia.NroOs = segEfj.NroOs;
                retornoGarantia.DtaEncerramento = dataEncerramento;
                retornoGarantia.DtaRecebimento = dataRecebimento;
                retornoGarantia.Situacao = situacao;
                retornoGarantia.CodRetorno = segEfj.CodRetorno;
                retornoGarantia.TipoNota = segEfj.TipoNota;
                retornoGarantia.DtaNota = dataNota;
                retornoGarantia.NumeroNotaFiscal = segEfj.NumeroNotaFiscal;
                retornoGarantia.Adicional = segEfj.Adicional;
                retornoGarantia.Reconsideracao = segEfj.Reconsideracao;
                retornoGarantia.QtdGuinchoReclamada = segEfj.QtdGuinchoReclamada;
                retornoGarantia.QtdGuinchoAprovada = segEfj.QtdGuinchoAprovada;
                retornoGarantia.QtdPickupReclamada = segEfj.QtdPickupReclamada;
                retornoGarantia.QtdPickupAprovada = segEfj.QtdPickupAprovada;
                // The file carries money as whole numbers with two implied decimals. Casting to
                // decimal before dividing by 100 keeps the cents, so 12345 becomes 123.45. The
                // same conversion is used for every value field here and in the item segments.
                retornoGarantia.VlrGuinchoReclamada = (decimal)segEfj.VlrGuinchoReclamada / 100;
                retornoGarantia.VlrGuinchoAprovada = (decimal)segEfj.VlrGuinchoAprovada / 100;
                retornoGarantia.VlrPickupReclamada = (decimal)segEfj.VlrPickupReclamada / 100;
                retornoGarantia.VlrPickupAprovada = (decimal)segEfj.VlrPickupAprovada / 100;
                retornoGarantia.VlrIcmsReclamada = (decimal)segEfj.VlrIcmsReclamada / 100;
                retornoGarantia.VlrIcmsAprovada = (decimal)segEfj.VlrIcmsAprovada / 100;
                retornoGarantia.VlrTotalReclamada = (decimal)segEfj.VlrTotalReclamada / 100;
                retornoGarantia.VlrTotalAprovada = (decimal)segEfj.VlrTotalAprovada / 100;
            }
            else
            {
                // This error is logged here, and ProcessaArquivoEnvgat's catch logs it again with
                // its prefix, so one missing DN produces two log entries.
                var _scaSislogService = new ScaSislogService();
                _scaSislogService.GravaLogCoresErro(scaDadosArquivoCores, parametro, new Exception("Número DN não encontrado, favor revisar o arquivo!"));
                throw new Exception("Número DN não encontrado, favor revisar o arquivo!").PreservarStackTrace();
            }
        }

        /// <summary>
        /// Faz preparação do segmento EFN
        /// </summary>
        /// <param name="linha"></param>
        /// <param name="idRetornoGarantia"></param>
        /// <param name="listaItensMaoObra"></param>
        private static void PreparaSegmentoEfn(string linha, long idRetornoGarantia, ref System.Collections.Generic.List<ScaRetornoGarantiaItensMoModel> listaItensMaoObra)
        {
            // The item id starts at 0 and is replaced in GravaScaRetornoGarantiaItensMo, either by
            // the existing row's id or by a new number. The parsed ExtrowidMo lands in ExtowidMo,
            // which is later part of the lookup key.
            var segEfn = ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoEfnModel>(linha);
            var itensMo = new ScaRetornoGarantiaItensMoModel()
            {
                IdRetornoGarantiaItensMo = 0,
                IdRetornoGarantia = idRetornoGarantia,
                Maodeobra = segEfn.Maodeobra,
                DesMaodeobra = segEfn.DesMaodeobra,
                QtdReclamadaMo = segEfn.QtdReclamadaMo,
                QtdAprovadaMo = segEfn.QtdAprovadaMo,
                VlrReclamadaMo = (decimal)segEfn.VlrReclamadaMo / 100,
                VlrAprovadaMo = (decimal)segEfn.VlrAprovadaMo / 100,
                FatorMo = segEfn.FatorMo,
                SeqItemMo = segEfn.SeqItemMo,
                ExtowidMo = segEfn.ExtrowidMo
            };
            listaItensMaoObra.Add(itensMo);
        }

        /// <summary>
        /// Faz preparação do segmento EFO
        /// </summary>
        /// <param name="linha"></param>
        /// <param name="idRetornoGarantia"></param>
        /// <param name="listaItensOutrosCustos"></param>
        private static void PreparaSegmentoEfo(string linha, long idRetornoGarantia, ref System.Collections.Generic.List<ScaRetornoGarantiaItensOcModel> listaItensOutrosCustos)
        {
            // TipoCustoMo, SeqItemCustoMo and ExtrowidCustoMo, together with the header id, are
            // the key later used to decide whether this row is updated or inserted.
            var segEfo = ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoEfoModel>(linha);
            var itensOc = new ScaRetornoGarantiaItensOcModel()
            {
                IdRetornoGarantiaItensOc = 0,
                IdRetornoGarantia = idRetornoGarantia,
                TipoCustoMo = segEfo.TipoCustoMo,
                DescCustoMo = segEfo.DesCustoMo,
                VlrCustoReclamadaMo = (decimal)segEfo.VlrCustoReclamadaMo / 100,
                VlrCustoAprovadaMo = (decimal)segEfo.VlrCustoAprovadaMo / 100,
                FatorCustoMo = segEfo.FatorCustoMo,
                SeqItemCustoMo = segEfo.SeqItemCustoMo,
                ExtrowidCustoMo = segEfo.ExtrowidCustoMo
            };
            listaItensOutrosCustos.Add(itensOc);
        }

        /// <summary>
        /// Faz preparação do segmento EFP
        /// </summary>
        /// <param name="linha"></param>
        /// <param name="idRetornoGarantia"></param>
        /// <param name="listaItensPecas"></param>
        private static void PreparaSegmentoEfp(string linha, long idRetornoGarantia, ref System.Collections.Generic.List<ScaRetornoGarantiaItensPecModel> listaItensPecas)
        {
            // ItemEstoque is stored as a string in ItemScania. Only the header id and ItemScania
            // are used to find an existing part row.
            var segEfp = ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoEfpModel>(linha);
            var itensPecas = new ScaRetornoGarantiaItensPecModel()
            {
                IdRetornoGarantiaItensPec = 0,
                IdRetornoGarantia = idRetornoGarantia,
                ItemScania = segEfp.ItemEstoque.ToString(),
                QtdReclamadaPeca = segEfp.QtdReclamadaPeca,
                QtdAprovadaPeca = segEfp.QtdAprovadaPeca,
                QtdRecusadaPeca = segEfp.QtdRecusadaPeca,
                VlrReclamadaPeca = (decimal)segEfp.VlrReclamadaPeca / 100,
                VlrAprovadaPeca = (decimal)segEfp.VlrAprovadaPeca / 100,
                FatorPeca = segEfp.FatorPeca,
                CodRetornoPeca = segEfp.CodRetornoPeca,
                DesItemScania = segEfp.DesItemEstoque
            };
            listaItensPecas.Add(itensPecas);
        }

        /// <summary>
        /// Faz preparação do segmento EFR
        /// </summary>
        /// <param name="linha"></param>
        /// <param name="idRetornoGarantia"></param>
        /// <param name="listaTotais"></param>
        private static void PreparaSegmentoEfr(string linha, long idRetornoGarantia, ref System.Collections.Generic.List<ScaRetornoGarantiaTotaisModel> listaTotais)
        {
            // Totals are matched to existing rows only by header id and TipoCustoPeca.
            var segEfr = ScaArquivoService.ProcessaLinhaArquivo<ScaSegmentoEfrModel>(linha);
            var totais = new ScaRetornoGarantiaTotaisModel()
            {
                IdRetornoGarantiaTotais = 0,
                IdRetornoGarantia = idRetornoGarantia,
                TipoCustoPeca = segEfr.TipoCustoPeca,
                VlrTotalReclPeca = (decimal)segEfr.VlrTotalReclPeca / 100,
                VlrTotalAprovadaPeca = (decimal)segEfr.VlrTotalAprovadaPeca / 100
            };
            listaTotais.Add(totais);
        }

        /// <summary>
        /// Grava o registro SCA_RETORNO_GARANTIA
        /// </summary>
        /// <param name="retornoGarantia"></param>
        /// <param name="atualizacaoRetornoGarantia"></param>
        private static void GravaScaRetornoGarantia(ref ScaRetornoGarantiaModel retornoGarantia, ref ScaRetornoGarantiaModel atualizacaoRetornoGarantia)
        {
            var _scaRetornoGarantiaService = new ScaRetornoGarantiaService();
            // The EFK, EFL and EFM text can build up over many lines, so each field passes through
            // Truncate(2000) before the write.
            retornoGarantia.MotivoReclamacao = retornoGarantia.MotivoReclamacao.Truncate(2000);
            retornoGarantia.ObsFormulario = retornoGarantia.ObsFormulario.Truncate(2000);
            retornoGarantia.ObsTecnica = retornoGarantia.ObsTecnica.Truncate(2000);

            // Decided by the EFJ lookup. On update, the key is the existing id, which EFJ also
            // copied into retornoGarantia. On insert, the number reserved at EFJ is used.
            if (atualizacaoRetornoGarantia != null)
            {
                _scaRetornoGarantiaService.AlteraRegistroScaRetornoGarantia(retornoGarantia, new ScaRetornoGarantiaBaseModel { IdRetornoGarantia = atualizacaoRetornoGarantia.IdRetornoGarantia });
            }
            else
            {
                _scaRetornoGarantiaService.CriaRegistroScaRetornoGarantia(retornoGarantia);
            }
        }

        /// <summary>
        /// Grava o registro SCA_RETORNO_GARANTIA_ITENS_MO
        /// </summary>
        /// <param name="listaItensMaoObra"></param>
        private static void GravaScaRetornoGarantiaItensMo(ref System.Collections.Generic.List<ScaRetornoGarantiaItensMoModel> listaItensMaoObra)
        {
            // A null or empty list does nothing. Otherwise each item is looked up by header id,
            // Maodeobra, SeqItemMo and ExtowidMo; a positive id updates that row, and 0 or less
            // takes a new number and inserts.
            if (listaItensMaoObra != null && listaItensMaoObra.Count > 0)
            {
                var _scaRetornoGarantiaItensMoService = new ScaRetornoGarantiaItensMoService();
                foreach (var itensMo in listaItensMaoObra)
                {
                    var itensMoIdRetornoGarantiaItensMo = _scaRetornoGarantiaItensMoService.ObterScaRetornoGarantiaItensMoIdPorMoSeqRowid(
                        new ScaRetornoGarantiaItensMoRequest
                        {
                            IdRetornoGarantia = itensMo.IdRetornoGarantia,
                            Maodeobra = itensMo.Maodeobra,
                            SeqItemMo = itensMo.SeqItemMo,
                            ExtowidMo = itensMo.ExtowidMo
                        });
                    if (itensMoIdRetornoGarantiaItensMo > 0)
                    {
                        itensMo.IdRetornoGarantiaItensMo = itensMoIdRetornoGarantiaItensMo;
                        _scaRetornoGarantiaItensMoService.AlteraRegistroScaRetornoGarantiaItensMo(itensMo, new ScaRetornoGarantiaItensMoBaseModel { IdRetornoGarantiaItensMo = itensMoIdRetornoGarantiaItensMo });
                    }
                    else
                    {
                        itensMo.IdRetornoGarantiaItensMo = new MelveLin.Geral.FuncoesGerais()
                            .BuscaProximoNumero(1, 1, "SCA_RETORNO_GARANTIA_ITENS_MO", "ID_RETORNO_GARANTIA_ITENS_MO", 1, "", 0);
                        _scaRetornoGarantiaItensMoService.CriaRegistroScaRetornoGarantiaItensMo(itensMo);
                    }
                }
                // Cleared only after every item is written, so the next record's EFN lines start
                // from an empty list. If a write throws, Clear is skipped, but the exception also
                // ends the file.
                listaItensMaoObra.Clear();
            }
        }

        /// <summary>
        /// Grava o registro SCA_RETORNO_GARANTIA_ITENS_OC
        /// </summary>
        /// <param name="listaItensOutrosCustos"></param>
        private static void GravaScaRetornoGarantiaItensOc(ref System.Collections.Generic.List<ScaRetornoGarantiaItensOcModel> listaItensOutrosCustos)
        {
            if (listaItensOutrosCustos != null && listaItensOutrosCustos.Count > 0)
            {
                var _scaRetornoGarantiaItensOcService = new ScaRetornoGarantiaItensOcService();
                foreach (var itensOc in listaItensOutrosCustos)
                {
                    // Same update-or-insert rule as the labor items, keyed by header id,
                    // TipoCustoMo, SeqItemCustoMo and ExtrowidCustoMo.
                    var itensOcIdRetornoGarantiaItensOc = _scaRetornoGarantiaItensOcService.ObterScaRetornoGarantiaItensOcIdPorTipoSeqRowid(
                        new ScaRetornoGarantiaItensOcRequest
                        {
                            IdRetornoGarantia = itensOc.IdRetornoGarantia,
                            TipoCustoMo = itensOc.TipoCustoMo,
                            SeqItemCustoMo = itensOc.SeqItemCustoMo,
                            ExtrowidCustoMo = itensOc.ExtrowidCustoMo
                        });
                    if (itensOcIdRetornoGarantiaItensOc > 0)
                    {
                        itensOc.IdRetornoGarantiaItensOc = itensOcIdRetornoGarantiaItensOc;
                        _scaRetornoGarantiaItensOcService.AlteraRegistroScaRetornoGarantiaItensOc(itensOc, new ScaRetornoGarantiaItensOcBaseModel { IdRetornoGarantiaItensOc = itensOcIdRetornoGarantiaItensOc });
                    }
                    else
                    {
                        itensOc.IdRetornoGarantiaItensOc = new MelveLin.Geral.FuncoesGerais()
                            .BuscaProximoNumero(1, 1, "SCA_RETORNO_GARANTIA_ITENS_OC", "ID_RETORNO_GARANTIA_ITENS_OC", 1, "", 0);
                        _scaRetornoGarantiaItensOcService.CriaRegistroScaRetornoGarantiaItensOc(itensOc);
                    }
                }
                listaItensOutrosCustos.Clear();
            }
        }

        /// <summary>
        /// Grava o registro SCA_RETORNO_GARANTIA_ITENS_PEC
        /// </summary>
        /// <param name="listaItensPecas"></param>
        private static void GravaScaRetornoGarantiaItensPec(ref System.Collections.Generic.List<ScaRetornoGarantiaItensPecModel> listaItensPecas)
        {
            if (listaItensPecas != null && listaItensPecas.Count > 0)
            {
                var _scaRetornoGarantiaItensPecService = new ScaRetornoGarantiaItensPecService();
                foreach (var itensPecas in listaItensPecas)
                {
                    // The ?. makes the result a nullable long that is null when the service
                    // returns no model. A null value compared with > 0 gives false and leads to an
                    // insert, so the (long) casts below run only on a non-null value.
                    var itensPecasIdRetornoGarantiaItensPec = _scaRetornoGarantiaItensPecService.ObterIdGarantiaItensPecScaRetornoGarantiaItensPec(
                        new ScaRetornoGarantiaItensBuscaItemPecRequest
                        {
                            IdRetornoGarantia = itensPecas.IdRetornoGarantia,
                            ItemScania = itensPecas.ItemScania
                        })?.IdRetornoGarantiaItensPec;
                    if (itensPecasIdRetornoGarantiaItensPec > 0)
                    {
                        itensPecas.IdRetornoGarantiaItensPec = (long)itensPecasIdRetornoGarantiaItensPec;
                        _scaRetornoGarantiaItensPecService.AlteraRegistroScaRetornoGarantiaItensPec(itensPecas, new ScaRetornoGarantiaItensPecBaseModel { IdRetornoGarantiaItensPec = (long)itensPecasIdRetornoGarantiaItensPec });
                    }
                    else
                    {
                        itensPecas.IdRetornoGarantiaItensPec = new MelveLin.Geral.FuncoesGerais()
                            .BuscaProximoNumero(1, 1, "SCA_RETORNO_GARANTIA_ITENS_PEC", "ID_RETORNO_GARANTIA_ITENS_PEC", 1, "", 0);
                        // The new number for a part row comes from SCA_RETORNO_GARANTIA_ITENS_PEC
                        // / ID_RETORNO_GARANTIA_ITENS_PEC, and the insert carries it.
                        _scaRetornoGarantiaItensPecService.CriaRegistroScaRetornoGarantiaItensPec(itensPecas);
                    }
                }
                listaItensPecas.Clear();
            }
        }

        /// <summary>
        /// Grava o registro SCA_RETORNO_GARANTIA_TOTAIS
        /// </summary>
        /// <param name="listaTotais"></param>
        private static void GravaScaRetornoGarantiaTotais(ref System.Collections.Generic.List<ScaRetornoGarantiaTotaisModel> listaTotais)
        {
            if (listaTotais != null && listaTotais.Count > 0)
            {
                var _scaRetornoGarantiaTotaisService = new ScaRetornoGarantiaTotaisService();
                foreach (var totais in listaTotais)
                {
                    // Same nullable lookup as the parts: no model or a non-positive id means
                    // insert, and a positive id updates the row matched by header id and
                    // TipoCustoPeca.
                    var totaisIdRetornoGarantiaTotais = _scaRetornoGarantiaTotaisService.ObterIdGarantiaTotaisScaRetornoGarantiaTotais(
                        new ScaRetornoGarantiaItensBuscaTotaisRequest
                        {
                            IdRetornoGarantia = totais.IdRetornoGarantia,
                            TipoCustoPeca = totais.TipoCustoPeca,
                        })?.IdRetornoGarantiaTotais;
                    if (totaisIdRetornoGarantiaTotais > 0)
                    {
                        totais.IdRetornoGarantiaTotais = (long)totaisIdRetornoGarantiaTotais;
                        _scaRetornoGarantiaTotaisService.AlteraRegistroScaRetornoGarantiaTotais(totais, new ScaRetornoGarantiaTotaisBaseModel { IdRetornoGarantiaTotais = (long)totaisIdRetornoGarantiaTotais });
                    }
                    else
                    {
                        totais.IdRetornoGarantiaTotais = new MelveLin.Geral.FuncoesGerais()
                            .BuscaProximoNumero(1, 1, "SCA_RETORNO_GARANTIA_TOTAIS", "ID_RETORNO_GARANTIA_TOTAIS", 1, "", 0);
                        _scaRetornoGarantiaTotaisService.CriaRegistroScaRetornoGarantiaTotais(totais);
                    }
                }
                // Emptied so that the totals of the next record in the file are not written a
                // second time under its id.
                listaTotais.Clear();
            }
        }
    }
}
