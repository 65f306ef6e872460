/*
 * Builds the fixed-layout RENNOTIA transmission text: warranty request lines for labor (TTR) and
 * parts, revision coupon files and CSI customer files, and static queries that choose the rows the
 * screen lists. Each generator fills a named record of the shared layout field by field and
 * appends its Linha to the shared rows buffer. The finished text then goes into logExecucao as
 * Base64 through ObterArquivoBase64. Records are reused from item to item, so a field that is not
 * set again keeps the value of the previous item. The coupon generator writes its table updates
 * inside one transaction, while the CSI generator updates no table.
 */
namespace MelveLin.Application.Fabrica.RENNOTIA {
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Data;

	using MelveLin.Infra;
	using MelveLin.Infra.Modulos; 

	using MelveLin.DTO; 
	using MelveLin.DTO.Models;

	using MelveLin.Utils.CNPComponentes;
	using MelveLin.DTO.Models.Geral;
	using MelveLin.DTO.Models.Seguranca;
	using MelveLin.DTO.Models.Oficina;
	using MelveLin.DTO.Interfaces;

	using MelveLin.Geral.Modulos;
	using MelveLin.ExceptionManager;

	using MelveLin.DTO.Models.Fabrica.RENNOTIA;
	using MelveLin.Fabrica.RENNOTIA.Modulo;
	using MelveLin.DTO.Models.Faturamento;
	using MelveLin.Faturamento.Modulo;
	using MelveLin.Oficina.Modulo;

	public partial class RennotiaMontaTransmissaoModulo : BaseModulo
    {

        /// <summary>
        /// Writes one SOL_LINHA_TTR line per labor entry of the service order and records each
        /// written line in the SgV2500 table as register type 2. Both counters are passed by ref so
        /// the caller gets the running totals back. The caller must already have loaded
        /// rennotiaParametro, because this method does not load it.
        /// </summary>
        void GerarSolLinhaTtr(OfiOrdemServicoSolicitacaoGarantiaModel ofiOrdemServicoItem, int? centroCusto, ref int contadorRegSolGar, ref int contadorOS, IDbTransaction transaction = null)
        {
            const string SOL_LINHA_TTR = "SOL_LINHA_TTR";

            // Sets a field only when the slice of value is not blank. A blank slice therefore
            // leaves whatever the reused record held from the previous labor line.
            void SetValueNotNull(string name, string value, int pInicio, int pFim)
            {
                if (!string.IsNullOrWhiteSpace(CNPUtils.Copy(value, pInicio, pFim)))
                {
                    layout.RegistroByName(SOL_LINHA_TTR).FieldByName(name).Value = CNPUtils.Copy(value, pInicio, pFim);
                }
            }

            // Registers the record name on the layout before any RegistroByName lookup for
            // SOL_LINHA_TTR.
            layout.AddNomeRegistro("RENNOTIA", SOL_LINHA_TTR);

            List<OfiServicoOsLancamentoReferenteServico> listaOfiServicoOsLancamentoServico = new OfiServicoOSModulo()
                .ObterListaOfiServicoOsLancamentosReferentesServicos(ofiOrdemServicoItem.Empresa, ofiOrdemServicoItem.Revenda, ofiOrdemServicoItem.NroOs);

            int sequencialOs = 0;

            foreach (var ofiServicoOsLancamentoReferenteServico in listaOfiServicoOsLancamentoServico)
            {
                // The sequence is advanced before the parse checks below. An entry that is skipped
                // still uses up its number, so for example the third entry being skipped makes the
                // next written line carry 4.
                sequencialOs++;
                layout.RegistroByName(SOL_LINHA_TTR).FieldByName("CODIGO_EMPRESA").Value = rennotiaParametro.CodigoEmpresa;
                layout.RegistroByName(SOL_LINHA_TTR).FieldByName("CODIGO_LOCAL").Value = rennotiaParametro.CodigoLocal;
                layout.RegistroByName(SOL_LINHA_TTR).FieldByName("NRO_OS").Value = ofiOrdemServicoItem.NroOs;
                layout.RegistroByName(SOL_LINHA_TTR).FieldByName("SEQUENCIAL_OS").Value = sequencialOs;

                // Option 'C' fills predicted and standard hours from HoraPadrao and real hours
                // from HoraCobrada. Any other option sends 0 for both and uses Quantidade as the
                // real hours.
                if (rennotiaParametro.OpcHrsTrabalhadas == 'C')
                {
                    layout.RegistroByName(SOL_LINHA_TTR).FieldByName("HRS_PREVISTAS").Value = ofiServicoOsLancamentoReferenteServico.HoraPadrao;
                    layout.RegistroByName(SOL_LINHA_TTR).FieldByName("HRS_REAIS").Value = ofiServicoOsLancamentoReferenteServico.HoraCobrada;
                    layout.RegistroByName(SOL_LINHA_TTR).FieldByName("HRS_PADRAO").Value = ofiServicoOsLancamentoReferenteServico.HoraPadrao;
                }
                else
                {
                    layout.RegistroByName(SOL_LINHA_TTR).FieldByName("HRS_PREVISTAS").Value = 0;
                    layout.RegistroByName(SOL_LINHA_TTR).FieldByName("HRS_REAIS").Value = ofiServicoOsLancamentoReferenteServico.Quantidade;
                    layout.RegistroByName(SOL_LINHA_TTR).FieldByName("HRS_PADRAO").Value = 0;
                }

                // The model and labor codes must both parse as int, or the entry is only logged
                // and no line or SgV2500 row is produced for it. Fields already written above stay
                // in the record.
                if (!int.TryParse(ofiServicoOsLancamentoReferenteServico.ModeloServico, out int modelo))
                {
                    logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                    {
                        Registro = "SOL",
                        Descricao = string.Format("Mão-de-obra [{0}] não é original RENNOTIA.", ofiServicoOsLancamentoReferenteServico.ModeloServico)
                    });
                    continue;
                }

                if (!int.TryParse(ofiServicoOsLancamentoReferenteServico.Maodeobra, out int maoObra))
                {
                    logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                    {
                        Registro = "SOL",
                        Descricao = string.Format("Mão-de-obra [{0}] não é original RENNOTIA.", ofiServicoOsLancamentoReferenteServico.Maodeobra)
                    });
                    continue;
                }

                // The model code is split at offsets 0 and 2 into book and chapter. The labor code
                // is split at offsets 0, 2 and 6 into construction group, operation and line.
                SetValueNotNull("LIVRO_TTR", ofiServicoOsLancamentoReferenteServico.ModeloServico, 0, 2);
                SetValueNotNull("CAPITULO_TTR", ofiServicoOsLancamentoReferenteServico.ModeloServico, 2, 2);
                SetValueNotNull("GRUPO_CONSTRUCAO_TTR", ofiServicoOsLancamentoReferenteServico.Maodeobra, 0, 2);
                SetValueNotNull("OPERACAO_TTR", ofiServicoOsLancamentoReferenteServico.Maodeobra, 2, 4);
                SetValueNotNull("LINHA_TTR", ofiServicoOsLancamentoReferenteServico.Maodeobra, 6, 2);
                // A null cost centre is sent as 0.
                layout.RegistroByName(SOL_LINHA_TTR).FieldByName("CENTRO_CUSTO").Value = centroCusto.GetValueOrDefault();

                rows.AppendLine(layout.RegistroByName(SOL_LINHA_TTR).Linha);

                // The counters rise only for lines that were actually appended. A service order
                // entering with contadorOS 4 therefore stores Contador 5 for its first written
                // line.
                contadorRegSolGar += 1;
                contadorOS += 1;

                RennotiaSgV2500Model rennotiaSg2500 = new RennotiaSgV2500Model()
                {
                    Empresa = ofiOrdemServicoItem.Empresa,
                    Revenda = ofiOrdemServicoItem.Revenda,
                    NroOs = ofiOrdemServicoItem.NroOs,
                    TipoRegistro = 2,
                    CodRelPcServ = ofiServicoOsLancamentoReferenteServico.Servico,
                    Contador = contadorOS,
                    DtaRemessa = DateTime.Now,
                    Status = 'A',
                };

                // A row is inserted only when the lookup finds none, so generating the same order
                // again does not add a duplicate control row.
                if (rennotiaSgV2500Modulo.ObterSgV2500(rennotiaSg2500, transaction) == null)
                {
                    rennotiaSgV2500Modulo.InserirRennotiaSgV2500(rennotiaSg2500, transaction);
                }
            }
        }

        /// <summary>
        /// Writes one SOL_LINHA_ITENS line per part entry of the service order and records it in
        /// SgV2500 as register type 3, using ItemEstoque as the related code. Unlike labor lines,
        /// no entry here is skipped. The counters carry back through ref in the same way as for
        /// TTR.
        /// </summary>
        void GerarSolLinhaItens(OfiOrdemServicoSolicitacaoGarantiaModel ofiOrdemServicoItem, ref int contadorRegSolGar, ref int contadorOS, IDbTransaction transaction = null)
        {
            const string SOL_LINHA_ITENS = "SOL_LINHA_ITENS";

            layout.AddNomeRegistro("RENNOTIA", SOL_LINHA_ITENS);

            List<OfiPecaOsLancamentoReferenteItemModel> listaOfiPecaOsLancamentoItem = new OfiPecaOSModulo()
                .ObterListaOfiPecaOsLancamentosReferentesItens(ofiOrdemServicoItem.Empresa, ofiOrdemServicoItem.Revenda, ofiOrdemServicoItem.NroOs);

            int sequencialOs = 0;

            foreach (var ofiPecaOsLancamentoReferenteItem in listaOfiPecaOsLancamentoItem)
            {
                sequencialOs++;

                layout.RegistroByName(SOL_LINHA_ITENS).FieldByName("CODIGO_EMPRESA").Value = rennotiaParametro.CodigoEmpresa;
                layout.RegistroByName(SOL_LINHA_ITENS).FieldByName("CODIGO_LOCAL").Value = rennotiaParametro.CodigoLocal;

                layout.RegistroByName(SOL_LINHA_ITENS).FieldByName("SEQUENCIAL_OS").Value = sequencialOs;
                layout.RegistroByName(SOL_LINHA_ITENS).FieldByName("NRO_OS").Value = ofiOrdemServicoItem.NroOs;
                layout.RegistroByName(SOL_LINHA_ITENS).FieldByName("QTD_ITENS").Value = ofiPecaOsLancamentoReferenteItem.Quantidade;
                // The product code sent is derived from the public stock code and the coding
                // system through ObterSolLinhaItensCodProduto.
                layout.RegistroByName(SOL_LINHA_ITENS).FieldByName("COD_PRODUTO").Value = ObterSolLinhaItensCodProduto(ofiPecaOsLancamentoReferenteItem.ItemEstoquePub, ofiPecaOsLancamentoReferenteItem.SistCodificacaoMb.ToString());

                rows.AppendLine(layout.RegistroByName(SOL_LINHA_ITENS).Linha);

                contadorRegSolGar += 1;
                contadorOS += 1;

                RennotiaSgV2500Model rennotiaSg2500 = new RennotiaSgV2500Model()
                {
                    Empresa = ofiOrdemServicoItem.Empresa,
                    Revenda = ofiOrdemServicoItem.Revenda,
                    NroOs = ofiOrdemServicoItem.NroOs,
                    TipoRegistro = 3,
                    CodRelPcServ = ofiPecaOsLancamentoReferenteItem.ItemEstoque,
                    Contador = contadorOS,
                    DtaRemessa = DateTime.Now,
                    Status = 'A',
                };

                if (rennotiaSgV2500Modulo.ObterSgV2500(rennotiaSg2500, transaction) == null)
                {
                    rennotiaSgV2500Modulo.InserirRennotiaSgV2500(rennotiaSg2500, transaction);
                }
            }
        }

        /// <summary>
        /// Derives the product code from the public stock item code, stripping an "MB" prefix and
        /// adding the coding system according to ConsiderarPrefixoItem. The local helpers call
        /// Substring(0, 2), which throws ArgumentOutOfRangeException when itemEstoquePub is shorter
        /// than two characters.
        /// </summary>
        private string ObterSolLinhaItensCodProduto(string itemEstoquePub, string sistCodificacaoMb)
        {
            // With an "MB" prefix the code from offset 2 onwards is returned trimmed, so "MB12345"
            // gives "12345". Without the prefix the whole code is returned trimmed.
            string ObterConsiderandoPrefixoItem()
            {
                if (itemEstoquePub.Substring(0, 2) == "MB")
                {
                    return CNPUtils.Copy(itemEstoquePub, 2, 18).Trim();
                }

                return itemEstoquePub.Trim();
            }

            // With an "MB" prefix the coding system is prepended to the code after the prefix.
            // Without the prefix the trimmed coding system and item code are joined.
            string ObterDesconsiderandoPrefixoItem()
            {
                if (itemEstoquePub.Substring(0, 2) == "MB")
                {
                    return ObterCodProdutoMb();
                }

                return sistCodificacaoMb.Trim() + itemEstoquePub.Trim();
            }

            // An empty or null coding system leaves only the code after "MB", so "MB12345" gives
            // "12345".
            string ObterCodProdutoMb()
            {
                if (!string.IsNullOrEmpty(sistCodificacaoMb))
                {
                    return sistCodificacaoMb.Trim() + CNPUtils.Copy(itemEstoquePub, 2, 18).Trim();
                }

                return CNPUtils.Copy(itemEstoquePub, 2, 18).Trim();
            }

            // Codes longer than 13 characters are split after 11 characters with four spaces
            // inserted. A 15-character "ABCDEFGHIJKLMNO" becomes "ABCDEFGHIJK    LMNO". Codes of
            // 13 or fewer characters come back unchanged.
            string CorrigeCodigo(string codigo)
            {
                int tamanho = codigo.Length - 11;

                if (codigo.Length > 13)
                {
                    return (CNPUtils.Copy(codigo, 0, 11).Trim() + "    " + CNPUtils.Copy(codigo, 11, tamanho).Trim()).Trim();
                }

                return codigo;
            }

            string codProduto;

            // With 'S', "MB" codes lose their prefix and codes starting with "N" are only trimmed.
            // Every other code goes through CorrigeCodigo.
            if (rennotiaParametro.ConsiderarPrefixoItem == 'S') 
            {
                codProduto = ObterConsiderandoPrefixoItem();
                
                if (CNPUtils.Copy(itemEstoquePub, 0, 2) != "MB" && CNPUtils.Copy(itemEstoquePub, 0, 1) != "N")
                {
                    codProduto = CorrigeCodigo(itemEstoquePub.Trim());
                }
            }
            else
            {
                codProduto = ObterDesconsiderandoPrefixoItem();
                
                // Otherwise the result is only replaced when the item does not start with "MB" and
                // the coding system is not exactly "N". In that case the joined coding system and
                // item code are split by CorrigeCodigo.
                if (CNPUtils.Copy(itemEstoquePub, 0, 2) != "MB" && sistCodificacaoMb != "N")
                {
                    codProduto = CorrigeCodigo((sistCodificacaoMb ?? "").Trim() + itemEstoquePub.Trim());
                }
            }

            return codProduto;
        }

        /// <summary>
        /// Guards and lists the warranty request headers for the Vega option. Each failed guard
        /// becomes a BeltaroParametrosRequestInvalidos carrying the message shown on the screen.
        /// </summary>
        public static List<RennotiaSgCapaModel> ObterListaSolicitacaoGarantiaVega(RennotiaMontaTransmissaoInformacoesModel parametros)
        {


            if (!parametros.CkbSolGarantiaVega)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            var rennotiaSgCapaModulo = new RennotiaSgCapaModulo();
            var listaSgCapa = rennotiaSgCapaModulo.ObterListaSolicitacaoGarantiaVega(parametros.Empresa, parametros.Revenda);

            // An empty result is reported as an exception rather than returned as an empty list.
            if (!listaSgCapa.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            return listaSgCapa;

        }

        /// <summary>
        /// Lists the revision coupons pending transmission. The coupon option must be ticked, and
        /// only the company filters the query.
        /// </summary>
        public static List<RennotiaCupomRevisaoTransmissaoModel> ObterListaCupomRevisao(RennotiaMontaTransmissaoInformacoesModel parametros)
        {


            if (!parametros.CkbCupomRevisao)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            var rennotiaCupomRevisaoModulo = new RennotiaCupomRevisaoModulo();

            var listaCupomRevisao = rennotiaCupomRevisaoModulo.ObterListaCupomRevisaoTransmissao(parametros.Empresa);

            if (!listaCupomRevisao.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            return listaCupomRevisao;

        }

        /// <summary>
        /// Vehicle sale movements (RENNOTIA_CIG) still waiting to be sent; the screen has no filter
        /// of its own for them, so the company and dealership alone select the rows.
        /// </summary>
        public static List<FatMovimentoVeiculoCigModel> ObterListaCig(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            // An empty result throws instead of returning an empty list, as in the other list
            // queries.
            var listaCig = new FatMovimentoVeiculoModulo().ObterListaFatMovimentoVeiculoCig(parametros.Empresa, parametros.Revenda);

            if (!listaCig.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            return listaCig;
        }

        /// <summary>
        /// Parts orders issued and not yet transmitted, which ObterExecucaoPedidoPecas then takes in
        /// ParametrosExecucaoPedidoPecas.ListaPecPedidoNaoTransmitidos.
        /// </summary>
        public static List<DTO.Models.Pecas.PecPedidoNaoTransmitidosModel> ObterListaPecPedidoPecas(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            // No option check is made here; company and dealership alone select the orders.
            var listaPedidos = new MelveLin.Pecas.Modulos.PecPedidoModulo().ObterListaPecPedidoNaoTransmitidas(parametros.Empresa, parametros.Revenda);

            if (!listaPedidos.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            return listaPedidos;
        }

        /// <summary>
        /// Builds the revision coupon file: a header with the dealership CNPJ, one CUPOM_REVISAO
        /// line per coupon and a trailer with totals. Inside one transaction it deletes each
        /// coupon's error rows and marks the coupon as transmitted. The built file and its name are
        /// returned in logExecucao.
        /// </summary>
        public LogExecucaoMontagemArquivoTransmissaoResult ObterExecucaoCupomRevisao(int empresa, int revenda, List<RennotiaCupomRevisaoTransmissaoModel> listaCupomRevisao)
        {


            // Fills the reused CUPOM_REVISAO record from one coupon and appends its line. The
            // revisor account comes from rennotiaParametro, so this must run after
            // SetRennotiaParametro.
            void GerarLinhaCupomRevisao(RennotiaCupomRevisaoTransmissaoModel cupomRevisaoItem)
            {
                const string CUPOM_REVISAO = "CUPOM_REVISAO";
                layout.AddNomeRegistro("RENNOTIA", CUPOM_REVISAO);

                layout.RegistroByName(CUPOM_REVISAO).FieldByName("OPERACAO").Value = cupomRevisaoItem.Operacao;
                layout.RegistroByName(CUPOM_REVISAO).FieldByName("PLANO_DE_REVISAO").Value = cupomRevisaoItem.PlanoDeRevisao;
                layout.RegistroByName(CUPOM_REVISAO).FieldByName("CHASSI").Value = cupomRevisaoItem.Chassi;
                layout.RegistroByName(CUPOM_REVISAO).FieldByName("NRO_OS").Value = cupomRevisaoItem.NroOs;
                layout.RegistroByName(CUPOM_REVISAO).FieldByName("CONTA_REVISOR").Value = rennotiaParametro.ContaRevisor;
                layout.RegistroByName(CUPOM_REVISAO).FieldByName("DTA_REVISAO").Value = cupomRevisaoItem.DtaRevisao;
                layout.RegistroByName(CUPOM_REVISAO).FieldByName("KM").Value = cupomRevisaoItem.Km;

                // A unit other than 1 clears UNIDADE_REVISAO. The record is reused, so an earlier
                // "KM" must not stay in place.
                if (cupomRevisaoItem.UnidadeRevisao == 1)
                {
                    layout.RegistroByName(CUPOM_REVISAO).FieldByName("UNIDADE_REVISAO").Value = "KM";
                }
                else
                {
                    layout.RegistroByName(CUPOM_REVISAO).FieldByName("UNIDADE_REVISAO").Value = string.Empty;
                }

                rows.AppendLine(layout.RegistroByName(CUPOM_REVISAO).Linha);
            }

            const string CUPREV_LINHA_INICIO = "CUPREV_LINHA_INICIO";
            const string CUPREV_LINHA_FINAL = "CUPREV_LINHA_FINAL";

            // An empty selection only logs a message and returns. No parameters are loaded, no
            // name is taken and nothing is written.
            if (!listaCupomRevisao.Any())
            {
                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Descricao = "Nenhum Registro Selecionado para Geração do Arquivo."
                });
                return logExecucao;
            }

            var rennotiaCupomRevisaoErroModulo = new RennotiaCupomRevisaoErroModulo(DbContext);
            var rennotiaCupomRevisaoModulo = new RennotiaCupomRevisaoModulo(DbContext);

            SetRennotiaParametro(empresa, revenda);

            // The name is read here with false. The same call is made again with true only after
            // the whole file has been built.
            string nomeArquivo = rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, false);

            // Header and trailer are loaded from the database layout, while the detail record is
            // registered separately inside GerarLinhaCupomRevisao.
            layout.FromDb("RENNOTIA", new string[] { CUPREV_LINHA_INICIO, CUPREV_LINHA_FINAL });

            layout.RegistroByName(CUPREV_LINHA_INICIO).FieldByName("CNPJ_REVENDA").Value = gerRevendaModulo.ObterCampo<string>(empresa, revenda, "CNPJ", null);
            // The header line is appended before the transaction starts.
            rows.AppendLine(layout.RegistroByName(CUPREV_LINHA_INICIO).Linha);

            IDbTransaction transaction = DbContext.IniciaTransacao();

            try
            {

                foreach(var cupomRevisaoItem in listaCupomRevisao)
                {
                    // A coupon without NumTransmissao is stored with contador 0.
                    int contador = cupomRevisaoItem.NumTransmissao.GetValueOrDefault();

                    GerarLinhaCupomRevisao(cupomRevisaoItem);

                    // Error rows are deleted before the coupon is marked transmitted, and both use
                    // the same transaction.
                    rennotiaCupomRevisaoErroModulo.ExcluirCupomRevisaoErro(cupomRevisaoItem.Empresa, cupomRevisaoItem.Revenda, cupomRevisaoItem.NroOs, transaction);

                    rennotiaCupomRevisaoModulo.AtualizaCupomRevisaoTransmitido(cupomRevisaoItem.Empresa, cupomRevisaoItem.Revenda, cupomRevisaoItem.NroOs, DateTime.Now, contador, transaction);
                }

                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Registro = "CUPREV",
                    Descricao = "Cupom de Revisão",
                    Data = DateTime.Now,
                    Transmitidos = listaCupomRevisao.Count.ToString()
                });

                // The total counts the header and trailer, so three coupons give 5.
                layout.RegistroByName(CUPREV_LINHA_FINAL).FieldByName("TOTALREG").Value = listaCupomRevisao.Count + 2;
                layout.RegistroByName(CUPREV_LINHA_FINAL).FieldByName("DTA_TRANSMISSAO").Value = DateTime.Now;
                layout.RegistroByName(CUPREV_LINHA_FINAL).FieldByName("HORA_TRANSMISSAO").Value = DateTime.Now;

                rows.AppendLine(layout.RegistroByName(CUPREV_LINHA_FINAL).Linha);

                // The control entry is added under "CUPOM_REVISAO" before the file is read into
                // Base64.
                AdicionaArquivoControle(empresa, revenda, "CUPOM_REVISAO", nomeArquivo);

                logExecucao.Arquivo = ObterArquivoBase64();

                logExecucao.NomeArquivo = nomeArquivo;

                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Registro = "CUPREV",
                    Descricao = "Arquivo: " + nomeArquivo,
                });

                rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, true);

                // Commit comes last, after the name call with true. Any exception above rolls back
                // the deletes and updates and is rethrown unchanged.
                DbContext.CommitTransaction(transaction);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transaction);

                throw;
            }

            return logExecucao;
        }

        /// <summary>
        /// Guards the CSI request: the CSI option must be ticked and both period dates must be
        /// given, with the start no later than the end. Equal dates pass. Then it lists the
        /// invoiced sales of that period and throws when none are found.
        /// </summary>
        public static List<FatMovimentoCapaCsiModel> ObterListaCsi(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            if (!parametros.CkbCsi)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            if (parametros.EdtDtaIniCsi == null || parametros.EdtDtaFimCsi == null)
            {
                throw new BeltaroParametrosRequestInvalidos("Período não informado para a geração do CSI.");
            }

            if (parametros.EdtDtaIniCsi > parametros.EdtDtaFimCsi)
            {
                throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
            }

            var listaFatMovimentoCapaCsi = new FatMovimentoCapaModulo().ObterListaFatMovimentoCapaCsi(parametros.Empresa, parametros.Revenda, parametros.EdtDtaIniCsi, parametros.EdtDtaFimCsi);

            if (!listaFatMovimentoCapaCsi.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            return listaFatMovimentoCapaCsi;
        }

        /// <summary>
        /// Builds the CSI file with one CSI line per sale and no header or trailer. No transaction
        /// is opened and no row is marked as sent. An empty list only logs a message and returns.
        /// </summary>
        public LogExecucaoMontagemArquivoTransmissaoResult ObterExecucaoCsi(int empresa, int revenda, List<FatMovimentoCapaCsiModel> listaCsi)
        {
            const string CSI = "CSI";

            if (!listaCsi.Any())
            {
                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Descricao = "Nenhum Registro Selecionado para Geração do Arquivo."
                });
                return logExecucao;
            }

            // Here the file name is taken before SetRennotiaParametro runs. This is the reverse of
            // the order used in the coupon generator.
            string nomeArquivo = rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, false);

            SetRennotiaParametro(empresa, revenda);
            
            layout.FromDb("RENNOTIA", new string[] { CSI });

            foreach (var fatMovimentoCapaCsiItem in listaCsi)
            {
                layout.RegistroByName(CSI).FieldByName("CPF_CNPJ").Value = ObterCpfCgc(fatMovimentoCapaCsiItem.Fisjur, fatMovimentoCapaCsiItem.CpfCgc);
                layout.RegistroByName(CSI).FieldByName("FISJUR").Value = fatMovimentoCapaCsiItem.Fisjur;
                layout.RegistroByName(CSI).FieldByName("NOME").Value = fatMovimentoCapaCsiItem.Nome;
                layout.RegistroByName(CSI).FieldByName("ENDERECO").Value = fatMovimentoCapaCsiItem.Endereco;
                layout.RegistroByName(CSI).FieldByName("BAIRRO").Value = fatMovimentoCapaCsiItem.Bairro;
                // A null postal code becomes 0 and is padded to eight digits, giving "00000000". A
                // value of 1310100 gives "01310100".
                layout.RegistroByName(CSI).FieldByName("CEP").Value = fatMovimentoCapaCsiItem.Cep.GetValueOrDefault().ToString("00000000");
                layout.RegistroByName(CSI).FieldByName("CIDADE").Value = fatMovimentoCapaCsiItem.Municipio;
                layout.RegistroByName(CSI).FieldByName("ESTADO").Value = fatMovimentoCapaCsiItem.Uf;
                layout.RegistroByName(CSI).FieldByName("DDD_1").Value = fatMovimentoCapaCsiItem.DddTelefone1;
                layout.RegistroByName(CSI).FieldByName("TELEFONE_1").Value = fatMovimentoCapaCsiItem.Telefone1;
                layout.RegistroByName(CSI).FieldByName("DDD_2").Value = fatMovimentoCapaCsiItem.DddTelefone2;
                layout.RegistroByName(CSI).FieldByName("TELEFONE_2").Value = fatMovimentoCapaCsiItem.Telefone2;
                layout.RegistroByName(CSI).FieldByName("CHASSI").Value = fatMovimentoCapaCsiItem.Chassi;
                layout.RegistroByName(CSI).FieldByName("MODELO").Value = fatMovimentoCapaCsiItem.Modelo;
                layout.RegistroByName(CSI).FieldByName("ANO").Value = fatMovimentoCapaCsiItem.Ano;
                layout.RegistroByName(CSI).FieldByName("DTA_VENDA").Value = fatMovimentoCapaCsiItem.DtaEntradaSaida;

                rows.AppendLine(layout.RegistroByName(CSI).Linha);
            }

            logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
            {
                Registro = "CSI",
                Descricao = "CSI",
                Data = DateTime.Now,
                Transmitidos = listaCsi.Count.ToString()
            });

            logExecucao.Arquivo = ObterArquivoBase64();

            logExecucao.NomeArquivo = nomeArquivo;

            logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
            {
                Registro = "CSI",
                Descricao = "Arquivo: " + nomeArquivo
            });

            // The name call with true is made only after the file text and name are already in
            // logExecucao.
            rennotiaParametroModulo.ProximoNomeArquivo(empresa, revenda, true);

            return logExecucao;
        }
    }
}
