/*
 * Builds the grid rows for a credit-card import and then turns the selected rows into title
 * payments. The row builders append CartoesCreditoModel entries to the shared ObterGrids list,
 * stamping each with the current Sequencia and Operacao and counting some of them in vQtdImporta.
 * ExportaArquivo writes those rows out as semicolon-separated text. Processar checks that the
 * first selected company/revenda pair has a configuration and validates every row, then runs
 * FazPagamento once per configuration. FazPagamento works through the rows of that configuration's
 * pair: it reserves operation and payment numbers, inserts the payment, posts accounting and
 * records per-row results, sharing Historico_Titulo and LstHistorico along the way.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using MelveLin.Financeiro.Responses;
using System.Transactions;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using IsolationLevel = System.Data.IsolationLevel;
using System.Data;
using MelveLin.Faturamento;
using System.IO;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;

namespace MelveLin.Application.Financeiro.Modulo
{
    public partial class ImportaCartaoCreditoModulo : BaseModulo
    {
        #region Methods

        /// <summary>
        /// Insere Registro na lista que na procedure SP_GetCartoesCreditos
        /// </summary>
        /// <param name="valores"></param>
        /// <param name="tipo"></param>
        /// <param name="val_acrescimo"></param>
        /// <param name="val_valor_NSU"></param>
        /// <param name="Val_Desconto_Calculado_Percentual"></param>
        /// <param name="dLcDataEmissao"></param>
        /// <param name="item"></param>
        private void ObterCartoesCreditoCont(GravaAntecipacaoModel valores, string tipo, decimal val_acrescimo, decimal val_valor_NSU, decimal Val_Desconto_Calculado_Percentual, DateTime dLcDataEmissao, ObterTitulosOutros item)
        {
            // Turns the title's bank code and name into strings. A code of zero or less gives an
            // empty code, and a null or empty name gives an empty name.
            ObterNomeBanco(out var sLcBanco, out var sLcNomeBanco, item);

            // Sequencia and Operacao are read from the class fields at call time, so the caller
            // must set them first. With tipo "A" the row takes ValStatusResumoVenda and flags
            // Importa "P", Deleta "N", Busca "N". Any other tipo takes ValStatus and flags "S",
            // "S", "S", which makes the row eligible for Processar.
            var p = new CartoesCreditoModel
            {
                Sequencia = Sequencia,
                NsuRede = string.Empty,
                NumeroAutorizacaoCartao = string.Empty,
                Documento = valores.ValDocumento,
                Parcela = valores.ValParcela,
                Data = valores.ValData,
                ValCredito = val_valor_NSU,
                ValDesconto = Val_Desconto_Calculado_Percentual,
                ValDescAnt = 0,
                ValDeducao = 0,
                ValAcrescimo = val_acrescimo,
                ValLiquido = 0,
                Status = tipo == "A" ? valores.ValStatusResumoVenda : valores.ValStatus,
                Empresa = item.Empresa,
                Revenda = item.Revenda,
                Titulo = item.Titulo,
                Duplicata = item.Duplicata,
                Cliente = item.Cliente,
                Nome = item.Nome,
                ValTitulo = item.ValTitulo,
                Origem = item.Origem,
                Departamento = item.Departamento,
                Importa = (tipo == "A" ? "P" : "S"),
                Deleta = (tipo == "A" ? "N" : "S"),
                Busca = (tipo == "A" ? "N" : "S"),
                Estabelecimento = valores.ValEstabelecimento,
                DtaVenda = dLcDataEmissao,
                Operacao = Operacao,
                Banco = sLcBanco,
                NomeBanco = sLcNomeBanco,
                ResumoVenda = valores.ValResumoVenda
            };

            // ObterGrids keeps growing across calls; nothing here clears it.
            ObterGrids.Add(p);

            // Only tipo "A" rows are counted. Rows built with any other tipo are added to the grid
            // but leave vQtdImporta unchanged.
            if (tipo == "A")
                vQtdImporta++;
        }

        /// <summary>
        /// Any tipo other than "A" goes to the registro query. The two queries take request and
        /// valores in opposite argument positions.
        /// </summary>
        private List<ObterTitulosOutros> ObterTitulosOutros(int ini_data_emissao, int fim_data_emissao, InicialImportacaoRequest request, GravaAntecipacaoModel valores, string tipo)
        {
            return tipo == "A"
                ? FinTituloModulo.ObterTitulosOutrosAntecipacao(ini_data_emissao, fim_data_emissao, request, valores)
                : FinTituloModulo.ObterTitulosOutrosRegistro(ini_data_emissao, fim_data_emissao, valores, request);
        }

        /// <summary>
        /// tipo "A" adds a counted row marked "Resumo de Venda não Atualizado." Any other tipo adds
        /// an uncounted row with Importa "N".
        /// </summary>
        private void CartoesCreditoAntRegOutros(int ini_NSU, GravaAntecipacaoModel valores, string tipo, string sLcBanco, string sLcNomeBanco)
        {
            if (tipo == "A")
                ObterCartoesCreditoResVenNAtu(ini_NSU, valores, sLcBanco, sLcNomeBanco);
            else
                InsereRegistroOutros(ini_NSU, valores, sLcBanco, sLcNomeBanco);
        }

        private void ObterCartoesCreditoResVenNAtu(int ini_NSU, GravaAntecipacaoModel valores, string sLcBanco, string sLcNomeBanco)
        {
            CartoesCreditoModel ck;

            // Both branches build the same row and both increment vQtdImporta. The only difference
            // is that the positive-NSU branch sets ValDeducao, ValAcrescimo and ValLiquido to 0
            // explicitly. The other branch leaves those three at whatever CartoesCreditoModel
            // initialises.
            if (ini_NSU > 0)
            {
                ck = new CartoesCreditoModel
                {
                    Sequencia = Sequencia,
                    NsuRede = string.Empty,
                    NumeroAutorizacaoCartao = string.Empty,
                    Documento = valores.ValDocumento,
                    Parcela = valores.ValParcela,
                    Data = valores.ValData,
                    ValCredito = valores.ValValor,
                    ValDesconto = valores.ValDesconto,
                    ValDescAnt = 0,
                    ValDeducao = 0,
                    ValAcrescimo = 0,
                    ValLiquido = 0,
                    Status = valores.ValStatusResumoVenda,
                    Importa = "P",
                    Deleta = "N",
                    Busca = "N",
                    Resultado = "Resumo de Venda não Atualizado.",
                    Estabelecimento = valores.ValEstabelecimento,
                    Operacao = Operacao,
                    Banco = sLcBanco,
                    NomeBanco = sLcNomeBanco,
                    ResumoVenda = valores.ValResumoVenda
                };

                ObterGrids.Add(ck);

                vQtdImporta++;
            }
            else
            {
                ck = new CartoesCreditoModel
                {
                    Sequencia = Sequencia,
                    NsuRede = string.Empty,
                    NumeroAutorizacaoCartao = string.Empty,
                    Documento = valores.ValDocumento,
                    Parcela = valores.ValParcela,
                    Data = valores.ValData,
                    ValCredito = valores.ValValor,
                    ValDesconto = valores.ValDesconto,
                    ValDescAnt = 0,
                    Status = valores.ValStatusResumoVenda,
                    Importa = "P",
                    Deleta = "N",
                    Busca = "N",
                    Resultado = "Resumo de Venda não Atualizado.",
                    Estabelecimento = valores.ValEstabelecimento,
                    Operacao = Operacao,
                    Banco = sLcBanco,
                    NomeBanco = sLcNomeBanco,
                    ResumoVenda = valores.ValResumoVenda
                };
                ObterGrids.Add(ck);

                vQtdImporta++;
            }
        }

        /// <summary>
        /// A positive difference replaces val_acrescimo. A negative one is added to
        /// valores.ValDesconto, which changes the caller's model and lowers the discount. Example:
        /// difference 2.50 returns 2.50. Difference -1.20 with ValDesconto 5.00 sets ValDesconto to
        /// 3.80 and returns val_acrescimo unchanged. Zero changes nothing.
        /// </summary>
        private static decimal ObterValAcre1(GravaAntecipacaoModel valores, decimal val_diferenca, decimal val_acrescimo)
        {
            if (val_diferenca != 0)
            {
                if (val_diferenca > 0)
                    val_acrescimo = val_diferenca;
                else
                    valores.ValDesconto += val_diferenca;
            }

            return val_acrescimo;
        }

        /// <summary>
        /// Works like ObterValAcre1, but a difference only applies once it goes beyond the
        /// tolerance difPagamentoDesconto in its own direction. Example with tolerance 0.05:
        /// difference 0.03 is ignored, 0.10 becomes the acréscimo, and -0.10 is added to
        /// ValDesconto. A difference exactly equal to ±0.05 is also ignored.
        /// </summary>
        private static decimal ObterValAcrescimo1(decimal difPagamentoDesconto, GravaAntecipacaoModel valores, decimal val_diferenca, decimal val_acrescimo)
        {
            if (val_diferenca != 0)
            {
                if (val_diferenca > 0)
                {
                    if (val_diferenca - difPagamentoDesconto > 0)
                        val_acrescimo = val_diferenca;
                }
                else
                {
                    if (val_diferenca + difPagamentoDesconto < 0)
                        valores.ValDesconto += val_diferenca;
                }
            }

            return val_acrescimo;
        }

        private static void ObterValDesconto(GravaAntecipacaoModel valores, InicialImportacaoRequest request, ObterTitulosOutros item)
        {
            // A null ConsiderarTaxa counts as false. Both conditions must hold; otherwise
            // ValDesconto is left as it was.
            if (request.ConsiderarTaxa.GetValueOrDefault(false)
                   && request.Layout == 2)
            {
                // Replaces any earlier discount with the administrator's percentage of the gross
                // value. Example: ValValor 200.00 with TaxaAdministradora 2.5 gives 200.00 × 2.5 /
                // 100 = 5.00.
                valores.ValDesconto = valores.ValValor * item.TaxaAdministradora / 100;
            }
        }

        private static void ValidaDescCalcPerc(ref decimal val_acrescimo, ref decimal Val_Desconto_Calculado_Percentual)
        {
            // A negative calculated discount is turned into an acréscimo of the same size,
            // overwriting any acréscimo passed in. Example: -3.00 becomes acréscimo 3.00 and
            // discount 0. Zero or positive values are left unchanged.
            if (Val_Desconto_Calculado_Percentual < 0)
            {
                val_acrescimo = Val_Desconto_Calculado_Percentual * -1;
                Val_Desconto_Calculado_Percentual = default;
            }
        }

        private static void ObterNomeBanco(out string sLcBanco, out string sLcNomeBanco, ObterTitulosOutros item)
        {
            if (item.Banco > 0)
                sLcBanco = item.Banco.ToString();
            else
                sLcBanco = string.Empty;

            if (!string.IsNullOrEmpty(item.DesBanco))
                sLcNomeBanco = item.DesBanco;
            else
                sLcNomeBanco = string.Empty;
        }

        /// <summary>
        /// Rows added here carry Importa "N", so Processar's filters, which look for Importa "S",
        /// skip them. They are also not counted in vQtdImporta.
        /// </summary>
        private void InsereRegistroOutros(int ini_NSU, GravaAntecipacaoModel valores, string sLcBanco, string sLcNomeBanco)
        {
            CartoesCreditoModel ck;

            // As in ObterCartoesCreditoResVenNAtu, only the positive-NSU branch zeroes ValDeducao,
            // ValAcrescimo and ValLiquido explicitly.
            if (ini_NSU > 0)
            {
                ck = new CartoesCreditoModel
                {
                    Sequencia = Sequencia,
                    NsuRede = string.Empty,
                    NumeroAutorizacaoCartao = string.Empty,
                    Documento = valores.ValDocumento,
                    Parcela = valores.ValParcela,
                    Data = valores.ValData,
                    ValCredito = valores.ValValor,
                    ValDesconto = valores.ValDesconto,
                    ValDescAnt = 0,
                    ValDeducao = 0,
                    ValAcrescimo = 0,
                    ValLiquido = 0,
                    Status = valores.ValStatus,
                    Importa = "N",
                    Deleta = "N",
                    Busca = "S",
                    Estabelecimento = valores.ValEstabelecimento,
                    Operacao = Operacao,
                    Banco = sLcBanco,
                    NomeBanco = sLcNomeBanco,
                    ResumoVenda = valores.ValResumoVenda
                };

                ObterGrids.Add(ck);
            }
            else
            {
                ck = new CartoesCreditoModel
                {
                    Sequencia = Sequencia,
                    NsuRede = string.Empty,
                    NumeroAutorizacaoCartao = string.Empty,
                    Documento = valores.ValDocumento,
                    Parcela = valores.ValParcela,
                    Data = valores.ValData,
                    ValCredito = valores.ValValor,
                    ValDesconto = valores.ValDesconto,
                    ValDescAnt = 0,
                    Status = valores.ValStatus,
                    Importa = "N",
                    Deleta = "N",
                    Busca = "S",
                    Estabelecimento = valores.ValEstabelecimento,
                    Operacao = Operacao,
                    Banco = sLcBanco,
                    NomeBanco = sLcNomeBanco,
                    ResumoVenda = valores.ValResumoVenda
                };

                ObterGrids.Add(ck);
            }
        }

        /// <summary>
        /// Gera e exporta o arquivo txt no layout solicitado para usuário
        /// </summary>
        public static byte[] ExportaArquivo(List<CartoesCreditoModel> lstCartoesCreditos)
        {
            // The first line is the column header. Each data line below has to keep the same
            // column order.
            var stringWriter = new StringWriter();
            stringWriter.WriteLine(
                "Seq;Emissão;Data Crédito;Crédito;Estab.;->;Empresa;Revenda;Título;Pc;Cliente;Valor;Acréscimo;Desconto;Líquido;Del;Imp;Log;Banco;Nome do Banco;Resumo de Venda;NSU;NSU (Rede);Cód. Autorização;PIX;ID do Pagamento (PIX);");

            foreach (var item in lstCartoesCreditos)
            {
                // The values map to the header in order. Busca fills "->", Duplicata fills "Pc",
                // Documento fills "NSU", and ValCredito fills both "Crédito" and "Valor". Dates
                // use dd/MM/yyyy; decimals are formatted with the current culture.
                stringWriter.WriteLine(
                    $"{item.Sequencia};{item.DtaVenda:dd/MM/yyyy};{item.Data:dd/MM/yyyy};{item.ValCredito};{item.Estabelecimento};{item.Busca};{item.Empresa};{item.Revenda};{item.Titulo};{item.Duplicata};{item.Cliente};{item.ValCredito};{item.ValAcrescimo};{item.ValDesconto};{item.ValLiquido};{item.Deleta};{item.Importa};{item.Resultado};{item.Banco};{item.NomeBanco};{item.ResumoVenda};{item.Documento};{item.NsuRede};{item.NumeroAutorizacaoCartao};{item.Pix};{item.PaymentId};");
            }

            // The whole text is built in memory and then encoded in one step.
            var stringBuilder = stringWriter.GetStringBuilder();
            return Encoding.ASCII.GetBytes(stringBuilder.ToString());
        }

        public ProcessarRequest Processar(ProcessarRequest request)
        {
            // Gives one entry per distinct Empresa/Revenda among the rows selected for import
            // (Importa "S").
            var listEmp = request.ObterGridModel.CartoesCreditoModel.Where(x => x.Importa == "S")
                .DistinctBy(x => new { x.Empresa, x.Revenda }).ToList();

            // When an empty configuration list arrives, no payment happens. The request comes back
            // with ConfiguraPendente set to the first selected pair, so the caller can gather its
            // settings.
            if (request.Configuracoes?.Count == 0)
            {
                ObterConfigPendente(request, listEmp);
                return request;
            }

            // At least one selected row is needed from here on; with none, indexing the empty list
            // throws. Only the first pair is checked. A configuration with RevendaTitulo set
            // satisfies the check for any pair.
            var item = listEmp[0];
            if (!request.Configuracoes.Exists(x => (x.EmpresaGrid == item.Empresa && x.RevendaGrid == item.Revenda)
                                                   || x.RevendaTitulo))
            {
                var configuraPendente = new ProcessarConfiguracao
                {
                    EmpresaGrid = item.Empresa,
                    RevendaGrid = item.Revenda
                };

                request.ConfiguraPendente = configuraPendente;
                return request;
            }

            // Every row is validated before any payment is made. A duplicate or already-paid
            // selected title throws before anything is written.
            foreach (var item1 in request.ObterGridModel.CartoesCreditoModel)
            {
                ValidaTitulos(request, item1);
                ValidaTitulosPagos(item1);
            }

            foreach (var config in request.Configuracoes)
            {
                // An index of 0 clears the payment date before validation and payment.
                if (config.DataPagamentoIndex == 0)
                    config.DataPagamento = null;

                // A missing department is stored as -1.
                if (config.Departamento == null)
                {
                    var varNaoSei = -1;
                    config.Departamento = varNaoSei;
                }

                // A date failure throws inside this loop. Configurations already handled by
                // FazPagamento earlier in the loop have, by then, been paid.
                ValidaDatas(request, config);

                int empPagamento;
                int revPagamento;
                int getOpMutuoEmp;

                empPagamento = config.EmpresaPagamento ?? 0;
                revPagamento = config.RevendaPagamento ?? 0;
                // May replace empPagamento through ref, so this call must come after the defaults
                // are read from the configuration.
                getOpMutuoEmp = ObterOpMutuoEmpPag(request, config, ref empPagamento);

                // FazPagamento returns the same request it was given, with the grid rows' results
                // updated.
                request = FazPagamento(getOpMutuoEmp, request, config, empPagamento, revPagamento);
            }

            return request;
        }

        private int ObterOpMutuoEmpPag(ProcessarRequest request, ProcessarConfiguracao item, ref int empPagamento)
        {
            int getOpMutuoEmp;

            // The mutual-operation decision uses the configured paying company, before the
            // RevendaTitulo override below. A different company reserves a new number under fixed
            // keys 1/1. The -1 returned otherwise makes ObterFinTituloPgto build a non-mutual
            // payment, since it tests OpMutuo > 0.
            if (empPagamento != request.EmpresaLogada)
            {
                var varNaoSei1 = new FuncoesGerais(DbContext);
                getOpMutuoEmp = varNaoSei1.BuscaProximoNumeroTran(1, 1, "GER_OPERACAO", "OPERACAO_MUTUO", 1);
            }
            else
            {
                getOpMutuoEmp = -1;
            }

            // With RevendaTitulo set, the title's own grid company pays, even when a mutual number
            // was already reserved for the configured company.
            if (item.RevendaTitulo)
                empPagamento = item.EmpresaGrid;

            return getOpMutuoEmp;
        }

        private void ValidaDatas(ProcessarRequest request, ProcessarConfiguracao item)
        {
            // Comparing only the Date parts lets today's date through. A future accounting date is
            // always rejected.
            if (item.DataContabil.Date > DateTime.Now.Date)
                throw new BeltaroException("Data Contábil informada maior que a data de processamento.");

            // Users with permission 599 skip only the payment-date check below; the
            // accounting-date check has already run.
            if (new FuncoesGerais(DbContext).PermissaoFuncao(request.Usuario, 599))
                return;

            if (item.DataPagamento != null && item.DataPagamento.Value.Date > DateTime.Now.Date)
                throw new BeltaroException("Data Pagamento maior que a data de processamento.");
        }

        private void ValidaTitulosPagos(CartoesCreditoModel item)
        {
            // Only selected rows that carry a title are checked. Any positive count from
            // ObterTitulosProcessa stops the whole process with the message below.
            if (item.Importa.Equals("S") && item.Titulo != 0 && 0 < FinTituloModulo.ObterTitulosProcessa(item.Empresa, item.Revenda, item.Titulo, item.Duplicata, item.Cliente))
            {
                var mensagem = "A sequencia [{0}] esta com problemas.\r\nO título [{1}]-[{2}] está pago.\r\nDesmarque a linha ou corrija o respectivo título antes de processar novamente.";

                // The placeholders are filled with Replace rather than string.Format, so each {n}
                // token is swapped for plain text.
                throw new BeltaroException
                    (mensagem
                        .Replace("{0}", item.Sequencia.ToString())
                        .Replace("{1}", item.Titulo.ToString())
                        .Replace("{2}", item.Duplicata), "");
            }
        }

        private static void ValidaTitulos(ProcessarRequest request, CartoesCreditoModel item)
        {
            // Throws for a selected row with a title when CompareValue reports a difference
            // between credit and title value at 0.001, and more than one grid row references the
            // same revenda, title, duplicata and cliente. The count ignores Empresa and Importa,
            // so unselected rows also count as duplicates.
            if (item.Importa.Equals("S") && item.Titulo != 0 && CNPComponentes.CNPUtils.CompareValue(item.ValCredito, item.ValTitulo, 0.001) != 0 &&
                                request.ObterGridModel.CartoesCreditoModel.Where(x => x.Revenda == item.Revenda && x.Titulo == item.Titulo && x.Duplicata == item.Duplicata && x.Cliente == item.Cliente).Count() > 1)

            {
                var mensagem =
                    "A sequencia [{0}] esta com problemas.\nO título [{1}] foi referenciado em mais de um lançamento.\nDesmarque a linha ou corrija o respectivo título antes de processar novamente.";

                throw new BeltaroException(mensagem.Replace("{0}", item.Sequencia.ToString()).Replace("{1}", item.Titulo.ToString()), "");
            }
        }

        private static void ObterConfigPendente(ProcessarRequest request, List<CartoesCreditoModel> listEmp)
        {
            // With no selected rows nothing is set, and Processar returns the request unchanged.
            var itemEmp = listEmp.FirstOrDefault();
            if (itemEmp != null)
            {
                var config = new ProcessarConfiguracao
                {
                    EmpresaGrid = itemEmp.Empresa,
                    RevendaGrid = itemEmp.Revenda
                };

                request.ConfiguraPendente = config;
            }
        }

        #region FazPagamentoMethods

        private bool ValidaCampoResultado(CartoesCreditoModel item)
        {
            // Matches only the exact text "Cancelamento de Venda"; a null Resultado is false.
            return item.Resultado != null && item.Resultado.Equals("Cancelamento de Venda");
        }

        private bool ValidaDtaPagamentoVenda(CartoesCreditoModel item, DateTime dt_pagamento)
        {
            // Only the date parts are compared, so paying on the sale day itself is allowed.
            return dt_pagamento.Date < item.DtaVenda.Date;
        }

        private bool ValidaCampoImportaTitulo(CartoesCreditoModel item)
        {
            return item.Importa.Equals("S") && item.Titulo != 0;
        }

        private bool ValorCreditoZerado(out string resultado, decimal dLcValPagto)
        {
            // Zero or negative values are reported as an error. Otherwise the message is reset to
            // empty.
            if (dLcValPagto <= 0)
            {
                resultado = "Erro: Valor do Crédito Zerado.";
                return true;
            }
            resultado = "";
            return false;
        }

        private ProcessarRequest FazPagamento(int opMutuo, ProcessarRequest request, ProcessarConfiguracao config, int empPagamento, int revPagamento)
        {
            int operacao;
            var revisaoIntegracao = request.RevendaLogada;
            int revendaAnt;
            // refCruzada starts at -1. ObterRefCruzada1 receives the previous row's value, so the
            // reference can carry from one row to the next.
            Int64 refCruzada = -1;
            int nroPagamento;
            DateTime dtPagamento;

            string Resultado;
            string sLcStatus, strHistorico;
            string mensagem = "";
            bool erro = false;
            // The title sum and history text start fresh for each configuration, because Processar
            // calls this method once per configuration.
            config.SomTitulos = 0;
            Historico_Titulo = string.Empty;

            // The history line has the form IC;ddMMyyyy;CT;user. It is passed to every accounting
            // entry made in this call.
            strHistorico = $"IC;{DateTime.Now:ddMMyyyy};CT;{request.Usuario}";

            revendaAnt = ObterRevendaAnt(request, config);

            // Every row of this configuration's pair is visited, selected or not. Only the title
            // branch below is limited to selected rows.
            foreach (var item in request.ObterGridModel.CartoesCreditoModel.Where(x =>
                                                                                      x.Empresa == config.EmpresaGrid && x.Revenda == config.RevendaGrid))
            {
                erro = false;
                dtPagamento = ObterDataPagamento(config, item);

                ObterValores(request, out var dLcValPagto, out var dLcValDesconto, item);

                // The checks short-circuit, so ValorCreditoZerado, the only writer of mensagem,
                // runs only when the first two checks pass. A skipped row gets mensagem as its
                // Resultado and is not paid.
                if (ValidaCampoResultado(item) ||
                    ValidaDtaPagamentoVenda(item, dtPagamento) ||
                    ValorCreditoZerado(out mensagem, dLcValPagto))
                {
                    item.Resultado = mensagem;
                    continue;
                }
                // Runs before revendaAnt is updated, so it sees the previous row's revenda. The
                // first row sees the value from ObterRevendaAnt.
                ValidaInsereLancaBanco(opMutuo, request, config, empPagamento, revPagamento, revendaAnt, item);

                revendaAnt = item.Revenda;

                // The new revPagamento is kept for later rows and for the final LancaBanco.
                revPagamento = ObterRevPagamento(config, revPagamento, item);

                // Only rows with Importa "S" and a nonzero title are paid and have their Resultado
                // replaced below.
                if (ValidaCampoImportaTitulo(item))
                {
                    var faturamento = FinTituloModulo.ObterTitulosFaturamento(item.Empresa, item.Revenda, item.Titulo, item.Duplicata, item.Cliente);

                    var revAnt = -1;
                    // The -1 start is what ObterOrigem1 receives when the title is looked up.
                    revAnt = ObterOrigem1(revAnt, faturamento);

                    refCruzada = ObterRefCruzada1(request, config, empPagamento, revPagamento, revAnt, refCruzada);

                    // The erro flag is reset at the start of each row, so a failure marks only
                    // its own row in ImportaDeleta.
                    if (refCruzada == -1)
                    {
                        Resultado = "Erro: Referência cruzada não encontrada";
                        erro = true;
                    }
                    else
                    {
                        // The operation number is reserved outside the try. A failure later in the
                        // row still consumes that number.
                        operacao = new FuncoesGerais(DbContext).BuscaProximoNumero(empPagamento, revPagamento, "GER_OPERACAO", "OPERACAO", 1);
                        try
                        {
                            // The operation record is created before the payment number is taken
                            // and the payment is inserted.
                            CreateGerOp(opMutuo, request, empPagamento, revPagamento, operacao);

                            nroPagamento = new FinTituloPagamentoModulo(DbContext).BuscaProximoNumeroPagamento(new FinTituloChaveModel()
                            {
                                Empresa = item.Empresa,
                                Revenda = item.Revenda,
                                Titulo = item.Titulo,
                                Duplicata = item.Duplicata,
                                Tipo = "CT",
                                Cliente = item.Cliente
                            });

                            // May adjust the payment value through ref. The adjusted value is what
                            // gets stored, posted and summed.
                            CalculaDifPagamento(request, ref dLcValPagto, item);

                            var param = ObterParam(config, empPagamento, revPagamento);

                            FinTituloPagamentoModel pagamentoModel;
                            {
                                var model = new FinTitModel
                                {
                                    OpMutuo = opMutuo,
                                    Request = request,
                                    Config = config,
                                    RevPagamento = revPagamento,
                                    Operacao = operacao,
                                    VRevendaIntegracao = revisaoIntegracao,
                                    VRefCruzada = refCruzada,
                                    NroPagamento = nroPagamento,
                                    DtPagamento = dtPagamento,
                                    DLcValPagto = dLcValPagto,
                                    DLcValDesconto = dLcValDesconto,
                                    Item = item,
                                    Param = param
                                };

                                pagamentoModel = ObterFinTituloPgto(model);
                            }

                            // The payment is inserted before the accounting entry. A failed
                            // accounting entry therefore leaves the payment in place and only
                            // marks the row as an error.
                            new FinTituloPagamentoModulo(DbContext).InserePagamento(pagamentoModel);

                            Resultado = "";

                            sLcStatus = ObterStatus(dLcValPagto, item);
                            // A null response means the accounting entry failed;
                            // StatusHistSomaTitulos turns that into an error result.
                            var contabilidadeResponse = new ContabilidadeModulo().LancaContabilidade(empPagamento, revPagamento, request.Usuario, operacao, item.Operacao, "P", strHistorico, 0, "", 0, "", 0, null);
                            var statusModel = new UpdateStatusModel { SLcStatus = sLcStatus, DLcValDesconto = dLcValDesconto, DLcValPagto = dLcValPagto };
                            Resultado = StatusHistSomaTitulos(request, config, statusModel, ref erro, item, param, contabilidadeResponse);
                        }
                        catch (Exception e)
                        {
                            Resultado = "Erro: " + e.Message;
                            erro = true;
                        }
                    }

                    // Receives the erro value for this row alone, so the flags reflect only this
                    // row's outcome.
                    ImportaDeleta(erro, item);

                    item.Resultado = Resultado;
                }
            }

            // The bank entry is posted once, after all rows, using the final empPagamento and
            // revPagamento. LstHistorico is cleared after that, so it only holds entries for this
            // configuration.
            LancaBanco(opMutuo, request, config, ref empPagamento, ref revPagamento);
            LstHistorico.Clear();

            return request;
        }

        private string StatusHistSomaTitulos(ProcessarRequest request, ProcessarConfiguracao config, UpdateStatusModel statusModel, ref bool erro,
                                             CartoesCreditoModel item, FinLayoutCartaoModel param, ContabilidadeResponse lancaContabilidade)
        {
            string resultado;

            // On success this updates the title status and adds an entry to LstHistorico in the
            // form Empresa;Revenda;Titulo;Duplicata;Cliente;CT;value. It also appends the title to
            // Historico_Titulo and adds the payment to SomTitulos before ObterSomTitulos runs.
            if (lancaContabilidade != null)
            {
                new FinTituloModulo(DbContext).UpdateStatusCampoEnviado(item, statusModel.SLcStatus, DateTime.Now);
                LstHistorico.Add($"{item.Empresa};{item.Revenda};{item.Titulo};{item.Duplicata};{item.Cliente};CT;{statusModel.DLcValPagto}");
                Historico_Titulo += $" Nr.: {item.Titulo}-{item.Duplicata}-{item.Nome} Val.: {statusModel.DLcValPagto}";

                resultado = "Importação Ok.";

                config.SomTitulos += statusModel.DLcValPagto;

                ObterSomTitulos(request, config, statusModel.DLcValDesconto, item, param);
            }
            else
            {
                // The payment already inserted stays; only the row result and error flag report
                // the failure.
                resultado = "Erro: integração contábil";
                erro = true;
            }

            return resultado;
        }

        private static FinTituloPagamentoModel ObterFinTituloPgto(FinTitModel model)
        {
            FinTituloPagamentoModel fin;
            {
                // @formatter:off
                fin = new FinTituloPagamentoModel
                {
                    Empresa = model.Item.Empresa, Revenda = model.Item.Revenda, Titulo = model.Item.Titulo, Duplicata = model.Item.Duplicata,
                    Cliente = model.Item.Cliente, Tipo = "CT", NroPagamento = model.NroPagamento, TipoCobranca = model.OpMutuo > 0 ? "M" : "S",
                    Departamento = model.Item.Departamento, Caixa = null, Banco = model.OpMutuo > 0 ? null : model.Config.Banco,
                    DataPagamento = model.DtPagamento, DataContabil = model.Config.DataContabil, ValPagamento = model.DLcValPagto,
                    // @formatter:on
                };
            }

            // Receives the payment object to complete it. The fields assigned after this call take
            // precedence over anything it set on them.
            ObterValAcrescimo(model.Request, model.Item, model.Param, fin);

            // @formatter:off
            fin.ValDesconto       = model.DLcValDesconto;          fin.ValMulta        = 0.00M;
            // Holdback, contribution, bonus and floor-plan values are always zero for card
            // imports.
            fin.ValHoldBack       = 0.00M;                         fin.ValContribuicao = 0.00M;
            fin.ValBonus          = 0.00M;                         fin.ValFloorPlan    = 0.00M;
            // Under a mutual operation the payment is booked to the title's revenda, with the
            // logged-in company and revenda as payer. The group and transaction are then null.
            fin.RevendaPagamento  = model.OpMutuo > 0 ? model.Item.Revenda : model.RevPagamento;
            fin.Operacao          = model.Operacao;                fin.Usuario         = model.Request.Usuario;
            fin.Grupo             = model.OpMutuo > 0 ? null : model.Config.Grupo;
            fin.Transacao         = model.OpMutuo > 0 ? null : model.Config.Transacao;
            fin.RefCruzada        = model.VRefCruzada;             fin.RevendaIntegracao = model.VRevendaIntegracao;
            fin.EmpresaPgto       = model.OpMutuo > 0 ? model.Request.EmpresaLogada : null;
            fin.RevendaPgto       = model.OpMutuo > 0 ? model.Request.RevendaLogada : null;
            // @formatter:on

            return fin;
        }

        private FinLayoutCartaoModel ObterParam(ProcessarConfiguracao config, int empPagamento, int revPagamento)
        {
            // The bank is looked up by the key "empresa.revenda" plus the configured bank code.
            // The first match's Administradora selects the card layout, and an empty result throws
            // on the indexer.
            var obterBanco = FinBancoModulo.ObterBanco($"{empPagamento}.{revPagamento}", config.Banco.ToString());

            var finLayoutCartaoModulo = new FinLayoutCartaoModulo();
            return finLayoutCartaoModulo.GetItemLayoutCartao(obterBanco[0].Administradora);
        }

        #endregion FazPagamentoMethods

        #endregion Methods
    }
}
