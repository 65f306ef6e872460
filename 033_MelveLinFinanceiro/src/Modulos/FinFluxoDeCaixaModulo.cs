/*
 * Builds a cash-flow grid and the current bank and cash-box balances from financial titles stored
 * in SQL Server or Oracle. ObtemTabelaDeDados assembles one large SQL text: a main query, an
 * optional union of cash and bank entries, and one union per chosen supplier. It loads those rows,
 * derives the date columns and lays out the rows to show. It then walks that layout to accumulate
 * each row's per-date totals, overdue amounts, and the final and accumulated balance rows. The
 * balance methods read the latest stored balance before the period start for each bank or cash box
 * and add later movements; several steps rewrite the request's period in place, so call order
 * matters when one period object is shared.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Relatorios;
using MelveLin.DTO.Models.Relatorios.Titulos;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.FENLEMEXComponentes;
using Microsoft.IdentityModel.Tokens;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Every query is built as text from the request and run through DbContext from the base class.
    /// No fields are declared here, so all intermediate rows and totals live in locals passed
    /// between the helper methods, often by reference.
    /// </summary>
    public class FinFluxoDeCaixaModulo : BaseModulo
    {
        public FinFluxoDeCaixaModulo() : this(null) { }

        public FinFluxoDeCaixaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Entry point for the grid. MontaGridVertical writes date-only values back into
        /// request.DatasPeriodo and reads .Value on both dates, so a request without a start and
        /// end date throws instead of producing a grid.
        /// </summary>
        public List<FinFluxoDeCaixaDadosResponseModel> ObtemTabelaDeDados(RelFluxoCaixaRequestModel request)
        {
            return MontaGridVertical(request);
        }

        /// <summary>
        /// Both parameter objects are filled from the same request, so their DatasPeriodo
        /// properties point at one shared period object rather than two separate ones.
        /// </summary>
        public FinFluxoDeCaixaSaldosModel ObtemSaldosAtualizados(RelFluxoCaixaAtualizaSaldosRequestModel request)
        {
            var result = new FinFluxoDeCaixaSaldosModel();
            var paramsSaldosCaixas = new RelFluxoCaixaAtualizaSaldosCaixasRequestModel
            {
                EmpresasRevendas = request.EmpresasRevendas,
                DatasPeriodo = request.DatasPeriodo,
                SelecionaCaixasEnum = request.SelecionaCaixasEnum,
                ManterSaldoAtualCaixa = request.ManterSaldoAtualCaixa,
                Arredondamento = request.Arredondamento,
                Caixas = request.Caixas,
                Empresa = request.Empresa,
                Revenda = request.Revenda
            };
            
            var paramsSaldosBanco = new RelFluxoCaixaAtualizaSaldosBancosRequestModel
            {
                EmpresasRevendas = request.EmpresasRevendas,
                DatasPeriodo = request.DatasPeriodo,
                SubtraiValorRemessaPgto = request.SubtraiValorRemessaPgto,
                ConsiderarSaldoBancoIndependente = request.ConsiderarSaldoBancoIndependente,
                SelecionaBancosEnum = request.SelecionaBancosEnum,
                MostrarSaldoInicial = request.MostrarSaldoInicial,
                Bancos = request.Bancos,
                Empresa = request.Empresa,
                Revenda = request.Revenda
            };
            // The bank balance has to be computed first. ObtemSaldoCaixa sets both dates of the
            // shared period to null before it returns, and ObtemSaldoBanco, if run afterwards,
            // would find no dates and fall back to today's date.
            result.SaldoBanco = ObtemSaldoBanco(paramsSaldosBanco);
            result.SaldoCaixa = ObtemSaldoCaixa(paramsSaldosCaixas);
            return result;
        }

        /// <summary>
        /// Returns only the cash-box balances. As in ObtemSaldoCaixa, the request's period object
        /// is left with both dates null afterwards, so a caller that reuses it must set the dates
        /// again.
        /// </summary>
        public FinFluxoDeCaixaSaldosCaixaModel ObtemSaldosAtualizadosCaixas(RelFluxoCaixaAtualizaSaldosCaixasRequestModel request)
        {
            return ObtemSaldoCaixa(request);
        }

        /// <summary>
        /// Returns only the bank balances. ObtemSaldoBanco either replaces a missing or incomplete
        /// period with today's date or cuts both dates to whole days on the request itself.
        /// </summary>
        public FinFluxoDeCaixaSaldosBancoModel ObtemSaldosAtualizadosBancos(RelFluxoCaixaAtualizaSaldosBancosRequestModel request)
        {
            return ObtemSaldoBanco(request);
        }
        /// <summary>
        /// Divides by tamanho and returns a whole number, moving one unit away from zero only when
        /// the discarded fraction is strictly above one half. With tamanho 1000: 12600 gives 12.6,
        /// so 13; 12500 gives 12.5, so 12; 12550 gives 12.55, so 13; -12600 gives -13. A tamanho of
        /// zero makes the decimal division throw DivideByZeroException.
        /// </summary>
        private decimal ArredondaDecimal(decimal valor, int tamanho)
        {
            decimal resposta;

            decimal vlrDecimal = valor / tamanho;

            // resposta first holds the fractional part, with the quotient's sign. Subtracting it
            // leaves vlrDecimal as the truncated integer part, for example 12.6 becomes 12 and 0.6
            // is kept.
            resposta = vlrDecimal - decimal.Truncate(vlrDecimal);
            vlrDecimal = vlrDecimal - resposta;

            // For negative quotients the fraction is made positive so one comparison serves both
            // signs. The sign is then restored by adding -1 instead of 1, so -12.6 becomes -12
            // plus -1.
            if (vlrDecimal < 0)
                resposta = resposta * decimal.MinusOne;

            resposta *= 10;

            if (resposta > 5)
            {
                if (vlrDecimal < 0)
                    resposta = decimal.MinusOne;
                else
                    resposta = 1;
            }
            else resposta = 0;

            return vlrDecimal + resposta;
        }

        /// <summary>
        /// Double counterpart of ArredondaDecimal, used for bank totals, with the same rule:
        /// truncate the quotient, then move one unit away from zero when the fraction exceeds one
        /// half. With pTam 1000: 4700.0 gives 4.7, so 5, and 4500.0 gives exactly 4.5, so 4. Unlike
        /// the decimal version, dividing by zero here does not throw.
        /// </summary>
        public double Arredonda(double pValor, int pTam) {
            double resposta;

            double vlrDecimal = pValor / pTam;

            resposta = vlrDecimal - Math.Truncate(vlrDecimal);
            vlrDecimal = vlrDecimal - resposta;

            if (vlrDecimal < 0)
                resposta = resposta * -1;

            resposta = resposta * 10;

            if (resposta > 5)
            {
                if (vlrDecimal < 0)
                    resposta = -1;
                else
                    resposta = 1;
            } else resposta = 0;

            return vlrDecimal + resposta;

        }

        /// <summary>
        /// Picks the grid column for a receivable title. With MostrarReceberPorDepto, the first
        /// letter of Identificacao selects the department column: O, B and V each have their own
        /// column and any other letter goes to VALR_OUT. An empty Identificacao returns an empty
        /// string, which equals no subcategory Field. Without the option, every receivable goes to
        /// VALR_CREC.
        /// </summary>
        private string ObterColunaCR(RelFluxoCaixaRequestModel request, FinFluxoDeCaixaDadosTabelaModel origem) {
            if (request.MostrarReceberPorDepto) {
                if (!origem.Identificacao.IsNullOrEmpty()) {
                    return origem.Identificacao[0] switch {
                        'O' => "VALR_OFI",
                        'B' => "VALR_PEC",
                        'V' => "VALR_VEI",
                        _ => "VALR_OUT"
                    };
                }
            } else {
                return "VALR_CREC";
            }
            return string.Empty;
        }

        /// <summary>
        /// Picks the grid column for a payable title. Supplier union parts carry ORDEM 1, 2 and so
        /// on, and only 1 through 10 pass the test, so ORDEM 3 becomes VALP_F03. The main query's
        /// ORDEM 99 and the cash union's 98 fall through, as would a supplier part numbered above
        /// 10. With MostrarPagarPorDepto and an empty Identificacao, the title falls back to
        /// VALP_CPAG.
        /// </summary>
        private string ObterColunaCP(RelFluxoCaixaRequestModel request, FinFluxoDeCaixaDadosTabelaModel origem) {
            if (!request.Fornecedores.IsNullOrEmpty() && origem.Ordem > 0 && origem.Ordem <= 10) {
                return $"VALP_F{(int)origem.Ordem:D2}";
            }

            if (request.MostrarPagarPorDepto && !origem.Identificacao.IsNullOrEmpty()) {
                return origem.Identificacao[0] switch {
                    'O' => "VALP_OFI",
                    'B' => "VALP_PEC",
                    'V' => "VALP_VEI",
                    _ => "VALP_OUT"
                };
            }

            return "VALP_CPAG";
        }

        /// <summary>
        /// Advances are split by direction only: PagarReceber R goes to AD_REC and any other value
        /// goes to AD_PAG. ObterColunaCC below applies the same split to FAB_REC and FAB_PAG.
        /// </summary>
        private string ObterColunaAD(FinFluxoDeCaixaDadosTabelaModel origem) {
            return origem.PagarReceber == "R" ? "AD_REC" : "AD_PAG";
        }

        private string ObterColunaCC(FinFluxoDeCaixaDadosTabelaModel origem) {
            return origem.PagarReceber == "R" ? "FAB_REC" : "FAB_PAG";
        }

        /// <summary>
        /// Returns the amount a title contributes to the grid. Under RegimeCaixa it is the paid
        /// amount from the query: payments plus additions minus discounts, or the full value for
        /// the cash and bank union rows. Otherwise it is the open balance; for example, VALOR 1000
        /// with devolutions of 100 and payments of 300 gives 600. With Arredondamento, every Tipo
        /// except V is expressed in thousands, so 600 becomes 1 and 400 becomes 0.
        /// </summary>
        private decimal MontaValorDaOrigem(RelFluxoCaixaRequestModel request, FinFluxoDeCaixaDadosTabelaModel origem) {
            decimal valorOrigem;
            if (request.RegimeCaixa) {
                valorOrigem = origem.ValorPagamento;
            } else {
                valorOrigem = origem.Valor - origem.ValorDevolucao - origem.ValorPagamento;
            }

            if (origem.Tipo != "V" && request.Arredondamento) {
                valorOrigem = ArredondaDecimal(valorOrigem, 1000);
            }

            return valorOrigem;
        }

        /// <summary>
        /// Maps a source row to the column name, meaning the subcategory Field, that it feeds. The
        /// choice is made by TIPO and, for CR, AD, CC, CP, CX and BC, also by direction or
        /// department. A TIPO not listed here returns the empty string, which no subcategory Field
        /// equals, so such rows add nothing.
        /// </summary>
        private string ObtemColunaPorTipoOrigem(RelFluxoCaixaRequestModel request, FinFluxoDeCaixaDadosTabelaModel origem) {
            var field = "";

            switch (origem.Tipo)
            {
                //Cr
                case "CR":
                    field = ObterColunaCR(request, origem);
                    break;
                //Cheque
                case "CH":
                    field = "CHEQ";
                    break;
                //Adiantamento
                case "AD":
                    field = ObterColunaAD(origem);
                    break;
                //Cartão
                case "CT":
                    field = "CARTAO";
                    break;
                //Fábrica
                case "CC":
                    field = ObterColunaCC(origem);
                    break;
                //Cp
                case "CP":
                    field = ObterColunaCP(request, origem);
                    break;
                //Caixa
                case "CX":
                    field = origem.PagarReceber == "R" ? "CX_REC" : "CX_PAG";
                    break;
                //Banco
                case "BC":
                    field = origem.PagarReceber == "R" ? "BC_REC" : "BC_PAG";
                    break;
            }

            return field;
        }

        /// <summary>
        /// Creates a blank grid row whose date columns come from the template list. MontaTotais and
        /// ProcessaItensLinhaNivel2 change Valor on a row's items in place. Each row therefore gets
        /// a new list built from Clone of every template item, and rows keep separate figures only
        /// if those items are distinct objects.
        /// </summary>
        private FinFluxoDeCaixaDadosResponseModel InicializaLinhaPadrao(List<FinFluxoDeCaixaTabelaDeDadosItemModel> totalPorData, string categoria = "", string subcategoria = "", string item = "") {
            return new FinFluxoDeCaixaDadosResponseModel
            {
                Categoria = categoria,
                SubCategoria = subcategoria,
                Total = 0,
                Vencidas = 0,
                Item = item,
                TotalPorData = ClonarTotalPorData(totalPorData)
            };
        }

        private List<FinFluxoDeCaixaTabelaDeDadosItemModel> ClonarTotalPorData(List<FinFluxoDeCaixaTabelaDeDadosItemModel> totalPorData) {
            var lista = new List<FinFluxoDeCaixaTabelaDeDadosItemModel>();
            lista.AddRange(totalPorData.Select(data => (FinFluxoDeCaixaTabelaDeDadosItemModel)data.Clone()));
            return lista;
        }

        private FinFluxoDeCaixaTabelaDeDadosItemModel InicializaColunaPadrao(string titulo = "", decimal valor = 0) {
            return new FinFluxoDeCaixaTabelaDeDadosItemModel
            {
                Titulo = titulo,
                Valor = valor
            };
        }
        /// <summary>
        /// Adds the start-balance row to the output only for the SDO_INI category. The row is added
        /// by reference before any subcategory is processed, and MontaTotais keeps changing that
        /// same object afterwards, so its final figures are what the output shows.
        /// </summary>
        private void MontaSdoIni(ref FinFluxoDeCaixaDadosResponseModel linhaSdo,
                FinFluxoDeCaixaTabelaLinhaModel categoria,
                ref List<FinFluxoDeCaixaDadosResponseModel> tabela) {
            switch (categoria.Field) {
                case "SDO_INI":
                    linhaSdo.Categoria = categoria.Descricao;
                    tabela.Add(linhaSdo);
                    break;
            }
        }

        /// <summary>
        /// Builds the template of date columns that every row copies. There is one zero column per
        /// distinct formatted due date on or after the period start, or on or after today when no
        /// start is set. Titles are compared after formatting, so in monthly mode due dates within
        /// one month collapse into a single column. Columns keep the order in which dates first
        /// appear, and the query sorts rows by date.
        /// </summary>
        private List<FinFluxoDeCaixaTabelaDeDadosItemModel> MontaTotalPorData(RelFluxoCaixaRequestModel request,
            List<FinFluxoDeCaixaDadosTabelaModel> origemDados) {

            var totalPorData = new List<FinFluxoDeCaixaTabelaDeDadosItemModel>();

            var datasOrigens = origemDados
                .Where(d => d.DtaVencimento.Date >= request.DatasPeriodo.DataIncio.GetValueOrDefault(DateTime.Now).Date)
                .GroupBy(d => d.DtaVencimento)
                .Select(g => g.Key);

            if (datasOrigens.IsAny())
            {
                foreach (var datas in datasOrigens)
                {
                    var formatDataColuna = MontaFormatDataColuna(request, datas);

                    // Titles use the pt-BR culture, so the month format produces Portuguese month
                    // names. Every other place that builds a title uses the same culture and
                    // MontaFormatDataColuna, because rows are matched to columns by exact title
                    // text.
                    var coluna = InicializaColunaPadrao(datas.ToString(formatDataColuna, new CultureInfo("pt-BR")), 0);

                    // A title already present is not added again, which is how several days of one
                    // month merge into one column in monthly mode.
                    var colunaNaoExiste = totalPorData.FindIndex(col => col.Titulo == coluna.Titulo) < 0;
                    if (colunaNaoExiste)
                    {
                        totalPorData.Add(coluna);
                    }
                }
            }

            return totalPorData;
        }

        /// <summary>
        /// Chooses the title format for a due date: daily by default, and month plus year when
        /// VisualizatTotalMes is set. With MostrarMesAtual as well, dates between PrimeiroDia() and
        /// UltimoDia() of the current date stay daily, except dates before the period start, which
        /// return to the month format. So with both options, current-month dates from the start
        /// date on get their own day columns, while other months are summed per month.
        /// </summary>
        private string MontaFormatDataColuna(RelFluxoCaixaRequestModel request, DateTime dataVencimento)
        {
            var formatDataColuna = "dd/MM/yyyy";

            if (request.VisualizatTotalMes)
            {
                formatDataColuna = "MMMM yyyy";

                if (request.MostrarMesAtual)
                {
                    if (dataVencimento >= DateTime.Now.PrimeiroDia() && dataVencimento <= DateTime.Now.UltimoDia())
                    {
                        formatDataColuna = "dd/MM/yyyy";

                        if (dataVencimento < request.DatasPeriodo.DataIncio)
                        {
                            formatDataColuna = "MMMM yyyy";
                        }
                    }
                }
            }

            return formatDataColuna;
        }

        /// <summary>
        /// Builds the grid by walking the layout in order and offering each category to every step;
        /// each step acts only on its own Field. SDO_INI adds the shared start row, and VALR and
        /// VALP process each subcategory as receivable or payable. SDO_FIM then adds the final row
        /// and SDO_ACU computes the accumulated row. Because SDO_FIM and SDO_ACU come last in the
        /// layout, they see the totals gathered from both value categories.
        /// </summary>
        private List<FinFluxoDeCaixaDadosResponseModel> MontaGridVertical(RelFluxoCaixaRequestModel request) {
            var tabela = new List<FinFluxoDeCaixaDadosResponseModel>();
            // The dates are cut to midnight and written back to the request. Later tests, such as
            // the overdue check in MontaSubCategoria, compare full DateTime due dates against
            // DataIncio, and the date-only start is what makes a due date on the start day count
            // as current.
            request.DatasPeriodo.DataIncio = request.DatasPeriodo.DataIncio.Value.Date;
            request.DatasPeriodo.DataFim = request.DatasPeriodo.DataFim.Value.Date;

            string sqlOrigemDados = MontaSQLBase(request);
            // The same list of source rows feeds the column template, the level-2 origin codes of
            // the layout and every accumulation pass that follows.
            var origemDados = DbContext.ObterLista<FinFluxoDeCaixaDadosTabelaModel>(sqlOrigemDados);
            var totalPorData = MontaTotalPorData(request, origemDados);

            var listaDeLinhas = ObtemListaDeLinhas(request, origemDados);

            // Three running rows. linhaSdo and linhaSdoFim start from the column template and are
            // updated by every subcategory. linhaSdoAcu starts with no columns, because
            // ObterLinhaSdoAcu appends one column for each column of linhaSdoFim.
            var linhaSdo = InicializaLinhaPadrao(totalPorData);
            var linhaSdoFim = InicializaLinhaPadrao(totalPorData);
            var linhaSdoAcu = InicializaLinhaPadrao(new List<FinFluxoDeCaixaTabelaDeDadosItemModel>());
            foreach (var categoria in listaDeLinhas)
            {
                MontaSdoIni(ref linhaSdo, categoria, ref tabela);
                // Receivable subcategories run with Tipo R, which makes MontaSubCategoria and
                // MontaTotais add their amounts to the final row. Payable subcategories below use
                // Tipo P, which subtracts them.
                if (categoria.Field == "VALR") {
                    foreach (var subCategoria in categoria.DadosNivel1) {
                        var linhaSubCat = InicializaLinhaPadrao(totalPorData, categoria.Descricao, subCategoria.Descricao);
                        var colunaSubcategoria = InicializaColunaPadrao();

                        var modelUnificado = new FinFluxoCaixaDadosUnificadoModel
                        {
                            OrigemDados = origemDados,
                            SubCategoria = subCategoria,
                            ColunaSubcategoria = colunaSubcategoria,
                            Request = request,
                            Tipo = "R"
                        };
                        MontaDados(modelUnificado, ref linhaSdo, ref linhaSdoFim, ref linhaSubCat, ref tabela, totalPorData);
                    }
                }

                if (categoria.Field == "VALP") {
                    foreach (var subCategoria in categoria.DadosNivel1) {
                        var linhaSubCat = InicializaLinhaPadrao(totalPorData, categoria.Descricao, subCategoria.Descricao);
                        var colunaSubcategoria = InicializaColunaPadrao();

                        if (string.IsNullOrEmpty(subCategoria.Field)) continue;

                        var modelUnificado = new FinFluxoCaixaDadosUnificadoModel
                        {
                            OrigemDados = origemDados,
                            SubCategoria = subCategoria,
                            ColunaSubcategoria = colunaSubcategoria,
                            Request = request,
                            Tipo = "P"
                        };
                        MontaDados(modelUnificado, ref linhaSdo, ref linhaSdoFim, ref linhaSubCat, ref tabela, totalPorData);
                    }
                }

                MontaSdoFim(linhaSdoFim, categoria, ref tabela);
                // MontaSdoAcu receives the same linhaSdoFim that MontaSdoFim just used. By the
                // SDO_ACU category its columns are complete, and only their titles are read to
                // compute the accumulated row.
                MontaSdoAcu(request.DatasPeriodo.DataIncio, origemDados, linhaSdoFim, ref linhaSdoAcu, categoria, ref tabela);
            }
            return tabela;
        }

        /// <summary>
        /// Adds the final balance row only for the SDO_FIM category. Its Total, Vencidas and
        /// columns already hold receivables minus payables, posted by MontaSubCategoria and
        /// MontaTotais.
        /// </summary>
        private void MontaSdoFim(FinFluxoDeCaixaDadosResponseModel linhaSdoFim,
            FinFluxoDeCaixaTabelaLinhaModel categoria,
            ref List<FinFluxoDeCaixaDadosResponseModel> tabela) {
            switch (categoria.Field)
            {
                case "SDO_FIM":
                    {
                        linhaSdoFim.Categoria = categoria.Descricao;
                        tabela.Add(linhaSdoFim);
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills and adds the accumulated row for the SDO_ACU category. Vencidas is reset to zero,
        /// so overdue amounts never appear in this row.
        /// </summary>
        private void MontaSdoAcu(DateTime? dataInicio, List<FinFluxoDeCaixaDadosTabelaModel> origemDados, FinFluxoDeCaixaDadosResponseModel linhaSdoFim, ref FinFluxoDeCaixaDadosResponseModel linhaSdoAcu, FinFluxoDeCaixaTabelaLinhaModel categoria, ref List<FinFluxoDeCaixaDadosResponseModel> tabela)
        {
            switch (categoria.Field)
            {
                case "SDO_ACU":
                    {
                        linhaSdoAcu.Categoria = categoria.Descricao;
                        linhaSdoAcu.Vencidas = 0;
                        ObterLinhaSdoAcu(dataInicio, linhaSdoFim, origemDados, ref linhaSdoAcu);
                        tabela.Add(linhaSdoAcu);
                    }
                    break;
            }
        }

        /// <summary>
        /// Computes a running balance per column directly from the raw rows. For each column title
        /// of linhaSdoFim, every row due from dataInicio up to the date parsed from that title adds
        /// its VALOR if it is a receivable and subtracts it otherwise. Example: a 500 receivable in
        /// the first column and a 200 payable in the second give 500 and 300. Raw VALOR is used,
        /// not MontaValorDaOrigem, so devolutions, payments and rounding are not applied. The local
        /// copy exists because a lambda cannot capture a ref parameter.
        /// </summary>
        private void ObterLinhaSdoAcu(DateTime? dataInicio, FinFluxoDeCaixaDadosResponseModel linhaSdoFim, List<FinFluxoDeCaixaDadosTabelaModel> origemDados, ref FinFluxoDeCaixaDadosResponseModel linhaSdoAcu) {
            var linha = linhaSdoAcu;

            linhaSdoFim.TotalPorData.ForEach(data => {
                decimal valor = 0;

                origemDados.ForEach(dados => {
                    if (dados.DtaVencimento >= dataInicio && dados.DtaVencimento <= data.Titulo.ToDate()) {
                        if (dados.PagarReceber == "R")
                            valor = valor + dados.Valor;
                        else
                            valor = valor - dados.Valor;
                    }

                });

                linha.TotalPorData.Add(new FinFluxoDeCaixaTabelaDeDadosItemModel {
                    Titulo = data.Titulo,
                    Valor = valor
                });
            });

            linhaSdoAcu = linha;
        }
        /// <summary>
        /// Returns the column names accepted for the current direction: TiposValR for R and
        /// TiposValP for P. Any other Tipo gives an empty list, in which case MontaDadosNivel1
        /// matches no row.
        /// </summary>
        private List<string> ObterTiposVAL(FinFluxoCaixaDadosUnificadoModel model) {
            List<string> tiposVAL = new();

            if (model.Tipo == "R")
                tiposVAL = TiposValR(model.Request);
            else if (model.Tipo == "P")
                tiposVAL = TiposValP(model.Request);

            return tiposVAL;
        }
        /// <summary>
        /// Processes one subcategory: level-1 totals first, then one row per level-2 item when the
        /// subcategory has items. Subcategories without a Field are skipped entirely.
        /// </summary>
        private void MontaDados(FinFluxoCaixaDadosUnificadoModel model,
              ref FinFluxoDeCaixaDadosResponseModel linhaSaldoIni,
              ref FinFluxoDeCaixaDadosResponseModel linhaSaldoFim,
              ref FinFluxoDeCaixaDadosResponseModel linhaSubCat,
              ref List<FinFluxoDeCaixaDadosResponseModel> tabela,
              List<FinFluxoDeCaixaTabelaDeDadosItemModel> totalPorData) {
            //Dados Nível 1
            if (!string.IsNullOrEmpty(model.SubCategoria.Field)) {
                MontaDadosNivel1(model, ref linhaSaldoIni, ref linhaSaldoFim, ref linhaSubCat, ref tabela);
                if (!model.SubCategoria.DadosNivel2.IsNullOrEmpty()) {
                    MontaDadosNivel2(model, ref linhaSubCat, ref tabela, totalPorData);//Dados Nível 2
                }
            }
        }

        /// <summary>
        /// Accumulates one subcategory row, plus the running start and final rows, over all source
        /// rows. For each row, MontaSubCategoria either adds the amount to the overdue totals or
        /// gives the column holder a title and value. Only a holder that received a title is posted
        /// by MontaTotais.
        /// </summary>
        private void MontaDadosNivel1(FinFluxoCaixaDadosUnificadoModel model,
            ref FinFluxoDeCaixaDadosResponseModel linhaSaldoIni,
            ref FinFluxoDeCaixaDadosResponseModel linhaSaldoFim,
            ref FinFluxoDeCaixaDadosResponseModel linhaSubCat,
            ref List<FinFluxoDeCaixaDadosResponseModel> tabela) {
            var tiposVal = ObterTiposVAL(model);
            
            foreach (var origens in model.OrigemDados) {
                // A new holder is needed for every row because MontaTotais may append the holder
                // object itself to a row. Reusing one holder would let later rows change figures
                // that were already posted.
                model.ColunaSubcategoria = new FinFluxoDeCaixaTabelaDeDadosItemModel { Titulo = "", Valor = 0 };
                var fieldOrigem = ObtemColunaPorTipoOrigem(model.Request, origens);
                // Find with Contains is a substring test, and any string contains the empty
                // string. A row with an empty column name therefore finds the first listed type,
                // but MontaSubCategoria still requires an exact match with the subcategory Field,
                // so such rows add nothing.
                var montaColuna = tiposVal.Find(tipos => tipos.Contains(fieldOrigem));
                MontaSubCategoria(model, origens, fieldOrigem, ref linhaSubCat, montaColuna, ref linhaSaldoFim);

                if (!model.ColunaSubcategoria.Titulo.IsNullOrEmpty()) {
                    MontaTotais(model, ref linhaSaldoIni, ref linhaSaldoFim, linhaSubCat);
                }
            }

            // SubCategoria is already filled from the description when the row is created. In
            // practice the row is emitted whenever that description is non-empty and the
            // subcategory has no level-2 items; when it has items, only the item rows are shown.
            if (!linhaSubCat.SubCategoria.IsNullOrEmpty() && model.SubCategoria.DadosNivel2.IsNullOrEmpty())
                tabela.Add(linhaSubCat);
        }

        /// <summary>
        /// Emits one row per level-2 item, and each item makes its own full pass over the source
        /// rows.
        /// </summary>
        private void MontaDadosNivel2(FinFluxoCaixaDadosUnificadoModel model,
                ref FinFluxoDeCaixaDadosResponseModel linhaSubCat,
                ref List<FinFluxoDeCaixaDadosResponseModel> tabela,
                List<FinFluxoDeCaixaTabelaDeDadosItemModel> totalPorData) {
            if (!model.SubCategoria.DadosNivel2.IsNullOrEmpty()) {
                foreach (var subCategoriaItem in model.SubCategoria.DadosNivel2) {
                    MontaLinhaNivel2(subCategoriaItem, model, ref linhaSubCat, ref tabela, totalPorData);
                }
            }
        }

        /// <summary>
        /// Builds the row for one origin inside a department subcategory. A source row counts only
        /// when its column equals the parent subcategory's Field exactly and its ORIGEM equals the
        /// item's code; the item's own Field is not consulted. The row is added when at least one
        /// source row matched, which sets Item, or when it carries a positive Total or overdue
        /// amount.
        /// </summary>
        private void MontaLinhaNivel2(FinFluxoDeCaixaLinhaNivel2Model subCategoriaItem,
                                      FinFluxoCaixaDadosUnificadoModel model,
                                      ref FinFluxoDeCaixaDadosResponseModel linhaSubCat,
                                      ref List<FinFluxoDeCaixaDadosResponseModel> tabela,
                                      List<FinFluxoDeCaixaTabelaDeDadosItemModel> totalPorData) {
            var linhaSubCategoriaItem = InicializaLinhaPadrao(totalPorData, linhaSubCat.Categoria, linhaSubCat.SubCategoria);
            
            foreach (var origens in model.OrigemDados) {
                var fieldOrigem = ObtemColunaPorTipoOrigem(model.Request, origens);
                if (model.SubCategoria.Field == fieldOrigem && origens.Origem == subCategoriaItem.Item) {
                    ProcessaItensLinhaNivel2(subCategoriaItem, model, origens, ref linhaSubCategoriaItem);
                }
            }

            if (!linhaSubCategoriaItem.Item.IsNullOrEmpty() || linhaSubCategoriaItem.Total > 0 || linhaSubCategoriaItem.Vencidas > 0) {
                if (tabela.Find(val => val == linhaSubCategoriaItem) == null) {
                    tabela.Add(linhaSubCategoriaItem);
                }
            }
        }

        /// <summary>
        /// Adds one source row to a level-2 row. Amounts due before the period start go to Vencidas
        /// without a sign; later amounts go to the column of the formatted due date, added for
        /// receivables and subtracted for payables. So a 300 payable shows as -300 here, while the
        /// level-1 row shows 300. A title missing from the columns is appended with the unsigned
        /// amount.
        /// </summary>
        private void ProcessaItensLinhaNivel2(FinFluxoDeCaixaLinhaNivel2Model subCategoriaItem,
                                              FinFluxoCaixaDadosUnificadoModel model,
                                              FinFluxoDeCaixaDadosTabelaModel dados,
                                              ref FinFluxoDeCaixaDadosResponseModel linhaSubCategoriaItem) {
            var valorOrigem = MontaValorDaOrigem(model.Request, dados);
            linhaSubCategoriaItem.Item = subCategoriaItem.Descricao;

            if (dados.DtaVencimento.Date < model.Request.DatasPeriodo.DataIncio.GetValueOrDefault().Date) {
                linhaSubCategoriaItem.Vencidas = linhaSubCategoriaItem.Vencidas + valorOrigem;
            } else {
                string formaData = MontaFormatDataColuna(model.Request, dados.DtaVencimento);
                var titulo = dados.DtaVencimento.ToString(formaData, new CultureInfo("pt-BR"));
                int indexTitulo = linhaSubCategoriaItem.TotalPorData.FindIndex(col => col.Titulo == titulo);
                if (indexTitulo >= 0)
                {
                    if (model.Tipo == "P")
                    {
                        var tData = linhaSubCategoriaItem.TotalPorData[indexTitulo];
                        tData.Valor = tData.Valor - valorOrigem;
                    }

                    if (model.Tipo == "R")
                    {
                        var tData = linhaSubCategoriaItem.TotalPorData[indexTitulo];
                        tData.Valor = tData.Valor + valorOrigem;
                    }
                }
                else
                {
                    linhaSubCategoriaItem.TotalPorData.Add(InicializaColunaPadrao(titulo, valorOrigem));
                }
            }
        }

        /// <summary>
        /// Applies one source row to a level-1 subcategory when its column is in the accepted list
        /// and equals the subcategory Field. Rows due before the start go to the subcategory's
        /// Vencidas, and, signed by direction, to the final row's Vencidas. Later rows set the
        /// holder's title and amount for MontaTotais. Example: an overdue 200 payable adds 200 to
        /// the subcategory and -200 to the final row.
        /// </summary>
        private void MontaSubCategoria(FinFluxoCaixaDadosUnificadoModel model,
                                       FinFluxoDeCaixaDadosTabelaModel dados,
                                       string fieldOrigem,
                                       ref FinFluxoDeCaixaDadosResponseModel linhaSubCategoria,
                                       string montaColuna,
                                       ref FinFluxoDeCaixaDadosResponseModel linhaSaldoFinal) {
            if (montaColuna != null) {
                if (fieldOrigem == model.SubCategoria.Field) {
                    var valorOrigem = MontaValorDaOrigem(model.Request, dados);
                    linhaSubCategoria.SubCategoria = model.SubCategoria.Descricao;

                    // DataIncio is already date-only here, so a due date equal to the start day is
                    // treated as current and goes to a column rather than to Vencidas.
                    if (dados.DtaVencimento < model.Request.DatasPeriodo.DataIncio) {
                        linhaSubCategoria.Vencidas += valorOrigem;

                        if (model.Tipo == "P") {
                            linhaSaldoFinal.Vencidas = linhaSaldoFinal.Vencidas - valorOrigem;
                        }
                        if (model.Tipo == "R") {
                            linhaSaldoFinal.Vencidas = linhaSaldoFinal.Vencidas + valorOrigem;
                        }
                    } else {
                        var dtVencimento = MontaFormatDataColuna(model.Request, dados.DtaVencimento);
                        model.ColunaSubcategoria.Titulo = dados.DtaVencimento.ToString(dtVencimento, new CultureInfo("pt-BR"));
                        model.ColunaSubcategoria.Valor = model.ColunaSubcategoria.Valor + valorOrigem;
                    }
                }
            }
        }

        /// <summary>
        /// Posts the holder prepared by MontaSubCategoria, matched by title, to three rows. The
        /// subcategory row and the start row always add it; the final row adds it for receivables
        /// and subtracts it for payables, and the same signed rule applies to the final Total.
        /// Example: a 500 receivable and a 200 payable in one column leave 700 in the start row and
        /// 300 in the final row. When a title is missing from a row, the holder object itself is
        /// appended unsigned.
        /// </summary>
        private void MontaTotais(FinFluxoCaixaDadosUnificadoModel model,
                                 ref FinFluxoDeCaixaDadosResponseModel linhaSaldoInicial,
                                 ref FinFluxoDeCaixaDadosResponseModel linhaSaldoFinal,
                                 FinFluxoDeCaixaDadosResponseModel linhaSubCategoria) {
            int indexSubCat = linhaSubCategoria.TotalPorData.FindIndex(col => col.Titulo == model.ColunaSubcategoria.Titulo);
            if (indexSubCat >= 0) {
                var tSubCat = linhaSubCategoria.TotalPorData[indexSubCat];
                tSubCat.Valor = tSubCat.Valor + model.ColunaSubcategoria.Valor;
            } else {
                linhaSubCategoria.TotalPorData.Add(model.ColunaSubcategoria);
            }

            int indexSaldoIni = linhaSaldoInicial.TotalPorData.FindIndex(col => col.Titulo == model.ColunaSubcategoria.Titulo);
            if (indexSaldoIni >= 0) {
                var tSaldoIni = linhaSaldoInicial.TotalPorData[indexSaldoIni];
                tSaldoIni.Valor = tSaldoIni.Valor + model.ColunaSubcategoria.Valor;
            } else {
                linhaSaldoInicial.TotalPorData.Add(model.ColunaSubcategoria);
            }

            int indexSaldoFinal = linhaSaldoFinal.TotalPorData.FindIndex(col => col.Titulo == model.ColunaSubcategoria.Titulo);
            if (indexSaldoFinal >= 0) {
                if (model.Tipo == "P") {
                    var tFinal = linhaSaldoFinal.TotalPorData[indexSaldoFinal];
                    tFinal.Valor = tFinal.Valor - model.ColunaSubcategoria.Valor;
                }

                if (model.Tipo == "R") {
                    var tFinal = linhaSaldoFinal.TotalPorData[indexSaldoFinal];
                    tFinal.Valor = tFinal.Valor + model.ColunaSubcategoria.Valor;
                }
            } else {
                linhaSaldoFinal.TotalPorData.Add(model.ColunaSubcategoria);
            }

            linhaSubCategoria.Total = linhaSubCategoria.Total + model.ColunaSubcategoria.Valor;

            if (model.Tipo == "P") {
                linhaSaldoFinal.Total = linhaSaldoFinal.Total - model.ColunaSubcategoria.Valor;
            }

            if (model.Tipo == "R") {
                linhaSaldoFinal.Total = linhaSaldoFinal.Total + model.ColunaSubcategoria.Valor;
            }
        }
        
        /// <summary>
        /// Lists the column names a payable subcategory accepts, mirroring MontaListaP. The four
        /// department columns replace VALP_CPAG when MostrarPagarPorDepto is set.
        /// </summary>
        private List<string> TiposValP(RelFluxoCaixaRequestModel request) {
            var tiposVAL = new List<string> { "AD_PAG", "FAB_PAG", "CX_PAG", "BC_PAG", "AJUSTE_P" };

            if (request.MostrarPagarPorDepto) {
                tiposVAL.AddRange(new List<string> { "VALP_VEI", "VALP_OFI", "VALP_PEC", "VALP_OUT" });
            } else {
                tiposVAL.Add("VALP_CPAG");
            }

            // Supplier columns are numbered 01, 02 and so on in request order, the same order
            // MontaSqlFornecedor uses for ORDEM. This runs whenever suppliers are chosen.
            if (!request.Fornecedores.IsNullOrEmpty()) {
                int fornecedorContador = 0;
                foreach (var fornecedor in request.Fornecedores) {
                    fornecedorContador++;
                    tiposVAL.Add($"VALP_F{fornecedorContador:D2}");
                }
            }

            return tiposVAL;
        }

        /// <summary>
        /// Lists the column names a receivable subcategory accepts, mirroring MontaListaR: either
        /// the four VALR department columns or VALR_CREC.
        /// </summary>
        private List<string> TiposValR(RelFluxoCaixaRequestModel request) {
            var tiposVAL = new List<string> { "CHEQ", "AD_REC", "CARTAO", "FAB_REC", "CX_REC", "BC_REC", "AJUSTE_R" };

            if (request.MostrarReceberPorDepto) {
                tiposVAL.AddRange(new List<string> { "VALR_VEI", "VALR_OFI", "VALR_PEC", "VALR_OUT" });
            } else {
                tiposVAL.Add("VALR_CREC");
            }

            return tiposVAL;
        }

        /// <summary>
        /// Computes the bank balances. A missing period, or one missing either date, is replaced by
        /// today for both dates; otherwise both dates are cut to whole days, on the request itself.
        /// Each EmpresasRevendas entry is split on the dot and parts 0 and 1 are read, so it needs
        /// the company.revenue form. Each pair is combined with the banks listed in the request or,
        /// when none are listed, with the banks registered for that pair under the
        /// SelecionaBancosEnum filter.
        /// </summary>
        private FinFluxoDeCaixaSaldosBancoModel ObtemSaldoBanco(RelFluxoCaixaAtualizaSaldosBancosRequestModel request) {

            if ((request.DatasPeriodo == null) || (!request.DatasPeriodo.DataIncio.HasValue || !request.DatasPeriodo.DataFim.HasValue)) {
                request.DatasPeriodo = new DataPeriodoInicioFimModel {
                    DataIncio = DateTime.Now.Date,
                    DataFim = DateTime.Now.Date
                };
            } else {
                request.DatasPeriodo.DataIncio = request.DatasPeriodo.DataIncio?.Date;
                request.DatasPeriodo.DataFim = request.DatasPeriodo.DataFim?.Date;                
            }

            var result = new FinFluxoDeCaixaSaldosBancoModel { SaldoBancos = new List<FinFluxoDeCaixaDadosSaldosBancoModel>(), Total = 0 };

            var bancos = new List<FinBancoIdentificadorModel>();

            for (int x = 0; x < request.EmpresasRevendas.Length; x++) {
                var empresaRevenda = request.EmpresasRevendas[x].Split('.');
                if ((request.Bancos == null) || (request.Bancos.Length == 0))
                {
                    bancos.AddRange(ObtemBancos(new FiltroFinBancoModel
                    {
                        Empresa = empresaRevenda[0].ToInt(),
                        Revenda = empresaRevenda[1].ToInt(),
                        Ativo = RetornaCharAtivoInativoTodos(request.SelecionaBancosEnum)
                    }));
                } else {
                    foreach (var banco in request.Bancos) {
                        bancos.Add(new FinBancoIdentificadorModel {
                            Empresa = empresaRevenda[0].ToInt(),
                            Revenda = empresaRevenda[1].ToInt(),
                            Banco = banco
                        });
                    }
                }
            }
            // Banks are de-duplicated by bank number alone, keeping the first pair seen. The same
            // number under two company or revenue pairs is therefore queried once, and its name is
            // looked up with that first pair.
            var listaBancos = bancos.GroupBy(x => x.Banco).Select(g => g.First()).ToList();

            CalculaTotaisBancos(request, listaBancos, ref result);

            return result;
        }

        /// <summary>
        /// Keeps each bank that TemSaldoBanco accepts, both in the list and in the total. With
        /// Arredondamento, the total adds the balance in thousands through Arredonda, so 4700 adds
        /// 5, while the listed bank balance stays in full units.
        /// </summary>
        private void CalculaTotaisBancos(RelFluxoCaixaAtualizaSaldosBancosRequestModel request, List<FinBancoIdentificadorModel> listaBancos, ref FinFluxoDeCaixaSaldosBancoModel result) {
            foreach (var finBanco in listaBancos) {
                var saldosBanco = ObtemSaldosBanco(finBanco, request);
                if (TemSaldoBanco(saldosBanco))
                {
                    result.SaldoBancos.Add(saldosBanco);
                    if (request.Arredondamento) {
                        result.Total = result.Total + Arredonda(saldosBanco.TotalSaldo.GetValueOrDefault(), 1000);
                    } else {
                        result.Total = result.Total + saldosBanco.TotalSaldo;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a non-null result whose TotalSaldo is set and not zero. Banks with a negative
        /// balance are kept; only zero or missing balances are dropped.
        /// </summary>
        private bool TemSaldoBanco(FinFluxoDeCaixaDadosSaldosBancoModel saldosBanco) {
            return saldosBanco is { TotalSaldo: not null and not 0 };
        }
        /// <summary>
        /// Builds one bank's balance at the period start. It takes the stored balance with the
        /// latest date before DataIncio, optionally net of payables already sent to the bank. It
        /// then adds receivables and subtracts payables of bank-type titles emitted after that
        /// balance date. Company and revenue filters are written twice: with the FSB alias for the
        /// outer query, and unaliased in criteria for the subquery and the titles query.
        /// </summary>
        private FinFluxoDeCaixaDadosSaldosBancoModel ObtemSaldosBanco(FinBancoIdentificadorModel finBanco, RelFluxoCaixaAtualizaSaldosBancosRequestModel request, string tipo = "A") {
            var bancoDeDados = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            var empresasRevendas = MontaListaEmpresasRevendas(request.EmpresasRevendas);

            string criteria = "";
            string sql;

            // tipo defaults to A, and MontaSqlAuxTipo adds a condition only for R. With the
            // default, the titles query therefore has no upper bound on emission date.
            string sqlAuxTipo = MontaSqlAuxTipo(tipo, request, bancoDeDados);

            var empresa = request.Empresa;
            var revenda = request.Revenda;

            sql = MontaSqlSaldos(request);

            sql += @" FB.DES_BANCO Nome
                                   FROM FIN_SALDO_BANCO FSB,
                                       FIN_BANCO FB
                                  WHERE FSB.EMPRESA = FB.EMPRESA
                                   AND FSB.REVENDA = FB.REVENDA
                                   AND FSB.BANCO = FB.BANCO";

            // Without ConsiderarSaldoBancoIndependente, the filter follows the list of
            // company.revenue pairs, or the single revenue (plus the company in the outer query)
            // when the list is empty. With it, only the company is filtered, so stored balances of
            // all its revenues with the same bank and date are summed.
            if (!request.ConsiderarSaldoBancoIndependente) {
                if (!string.IsNullOrEmpty(empresasRevendas)) { 
                    criteria += " AND " + FENLEMEXUtils.SQLEmpresaRevendaFENLEMEXUtils(empresasRevendas, "EMPRESA", "REVENDA");
                    sql += " AND " + FENLEMEXUtils.SQLEmpresaRevendaFENLEMEXUtils(empresasRevendas, "FSB.EMPRESA", "FSB.REVENDA");
                } else {
                    criteria += $" AND REVENDA  =  {revenda}";
                    sql += $" AND FSB.REVENDA  =  {revenda}";
                    sql += $" AND FSB.EMPRESA  =  {empresa}";
                }
            } else {
                criteria += $" AND EMPRESA  =  {empresa}";
                sql += $" AND FSB.EMPRESA  =  {empresa}";
            }

            // The subquery finds, for the row's company, revenue and bank, the latest balance date
            // strictly before DataIncio. A balance stored on the start day itself is therefore not
            // used, and everything after the chosen date is added from the titles query.
            sql += $" AND FSB.DTA_BANCO IN (SELECT max(DTA_BANCO)  \n" +
                                "                                                             FROM FIN_SALDO_BANCO          \n" +
                                $"                                                            WHERE EMPRESA = {empresa}\n" +
                                "                                                              and   FSB.EMPRESA = EMPRESA\n" +
                                "                                                              and   FSB.REVENDA = REVENDA\n" +
                                "                                                              and   FSB.BANCO = BANCO\n" +
                                $"                                                             {criteria} \n" +
                                $"                                                              and   DTA_BANCO <{FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataIncio, bancoDeDados)}\n" +
                                "                                                              GROUP BY BANCO) \n" +
                                $"                                     AND FSB.BANCO = {finBanco.Banco}\n" +
                                $"                                     AND FSB.DTA_BANCO <  {FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataIncio, bancoDeDados)}\n" +
                                $"                                     group  BY FSB.BANCO,FB.DES_BANCO, FSB.DTA_BANCO";


            var result = DbContext.Obter<FinFluxoDeCaixaDadosSaldosBancoModel>(sql);

            if (result != null)
            {
                // With SubtraiValorRemessaPgto, the open payables already sent to the bank are
                // taken off the balance. Otherwise ValorRemessa is set to zero, because
                // MontaSqlSaldos did not select that column.
                if (request.SubtraiValorRemessaPgto)
                {
                    result.TotalSaldo = result.TotalSaldo - result.ValorRemessa;
                }
                else
                {
                    result.ValorRemessa = 0;
                }
            }
            else
            {
                // A bank with no stored balance still gets a zero entry with its name. Its later
                // movements are then added from all dates, because the date filter below then
                // only requires an emission date.
                result = new FinFluxoDeCaixaDadosSaldosBancoModel
                {
                    Banco = finBanco.Banco,
                    DataBanco = null,
                    Nome = new Compartilhado.Modulo.FinBancoModulo().ObterFinBanco(finBanco).DesBanco,
                    TotalSaldo = 0,
                    ValorRemessa = 0,
                };
            }

            // Movements are bank-type (BC) titles that are not cancelled and were emitted strictly
            // after the stored balance date, under the same criteria and bank. They are grouped by
            // direction, so at most two sums return.
            string filtroEmissao = result.DataBanco == null ? "DTA_EMISSAO IS NOT NULL" : "DTA_EMISSAO > " + FENLEMEXUtils.DataPSql(result.DataBanco, bancoDeDados);
            string sqlSaldosTotais = $@"select sum(VAL_TITULO) ValorTotal,
                                  PAGAR_RECEBER PagarReceber
                             from FIN_TITULO
                            where TIPO = 'BC'
                            {criteria} 
                              and BANCO =  {finBanco.Banco}
                              and STATUS <> 'CA'
                              and {filtroEmissao}
                            {sqlAuxTipo}
                             group by PAGAR_RECEBER";

            MontaSaldoBancoTotais(sqlSaldosTotais, ref result);

            return result;
        }

        /// <summary>
        /// Adds each direction's sum to the balance: R adds and any other direction subtracts.
        /// Example: a stored 1000 with 300 received and 450 paid gives 850. A null list from the
        /// query is treated as empty.
        /// </summary>
        private void MontaSaldoBancoTotais(string sqlSaldosTotais, ref FinFluxoDeCaixaDadosSaldosBancoModel saldoBanco) {
            var saldoBancosTotais = DbContext.ObterLista<FinFluxoDeCaixaTotalTitulosModel>(sqlSaldosTotais) ?? new();
            foreach (var saldo in saldoBancosTotais) {
                if (saldo.PagarReceber == "R") {
                    saldoBanco.TotalSaldo = saldoBanco.TotalSaldo + saldo.ValorTotal;
                } else {
                    saldoBanco.TotalSaldo = saldoBanco.TotalSaldo - saldo.ValorTotal;
                }
            }
        }
        /// <summary>
        /// Returns an extra emission-date bound only for tipo R. The bound is strictly before the
        /// start date when the start is not the first day of its month and MostrarSaldoInicial is
        /// set, and up to and including the start otherwise. Any other tipo, or a period without a
        /// start date, adds nothing.
        /// </summary>
        private string MontaSqlAuxTipo(string tipo, RelFluxoCaixaAtualizaSaldosBancosRequestModel request, string bancoDeDados)
        {
            var sqlAuxTipo = "";

            if(request.DatasPeriodo is not { DataIncio: not null } ) {
                return "";
            }

            if (tipo == "R") {
                if (request.DatasPeriodo.DataIncio.Value.Day != 1 && request.MostrarSaldoInicial) {
                    sqlAuxTipo = " and DTA_EMISSAO < " + FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataIncio, bancoDeDados);
                } else {
                    sqlAuxTipo = " and DTA_EMISSAO <= " + FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataIncio, bancoDeDados);
                }
            }

            return sqlAuxTipo;
        }

        /// <summary>
        /// Starts the balance SELECT, which always ends with a comma because the caller appends the
        /// bank name column. With SubtraiValorRemessaPgto it also sums, per stored balance row, the
        /// CP titles in status EM or PP with enviado = 1 for the same company, revenue and bank.
        /// </summary>
        private string MontaSqlSaldos(RelFluxoCaixaAtualizaSaldosBancosRequestModel request)
        {
            var sql = @"SELECT FSB.BANCO Banco,
                                        (FSB.DTA_BANCO) DataBanco,
                                        sum(FSB.VAL_SALDO) TotalSaldo,";

            if (request.SubtraiValorRemessaPgto) {
                sql += @" sum(coalesce((Select sum(VAL_TITULO)
                                     from fin_titulo
                                     where empresa = fsb.empresa
                                       and revenda = fsb.revenda
                                       and status in ('EM', 'PP')
                                       and enviado = 1
                                       and banco   = fsb.banco
                                       and tipo    = 'CP'),0))  ValorRemessa, ";
            }

            return sql;
        }

        /// <summary>
        /// Loads the registered banks for one company and revenue through FinBancoModulo and keeps
        /// only bank, company and revenue for the balance queries.
        /// </summary>
        private List<FinBancoIdentificadorModel> ObtemBancos(FiltroFinBancoModel filtro) {
            return new Compartilhado.Modulo.FinBancoModulo().ObterListaFinBancos(filtro)
                    .Select(banco => new FinBancoIdentificadorModel {
                        Banco = banco.Banco,
                        Empresa = banco.Empresa,
                        Revenda = banco.Revenda
                    }).ToList();
        }

        /// <summary>
        /// Computes the cash-box balances. The period is defaulted or cut to whole days as in
        /// ObtemSaldoBanco, and SaldoCaixas is read as of the period start. Both dates are then
        /// cleared on the request's period object, so the second query has no date bound. Total
        /// sums that second list, which holds each box's latest stored balance regardless of the
        /// period. The period stays cleared after the method returns.
        /// </summary>
        private FinFluxoDeCaixaSaldosCaixaModel ObtemSaldoCaixa(RelFluxoCaixaAtualizaSaldosCaixasRequestModel request) {
            if ((request.DatasPeriodo == null) || (!request.DatasPeriodo.DataIncio.HasValue || !request.DatasPeriodo.DataFim.HasValue))
            {
                request.DatasPeriodo = new DataPeriodoInicioFimModel {
                    DataIncio = DateTime.Now.Date,
                    DataFim = DateTime.Now.Date
                };
            } else {
                request.DatasPeriodo.DataIncio = request.DatasPeriodo.DataIncio?.Date;
                request.DatasPeriodo.DataFim = request.DatasPeriodo.DataFim?.Date;
            }

            var result = new FinFluxoDeCaixaSaldosCaixaModel
            {
                SaldoCaixas = ObtemSaldosCaixa(request),
                Total = 0
            };

            request.DatasPeriodo.DataIncio = null;
            request.DatasPeriodo.DataFim = null;

            var saldoCaixasTotal = new FinFluxoDeCaixaSaldosCaixaModel
            {
                SaldoCaixas = ObtemSaldosCaixa(request),
                Total = 0
            };

            saldoCaixasTotal.SaldoCaixas.ForEach(saldo =>
            {
                result.Total += saldo.ValorSaldo;
            });

            return result;
        }

        /// <summary>
        /// Reads one row per cash box with its stored balance at the latest date. That date is
        /// limited to on or before DataIncio only when both dates are set. Boxes are filtered by
        /// request.Caixas when given, otherwise by company, and the company/revenue filter follows
        /// the list of pairs or the single pair.
        /// </summary>
        private List<FinFluxoDeCaixaDadosSaldosCaixaModel> ObtemSaldosCaixa(RelFluxoCaixaAtualizaSaldosCaixasRequestModel request) {
            var bancoDeDados = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            var empresasRevendas = MontaListaEmpresasRevendas(request.EmpresasRevendas);

            string criteria = "";
            var empresa = request.Empresa;
            var revenda = request.Revenda;

            if (request.DatasPeriodo.DataIncio.HasValue)
            {
                if (request.DatasPeriodo.DataFim.HasValue)
                {
                    criteria = "   AND DTA_SALDO <= " + FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataIncio, bancoDeDados);
                }
            }

            // With ManterSaldoAtualCaixa, the stored balance is carried forward with cash (CX)
            // titles whose accounting date is on or after the balance date: receivables add and
            // payables subtract. For example, a stored 2000 with 500 received and 300 paid gives
            // 2200.
            string colunaValorSaldo = request.ManterSaldoAtualCaixa ? @"       (FSC.VAL_SALDO + COALESCE((SELECT SUM(CASE WHEN T.PAGAR_RECEBER = 'P' THEN T.VAL_TITULO * -1 ELSE T.VAL_TITULO END)
                                                        FROM FIN_TITULO T
                                                       WHERE T.EMPRESA = FSC.EMPRESA
                                                         AND T.REVENDA = FSC.REVENDA
                                                         AND T.DTA_CONTABIL >= FSC.DTA_SALDO
                                                         AND T.TIPO = 'CX'
                                                         AND T.CAIXA = FSC.CAIXA), 0))" : "       FSC.VAL_SALDO";

            var sql = @"SELECT FSC.EMPRESA Empresa,
                                  FSC.REVENDA Revenda,
                                  FSC.CAIXA Caixa,
                                  FSC.DTA_SALDO DataSaldo,
                                  ";

            // With Arredondamento, the division by 1000 and the cast to a whole number happen in
            // SQL. How halves are rounded therefore follows the database, not ArredondaDecimal.
            sql += request.Arredondamento ? @"   CAST(" + colunaValorSaldo + " / 1000 AS NUMERIC(14)) ValorSaldo, " : "   " + colunaValorSaldo + " ValorSaldo, ";
            sql += @" (SELECT DES_CAIXA
                               FROM FIN_CAIXA
                              WHERE EMPRESA = FSC.EMPRESA
                                AND REVENDA = FSC.REVENDA
                                AND CAIXA = FSC.CAIXA ) DesCaixa,
                            FSC.DIA_ENCERRADO DiaEncerrado,
                            FSC.VAL_SALDO_OUTROS ValorSaldoOutros
                            FROM FIN_SALDO_CAIXA FSC";

            if (request.Caixas != null && request.Caixas.Length > 0)
            {
                // Convert.ToInt32 turns each box into a number before it is written into the IN
                // list of the SQL text.
                string listaCaixas = string.Join(",", request.Caixas.Select(caixa => Convert.ToInt32(caixa)));
                sql += " WHERE FSC.CAIXA in(" + listaCaixas + ")";
            } else
            {
                sql += $" WHERE FSC.EMPRESA = {empresa}";
            }

            if (!string.IsNullOrEmpty(empresasRevendas))
            {
                sql += " AND  " + FENLEMEXUtils.SQLEmpresaRevendaFENLEMEXUtils(empresasRevendas, "FSC.EMPRESA", "FSC.REVENDA");
            }
            else
            {
                sql += $@" AND FSC.EMPRESA = {empresa}
                                 AND FSC.REVENDA = {revenda}";
            }

            // The correlated subquery keeps, per revenue and box, only the latest balance date.
            // When criteria is set, it also limits that date to on or before the start.
            sql += @" AND FSC.DTA_SALDO IN (SELECT MAX(DTA_SALDO)
                                                     FROM FIN_SALDO_CAIXA
                                                    WHERE FSC.EMPRESA = EMPRESA
                                                      AND FSC.REVENDA = REVENDA
                                                      AND FSC.CAIXA = CAIXA " + criteria + @"
                                                    GROUP BY REVENDA, CAIXA)
                           ORDER BY FSC.EMPRESA, FSC.REVENDA, FSC.CAIXA";


                return DbContext.ObterLista<FinFluxoDeCaixaDadosSaldosCaixaModel>(sql);
        }

        /// <summary>
        /// Assembles the full source query from fragments built once and reused by every part, so
        /// all parts share the same columns in the same order. The parts are: the main query (ORDEM
        /// 99), the cash-regime union of cash and bank entries (ORDEM 98), and one part per chosen
        /// supplier (ORDEM 1, 2 and so on). The main part excludes the chosen suppliers, so each of
        /// their titles appears only in its own part.
        /// </summary>
        private string MontaSQLBase(RelFluxoCaixaRequestModel request) {
            var bancoDeDados = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
            var strDataBD = "";

            if (DbContext.IsSqlServer()) {
                strDataBD = "CURRENT_TIMESTAMP";
            } else {
                strDataBD = "SYSDATE";
            }

            string sql;
            string sqlFrom = "";
            string sqlWhere;
            string sqlGroupBy = "";
            string sqlData = "";
            string sqlPagamento = "";
            string sqlFiltro = "";
            string sqlDevolucao = "";

            MontaSqlSelect(request, bancoDeDados, strDataBD, ref sqlDevolucao, ref sqlFiltro, ref sqlData, ref sqlPagamento);
            MontaSqlFrom(request, bancoDeDados, ref sqlFrom, ref sqlGroupBy);
            sqlWhere = MontaSqlWhere(request, sqlFiltro);
            sql = MontaSqlCompleto(request, sqlData, sqlDevolucao, sqlPagamento, sqlFrom, sqlWhere, sqlGroupBy);
            sql += MontaSqlUnion(request, sqlDevolucao, bancoDeDados);

            if (!request.Fornecedores.IsNullOrEmpty()) {
                sql += MontaSqlFornecedor(request, sqlData, sqlDevolucao, sqlPagamento, sqlFrom, sqlFiltro, sqlGroupBy);
            }

            // Sorting the whole union by its second column, the row date, is what gives
            // MontaTotalPorData its columns in date order.
            sql += " ORDER BY 2 ";
            return sql;
        }

        /// <summary>
        /// Produces the select fragments for three modes. In the cash regime, rows are dated by
        /// payment and exclude cash, bank and cancelled titles. In the later-payment mode, rows are
        /// open titles due by the end date plus CP titles paid or partly paid with a payment on or
        /// after the start; CP rows with a payment date use it. By default, rows are open titles
        /// (EM, PP, not cash or bank) due by the end date. Outside the cash regime, a receivable's
        /// date is shifted later by DiasConsiderarDisponivel days, for example 2.
        /// </summary>
        private void MontaSqlSelect(RelFluxoCaixaRequestModel request, string bancoDeDados, string strDataBD, ref string sqlDevolucao, ref string sqlFiltro, ref string sqlData, ref string sqlPagamento) {
            if (request.RegimeCaixa || request.ConsiderarPagosPorDataPosterior) {
                if (request.RegimeCaixa) {
                    // In the cash regime devolutions are not deducted, since only amounts actually
                    // paid are counted.
                    sqlDevolucao = @" 0 ValorDevolucao,";

                    sqlFiltro = @" AND FIT.TIPO NOT IN ('CX','BC')
                                   AND FIT.STATUS <> 'CA' ";
                    sqlData += @" TMP.DTA_PAGAMENTO DtaVencimento, ";

                    sqlPagamento += @" coalesce(SUM(TMP.VAL_PAGAMENTO),0) + coalesce(SUM(TMP.VAL_ACRESCIMO),0) - coalesce(SUM(TMP.VAL_DESCONTO),0) ValorPagamento ";
                } else {
                    sqlFiltro += $@"  AND ((FIT.TIPO NOT IN ('CX','BC')
                                AND   FIT.STATUS IN ('EM','PP')
                                AND   FIT.DTA_VENCIMENTO <= {FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataFim, bancoDeDados)})
                                OR   (FIT.TIPO = 'CP')
                                AND   FIT.STATUS IN ('PT','PP')
                                AND   EXISTS ( select 1
                                               from fin_titulo_pagamento ftpag
                                               where fit.empresa   = ftpag.empresa
                                                 and fit.revenda   = ftpag.revenda
                                                 and fit.cliente   = ftpag.cliente
                                                 and fit.tipo      = ftpag.tipo
                                                 and fit.titulo    = ftpag.titulo
                                                 and fit.duplicata = ftpag.duplicata
                                                 and ftpag.dta_pagamento >= {FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataIncio, bancoDeDados)}))";
                    sqlDevolucao = @" case when (FIT.TIPO = 'CP')
                                      then
                                        SUM((T3.VALOR))
                                      else
                                        SUM((T1.VALOR))
                                 end ValorDevolucao, ";

                    sqlPagamento = @" case when (FIT.TIPO = 'CP')
                                          then
                                            SUM((T4.VALOR))
                                          else
                                            SUM((T2.VALOR))
                                     end ValorPagamento ";

                    // The coalesce with the current timestamp makes a missing payment date equal
                    // to it, so only CP rows that have a payment date are dated by it. All other
                    // rows use the due date, shifted for receivables.
                    sqlData = @"  case when (FIT.TIPO = 'CP') and 
                                       (coalesce(TMP.DTA_PAGAMENTO," + strDataBD + @") <>  " + strDataBD + @")
                                    then (TMP.DTA_PAGAMENTO)
                                  else  
                                  case 
                                     when FIT.PAGAR_RECEBER = 'R' 
                                       then FIT.DTA_VENCIMENTO + " + request.DiasConsiderarDisponivel + @" 
                                     else FIT.DTA_VENCIMENTO  
                                  end  
                             end DtaVencimento, ";
                }
            } else {
                sqlFiltro = @" AND FIT.TIPO NOT IN ('CX','BC')
                                AND FIT.STATUS IN ('EM','PP')
                                AND FIT.DTA_VENCIMENTO <= " + FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataFim, bancoDeDados);

                sqlData += $@" case when FIT.PAGAR_RECEBER = 'R' then
                                                FIT.DTA_VENCIMENTO + {request.DiasConsiderarDisponivel}
                                            else
                                                FIT.DTA_VENCIMENTO end DtaVencimento,";
            }

            // In every mode other than the cash regime, ValorDevolucao and ValorPagamento end up
            // as the title's total devolutions and payments. They come from the T1 and T2 joins
            // that MontaSqlFrom adds in that case.
            if (!request.RegimeCaixa) {
                sqlDevolucao = @" SUM((T1.VALOR)) ValorDevolucao, ";
                sqlPagamento = @" SUM((T2.VALOR)) ValorPagamento ";
            }
        }

        /// <summary>
        /// Builds the FROM clause to match MontaSqlSelect; departments and titles are joined later
        /// in the WHERE clause. The cash regime inner-joins payment entries of type BN or EN, dated
        /// inside the period and not linked to another paying title, so only titles with such
        /// payments appear. The later-payment mode left-joins CP payments from the start date on,
        /// plus T3 and T4. Both modes add TMP.DTA_PAGAMENTO to the grouping because it feeds the
        /// date column.
        /// </summary>
        private void MontaSqlFrom(RelFluxoCaixaRequestModel request, string bancoDeDados, ref string sqlFrom, ref string sqlGroupBy) {
            sqlFrom = " from GER_DEPARTAMENTO GED, FIN_TITULO FIT";

            sqlGroupBy = "";

            if (request.RegimeCaixa || request.ConsiderarPagosPorDataPosterior) {
                if (request.RegimeCaixa) {
                    sqlFrom += $@" inner join FIN_TITULO_PAGAMENTO TMP on (FIT.EMPRESA = TMP.EMPRESA)
                                                                and (FIT.REVENDA = TMP.REVENDA)
                                                                and (FIT.TITULO = TMP.TITULO)
                                                                and (FIT.DUPLICATA = TMP.DUPLICATA)
                                                                and (FIT.TIPO = TMP.TIPO)
                                                                and (FIT.CLIENTE = TMP.CLIENTE)
                                                                and (TMP.TIPO_TRANSACAO in ('BN', 'EN'))
                                                                and (TMP.DTA_PAGAMENTO >= {FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataIncio, bancoDeDados)})
                                                                and (TMP.DTA_PAGAMENTO <= {FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataFim, bancoDeDados)})
                                                                and (TMP.EMPRESA_PGTO is NULL)
                                                                and (TMP.REVENDA_PGTO is NULL)
                                                                and (TMP.TITULO_PGTO is NULL)
                                                                and (TMP.DUPLICATA_PGTO is NULL)
                                                                and (TMP.CLIENTE_PGTO is NULL)
                                                                and (TMP.TIPO_PGTO is NULL)";
                } else {
                    sqlFrom += @" left outer join ( select EMPRESA, REVENDA, CLIENTE, TIPO, TITULO, DUPLICATA, DTA_PAGAMENTO
                                                    from FIN_TITULO_PAGAMENTO
                                                    where TIPO = 'CP'
                                                     and dta_pagamento >= " + FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataIncio, bancoDeDados) + @" )
                                                     TMP on (FIT.EMPRESA = TMP.EMPRESA
                                                        and  FIT.REVENDA = TMP.REVENDA
                                                        and  FIT.CLIENTE = TMP.CLIENTE
                                                        and  FIT.TITULO  = TMP.TITULO
                                                        and  FIT.DUPLICATA = TMP.DUPLICATA
                                                        and  FIT.TIPO = TMP.TIPO) ";

                    // T3 and T4 total, per title key, the devolutions and payments dated before
                    // the moment the query is built.
                    sqlFrom += @" left outer join (select duplicata, titulo, tipo, cliente, revenda, empresa, SUM(VAL_DEVOLUCAO) VALOR from fin_devolucao where dta_devolucao < " + FENLEMEXUtils.DataPSql(DateTime.Now, bancoDeDados) + @" Group by empresa, revenda, cliente, tipo, titulo, duplicata) T3 on ( fit.empresa = T3.empresa  and  fit.revenda = T3.revenda  and  fit.cliente = T3.cliente  and  fit.tipo = T3.tipo  and  fit.titulo = T3.titulo  and  fit.duplicata = T3.duplicata) ";
                    sqlFrom += @" left outer join (select duplicata, titulo, tipo, cliente, revenda, empresa, SUM(VAL_PAGAMENTO) VALOR from fin_titulo_pagamento where dta_pagamento < " + FENLEMEXUtils.DataPSql(DateTime.Now, bancoDeDados) + @" Group by empresa, revenda, cliente, tipo, titulo, duplicata) T4 on ( fit.empresa = T4.empresa  and fit.revenda = T4.revenda  and  fit.cliente = T4.cliente  and  fit.tipo = T4.tipo  and  fit.titulo = T4.titulo  and  fit.duplicata = T4.duplicata) ";
                }
                sqlGroupBy += ", TMP.DTA_PAGAMENTO";
            }

            // Outside the cash regime, T1 and T2 each hold one row per title key with all
            // devolutions or payments of that title. Joining them does not repeat a title row
            // inside the outer SUM.
            if (!request.RegimeCaixa) {
                sqlFrom += @" left outer join (select duplicata, titulo,tipo,cliente,revenda,empresa,SUM(VAL_DEVOLUCAO) VALOR from fin_devolucao Group by empresa, revenda, cliente, tipo, titulo, duplicata) T1 on ( fit.empresa = T1.empresa  and  fit.revenda = T1.revenda  and  fit.cliente = T1.cliente  and  fit.tipo = T1.tipo  and  fit.titulo = T1.titulo  and  fit.duplicata = T1.duplicata) ";
                sqlFrom += @" left outer join (select duplicata, titulo,tipo,cliente,revenda,empresa,SUM(VAL_PAGAMENTO) VALOR from fin_titulo_pagamento  Group by empresa, revenda, cliente, tipo, titulo, duplicata) T2 on ( fit.empresa = T2.empresa  and  fit.revenda = T2.revenda  and  fit.cliente = T2.cliente  and  fit.tipo = T2.tipo  and  fit.titulo = T2.titulo  and  fit.duplicata = T2.duplicata) ";
            }
        }

        /// <summary>
        /// Returns the company/revenue condition for FIN_TITULO. The ICMS125 flag is read for the
        /// request's single company and revenue, and decides whether revenue is matched through
        /// REVENDA_COMPROMISSO. The flag is queried on every call, and this method runs once for
        /// the main part, once for the cash union and once per supplier.
        /// </summary>
        private string MontaSqlFornecedorEmpresasRevendas(RelFluxoCaixaRequestModel request) {
            bool utilizaICMS125 = UtilizaICMS125(request.Empresa, request.Revenda);
            var sql = "";
            // A non-empty EmpresasRevendas takes precedence over the single Empresa and Revenda of
            // the request.
            if (request.EmpresasRevendas.Length > 0)
            {
                string empresasRevendas = MontaListaEmpresasRevendas(request.EmpresasRevendas);
                sql += UtilizaICMS(empresasRevendas, utilizaICMS125);
            } else
            {
                if (utilizaICMS125)
                {
                    sql += AplicaRevendaCompromisso("FIT", "", request.Empresa, request.Revenda);
                } else
                {
                    sql += $" AND  FIT.EMPRESA  = {request.Empresa} AND  FIT.REVENDA  = {request.Revenda}";
                }
            }
            return sql;
        }

        /// <summary>
        /// Turns company.revenue entries into a comma-separated list, passing each part through
        /// ToInt. An entry without a dot keeps only its first part. An empty input yields an empty
        /// string, which the balance queries and ObtemDescricaoOrigem take as no list.
        /// </summary>
        private static string MontaListaEmpresasRevendas(IEnumerable<string> empresasRevendas)
        {
            return string.Join(",", empresasRevendas.Select(item =>
            {
                var partes = item.Split('.');
                return partes.Length < 2 ? $"{partes[0].ToInt()}" : $"{partes[0].ToInt()}.{partes[1].ToInt()}";
            }));
        }

        /// <summary>
        /// Adds one union part per chosen supplier, numbered from 1 in request order. That number
        /// becomes ORDEM, which ObterColunaCP turns into VALP_F01, VALP_F02 and so on, matching the
        /// subcategories from ObtemListaDeLinhas and the names from TiposValP. Each part reuses the
        /// select, from and filter fragments and limits FIT.CLIENTE to that supplier.
        /// </summary>
        private string MontaSqlFornecedor(RelFluxoCaixaRequestModel request, string sqlData, string sqlDevolucao, string sqlPagamento, string sqlFrom, string sqlFiltro, string sqlGroupBy) {
            int contador = 0;
            var sql = new System.Text.StringBuilder();

            foreach (var fornecedor in request.Fornecedores) {
                contador++;
                sql.Append($@" union
                                    Select max(cast({contador} as numeric(2))) ORDEM,
                                          {sqlData} 
                                           FIT.TIPO, 
                                           0 ORIGEM, 
                                           FIT.PAGAR_RECEBER PagarReceber, ");

                // Identificacao is selected in every part when either department option is on.
                // This keeps the union's column list aligned with MontaSqlCompleto and
                // MontaSqlUnion.
                if (request.MostrarReceberPorDepto || request.MostrarPagarPorDepto) {
                    sql.Append(" GED.IDENTIFICACAO Identificacao, ");
                } else {
                    sql.Append(" '' Identificacao, ");
                }

                sql.Append($@"  SUM(FIT.VAL_TITULO) VALOR,
                                     {sqlDevolucao}
                                     {sqlPagamento}
                                     {sqlFrom}
                                where GED.EMPRESA = FIT.EMPRESA
                                  and GED.REVENDA = FIT.REVENDA
                                  and GED.DEPARTAMENTO = FIT.DEPARTAMENTO");
              
                sql.Append(MontaSqlFornecedorEmpresasRevendas(request));
                sql.Append(sqlFiltro);

                if (request.Departamento.Length > 0) {
                    var departamentos = string.Join(",", request.Departamento.Select(item => Convert.ToInt32(item)));
                    sql.Append($" and FIT.DEPARTAMENTO IN ({departamentos})");
                }

                if (request.Origem.Length > 0) {
                    var origens = string.Join(",", request.Origem.Select(item => Convert.ToInt32(item)));
                    sql.Append($" and FIT.ORIGEM IN ({origens})");
                }

                sql.Append($" and FIT.CLIENTE = {fornecedor.CodigoFornecedor}");
                sql.Append(RegimeCaixa(request, sqlGroupBy));

                if (request.MostrarReceberPorDepto || request.MostrarPagarPorDepto) {
                    sql.Append(", GED.IDENTIFICACAO");
                }
            }

            return sql.ToString();
        }

        /// <summary>
        /// Returns the GROUP BY clause. In the cash regime FIT.DTA_VENCIMENTO is left out, because
        /// the row date is the payment date, which arrives through sqlGroupBy.
        /// </summary>
        private string RegimeCaixa(RelFluxoCaixaRequestModel request, string sqlGroupBy) {
            return request.RegimeCaixa ? " GROUP BY FIT.TIPO, FIT.ORIGEM, FIT.PAGAR_RECEBER" + sqlGroupBy : " GROUP BY FIT.DTA_VENCIMENTO, FIT.TIPO, FIT.ORIGEM, FIT.PAGAR_RECEBER" + sqlGroupBy;
        }

        /// <summary>
        /// With ICMS125 on, the list condition matches revenue through REVENDA_COMPROMISSO when
        /// that column is set. Otherwise it is the plain company/revenue condition from
        /// FENLEMEXUtils.
        /// </summary>
        private string UtilizaICMS(string strinEmpresasRevendas, bool utilizaICMS125) {
            return utilizaICMS125 ? AplicaRevendaCompromisso("FIT", strinEmpresasRevendas) : " AND " + FENLEMEXUtils.SQLEmpresaRevendaFENLEMEXUtils(strinEmpresasRevendas, "FIT.EMPRESA", "FIT.REVENDA");
        }

        /// <summary>
        /// Joins departments to titles, then appends the company/revenue condition and the mode
        /// filter. It adds the department and origin lists, each value forced to an integer, and
        /// excludes the chosen suppliers, which are reported in their own union parts.
        /// </summary>
        private string MontaSqlWhere(RelFluxoCaixaRequestModel request, string sqlFiltro) {
            var sqlWhere = @" where GED.EMPRESA = FIT.EMPRESA
                             and GED.REVENDA = FIT.REVENDA
                             and GED.DEPARTAMENTO = FIT.DEPARTAMENTO";

            sqlWhere += MontaSqlFornecedorEmpresasRevendas(request);
            sqlWhere += sqlFiltro;

            if (request.Departamento.Length > 0) {
                var strinDepartamentos = string.Join(",", request.Departamento.Select(item => Convert.ToInt32(item)));
                sqlWhere += " and FIT.DEPARTAMENTO IN ("+strinDepartamentos+")";
            }

            if (request.Origem.Length > 0)
            {
                var strinOrigens = string.Join(",", request.Origem.Select(item => Convert.ToInt32(item)));
                sqlWhere += " and FIT.ORIGEM IN (" + strinOrigens + ")";
            }

            if (!request.Fornecedores.IsNullOrEmpty() && request.Fornecedores.Length > 0) {
                var fornecedores = string.Join(",", request.Fornecedores.Select(item => item.CodigoFornecedor));
                sqlWhere += " and FIT.CLIENTE not in (" + fornecedores +")";
            }

            return sqlWhere;
        }

        /// <summary>
        /// Main part of the query, with ORDEM fixed at 99 so ObterColunaCP never treats its rows as
        /// supplier rows. Its columns must stay in the same order as in the union parts: ORDEM,
        /// date, TIPO, ORIGEM, PagarReceber, Identificacao, VALOR, ValorDevolucao, ValorPagamento.
        /// </summary>
        private string MontaSqlCompleto(RelFluxoCaixaRequestModel request, string sqlData, string sqlDevolucao, string sqlPagamento, string sqlFrom, string sqlWhere, string sqlGroupBy) {
            string sql = @" Select max(cast('99' as numeric(2))) ORDEM,
                                     " + sqlData + @"  
                                     FIT.TIPO, 
                                     FIT.ORIGEM,
                                     FIT.PAGAR_RECEBER PagarReceber,";

            if (request.MostrarReceberPorDepto || request.MostrarPagarPorDepto)
                sql += " GED.IDENTIFICACAO Identificacao, ";
            else
                sql += " '' Identificacao, ";

            sql += $@" SUM(FIT.VAL_TITULO) VALOR, 
                           {sqlDevolucao}
                           {sqlPagamento}
                           {sqlFrom}";
            sql += sqlWhere;
            sql += RegimeCaixa(request, sqlGroupBy);

            if (request.MostrarReceberPorDepto || request.MostrarPagarPorDepto)
            {
                sql += ", GED.IDENTIFICACAO";
            }

            return sql;
        }

        /// <summary>
        /// Only in the cash regime, adds cash (CX) and bank (BC) entries emitted within the period.
        /// They must have no cheque or bordero number, not be cancelled, and have no payment,
        /// cheque devolution or history record. ValorPagamento is the full title value, so
        /// MontaValorDaOrigem counts the whole entry, and the row date is the emission date. ORDEM
        /// 98 keeps these rows outside the supplier range.
        /// </summary>
        private string MontaSqlUnion(RelFluxoCaixaRequestModel request, string sqlDevolucao, string bancoDeDados) {
            string sql = "";

            if (request.RegimeCaixa) {
                sql = @" union
                                 Select max(cast('98' as numeric(2))) ORDEM,
                                        FIT.DTA_EMISSAO DtaVencimento,
                                        FIT.TIPO,
                                        FIT.ORIGEM,
                                        FIT.PAGAR_RECEBER PagarReceber, ";

                if (request.MostrarReceberPorDepto || request.MostrarPagarPorDepto)
                {
                    sql += " GED.IDENTIFICACAO Identificacao, ";
                }
                else
                    sql += " '' Identificacao, ";

                sql += @" SUM(FIT.VAL_TITULO) VALOR,
                             " + sqlDevolucao + @"
                              SUM(FIT.VAL_TITULO) ValorPagamento
                        from GER_DEPARTAMENTO GED,
                              FIN_TITULO FIT
                         where GED.EMPRESA = FIT.EMPRESA
                          and GED.REVENDA = FIT.REVENDA
                          and GED.DEPARTAMENTO = FIT.DEPARTAMENTO ";

                sql += MontaSqlFornecedorEmpresasRevendas(request);

                sql += $@" AND FIT.TIPO IN ('CX','BC') 
                          AND FIT.DTA_EMISSAO >= {FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataIncio, bancoDeDados)}
                          AND FIT.DTA_EMISSAO <= {FENLEMEXUtils.DataPSql(request.DatasPeriodo.DataFim, bancoDeDados)}
                          AND (FIT.NUMERO_CHEQUE IS NULL OR FIT.NUMERO_CHEQUE = 0)
                          AND (FIT.NUMERO_BORDERO IS NULL OR FIT.NUMERO_BORDERO = 0)
                          AND FIT.STATUS <> 'CA'
                          AND NOT EXISTS (select 1
                                            from fin_titulo_pagamento
                                           where fit.empresa   = empresa
                                             and fit.revenda   = revenda
                                             and FIT.TITULO = TITULO
                                             and FIT.DUPLICATA = DUPLICATA
                                             and FIT.CLIENTE = CLIENTE
                                             and FIT.TIPO = TIPO
                                             and fit.operacao  = operacao)
                          AND NOT EXISTS (select 1
                                            from fin_devolucao_cheque
                                           where fit.empresa   = empresa
                                             and fit.revenda   = revenda
                                             and fit.operacao  = operacao)
                          AND NOT EXISTS (select 1
                                            from FIN_HISTORICO_TITULO
                                           where FIT.REVENDA   = REVENDA
                                             and FIT.EMPRESA   = EMPRESA
                                             and FIT.TITULO    = TITULO
                                             and FIT.DUPLICATA = DUPLICATA
                                             and FIT.CLIENTE = CLIENTE
                                             and FIT.TIPO = TIPO ) ";

                if (request.Departamento.Length > 0) {
                    var strinDepartamentos = string.Join(",", request.Departamento.Select(item => Convert.ToInt32(item)));
                    sql += " and FIT.DEPARTAMENTO IN (" + strinDepartamentos + ")";
                }

                if (request.Origem.Length > 0) {
                    var strinOrigens = string.Join(",", request.Origem.Select(item => Convert.ToInt32(item)));
                    sql += " and FIT.ORIGEM IN (" + strinOrigens + ")";
                }

                // Groups by emission date instead of due date, matching the date column selected
                // for this part.
                sql += " GROUP BY FIT.TIPO, FIT.ORIGEM, FIT.PAGAR_RECEBER, FIT.DTA_EMISSAO ";

                if (request.MostrarReceberPorDepto || request.MostrarPagarPorDepto)
                    sql += ", GED.IDENTIFICACAO";
            }
            return sql;
        }
        /// <summary>
        /// Reads the revenue's UTILIZA_ICMS125_SP flag through bound parameters. Only the exact
        /// value S turns the flag on.
        /// </summary>
        private bool UtilizaICMS125(int empresa, int revenda)
        {
            bool utilizaICMS125 = false;

            var sql = " SELECT UTILIZA_ICMS125_SP FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            utilizaICMS125 = DbContext.Obter<string>(sql, new { empresa, revenda}) == "S";

            return utilizaICMS125;
        }

        /// <summary>
        /// Builds a company/revenue condition that matches revenue as COALESCE(REVENDA_COMPROMISSO,
        /// REVENDA). Passing empresa and revenda as 0 selects the list form, which rewrites the
        /// helper's output by replacing the text "and ALIAS.REVENDA". Because string.Replace is
        /// case-sensitive, that rewrite only happens when the helper writes this text in exactly
        /// that case.
        /// </summary>
        public string AplicaRevendaCompromisso(string alias, string empresasRevendas, int empresa = 0, int revenda = 0)
        {
            var sqlEmpresaRevenda = "";

            if (empresa == 0 && revenda == 0)
            {
                sqlEmpresaRevenda = " AND " + FENLEMEXUtils.SQLEmpresaRevendaFENLEMEXUtils(empresasRevendas, alias + ".EMPRESA", alias + ".REVENDA");
                sqlEmpresaRevenda = sqlEmpresaRevenda.Replace("and " + alias + ".REVENDA", $"and COALESCE({alias}.REVENDA_COMPROMISSO, {alias}.REVENDA) ");
            } else
            {
                sqlEmpresaRevenda = $" AND {alias}.EMPRESA = {empresa} AND COALESCE({alias}.REVENDA_COMPROMISSO, {alias}.REVENDA) = {revenda}";
            }

            return sqlEmpresaRevenda;
        }

        /// <summary>
        /// Maps the bank selection to the active flag passed to the bank filter: S for active, N
        /// for inactive and T for all. Any value not listed also gives T.
        /// </summary>
        private char RetornaCharAtivoInativoTodos(EnumAtivoInativoTodos selecionaBancosEnum)
        {
            switch (selecionaBancosEnum)
            {
                case EnumAtivoInativoTodos.Ativo:
                    return 'S';
                case EnumAtivoInativoTodos.Inativo:
                    return 'N';
                case EnumAtivoInativoTodos.Todos:
                    return 'T';
                default:
                    return 'T';
            }
        }

        /// <summary>
        /// Returns one description for an origin code, limited to the list of pairs or to the
        /// single company and revenue. max() picks a single value when several companies define the
        /// same code. This runs one query per level-2 item.
        /// </summary>
        private string ObtemDescricaoOrigem(int origem, string empresaRevenda, int empresa, int revenda)
        {
            var sql = @"select max(DES_ORIGEM)
                            from FIN_ORIGEM 
                            where ORIGEM = :origem";

            if (!empresaRevenda.IsNullOrEmpty())
            {
                sql += " and " + FENLEMEXUtils.SQLEmpresaRevendaFENLEMEXUtils(empresaRevenda, "EMPRESA", "REVENDA") + " ";
            } else
            {
                sql += @" and EMPRESA = :empresa
                          and REVENDA = :revenda ";
            }

            return DbContext.Obter<string>(sql, new { origem, empresa, revenda });
        }

        /// <summary>
        /// Collects the distinct origin codes seen under each department, using the department part
        /// of each row's column name, to build level-2 items. This method and
        /// MontaOrigemDadosBasePag both scan every row, so a code found on a row of the other
        /// direction still gets an item. MontaLinhaNivel2 then emits that item's row only when some
        /// row with the exact subcategory column matches it.
        /// </summary>
        private void MontaOrigemDadosBaseRec(RelFluxoCaixaRequestModel request, List<FinFluxoDeCaixaDadosTabelaModel> origemDados, ref List<int> origemRecVei, ref List<int> origemRecOfi, ref List<int> origemRecPec, ref List<int> origemRecOut)
        {
            foreach (var origem in origemDados)
            {
                string fieldOrigem = ObtemColunaPorTipoOrigem(request, origem);
                if (fieldOrigem.Contains("VEI") && !origemRecVei.Contains(origem.Origem)) {
                    origemRecVei.Add(origem.Origem);
                } else if (fieldOrigem.Contains("OFI") && !origemRecOfi.Contains(origem.Origem)) {
                    origemRecOfi.Add(origem.Origem);
                } else if (fieldOrigem.Contains("PEC") && !origemRecPec.Contains(origem.Origem)) {
                    origemRecPec.Add(origem.Origem);
                } else if (fieldOrigem.Contains("OUT") && !origemRecOut.Contains(origem.Origem)) {
                    origemRecOut.Add(origem.Origem);
                }
            }

        }

        private void MontaOrigemDadosBasePag(RelFluxoCaixaRequestModel request, List<FinFluxoDeCaixaDadosTabelaModel> origemDados, ref List<int> origemPagVei, ref List<int> origemPagOfi, ref List<int> origemPagPec, ref List<int> origemPagOut)
        {

            foreach (var origem in origemDados) {
                string fieldOrigem = ObtemColunaPorTipoOrigem(request, origem);
                if (fieldOrigem.Contains("VEI") && !origemPagVei.Contains(origem.Origem)) {
                    origemPagVei.Add(origem.Origem);
                } else if (fieldOrigem.Contains("OFI") && !origemPagOfi.Contains(origem.Origem)) {
                    origemPagOfi.Add(origem.Origem);
                } else if (fieldOrigem.Contains("PEC") && !origemPagPec.Contains(origem.Origem)) {
                    origemPagPec.Add(origem.Origem);
                } else if (fieldOrigem.Contains("OUT") && !origemPagOut.Contains(origem.Origem)) {
                    origemPagOut.Add(origem.Origem);
                }
            }
        }


        /// <summary>
        /// Cria a lista de linhas que serão exibidos no relatório.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="origemDados">Dados que serão utilizados para criar as informacoes de Departamento Veiculo e Pecas</param>
        /// <returns></returns>
        private List<FinFluxoDeCaixaTabelaLinhaModel> ObtemListaDeLinhas(RelFluxoCaixaRequestModel request, List<FinFluxoDeCaixaDadosTabelaModel> origemDados) {
            // The order of the returned layout drives MontaGridVertical: optional start balance,
            // receivables, payables, final balance, then accumulated balance. Each subcategory
            // Field must equal a name produced by ObtemColunaPorTipoOrigem and be listed in
            // TiposValR or TiposValP; otherwise it collects nothing.
            var result = new List<FinFluxoDeCaixaTabelaLinhaModel>();
            var strEmpresasRevendas = MontaListaEmpresasRevendas(request.EmpresasRevendas);

            List<int> origemRecVei = new List<int>(),
                origemRecOfi = new List<int>(),
                origemRecPec = new List<int>(),
                origemRecOut = new List<int>(),
                origemPagVei = new List<int>(),
                origemPagOfi = new List<int>(),
                origemPagPec = new List<int>(),
                origemPagOut = new List<int>();

            MontaOrigemDadosBaseRec(request, origemDados, ref origemRecVei, ref origemRecOfi, ref origemRecPec, ref origemRecOut);

            MontaOrigemDadosBasePag(request, origemDados, ref origemPagVei, ref origemPagOfi, ref origemPagPec, ref origemPagOut);

            // The adjustment label defaults to Ajuste and names both adjustment lines. The same
            // variable is reused further down for the accumulated-balance label.
            var labelAjuste = request.TextoLinhaAjuste.IsNullOrEmpty() ? "Ajuste" : request.TextoLinhaAjuste;

            #region SALDOS ANTERIORES (INICIAIS)
     
            if (request.MostrarSaldoInicial) {
                result.Add(new FinFluxoDeCaixaTabelaLinhaModel {
                    Field = "SDO_INI",
                    Descricao = "Saldo inicial",
                    DadosNivel1 = new()
                });
            }
            #endregion

            #region VALORES A RECEBER (RECEITAS)

            var valoresReceber = new FinFluxoDeCaixaTabelaLinhaModel {
                Field = "VALR",
                Descricao = "Valores a Receber",
                DadosNivel1 = new()
            };

            result.Add(valoresReceber);

            if (request.MostrarLinhaAjuste)
            {
                valoresReceber.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model
                {
                    Field = "AJUSTE_R",
                    Descricao = labelAjuste + " a Receber",
                    DadosNivel2 = new()
                });
            }

            MontaListaR(request,strEmpresasRevendas, origemRecVei, origemRecOfi, origemRecPec, origemRecOut, valoresReceber);

            valoresReceber.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
            {
                Field = "CHEQ",
                Descricao = "Cheque Pré"
            });

            valoresReceber.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
            {
                Field = "AD_REC",
                Descricao = "Adiantamentos"
            });

            valoresReceber.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
            {
                Field = "CARTAO",
                Descricao = "Cartão de Crédito"
            });

            valoresReceber.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
            {
                Field = "FAB_REC",
                Descricao = "Fábrica"
            });

            // Cash and bank entry lines exist only in the cash regime, the only mode whose query
            // returns CX and BC rows.
            if (request.RegimeCaixa)
            {
                valoresReceber.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "CX_REC",
                    Descricao = "Caixa(+)"
                });

                valoresReceber.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "BC_REC",
                    Descricao = "Banco(+)"
                });
            }
            #endregion

            #region VALORES A PAGAR (DESPESAS)

            var valoresPagar = new FinFluxoDeCaixaTabelaLinhaModel
            {
                Field = "VALP",
                Descricao = "Valores a Pagar",
                DadosNivel1 = new List<FinFluxoDeCaixaLinhaNivel1Model>()
            };

            result.Add(valoresPagar);

            if (request.MostrarLinhaAjuste)
            {
                valoresPagar.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "AJUSTE_P",
                    Descricao = labelAjuste + " a Pagar"
                });
            }

            // Department or single payable lines come before the supplier lines. The supplier
            // Field numbering must follow the same counter as MontaSqlFornecedor and TiposValP, so
            // the same supplier gets the same number everywhere.
            MontaListaP(request, strEmpresasRevendas, origemPagVei, origemPagOfi, origemPagPec, origemPagOut, valoresPagar);
            //TODOS FORNECEDORES
            if (!request.Fornecedores.IsNullOrEmpty())
            {
                int fornecedorContador = 0;
                foreach (var fornecedor in request.Fornecedores)
                {
                    fornecedorContador += 1;
                    valoresPagar.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
                    {
                        Field = $"VALP_F{fornecedorContador:D2}",
                        Descricao = fornecedor.NomeFornecedor
                    });
                }
            }

            valoresPagar.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
            {
                Field = "AD_PAG",
                Descricao = "Adiantamentos"
            });

            valoresPagar.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
            {
                Field = "FAB_PAG",
                Descricao = "Fábrica"
            });

            if (request.RegimeCaixa)
            {
                valoresPagar.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "CX_PAG",
                    Descricao = "Caixa(-)"
                });

                valoresPagar.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "BC_PAG",
                    Descricao = "Banco(-)"
                });
            }
            #endregion
            #region SALDOS POSTERIORES (FINAIS)
            result.Add(new FinFluxoDeCaixaTabelaLinhaModel
            {
                Field = "SDO_FIM",
                Descricao = "Saldo",
                DadosNivel1 = new()
            });

            labelAjuste = "Saldo Acumulado";
            // The label is chosen from SomaSaldoCaixa and SomaSaldoBanco, with one text for both
            // options, one for each option alone, and a plain label for neither.
            if (request.SomaSaldoCaixa && request.SomaSaldoBanco) {
                labelAjuste = "Saldo Acum. c/Caixa/Banco";
            } else {
                if (request.SomaSaldoCaixa) {
                    labelAjuste = "Saldo Acum. c/Caixa";
                } else if (request.SomaSaldoBanco) {
                    labelAjuste = "Saldo Acum. c/Banco";
                }
            }

            result.Add(new FinFluxoDeCaixaTabelaLinhaModel()
            {
                Field = "SDO_ACU",
                Descricao = labelAjuste,
                DadosNivel1 = new()
            });

            #endregion

            return result;

        }

        /// <summary>
        /// Adds the payable subcategories. When MostrarPagarPorDepto is set, four department lines
        /// with level-2 lists are added, and MostrarPagarOrigensDepto fills them per collected
        /// origin code; otherwise one VALP_CPAG line is added. The level-2 Field values ending in
        /// an underscore are not used for matching, because MontaLinhaNivel2 matches on the parent
        /// Field and the Item code.
        /// </summary>
        private void MontaListaP(RelFluxoCaixaRequestModel request, string strEmpresasRevendas, List<int> origemPagVei, List<int> origemPagOfi, List<int> origemPagPec, List<int> origemPagOut, FinFluxoDeCaixaTabelaLinhaModel valoresPagar)
        {
            if (request.MostrarPagarPorDepto)
            {
                var veiculos = new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "VALP_VEI",
                    Descricao = "Veículos",
                    DadosNivel2 = new List<FinFluxoDeCaixaLinhaNivel2Model>()
                };
                valoresPagar.DadosNivel1.Add(veiculos);

                var oficina = new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "VALP_OFI",
                    Descricao = "Oficina",
                    DadosNivel2 = new List<FinFluxoDeCaixaLinhaNivel2Model>()
                };
                valoresPagar.DadosNivel1.Add(oficina);

                var pecas = new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "VALP_PEC",
                    Descricao = "Peças",
                    DadosNivel2 = new List<FinFluxoDeCaixaLinhaNivel2Model>()
                };
                valoresPagar.DadosNivel1.Add(pecas);

                var outros = new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "VALP_OUT",
                    Descricao = "Outros",
                    DadosNivel2 = new List<FinFluxoDeCaixaLinhaNivel2Model>()
                };
                valoresPagar.DadosNivel1.Add(outros);

                // Each item's description comes from a separate ObtemDescricaoOrigem query, so
                // many origins mean many database round trips.
                if (request.MostrarPagarOrigensDepto)
                {
                    origemPagVei.ForEach(item =>
                    {
                        veiculos.DadosNivel2.Add(new FinFluxoDeCaixaLinhaNivel2Model()
                        {
                            Item = item,
                            Field = "VALP_VEI_",
                            Descricao = ObtemDescricaoOrigem(item, strEmpresasRevendas, request.Empresa, request.Revenda)
                        });
                    });

                    origemPagOfi.ForEach(item =>
                    {
                        oficina.DadosNivel2.Add(new FinFluxoDeCaixaLinhaNivel2Model()
                        {
                            Item = item,
                            Field = "VALP_OFI_",
                            Descricao = ObtemDescricaoOrigem(item, strEmpresasRevendas, request.Empresa, request.Revenda)
                        });
                    });

                    origemPagPec.ForEach(item =>
                    {
                        pecas.DadosNivel2.Add(new FinFluxoDeCaixaLinhaNivel2Model()
                        {
                            Item = item,
                            Field = "VALP_PEC_",
                            Descricao = ObtemDescricaoOrigem(item, strEmpresasRevendas, request.Empresa, request.Revenda)
                        });
                    });

                    origemPagOut.ForEach(item =>
                    {
                        outros.DadosNivel2.Add(new FinFluxoDeCaixaLinhaNivel2Model()
                        {
                            Item = item,
                            Field = "VALP_OUT_",
                            Descricao = ObtemDescricaoOrigem(item, strEmpresasRevendas, request.Empresa, request.Revenda)
                        });
                    });
                }
            }
            else {
                valoresPagar.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "VALP_CPAG",
                    Descricao = "Contas a Pagar"
                });
            }
        }

        /// <summary>
        /// Receivable counterpart of MontaListaP, using VALR_ names and the MostrarReceberPorDepto
        /// and MostrarReceberOrigensDepto options. Without the department option a single VALR_CREC
        /// line is added.
        /// </summary>
        private void MontaListaR(RelFluxoCaixaRequestModel request, string strEmpresasRevendas, List<int> origemRecVei, List<int> origemRecOfi, List<int> origemRecPec, List<int> origemRecOut, FinFluxoDeCaixaTabelaLinhaModel valoresReceber) {

            if (request.MostrarReceberPorDepto) {
                var veiculos = new FinFluxoDeCaixaLinhaNivel1Model() {
                    Field = "VALR_VEI",
                    Descricao = "Veículos",
                    DadosNivel2 = new List<FinFluxoDeCaixaLinhaNivel2Model>()
                };
                valoresReceber.DadosNivel1.Add(veiculos);

                var oficina = new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "VALR_OFI",
                    Descricao = "Oficina",
                    DadosNivel2 = new List<FinFluxoDeCaixaLinhaNivel2Model>()
                };
                valoresReceber.DadosNivel1.Add(oficina);

                var pecas = new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "VALR_PEC",
                    Descricao = "Peças",
                    DadosNivel2 = new List<FinFluxoDeCaixaLinhaNivel2Model>()
                };
                valoresReceber.DadosNivel1.Add(pecas);

                var outros = new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "VALR_OUT",
                    Descricao = "Outros",
                    DadosNivel2 = new List<FinFluxoDeCaixaLinhaNivel2Model>()
                };
                valoresReceber.DadosNivel1.Add(outros);

                if (request.MostrarReceberOrigensDepto)
                {
                    origemRecVei.ForEach(item =>
                    {
                        veiculos.DadosNivel2.Add(new FinFluxoDeCaixaLinhaNivel2Model()
                        {
                            Item = item,
                            Field = "VALR_VEI_",
                            Descricao = ObtemDescricaoOrigem(item, strEmpresasRevendas, request.Empresa, request.Revenda)
                        });
                    });

                    origemRecOfi.ForEach(item =>
                    {
                        oficina.DadosNivel2.Add(new FinFluxoDeCaixaLinhaNivel2Model()
                        {
                            Item = item,
                            Field = "VALR_OFI_",
                            Descricao = ObtemDescricaoOrigem(item, strEmpresasRevendas, request.Empresa, request.Revenda)
                        });
                    });

                    origemRecPec.ForEach(item =>
                    {
                        pecas.DadosNivel2.Add(new FinFluxoDeCaixaLinhaNivel2Model()
                        {
                            Item = item,
                            Field = "VALR_PEC_",
                            Descricao = ObtemDescricaoOrigem(item, strEmpresasRevendas, request.Empresa, request.Revenda)
                        });
                    });

                    origemRecOut.ForEach(item =>
                    {
                        outros.DadosNivel2.Add(new FinFluxoDeCaixaLinhaNivel2Model()
                        {
                            Item = item,
                            Field = "VALR_OUT_",
                            Descricao = ObtemDescricaoOrigem(item, strEmpresasRevendas, request.Empresa, request.Revenda)
                        });
                    });
                }
            }
            else
            {
                valoresReceber.DadosNivel1.Add(new FinFluxoDeCaixaLinhaNivel1Model()
                {
                    Field = "VALR_CREC",
                    Descricao = "Contas a Receber"
                });
            }
        }
    }
}
