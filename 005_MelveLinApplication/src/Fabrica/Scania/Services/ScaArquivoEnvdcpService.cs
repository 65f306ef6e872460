/*
 * Imports price-list files fetched over SFTP and applies each EYB segment to stock items. An
 * existing item gets new prices and tax data, and a new item gets a simplified registration unless
 * the request only asks for updates. ProcessaArquivoEnvdcp drives the run: it loads and checks
 * parameters, fills the lookup lists kept in instance fields, and normalises the guarantee
 * coefficients. It then calls ProcessaArquivo for each file, copies the file to the read folder
 * and writes a log entry. PreparaListas must run before ProcessaArquivo, because the price, tax
 * and guarantee helpers read those fields. Writes run in transactions committed every 500
 * segments, and the stock-item numerator is written back before each commit.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Holds per-run state in its fields: the SFTP helper and the cached lists are replaced on each
    /// call to ProcessaArquivoEnvdcp.
    /// </summary>
    public class ScaArquivoEnvdcpService : BaseModulo
    {
        #region Variáveis

        private readonly ScaArquivoCoresDadosService scaArquivoCoresDadosService;
        private readonly ScaSislogService scaSislogService;
        private readonly ScaItemEstoqueService scaItemEstoqueService;
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo;
        private readonly ScaParametroService scaParametroService;
        private readonly FuncoesGerais funcoesGerais;
        private readonly PecItemRelacaoModulo pecItemRelacaoModulo;
        private readonly PecItemRevendaModulo pecItemRevendaModulo;
        private readonly GerCodigoTributacaoModulo gerCodigoTributacaoModulo;
        /// <summary>
        /// Created at the start of each run; the error handler reads its file data to write the
        /// failure log.
        /// </summary>
        private ScaArquivoCoresSftpService<ScaArquivoEnvdcpRequest>? scaArquivoCoresSftp = null;
        /// <summary>
        /// Cache of item records already stored; GravaScaItemEstoque adds newly created ones, so a
        /// later segment for the same item updates it instead of inserting again.
        /// </summary>
        private List<ScaItemEstoqueModel>? listaScaItemEstoque = null;
        private List<PecItemEstoqueCompletoModel>? listaPecItemEstoqueCompleto = null;
        private List<GerCodigoTributacaoModel>? listaGerCodigoTributacao = null;
        /// <summary>
        /// Null or empty means no category filter, so AlteraPrecos changes every matched item.
        /// </summary>
        private List<int>? listaCategoriaPreco = null;
        /// <summary>
        /// Same rule as listaCategoriaPreco, applied to AlteraImposto.
        /// </summary>
        private List<int>? listaCategoriaCadastro = null;

        #endregion Variáveis

        public ScaArquivoEnvdcpService() : this(null) { }

        /// <summary>
        /// Every module that takes a context receives the one held by the base class, so their
        /// statements can share the transactions opened in ProcessaArquivo.
        /// </summary>
        public ScaArquivoEnvdcpService(IMelveLinDbContext? dbContext) : base(dbContext)
        {
            scaArquivoCoresDadosService = new ScaArquivoCoresDadosService();
            scaSislogService = new ScaSislogService();
            scaItemEstoqueService = new ScaItemEstoqueService(DbContext);
            pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
            scaParametroService = new ScaParametroService();
            funcoesGerais = new FuncoesGerais(DbContext);
            pecItemRelacaoModulo = new PecItemRelacaoModulo(DbContext);
            pecItemRevendaModulo = new PecItemRevendaModulo(DbContext);
            gerCodigoTributacaoModulo = new GerCodigoTributacaoModulo(DbContext);
        }

        public void ProcessaArquivoEnvdcp(ScaArquivoEnvdcpRequest filtro, out string messageRetorno)
        {
            ScaParametroModel? parametro = null;
            try
            {
                // Must be created before anything that can throw, since the catch block logs
                // through it.
                scaArquivoCoresSftp = new ScaArquivoCoresSftpService<ScaArquivoEnvdcpRequest>(filtro, "ENVDCP", "RECEBE LISTA PRECOS - EYB", 'E');
                //Preparar os parâmetros necessários para execução do módulo
                parametro = PreparaParametros(filtro);
                //Preenche listas para serem utilizadas no processamento
                PreparaListas(filtro);
                //Ajustar coeficientes não informados
                AjustaCoeficientes(filtro);
                //Buscar os arquivos disponíveis
                List<ScaArquivoModel>? arquivos = scaArquivoCoresSftp.RetornaListaArquivos(parametro);

                // A null or empty list counts as no files found, and the method returns without
                // touching the database.
                if (arquivos != null && arquivos.Count > 0)
                {
                    //Processar os arquivos retornados
                    arquivos.ForEach((arquivo) =>
                    {
                        //Processar arquivo
                        ProcessaArquivo(filtro, parametro, arquivo);
                        //Mover arquivo para pasta "LIDOS"
                        scaArquivoCoresDadosService.CopiaArquivoLidos(arquivo, ((ScaParametroBaseModel)parametro));
                        //Gravar log no GER_SISLOG
                        scaSislogService.GravaLogCores(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, 5);
                    });
                    messageRetorno = "Arquivo(s) (ENVDCP) processado(s) com sucesso!";
                }
                else
                {
                    messageRetorno = "Nenhum Arquivo (ENVDCP) foi encontrado!";
                }
            }
            catch (Exception exception)
            {
                // The original message is logged with a prefix and the exception is rethrown
                // unchanged, so callers still see the failure.
                scaSislogService.GravaLogCoresErro(scaArquivoCoresSftp.scaDadosArquivoCores, parametro, new Exception("Erro processamento: " + exception.Message), 5);
                messageRetorno = exception.Message;
                throw;
            }
        }

        /// <summary>
        /// Loads the parameter record for the request's Empresa and Revenda, attaches the SFTP
        /// password, then validates it against the request's Ftp setting, which may throw before
        /// any file is read.
        /// </summary>
        private ScaParametroModel PreparaParametros(ScaArquivoEnvdcpRequest filtro)
        {
            ScaParametroModel scaParametro = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);
            scaParametro.SenhaSftp = scaParametroService.ObterSenhaSftp(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);
            scaParametroService.VerificaParametrosCores(scaParametro, filtro.Ftp);
            return scaParametro;
        }

        private void PreparaListas(ScaArquivoEnvdcpRequest filtro)
        {
            // Loaded once per run; matching in ProcessaArquivo is done in memory against these
            // lists, not per segment against the database.
            listaPecItemEstoqueCompleto = pecItemEstoqueModulo.RetornaListaPecItemEstoque(filtro.Empresa);
            listaScaItemEstoque = scaItemEstoqueService.ObterListaScaItemEstoque(filtro.Empresa);
            listaGerCodigoTributacao = gerCodigoTributacaoModulo.ObterListaGerCodigoTributacao(filtro.Empresa);

            // Parses comma-separated codes, so "3,7" becomes [3, 7]; an empty entry such as "3,,7"
            // makes int.Parse throw and aborts the run.
            if (!string.IsNullOrEmpty(filtro.CategoriaPreco))
                listaCategoriaPreco = filtro.CategoriaPreco.Split(',').Select(int.Parse).ToList();

            if (!string.IsNullOrEmpty(filtro.CategoriaCadastro))
                listaCategoriaCadastro = filtro.CategoriaCadastro.Split(',').Select(int.Parse).ToList();
        }

        private void ProcessaArquivo(ScaArquivoEnvdcpRequest filtro, ScaParametroModel parametro, ScaArquivoModel arquivo)
        {
            // Only the first UNH segment is checked; if the file has none, the NumeroDn check is
            // skipped.
            List<ScaSegmentoUnhModel>? unhs = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoUnhModel>(arquivo, "UNH");
            ScaSegmentoUnhModel? unh = unhs?.FirstOrDefault();

            if (unh != null && unh.NumeroDn != parametro.NumeroDn)
                throw new BeltaroException($"Arquivo não pertence a esta empresa, Número DN do arquivo {unh.NumeroDn} diferente do parâmetro {parametro.NumeroDn}.", new StackTrace(true), null, "");

            List<ScaSegmentoEybModel>? eybs = ScaArquivoService.ProcessaLinhasArquivo<ScaSegmentoEybModel>(arquivo, "EYB");

            // The user from the request context is recorded on each price and tax change.
            var usuario = Convert.ToInt32(ContextRequest.ContextUser());
            IDbTransaction? transacao = DbContext.IniciaTransacao();

            try
            {
                var cont = 1;
                // Reads the next free stock-item number once; it is then incremented locally for
                // each new item, with no further read.
                var itemNumerador = funcoesGerais.BuscaProximoNumeroTran(filtro.Empresa, 1, "PEC_ITEM_ESTOQUE", "ITEM_ESTOQUE", 1, "", 0, transacao);

                // A file with no EYB segments yields a null list.
                foreach (ScaSegmentoEybModel segEyb in eybs)
                {
                    int numItem = 0;
                    // Matching is by ItemEstoquePub, and the first match in the cached list wins.
                    PecItemEstoqueCompletoModel? pecItem = listaPecItemEstoqueCompleto.Find(x => x.ItemEstoquePub == segEyb.ItemEstoquePub);

                    // A record found with ItemEstoque 0 or less is treated like a missing item.
                    if (pecItem != null && pecItem.ItemEstoque > 0)
                    {
                        numItem = pecItem.ItemEstoque;
                        decimal precoGarantia = RetornaPrecoGarantia(segEyb, filtro, pecItem);
                        AlteraPrecos(pecItem, usuario, segEyb.PrecoPublico, precoGarantia, transacao);
                        AlteraImposto(pecItem, segEyb, usuario, transacao);
                    }
                    else if (!filtro.Atualizar)
                    {
                        numItem = itemNumerador;
                        decimal precoGarantia = RetornaPrecoGarantia(segEyb, filtro, pecItem);
                        GravaCadastroSimplificado(segEyb, filtro, precoGarantia, itemNumerador, transacao);
                        itemNumerador++;
                    }

                    // Runs for both branches, so validity, discount and margin data are stored for
                    // updated and new items alike.
                    if (numItem > 0)
                        GravaScaItemEstoque(segEyb, parametro.Empresa, numItem, transacao);

                    // The counter includes skipped segments, so the batch is every 500 segments
                    // read, not every 500 written. The numerator is saved before each commit so
                    // committed items never reuse numbers. A later failure rolls back only the
                    // rows written since the last commit.
                    if (cont % 500 == 0)
                    {
                        AtualizaGerNumeradorPecItemEstoque(filtro.Empresa, itemNumerador, transacao);
                        DbContext.FazCommit(transacao);
                        transacao = DbContext.IniciaTransacao();
                    }
                    cont++;
                }

                // The final, possibly partial, batch is committed here with the numerator as left
                // after the last new item.
                AtualizaGerNumeradorPecItemEstoque(filtro.Empresa, itemNumerador, transacao);
                DbContext.FazCommit(transacao);
            }
            catch
            {
                DbContext.FazRollback(transacao);
                throw;
            }
        }

        /// <summary>
        /// Only items whose category is in listaCategoriaPreco are changed, unless that list is
        /// null or empty. The incoming price is divided by 100, so 12345 is stored as 123.45. The
        /// item's current public price becomes the previous one, and the alternative and cash
        /// prices are passed through unchanged.
        /// </summary>
        private void AlteraPrecos(PecItemEstoqueCompletoModel itemEstoque, int usuario, decimal precoPublico, decimal precoGarantia, IDbTransaction? transacao = null)
        {
            if (listaCategoriaPreco == null || listaCategoriaPreco.Count == 0 || listaCategoriaPreco.Exists(x => x == itemEstoque.Categoria))
            {
                PecItemPrecosFabricaModel precosFabrica = new()
                {
                    PublicoAtual = precoPublico / 100,
                    PublicoAnterior = itemEstoque.PrecoPublicoAtual,
                    Garantia = precoGarantia,
                    Alternativo = itemEstoque.PrecoAlternativo,
                    Avista = itemEstoque.PrecoAVista
                };
                pecItemEstoqueModulo.AlterarPrecosFabricaItemEstoque(usuario, itemEstoque.Empresa, itemEstoque.ItemEstoque, precosFabrica, transacao);
            }
        }

        /// <summary>
        /// Uses the same category rule as AlteraPrecos, but with listaCategoriaCadastro. NCM and
        /// the PIS, COFINS and IPI rates come from the segment, with rates divided by 100 (so 165
        /// becomes 1.65). All other tax fields are copied from the current item. A blank or
        /// non-numeric NbmNcm makes long.Parse throw, which rolls back the current batch.
        /// </summary>
        private void AlteraImposto(PecItemEstoqueCompletoModel itemEstoque, ScaSegmentoEybModel segEyb, int usuario, IDbTransaction? transacao = null)
        {
            if (listaCategoriaCadastro == null || listaCategoriaCadastro.Count == 0 || listaCategoriaCadastro.Exists(x => x == itemEstoque.Categoria))
            {
                PecItemImpostoModel itemImposto = new()
                {
                    OrigemPeca = itemEstoque.OrigemPeca,
                    Ncm = long.Parse(segEyb.NbmNcm),
                    SegmentoNcm = itemEstoque.CodSegmentoNcm,
                    IpiVenda = itemEstoque.IpiVenda,
                    Cest = itemEstoque.Cest,
                    BasePis = (decimal)itemEstoque.BasePis,
                    AliqPisImp = segEyb.AliqPis / 100,
                    BaseCofins = (decimal)itemEstoque.BaseCofins,
                    AliqCofinsImp = segEyb.AliqCofins / 100,
                    AliquotaIpi = segEyb.AliqIpi / 100,
                    CodigoExtarifario = itemEstoque.CodigoExtarifario,
                    ImpostoImportacao = itemEstoque.ImpostoImportacao is null ? null : (decimal?)itemEstoque.ImpostoImportacao.GetValueOrDefault(),
                    AliqMajoracaoCofins = itemEstoque.AliqMajoracaoCofins is null ? null : (decimal?)itemEstoque.AliqMajoracaoCofins.GetValueOrDefault(),
                };
                pecItemEstoqueModulo.AlterarImpostoItemEstoque(usuario, itemEstoque.Empresa, itemEstoque.ItemEstoque, itemImposto, transacao);
            }
        }

        /// <summary>
        /// Creates three records for a new item in the same transaction: the stock item, a relation
        /// row pointing the item to itself, and a per-Revenda row with fixed location codes and
        /// 1900-01-01 dates. Grupo, Categoria and both tax codes are parsed from request strings,
        /// so a non-numeric value throws for the first new item.
        /// </summary>
        private void GravaCadastroSimplificado(ScaSegmentoEybModel segEyb, ScaArquivoEnvdcpRequest filtro, decimal precoGarantia, int numeradorItemEstoque, IDbTransaction? transacao = null)
        {
            // Shared default for the Revenda row's entry, purchase and exit dates.
            DateTime dtaPadrao = new(1900, 1, 1, 0, 0, 0, DateTimeKind.Local);
            pecItemEstoqueModulo.InsertPecItemEstoque(new PecItemEstoqueCompletoModel
            {
                Empresa = filtro.Empresa,
                ItemEstoque = numeradorItemEstoque,
                ItemEstoquePub = segEyb.ItemEstoquePub,
                ItemEdicao = segEyb.ItemEstoquePub,
                CodigoInvertido = segEyb.ItemEstoquePub,
                Marca = "SCA",
                Grupo = int.Parse(filtro.Grupo),
                GrupoDesconto = filtro.GrupoDesconto,
                DesItemEstoque = $"Atualizar cadastro",
                PrecoPublicoAtual = segEyb.PrecoPublico / 100,
                PrecoGarantia = precoGarantia,
                QtdEmbalagem = 1,
                PesoItem = 1,
                CodigoTributacaoE = int.Parse(filtro.TributacaoEntrada),
                CodigoTributacaoS = int.Parse(filtro.TributacaoSaida),
                UnidadeMedida = filtro.UnidadeMedida,
                Categoria = int.Parse(filtro.Categoria),
                PrecoAVista = 0,
                PosicaoFiscal = long.Parse(segEyb.NbmNcm),
                AliquotaIpi = (double)segEyb.AliqIpi / 100,
                BasePis = 0,
                BaseCofins = 0,
                PctPisImporta = (double)segEyb.AliqPis / 100,
                PctCofinsImporta = (double)segEyb.AliqCofins / 100,
                DtaPrecoAtual = DateTime.Today,
                IndiceDePreco = 0,
                PrecoPublicoAnter = 0,
                PrecoAlternativo = 0,
                PrecoCusto = 0,
                DtaDoCadastro = DateTime.Today,
                Situacao = 'A',
                AcrescimoDesconto = 'S',
                ItemDeFabrica = 'S'
            }, transacao);

            pecItemRelacaoModulo.CriaRegistroPecItemRelacao(new PecItemRelacaoModel
            {
                Empresa = filtro.Empresa,
                ItemEstoque = numeradorItemEstoque,
                ItemPublico = numeradorItemEstoque
            }, transacao);

            pecItemRevendaModulo.CriaRegistroPecItemRevenda(new PecItemRevendaModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                ItemEstoque = numeradorItemEstoque,
                ClassAbc = 'N',
                ClassXyz = 'N',
                LocacaoZona = "ZZ",
                LocacaoRua = 99,
                LocacaoEstante = 99,
                LocacaoPrateleira = "ZZ",
                LocacaoNumero = 99,
                DtaSaida = dtaPadrao,
                DtaUltEntrada = dtaPadrao,
                DtaUltCompra = dtaPadrao,
                SituacaoItem = 'A',
                DtaUltAlteracao = DateTime.Now,
                TipoBloqueio = 'N',
                DtaPrimEntrada = dtaPadrao,
                TipoPrimEntrada = 'N',
                TipoFabricacao = 'N',
                OrdemTransacao = 1
            }, null, transacao);
        }

        /// <summary>
        /// Builds the record from the segment, dividing PIS, COFINS and counter price by 100. It
        /// then updates the cached match or inserts a new one. Validity dates left blank are stored
        /// as null; others are parsed with Convert.ToDateTime, which uses the current culture.
        /// </summary>
        private void GravaScaItemEstoque(ScaSegmentoEybModel segEyb, int empresa, int numItem, IDbTransaction? transacao = null)
        {
            ScaItemEstoqueModel itemEstoque = new()
            {
                Empresa = empresa,
                ItemEstoque = numItem,
                DataIniValidade = string.IsNullOrWhiteSpace(segEyb.DataIniValidade) ? null : Convert.ToDateTime(segEyb.DataIniValidade),
                DataFimValidade = string.IsNullOrWhiteSpace(segEyb.DataFimValidade) ? null : Convert.ToDateTime(segEyb.DataFimValidade),
                PercDescPreco = segEyb.Percentual,
                IndPrecoCliente = segEyb.IndPrecoCliente,
                AliqPis = segEyb.AliqPis / 100,
                AliqCofins = segEyb.AliqCofins / 100,
                PrecoPublicoBalcao = segEyb.PrecoBalcao / 100,
                TipoMargemContr = segEyb.TipoMargemContr,
                CodMargemContr = segEyb.CodMargemContr,
                MargemContr = segEyb.MargemContr,
                DesMargemContr = segEyb.DesMargemContr,
                Monofasico = segEyb.Monofasico
            };

            // The match passed to the update serves as the base record for the change.
            ScaItemEstoqueBaseModel? itemEstoqueBase = listaScaItemEstoque!.Find(x => x.Empresa == empresa && x.ItemEstoque == numItem);
            if (itemEstoqueBase is not null)
            {
                scaItemEstoqueService.AlteraRegistroScaItemEstoque(itemEstoque, itemEstoqueBase, transacao);
            }
            else
            {
                scaItemEstoqueService.CriaRegistroScaItemEstoque(itemEstoque, transacao);
                // Keeps the cache in step with the database so a repeated item in the same run
                // takes the update path.
                listaScaItemEstoque.Add(itemEstoque);
            }
        }

        /// <summary>
        /// Picks the coefficient by case and rounds to 2 places using Math.Round's default to-even
        /// mode. The substitution coefficient applies when a tax code is marked for substitution.
        /// The existing-item coefficient applies whenever a record was found, even one with
        /// ItemEstoque 0. The new-item coefficient applies when no record was found. Example:
        /// PrecoPublico 10000 gives 100.00, and coefficient 1.25 gives 125.00.
        /// </summary>
        private decimal RetornaPrecoGarantia(ScaSegmentoEybModel segEyb, ScaArquivoEnvdcpRequest filtro, PecItemEstoqueCompletoModel itemEstoque)
        {
            decimal precoGarantia = segEyb.PrecoPublico / 100;
            if (ItemEhSubstituicao(itemEstoque))
                return Math.Round((precoGarantia * (decimal)filtro.CoefPrecoGarantiaSt), 2);
            else if (itemEstoque != null)
                return Math.Round((precoGarantia * (decimal)filtro.CoefPrecoGarantia), 2);
            else
                return Math.Round((precoGarantia * (decimal)filtro.CoefPrecoGarantiaItensNovos), 2);
        }

        /// <summary>
        /// An item counts as substitution when its entry or its exit tax code, for the same
        /// Empresa, is marked "S" in listaGerCodigoTributacao. A null item is never substitution.
        /// </summary>
        private bool ItemEhSubstituicao(PecItemEstoqueCompletoModel itemEstoque)
        {
            bool ehSubstituicao = false;
            if (itemEstoque != null)
            {
                if (listaGerCodigoTributacao.Exists(x => x.Empresa == itemEstoque.Empresa && x.CodigoTributacao == itemEstoque.CodigoTributacaoE && x.Substituicao == "S") ||
                    listaGerCodigoTributacao.Exists(x => x.Empresa == itemEstoque.Empresa && x.CodigoTributacao == itemEstoque.CodigoTributacaoS && x.Substituicao == "S"))
                    ehSubstituicao = true;
            }
            return ehSubstituicao;
        }

        /// <summary>
        /// Any coefficient below 0.01, including zero and negative values, becomes 1, so an unset
        /// coefficient makes the guarantee price equal the public price. Runs before any file is
        /// processed, because RetornaPrecoGarantia reads these values from the request.
        /// </summary>
        private void AjustaCoeficientes(ScaArquivoEnvdcpRequest filtro)
        {
            filtro.CoefPrecoGarantia = filtro.CoefPrecoGarantia < 0.01 ? 1 : filtro.CoefPrecoGarantia;
            filtro.CoefPrecoGarantiaSt = filtro.CoefPrecoGarantiaSt < 0.01 ? 1 : filtro.CoefPrecoGarantiaSt;
            filtro.CoefPrecoGarantiaItensNovos = filtro.CoefPrecoGarantiaItensNovos < 0.01 ? 1 : filtro.CoefPrecoGarantiaItensNovos;
        }

        /// <summary>
        /// Writes back the numerator row with the same Empresa, Revenda 1, table and numerator name
        /// that BuscaProximoNumeroTran reads in ProcessaArquivo. Passing the open transaction makes
        /// the write commit or roll back with the batch it belongs to.
        /// </summary>
        private void AtualizaGerNumeradorPecItemEstoque(int empresa, int proximoNumero, IDbTransaction? transacao = null)
        {
            string sql = @"update GER_NUMERADOR
                              set PROXIMO_NUMERO = :ProximoNumero
                            where EMPRESA = :Empresa
                              and REVENDA = :Revenda
                              and NUMERADOR = :Numerador
                              and TABELA = :Tabela";
            var param = new { Empresa = empresa, Revenda = 1, Numerador = "ITEM_ESTOQUE", Tabela = "PEC_ITEM_ESTOQUE", ProximoNumero = proximoNumero };
            DbContext.Execute(sql, param, transacao, true, false);
        }
    }
}
