/*
 * Joins the parts counter (balcão) to billing. It searches stock items and fills each result row
 * with cost, policy prices, IPI, a colour code and a photo. It sends a confirmed attendance to the
 * cashier (frente de caixa) or to expedition, imports an electronic parts catalogue into an
 * attendance, and reports an item's monthly stock balance and movements. Both searches build their
 * SQL through the SelPecaPaiModulo passed in and then share the same fill and photo steps. Most
 * methods read or update the PEC_PECA_BALCAO lines keyed by empresa, revenda and contact.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Model;
using MelveLin.Pecas.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Atendimentos;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    /// <summary>
    /// Most work goes through the static Conexao.GetInstance helper and through other modules
    /// created per call. Only CriaAdjudicacaoImpostos, AtualizaFormaContato and IsItemInventario
    /// use the DbContext handed to the constructor. Conditions the user must correct are thrown as
    /// BeltaroException carrying CodigoStatusWarning.
    /// </summary>
    public class CompartilhadoPecasFaturamentoModulo : BaseModulo, ICompartilhadoPecasFaturamentoModulo
    {
        /// <summary>
        /// Set only by the third constructor; the other two leave it null. Only
        /// ImportaCatalogoEletronicoDePecas reads it, handing it to the AtendimentoBalcaoModulo
        /// that records the imported items.
        /// </summary>
        private readonly IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo;
        /// <summary>
        /// Status attached to the BeltaroExceptions this class throws for a condition the user must
        /// correct: no filter, missing function, no cashier, third-party stock or too many items.
        /// </summary>
        public const int CodigoStatusWarning = 412;
        public const int CodigoErroDoFront = 503;
        /// <summary>
        /// One photo module per instance, reused for every row of every search this instance runs.
        /// </summary>
        private readonly PecFotoImagemModulo pecFotoImagemModulo = new PecFotoImagemModulo();

        /// <summary>
        /// Chains to the context constructor with null, so the context choice falls to BaseModulo
        /// and the promo alteration module stays unset.
        /// </summary>
        public CompartilhadoPecasFaturamentoModulo() : this(null) { }

        public CompartilhadoPecasFaturamentoModulo(Infra.Interfaces.IMelveLinDbContext _dbContext) : base(_dbContext) { }

        /// <summary>
        /// The only constructor that supplies the promo alteration module; the context stays
        /// optional and defaults to null.
        /// </summary>
        public CompartilhadoPecasFaturamentoModulo(IBeltaroPromoMotorAlteraOpcaoModulo beltaroPromoMotorAlteraOpcaoModulo, Infra.Interfaces.IMelveLinDbContext _dbContext = null) : base(_dbContext)
        {
            this.beltaroPromoMotorAlteraOpcaoModulo = beltaroPromoMotorAlteraOpcaoModulo;
        }

        /// <summary>
        /// Cria os registros do PecAdjudicacaoImpostos e confere se tem divergencias de adjudicacao:
        /// each item of the return gets a row with the entry note it goes back against, the ICMS
        /// withheld on it and the transactions of the two adjudication notes; an item with no entry
        /// note or no ICMS withheld is a divergence and is named in the message returned.
        /// </summary>
        public string CriaAdjudicacaoImpostos(CriaAdjudicacaoImpostosRequest request)
        {
            // One anonymous object binds both statements below. The divergence query refers only
            // to Empresa, Revenda and Contato, so Cliente, the two transaction types,
            // DataProcessamento and Usuario matter only to the insert.
            var parametros = new
            {
                request.Empresa,
                request.Revenda,
                request.Contato,
                request.Cliente,
                request.Usuario,
                request.TipoTransacaoNota1,
                request.TipoTransacaoNota2,
                // A processing date the caller leaves out is today's.
                DataProcessamento = request.DataProcessamento ?? DateTime.Now.Date
            };

            // Copies every counter line of the contact into the adjudication table in one
            // statement. The contact column comes from ATENDE_BALCAO, while the client and both
            // transaction types come from the request. The entry-note reference, ICMS withheld and
            // FCP ST are taken from the line as they stand, so a line with no entry note is still
            // copied and is only reported by the query below.
            DbContext.Execute(@"INSERT INTO PEC_ADJUDICACAO_IMPOSTOS
                                    (EMPRESA, REVENDA, CONTATO, CLIENTE, ITEM_ESTOQUE, ORDEM, QUANTIDADE, VALOR_ICMS_RETIDO, VAL_FCP_ST,
                                     EMPRESA_NOTA_FISCAL_E, REVENDA_NOTA_FISCAL_E, NUMERO_NOTA_FISCAL_E, SERIE_NOTA_FISCAL_E, TIPO_TRANSACAO_E,
                                     CONTADOR_E, ORDEM_ITEM_NF_E, TIPO_TRANSACAO_NOTA1, TIPO_TRANSACAO_NOTA2, DTA_PROCESSAMENTO, USUARIO)
                                SELECT PPB.EMPRESA, PPB.REVENDA, PPB.ATENDE_BALCAO, :Cliente, PPB.ITEM_ESTOQUE, PPB.ORDEM, PPB.QUANTIDADE,
                                       PPB.VALOR_ICMS_RETIDO, PPB.VAL_FCP_ST, PPB.EMPRESA_NOTA_FISCAL_E, PPB.REVENDA_NOTA_FISCAL_E,
                                       PPB.NUMERO_NOTA_FISCAL_E, PPB.SERIE_NOTA_FISCAL_E, PPB.TIPO_TRANSACAO_E, PPB.CONTADOR_E, PPB.ORDEM_ITEM_NF_E,
                                       :TipoTransacaoNota1, :TipoTransacaoNota2, :DataProcessamento, :Usuario
                                  FROM PEC_PECA_BALCAO PPB
                                 WHERE PPB.EMPRESA = :Empresa
                                   AND PPB.REVENDA = :Revenda
                                   AND PPB.ATENDE_BALCAO = :Contato", parametros);

            // Runs after the insert over the same counter lines. It returns the public codes of
            // items that have no entry note number, or whose ICMS withheld is null or zero;
            // COALESCE makes null and 0 the same case. Example: three lines with ICMS 12.50, null
            // and 0 yield the codes of the last two.
            var itensDivergentes = DbContext.ObterLista<string>(@"SELECT PIE.ITEM_ESTOQUE_PUB
                                  FROM PEC_PECA_BALCAO PPB
                                 INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PPB.EMPRESA AND PIE.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
                                 WHERE PPB.EMPRESA = :Empresa
                                   AND PPB.REVENDA = :Revenda
                                   AND PPB.ATENDE_BALCAO = :Contato
                                   AND (PPB.NUMERO_NOTA_FISCAL_E IS NULL OR COALESCE(PPB.VALOR_ICMS_RETIDO, 0) = 0)", parametros);

            // The null guard covers a lookup that returns no list, and an empty list falls through
            // to the success message. Both messages begin with CR LF, so they can be appended
            // after other text.
            if (itensDivergentes != null && itensDivergentes.Count > 0)
            {
                return $"\r\nDivergência na adjudicação de impostos: itens sem nota de entrada ou sem ICMS retido [{string.Join(", ", itensDivergentes)}].";
            }

            return "\r\nAdjudicação de impostos registrada.";
        }

        /// <summary>
        /// Builds the colour legend of the item search grid, using the same CodigoCor values that
        /// PreencherCamposDinamicosConsultaItens gives each row. The list depends only on the brand
        /// of the empresa/revenda. For a brand VerificaMarca matches to TOYO, codes 2 and 6 and the
        /// generic code 7 are left out, so that legend holds 1, 3, 4, 5 and 8.
        /// </summary>
        public static List<LegendaConsultaItensModel> LegendaConsultaItens(int empresa, int revenda)
        {
            List<LegendaConsultaItensModel> listaCoresGrade = new List<LegendaConsultaItensModel>();

            string marca = Geral.Modulos.GerMarcaModulo.ObterMarca(empresa, revenda);
            // Computed once and reused by the three brand-dependent entries below.
            bool ehMarcaTOYO = CNPMarcas.VerificaMarca(marca, "TOYO");

            listaCoresGrade.Add(new LegendaConsultaItensModel
            {
                CodigoCor = 1,
                DescricaoCor = "Itens em Promoção",
                NomeCor = "Azul"
            });

            // The obsolete (class D) entry exists only outside TOYO, matching the colouring step,
            // which also skips class D for that brand.
            if (!ehMarcaTOYO)
            {
                listaCoresGrade.Add(new LegendaConsultaItensModel
                {
                    CodigoCor = 2,
                    DescricaoCor = "Itens Obsoletos (Tipo D)",
                    NomeCor = "Fuchsia"
                });
            }

            listaCoresGrade.Add(new LegendaConsultaItensModel
            {
                CodigoCor = 3,
                DescricaoCor = "Itens Substituídos",
                NomeCor = "Cinza"
            });

            listaCoresGrade.Add(new LegendaConsultaItensModel
            {
                CodigoCor = 4,
                DescricaoCor = "Demais Itens",
                NomeCor = "Preto"
            });

            listaCoresGrade.Add(new LegendaConsultaItensModel
            {
                CodigoCor = 5,
                DescricaoCor = "Item com preço de Garantia",
                NomeCor = "Vermelho"
            });

            if (!ehMarcaTOYO)
            {
                listaCoresGrade.Add(new LegendaConsultaItensModel
                {
                    CodigoCor = 6,
                    DescricaoCor = "Item cancelado pela fábrica",
                    NomeCor = "Marrom"
                });
            }

            // At most one code 7 entry is added. CITR, PEUG and RALRETOR each get their own
            // caption, and any other brand gets the generic caption unless it is TOYO. The brand
            // comparison is exact and case-sensitive.
            if (marca == "CITR")
            {
                listaCoresGrade.Add(new LegendaConsultaItensModel
                {
                    CodigoCor = 7,
                    DescricaoCor = "Item Substituído Citroën (alternativo)",
                    NomeCor = "Verde"
                });
            }
            else if (marca == "PEUG")
            {
                listaCoresGrade.Add(new LegendaConsultaItensModel
                {
                    CodigoCor = 7,
                    DescricaoCor = "Item Substituído Tordavik (alternativo)",
                    NomeCor = "Verde"
                });
            }
            else if (marca == "RALRETOR")
            {
                listaCoresGrade.Add(new LegendaConsultaItensModel
                {
                    CodigoCor = 7,
                    DescricaoCor = "Item Substituído VNR Ralretor",
                    NomeCor = "Verde"
                });
            }
            else if(!ehMarcaTOYO)
            {
                listaCoresGrade.Add(new LegendaConsultaItensModel
                {
                    CodigoCor = 7,
                    DescricaoCor = "Itens substituição da marca",
                    NomeCor = "Verde"
                });
            }

            // Code 8 is always listed, whether or not the parts parameter sets a number of open
            // days.
            listaCoresGrade.Add(new LegendaConsultaItensModel()
            {
                CodigoCor = 8,
                DescricaoCor = "Pedidos Nro. dias em Aberto (cfe parâmetro peças)",
                NomeCor = "Oliva"
            });

            return listaCoresGrade;
        }

        /// <summary>
        /// Runs the full item search and returns every matching row with prices and colours filled.
        /// The filter is changed in place: its transaction type may be replaced by the contact's,
        /// and RecallLANRERIA may be switched on before the SQL builder reads it.
        /// </summary>
        public List<SelPecaPaiModel> ConsultaItens(SelPecaPaiModulo modulo, FiltroSelPecaPaiModel filtro, DateTime? dataProcessamento = null, int? codigoDepartamento = null)
        {
            // The contact's own transaction type overrides the one in the filter. An empty value
            // from the contact leaves the filter's type as it was.
            if (filtro.Contato.HasValue)
            {
                string tipoTransacaoContato = CacContatoModulo.ObterTipoTransacao(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda, filtro.Contato.Value);
                if (!string.IsNullOrEmpty(tipoTransacaoContato))
                {
                    filtro.TipoTransacao = tipoTransacaoContato;
                }
            }

            // Subtypes P and R switch RecallLANRERIA on before the SQL is built. Any other subtype
            // leaves the flag as the caller set it.
            string subTipoTransacao = SelPecaPaiSelectionModulo.SubTipoTransacao(filtro.TipoTransacao);
            if (subTipoTransacao == "P" || subTipoTransacao == "R")
            {
                filtro.RecallLANRERIA = true;
            }

            FatTipoTransacaoPecModel dadosTransacao = new FatTipoTransacaoModulo().CarregaDadosTransacao(filtro.TipoTransacao, false);

            // Valorizacao defaults to P when the transaction has none. Otherwise it is upper-cased
            // and trimmed, so " k " becomes "K", and it is passed to the SQL builder.
            string valorizacao = "P";
            if (dadosTransacao.Valorizacao != null)
            {
                valorizacao = dadosTransacao.Valorizacao.ToUpper().Trim();
            }

            //Adicionando validação para caso não tenha filtro efetuado, exiba um erro ao usuário e não efetue a consulta.
            if ((string.IsNullOrEmpty(filtro.CodigoItemParcial)) &&
                (string.IsNullOrEmpty(filtro.DescricaoItemParcial)) &&
                (string.IsNullOrEmpty(filtro.UtilizacaoItemParcial)) &&
                (string.IsNullOrEmpty(filtro.GruposPecas)) &&
                (string.IsNullOrEmpty(filtro.ListaFornecedoresDSH)) &&
                (string.IsNullOrEmpty(filtro.ClasseFabrica)) &&
                (string.IsNullOrEmpty(filtro.CodigoEanGtin)) &&
                (string.IsNullOrEmpty(filtro.TextoPesquisa)) &&
                (string.IsNullOrEmpty(filtro.CodigoReferenciaFabrica)) &&
                (filtro.CodigoEstoque == null) &&
                (!(filtro.ListaIdProdutosTordavo?.Count > 0)) &&
                (filtro.VinculoCatalogo == null) &&
                (!filtro.Consultados) &&
                (filtro.IdLocalOperacaoCws == 0 || filtro.IdLocalOperacaoCws == null) &&
                (filtro.IdClienteCws == 0 || filtro.IdClienteCws == null))
            {
                // Thrown before any SQL runs, so a search with every filter blank never reaches
                // the database. A contact alone does not count as a filter, while Consultados
                // true, a Tordavo id list or a non-zero CWS location or client does. For the CWS
                // fields, 0 and null both count as empty.
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.",
                                       string.Empty,
                                       null,
                                       CodigoStatusWarning);
            }

            // The SQL text comes from the SelPecaPaiModulo passed in. It receives the database
            // kind, the processing date and the valorizacao chosen above.
            string sql = modulo.SqlConsultaItens(filtro,
                                                 Conexao.BancoDados(),
                                                 dataProcessamento,
                                                 valorizacao);
            var result = Conexao.GetInstance().ObterLista<SelPecaPaiModel>(sql, true);

            // Negative available stock is shown as zero: -3 becomes 0 and 5 stays 5. The fill step
            // later may still set the quantity to null for users without the viewing function.
            result.ForEach(item =>
            {
                if (item.QuantidadeDisponivel < 0)
                {
                    item.QuantidadeDisponivel = 0;
                }
            });

            // Prices, colours and the quantity mask are filled first and photos last; both steps
            // change the same list in place.
            PreencherCamposDinamicosConsultaItens(modulo, result, filtro, dataProcessamento, codigoDepartamento);

            PreencherFotoPecaConsultaItens(result);

            return result;
        }

        /// <summary>
        /// Reads the department ABC policy rows for the seller's department, one per curve and
        /// valorizacao. The caller loads them once per search, and only when the revenda parameter
        /// turns the feature on.
        /// </summary>
        private List<SelPecaPaiPoliticaDepartamentoABC> GetPoliticasDepartamentoABC(int empresa, int revenda, int departamentoVendedor)
        {
            string sql = $@"SELECT EMPRESA, REVENDA, POLITICA, CURVA, VALORIZACAO
			           FROM PEC_POLT_DEPTO_ABC 
			          WHERE EMPRESA = {empresa}
					        AND REVENDA = {revenda}
					        AND DEPTO = {departamentoVendedor}";

            return Conexao.GetInstance().ObterLista<SelPecaPaiPoliticaDepartamentoABC>(sql, false);
        }

        /// <summary>
        /// Finds the percentage for an item's curve and valorizacao in the list already loaded, or
        /// returns null when no row matches. Valorizacao K is looked up as P, so a K item with
        /// curve 'A' uses the row for A and P.
        /// </summary>
        private double? BuscaPercentualPoliticaDeptoAbc(List<SelPecaPaiPoliticaDepartamentoABC> politicas, char classeABC, string valorizacao)
        {
            if (valorizacao == "K")
                valorizacao = "P";

            // An empty list returns null without searching; Find would give the same null.
            if (politicas.Count == 0) return null;
            var item = politicas.Find(x => x.Curva == classeABC &&
                                           x.Valorizacao == valorizacao);
            if (item == null) return null;

            return item.Politica;
        }

        /// <summary>
        /// Reads UTILIZA_POLT_DEPTO_ABC from PEC_PARAMETRO. A missing row or a null value counts as
        /// N, so only an explicit S turns the department ABC policy on.
        /// </summary>
        private bool ParametrosRevendaUtilizaPoliticaDeptoAbc(int empresa, int revenda)
        {
            string sql = $@"SELECT UTILIZA_POLT_DEPTO_ABC FROM PEC_PARAMETRO WHERE EMPRESA = {empresa} AND REVENDA = {revenda}";
            char? utiliza = Conexao.GetInstance().GetScalar<char?>(sql, typeof(char));

            return (utiliza ?? 'N') == 'S';
        }

        /// <summary>
        /// Loads per-item policy prices for the searched items. It returns an empty list when there
        /// are no items or when individual policy prices are off. Codes are queried in batches of
        /// at most 900 per IN list, so 2000 codes make batches of 900, 900 and 200. The list passed
        /// in is consumed: RemoveRange shortens it and its remainder becomes the last batch. The
        /// only caller therefore passes a fresh Distinct().ToList().
        /// </summary>
        private List<PecItemEstoquePoliticaModel> getListaPrecosPoliticas(int Empresa, List<int> itens, bool politicaIndividualizada)
        {
            const int tamanhoLote = 900;

            if (itens == null || itens.Count == 0 || !politicaIndividualizada)
            {
                return new List<PecItemEstoquePoliticaModel>();
            }

            List<PecItemEstoquePoliticaModel> retorno = new List<PecItemEstoquePoliticaModel>();

            List<List<int>> lotes = new List<List<int>>();
            if (itens.Count > tamanhoLote)
            {
                // Takes the first 900 codes and then removes them, moving the window forward. The
                // loop stops with between 1 and 900 codes left; for 1800 codes it runs once and
                // leaves 900.
                while (itens.Count > tamanhoLote)
                {
                    lotes.Add(itens.Take(tamanhoLote).ToList());
                    itens.RemoveRange(0, tamanhoLote);
                }
            }

            // Adds the remainder, or the whole list when it held 900 codes or fewer.
            if (itens.Count > 0)
            {
                lotes.Add(itens);
            }

            foreach (List<int> itensTamanhoValido in lotes)
            {
                string sql =
                    $@"SELECT EMPRESA Empresa,
                                ITEM_ESTOQUE ItemEstoque,
                                POLITICA Politica,
                                VALOR_POLITICA ValorPolitica
                           FROM PEC_ITEM_ESTOQUE_POLITICA
                          WHERE EMPRESA = {Empresa}
                            AND ITEM_ESTOQUE IN ({string.Join(',', itensTamanhoValido)})";

                // Rows of all batches are merged into one list. Later lookups use Find on policy
                // and item, so the order of rows does not matter.
                retorno.AddRange(Conexao.GetInstance().ObterLista<PecItemEstoquePoliticaModel>(sql, false));
            }

            return retorno;
        }

        /// <summary>
        /// Returns the item's balance at the start and at the end of the reference month; the end
        /// is the opening balance plus that month's movements. The user needs function 15, and
        /// without it nothing is read.
        /// </summary>
        public SaldoMovimentoModel ObtemSaldosDoItem(int empresa, int revenda, int codigoItem, int codigoUsuario, DateTime mesAnoReferencia)
        {
            var resposta = UsuariosModulo.VerificaFuncao(codigoUsuario, 15);
            if (resposta.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 15 - " + resposta.DescricaoFuncao + " para consultar esse serviço.",
                                        string.Empty,
                                        null,
                                        CodigoStatusWarning);
            }

            SaldoMovimentoModel retorno = new SaldoMovimentoModel(); //Representa no seu corpo os dados de Saldo Inicial e Final do intervalo solicitado.

            // Only the month and year of mesAnoReferencia select the opening row; the day is
            // ignored.
            retorno.SaldoInicial = ObtemSaldoInicial(empresa, revenda, codigoItem, mesAnoReferencia);

            var calculoSaldoNoMes = CalculaSaldoNoMes(empresa, revenda, codigoItem, mesAnoReferencia);

            retorno.SaldoFinal = new SaldoItemBaseModel();

            // ObtemSaldoInicial never returns null, so the opening quantity and value are always
            // added to the month's net movement. Example: an opening of 10 units worth 200.00 plus
            // a month net of +5 units and +90.00 gives 15 units worth 290.00.
            retorno.SaldoFinal.Quantidade = retorno.SaldoInicial != null ? retorno.SaldoInicial.Quantidade + calculoSaldoNoMes.Quantidade : calculoSaldoNoMes.Quantidade;
            retorno.SaldoFinal.ValorEstoque = retorno.SaldoInicial != null ? retorno.SaldoInicial.ValorEstoque + calculoSaldoNoMes.ValorEstoque : calculoSaldoNoMes.ValorEstoque;

            // A closing quantity or value of zero or below is shown as 0.0, so a net of -2 units
            // reads 0.0. A positive value goes through Trunca(2).
            retorno.SaldoFinal.Quantidade = retorno.SaldoFinal.Quantidade > 0 ? retorno.SaldoFinal.Quantidade.Trunca(2) : 0.0;
            retorno.SaldoFinal.ValorEstoque = retorno.SaldoFinal.ValorEstoque > 0 ? retorno.SaldoFinal.ValorEstoque.Trunca(2) : 0.0;

            // The closing ICMS withheld value and base are not computed; they are copied from the
            // next month's opening row. AddMonths rolls month 12 over to month 1 of the next year.
            // If that row is missing, both fields hold whatever a new SaldoItemBaseModel holds.
            mesAnoReferencia = mesAnoReferencia.AddMonths(1);
            var saldoAuxiliar = ObtemSaldoInicial(empresa, revenda, codigoItem, mesAnoReferencia);
            retorno.SaldoFinal.ValIcmsRetido = saldoAuxiliar.ValIcmsRetido;
            retorno.SaldoFinal.BaseIcmsRetido = saldoAuxiliar.BaseIcmsRetido;

            return retorno;
        }

        /// <summary>
        /// Sums the net quantity and cost of the month's movements from dataInicial, leaving out
        /// the transactions the revenda marks as not moving stock. Entries (TipoMovimento E) add
        /// and every other movement subtracts, with two exclusions. The first is an entry of
        /// subtype D whose original transaction AchaTransacaoOriginal flags S; the second is a
        /// non-entry of subtype S. Example: an entry of 10 units costing 100, an exit of 4 costing
        /// 40 and a subtype S exit of 2 give 6 units and 60.
        /// </summary>
        private SaldoItemBaseModel CalculaSaldoNoMes(int empresa, int revenda, int codigoItem, DateTime dataInicial)
        {
            SaldoItemBaseModel retorno = new SaldoItemBaseModel();

            retorno.Quantidade = 0.0;
            retorno.ValorEstoque = 0.0;

            string transacoesQueNaoMovimenta = PecParametroModulo.GetParametroTransacoesNaoMovimenta(empresa, revenda);

            FatMovimentoItemModulo movimentoItemModulo = new FatMovimentoItemModulo();
            DataSet dados = movimentoItemModulo.ListaMovimentosParaCalculoDoSaldoNoMes(empresa, revenda, codigoItem, transacoesQueNaoMovimenta, dataInicial);

            if (dados.Tables.Count > 0)
            {
                foreach (DataRow d in dados.Tables[0].Rows)
                {
                    if (d["TipoMovimento"].ToString() == "E")
                    {
                        // Thanks to &&, the original-transaction lookup runs only for subtype D
                        // entries, one query per such row.
                        if (!((d["SubTipoTransacao"].ToString() == "D") && (movimentoItemModulo.AchaTransacaoOriginal(empresa, revenda, d["TipoTransacaoOriginal"].ToString()) == "S")))
                        {
                            // A Quantidade or CustoTotal that does not parse counts as 0 instead
                            // of failing the whole sum.
                            retorno.Quantidade += double.TryParse(d["Quantidade"].ToString(), out var parsedValue) ? parsedValue : 0;
                            retorno.ValorEstoque += double.TryParse(d["CustoTotal"].ToString(), out parsedValue) ? parsedValue : 0;
                        }
                    }
                    else
                    {
                        if (d["SubTipoTransacao"].ToString() != "S")
                        {
                            retorno.Quantidade -= double.TryParse(d["Quantidade"].ToString(), out var parsedValue) ? parsedValue : 0;
                            retorno.ValorEstoque -= double.TryParse(d["CustoTotal"].ToString(), out parsedValue) ? parsedValue : 0;
                        }
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Reads the opening row of the item for the month. When there is none, an empty
        /// SaldoItemBaseModel comes back, so callers never get null.
        /// </summary>
        private SaldoItemBaseModel ObtemSaldoInicial(int empresa, int revenda, int codigoItem, DateTime mesAnoReferencia)
        {
            string sql = $@"SELECT 
                            QTD_CONTABIL Quantidade, 
                            VAL_ESTOQUE ValorEstoque,
                            VAL_ICMS_RETIDO ValIcmsRetido,
                            BASE_ICMS_RETIDO BaseIcmsRetido 
                        FROM PEC_ESTOQUEINICIAL
                        WHERE EMPRESA = {empresa}
                            AND REVENDA = {revenda}
                            AND ITEM_ESTOQUE = {codigoItem}
                            AND ANO = {mesAnoReferencia.Year}
                            AND MES = {mesAnoReferencia.Month} ";

            var item = Conexao.GetInstance().Obter<SaldoItemBaseModel>(sql);

            if (item != null)
                return item;

            return new SaldoItemBaseModel();
        }

        /// <summary>
        /// Returns the item's movements for the month after the same function 15 check as
        /// ObtemSaldosDoItem. It passes along the same list of non-moving transactions that
        /// CalculaSaldoNoMes leaves out.
        /// </summary>
        public List<FatMovimentoItemMovimentacaoModel> ListaMovimentosItens(int empresa, int revenda, int codigoItem, int codigoUsuario, int ano, int mes)
        {
            //Verifica se o Usuário tem a função 15- Módulo Peças - Visualizar itens, descrtição e disponibilidade ao realizar uma consulta de saldo de itens.
            var resposta = UsuariosModulo.VerificaFuncao(codigoUsuario, 15);
            if (resposta.UsuarioPossuiFuncao != "S")
            {
                throw new BeltaroException("Você não tem a função 15 - " + resposta.DescricaoFuncao + " para consultar esse serviço.",
                                        string.Empty,
                                        null,
                                        CodigoStatusWarning);
            }

            string transacoesQueNaoMovimenta = PecParametroModulo.GetParametroTransacoesNaoMovimenta(empresa, revenda);

            FatMovimentoItemModulo movimentoItemModulo = new FatMovimentoItemModulo();

            return movimentoItemModulo.ListaMovimentosItens(empresa, revenda, codigoItem, transacoesQueNaoMovimenta, ano, mes);
        }


        /// <summary>
        /// For a return transaction (subtype D) it always stops with a BeltaroException that
        /// carries a yes/no dialog asking whether to add IPI to the note total. This exception uses
        /// status 208 instead of the warning status. Any other subtype returns without effect.
        /// </summary>
        public void VerificaAtualizacaoIpi(DadosConfirmacaoAtendimento item)
        {
            bool isDevolucao = AtendimentoBalcaoModulo.BuscaDadosTransacao(item.TipoTransacao).SubTipoTransacao == 'D';

            if (isDevolucao)
            {
                BeltaroDialogConfirmationModel dlg = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Somar IPI no Total da Nota?");
                throw new BeltaroException("Operação necessita de confirmação", string.Empty, null, 208, "", dlg);
            }
        }

        /// <summary>
        /// Confirms a counter attendance and then sends it to the cashier or to expedition. codigo
        /// 2 resends straight to the cashier and codigo 1 to expedition, skipping every check after
        /// the cashier and budget lookups. Otherwise the method may return early with items to
        /// request, an error message or AbrirModalCondicoesPagamento set, and then nothing goes to
        /// the cashier. ContinuarFluxoFrenteCaixa performs the send without these checks.
        /// </summary>
        public ConfirmacaoAtendimentoModel InsereFrenteCaixaOuExpedicao(DadosConfirmacaoAtendimento item, int codigo = 0, bool somarIPITotal = false, int? usuarioAprovador = null, IBeltaroPromoMotorModulo norvinoPromoMotor = null)
        {
            ConfirmacaoAtendimentoModel retorno = new ConfirmacaoAtendimentoModel();

            // Every path needs a cashier bound to the user in this revenda; without one the method
            // stops before anything else runs.
            int? caixa = new UsuariosModulo().BuscaCaixaUsuarioRevenda(item.Empresa, item.Revenda, item.Usuario);
            if (!caixa.HasValue)
            {
                throw new BeltaroException("[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].",
                                       string.Empty,
                                       null,
                                       CodigoStatusWarning);
            }

            var modulo = new AtendimentoBalcaoModulo();
            var transacaoSelecionada = AtendimentoBalcaoModulo.BuscaDadosTransacao(item.TipoTransacao);

            GerRevendaModulo geralRevenda = new GerRevendaModulo();
            ManipulaOrcamentoModulo manipulaOrcamentoModulo = new ManipulaOrcamentoModulo();
            // Only the first budget found for the contact is carried into the cashier or
            // expedition record; with none, the budget number stays null.
            var orcamentos = manipulaOrcamentoModulo.AchaOrcamentosDoContato(item, true);

            // The somarIPITotal argument is overwritten here. Return transactions (subtype D)
            // always add IPI and every other subtype never does, whatever the caller passed.
            if (transacaoSelecionada.SubTipoTransacao == 'D')
            {
                somarIPITotal = true;
            }
            else
            {
                somarIPITotal = false;
            }

            long? orcamento = null;
            if (orcamentos.Count > 0)
                orcamento = orcamentos[0].NumeroOrcamento;

            //Peças em cima do balcão
            if (codigo == 2)
            {
                // Resends to the cashier with no client, credit, romaneio or stock checks, and
                // this path does not mark the lines F.
                InserirFrenteCaixa(item, transacaoSelecionada, (int)caixa, orcamento, somarIPITotal, norvinoPromoMotor);
                retorno.MensagemSucesso = "Itens Reenviados ao Frente de Caixa.";
                return retorno;
            }
            if (codigo == 1)
            {
                // Resends to expedition, likewise without the checks below and without the extra
                // cashier send some departments get.
                InserirExpedicao(item, (int)caixa, orcamento, somarIPITotal);
                retorno.MensagemSucesso = "Itens Reenviados para Expedição.";
                return retorno;
            }
            // Both validations run before anything is written for a first confirmation.
            modulo.ValidaClienteSemCpfCnpjCadastrado(item);
            modulo.ValidaProcessoBloqueioClienteSemCredito(item, usuarioAprovador);

            // A missing rentabilidade parameter is read as 0. The DSH supplier approval step runs
            // first in any case. A percentage under 0.01 only sets a warning message and the flow
            // goes on, so a later message can replace it.
            decimal? percentualRentabilidade = PecParametroModulo.GetParametroRentabilidade(item.Empresa, item.Revenda, item.TipoVenda);
            decimal percentual = percentualRentabilidade ?? 0;
            modulo.ItensParaAprovacao(item, PecParametroModulo.TipoChamadaAprovacoes.FornecedorDSH);
            if (percentual < 0.01m)
            {
                retorno.MensagemErro = "Atenção! Percentual de rentabilidade desejado é ZERO!";
            }

            // Subtype P needs enough third-party stock for the contact's lines; otherwise error
            // 2611 stops the flow.
            if (transacaoSelecionada.SubTipoTransacao == 'P')
            {
                if (!modulo.TemPecasPertenceTerceiros(item.Empresa, item.Revenda, item.Contato))
                {
                    throw new BeltaroException("[Erro 2611] Estoque pertencente a terceiros é insuficiente para esta operação.",
                                       string.Empty,
                                       null,
                                       CodigoStatusWarning);
                }
            }

            // Allocates the contact's lines against stock. The list and the two flags returned
            // decide the three branches below.
            var alocaItensProvidencia = new CompartilhadoPecasCRMModulo().AlocaItensProvidencia(item.Empresa,
                                                                                             item.Revenda,
                                                                                             item.Contato, 1,
                                                                                             item.Usuario,
                                                                                             item.CodigoOrigem,
                                                                                             item.Cliente);

            // When the attendance also has items in stock, each item to request carries that flag
            // as well.
            retorno.ItensParaSolicitarProvidencia = alocaItensProvidencia.ListaItensParaProvidenciaCompra;

            if (alocaItensProvidencia.AtendimentoPossuiItemComEstoque)
            {
                retorno.ItensParaSolicitarProvidencia.ForEach(x =>
                {
                    x.AtendimentoPossuiItemComEstoque = true;
                });
            }

            // Any item still needing a purchase request makes the method return at once, before
            // the flags are examined.
            if (retorno.ItensParaSolicitarProvidencia.Count > 0) return retorno;

            // With no items to request but a pending purchase request, the outcome depends on
            // stock. With no stock at all the attendance cannot be confirmed. With some stock, the
            // pending items move to a new attendance and the method returns without sending
            // anything.
            if (!alocaItensProvidencia.AtendimentoPossuiItemComEstoque && alocaItensProvidencia.PossuiItemComProvidencia)
            {
                retorno.MensagemErro = "O contato possui item com providência de compra, não será possível confirmar o atendimento.";
                return retorno;
            }
            else if (alocaItensProvidencia.AtendimentoPossuiItemComEstoque && alocaItensProvidencia.PossuiItemComProvidencia)
            {
                var pecaPendenteModulo = new OfiPecaPendenteModulo();
                var listaPecasAdicionadas = pecaPendenteModulo.ObterListaOfiPecaPendente(item.Empresa, item.Revenda, item.Contato);

                ProvidenciaItemAtendimentoModel itemConsultaEstoqueProvidencia = new ProvidenciaItemAtendimentoModel
                {
                    Empresa = item.Empresa,
                    Revenda = item.Revenda,
                    Contato = item.Contato,
                    CodigoCliente = item.Cliente,
                    Usuario = item.Usuario,
                    AtendimentoPossuiItemComEstoque = alocaItensProvidencia.AtendimentoPossuiItemComEstoque

                };

                // For each pending part the counter line is looked up, and a line whose committed
                // quantity is below its quantity goes to a new attendance. Example: quantity 5,
                // committed 3, pending 2 and available -1 send a request for 2 with 0 available.
                // One request object is reused, and each part overwrites the fields of the
                // previous one.
                foreach (var itemPendente in listaPecasAdicionadas)
                {
                    var pecasAdicionadas = Conexao.GetInstance().Obter<PecPecaBalcaoModel>($"{AtendimentoBalcaoModulo.SqlPecasSelecionadas(item.Empresa, item.Revenda, item.Contato, false)} and PP.ITEM_ESTOQUE = {itemPendente.ItemEstoque}");

                    if (pecasAdicionadas.QtdeComprometida < pecasAdicionadas.Quantidade)
                    {
                        itemConsultaEstoqueProvidencia.ItemEstoque = itemPendente.ItemEstoque;
                        itemConsultaEstoqueProvidencia.DescricaoItemEstoque = pecasAdicionadas.DesItemEstoque;
                        itemConsultaEstoqueProvidencia.Ordem = pecasAdicionadas.Ordem;
                        itemConsultaEstoqueProvidencia.ItemEstoquePubPaf = pecasAdicionadas.ItemEstoquePubPaf;
                        itemConsultaEstoqueProvidencia.QuantidadeRequerida = itemPendente.Quantidade;
                        var quantidadeDisponivel = modulo.QuantidadeDisponivel(item.Empresa, item.Revenda, itemPendente.ItemEstoque);

                        itemConsultaEstoqueProvidencia.QuantidadeDisponivel = quantidadeDisponivel < 0 ? 0 : quantidadeDisponivel;

                        // Each call overwrites MensagemSucesso, so only the message for the last
                        // item added is returned.
                        retorno.MensagemSucesso = modulo.AdicionaItemEmNovoAtendimento(itemConsultaEstoqueProvidencia, "BALCAO", true);
                    }
                }
                return retorno;
            }

            // Lines are read before Totaliza runs; the romaneio checks below use their quantities.
            var pecasSelecionadas = AtendimentoBalcaoModulo.GetPecasSelecionadas(item.Empresa, item.Revenda, item.Contato);
            modulo.ValidaSeTemCondicaoPagamentoSelecionada(item);

            // Totals are recomputed before anything is sent to the cashier or expedition.
            modulo.Totaliza(item.Empresa, item.Revenda, item.Contato, item.SomaIcmsNormalEmNotaPecaImportada);

            // With romaneio control on and a transaction whose NotaOrdem is not S, every line
            // needs a romaneio quantity at least equal to its committed quantity. For example,
            // committed 4 with romaneio 3 stops the flow.
            if (PecParametroModulo.ControlaRomaneio(item.Empresa, item.Revenda))
            {
                if (transacaoSelecionada.NotaOrdem != 'S')
                {
                    foreach (var peca in pecasSelecionadas)
                    {
                        if (peca.QtdeRomaneio < peca.QtdeComprometida)
                        {
                            retorno.MensagemErro = "Existem itens cujo romaneio não foi impresso.";
                            return retorno;
                        }
                    }
                }
            }

            // CONTATO_CANCEL_INDEVIDA is read here and written back unchanged by the update below.
            // Only REFERE_OUTRA_NF takes a value from the request.
            long? codconta = Conexao.GetInstance().GetScalar<long?>($"select CONTATO_CANCEL_INDEVIDA from CAC_CONTATO Where EMPRESA = {item.Empresa} and REVENDA = {item.Revenda} and CONTATO = {item.Contato}", typeof(long));

            var CodContCanIndevida = string.Empty;

            if (codconta == null) { CodContCanIndevida = "null"; }

            else
            {
                var aux = codconta;

                CodContCanIndevida = aux.ToString();
            }

            Conexao.GetInstance().Execute(@"update CAC_CONTATO set  REFERE_OUTRA_NF = :RefereOutraNotaFiscal, CONTATO_CANCEL_INDEVIDA = :ContatoCancelIndevida where empresa = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato",
                                          new
                                          {
                                              RefereOutraNotaFiscal = item.RefereOutraNotaFiscal,
                                              ContatoCancelIndevida = codconta,
                                              Empresa = item.Empresa,
                                              Revenda = item.Revenda,
                                              Contato = item.Contato
                                          });
            // Chooses the branch below: false sends to the cashier only, true goes through
            // expedition.
            var expedicao = modulo.VerificaSeFoiPraFrenteDeCaixaEExpedicao(item.Empresa, item.Revenda, item.Contato);


            bool abrirCondicaoPagamentoPadrao = false;
            // When the revenda flag and the transaction subtype both match the codes compared, the
            // result asks the caller to start the adjudication flow. This does not stop the send.
            char? devolveComAdjudicacao = geralRevenda.ObterDevolveComAdjudicacao(item.Empresa, item.Revenda);
            if ((int?)devolveComAdjudicacao == 83 &&
                AtendimentoBalcaoModulo.BuscaDadosTransacao(item.TipoTransacao)?.SubTipoTransacao == 68)
            {
                retorno.IniciarFluxoAdjudicacao = true;
            }

            //Só Frente de Caixa ()
            if (!expedicao)
            {
                // Payment forms are removed when the note's client differs. If that happens and
                // the request asks for the modal, the method returns with
                // AbrirModalCondicoesPagamento set and nothing sent.
                bool vendaPorCliente = modulo.ExcluiFormasPagamentoSeClienteNFForDiferente(item);

                if (vendaPorCliente && item.RetornaModalCondicaoPagamento)
                {
                    abrirCondicaoPagamentoPadrao = true;
                }
                else
                {
                    // MensagemSucesso is appended to, so it follows any earlier text. The cashier
                    // record, promo status and history snapshot are all written before the lines
                    // are marked F.
                    retorno.MensagemSucesso += " Itens enviados para frente de caixa.";

                    InserirFrenteCaixa(item, transacaoSelecionada, (int)caixa, orcamento, somarIPITotal, norvinoPromoMotor);

                    AlteraSituacaoPecPecaBalcao(item);
                }
                retorno.AbrirModalCondicoesPagamento = abrirCondicaoPagamentoPadrao;
                return retorno;
            }


            //Tem Expedição
            foreach (var peca in pecasSelecionadas)
            {
                // Expedition always needs the romaneio, even with romaneio control off, and the
                // same quantity rule as above applies.
                if (peca.QtdeRomaneio < peca.QtdeComprometida)
                {
                    retorno.MensagemErro = "Para o processo de Expedição é necessário gerar o romaneio.";
                    return retorno;
                }
            }
            bool vendaPorClienteComExpedicao = modulo.ExcluiFormasPagamentoSeClienteNFForDiferente(item);
            if (vendaPorClienteComExpedicao && item.RetornaModalCondicaoPagamento)
            {
                abrirCondicaoPagamentoPadrao = true;
            }
            else
            {
                retorno.MensagemSucesso += " Itens enviados para expedição.";
                InserirExpedicao(item, (int)caixa, orcamento, somarIPITotal);
                // A department that uses counter expedition also gets a cashier record. It is
                // written after the expedition record and after the contact's expedition flag is
                // updated.
                if (new GerDepartamentoModulo().UtilizaExpedicaoBalcao(item.Empresa, item.Revenda, AtendimentoBalcaoModulo.GetDepartamentoSelecionado(item.Empresa, item.Revenda, item.Contato).Departamento) == 'S')
                {
                    FatExpedicaoModulo expedicaoModulo = new FatExpedicaoModulo();
                    expedicaoModulo.AtualizaUtilizaExpedicaoBalcao(item.Empresa, item.Revenda, item.Contato);
                    InserirFrenteCaixa(item, transacaoSelecionada, (int)caixa, orcamento, somarIPITotal, norvinoPromoMotor);
                }

                // Lines are marked F only when something was sent; the modal branch leaves them as
                // they were.
                AlteraSituacaoPecPecaBalcao(item);
            }

            retorno.AbrirModalCondicoesPagamento = abrirCondicaoPagamentoPadrao;
            return retorno;
        }

        /// <summary>
        /// Finishes a confirmation that returned for a payment condition. It checks that a
        /// condition is chosen, sends to the cashier or to expedition as the contact's state says,
        /// and marks the lines F. Unlike InsereFrenteCaixaOuExpedicao, it takes somarIPITotal as
        /// given and passes no promo motor, so the fixed frentecaixa status update runs. It also
        /// adds no department cashier record on expedition.
        /// </summary>
        public string ContinuarFluxoFrenteCaixa(DadosConfirmacaoAtendimento item, bool somarIPITotal = false)
        {
            var modulo = new AtendimentoBalcaoModulo();
            modulo.ValidaSeTemCondicaoPagamentoSelecionada(item);
            var expedicao = modulo.VerificaSeFoiPraFrenteDeCaixaEExpedicao(item.Empresa, item.Revenda, item.Contato);

            int? caixa = new UsuariosModulo().BuscaCaixaUsuarioRevenda(item.Empresa, item.Revenda, item.Usuario);

            ManipulaOrcamentoModulo manipulaOrcamentoModulo = new ManipulaOrcamentoModulo();
            var orcamentos = manipulaOrcamentoModulo.AchaOrcamentosDoContato(item, true);

            var transacaoSelecionada = AtendimentoBalcaoModulo.BuscaDadosTransacao(item.TipoTransacao);

            long? orcamento = null;
            if (orcamentos.Count > 0)
                orcamento = orcamentos[0].NumeroOrcamento;

            // The cashier check comes after the lookups but before anything is written.
            if (!caixa.HasValue)
            {
                throw new BeltaroException("[Erro 2066] Usuário não possui caixa vinculado. Vincule um caixa para o usuário em Configuração - Cadastros - Menus/Usuários - Usuários e Permissões, aba [Acesso Menus], campo [Caixa].",
                                       string.Empty,
                                       null,
                                       CodigoStatusWarning);
            }

            string msg = "";
            if (!expedicao)
            {
                InserirFrenteCaixa(item, transacaoSelecionada, (int)caixa, orcamento, somarIPITotal);
                msg = " Itens enviados para frente de caixa.";
            }
            else
            {
                InserirExpedicao(item, (int)caixa, orcamento, somarIPITotal);
                msg = " Itens enviados para expedição.";
            }
            AlteraSituacaoPecPecaBalcao(item);

            return msg;
        }

        /// <summary>
        /// Used when no promo motor is given: moves the contact's promo piece and service records
        /// to the frentecaixa status.
        /// </summary>
        private void AtualizaStatusBeltaroPromo(int empresa, int revenda, long contato)
        {
            new NorvinoPromoPecaModulo().AlteraStatusNorvinoPromoPeca(empresa, revenda, contato, "frentecaixa");
            new NorvinoPromoServicoModulo().AlteraStatusNorvinoPromoServico(empresa, revenda, contato, "frentecaixa");
        }

        /// <summary>
        /// Marks every counter line of the contact with situation F. The item's Empresa, Revenda
        /// and Contato properties bind the named parameters.
        /// </summary>
        public void AlteraSituacaoPecPecaBalcao(DadosConfirmacaoAtendimento item)
        {
            string sql = "UPDATE PEC_PECA_BALCAO SET SITUACAO = 'F' WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ATENDE_BALCAO = :Contato";
            Conexao.GetInstance().Execute(sql, item);
        }

        /// <summary>
        /// Builds the expedition record and hands it to FatExpedicaoModulo to insert; nothing else
        /// is updated here.
        /// </summary>
        public void InserirExpedicao(DadosConfirmacaoAtendimento item, int caixa, long? orcamento, bool somarIPITotal)
        {
            var dados = MontaObjetoExpedicao(item, caixa, orcamento, somarIPITotal);

            FatExpedicaoModulo modulo = new FatExpedicaoModulo();
            modulo.Inserir(dados);
        }

        /// <summary>
        /// Sends the attendance to the cashier. Totals and the ICMS-as-discount values are computed
        /// first because the record is built from them. Then the contact form is updated if one was
        /// given, the record is inserted, the promo status changed, the lines copied to history and
        /// an event logged. emissaoAutomatica is passed through to the insert.
        /// </summary>
        public void InserirFrenteCaixa(DadosConfirmacaoAtendimento item, TipoTransacaoDetalhe transacaoSelecionada, int caixa, long? orcamento, bool somarIPITotal, IBeltaroPromoMotorModulo norvinoPromoMotor = null, bool emissaoAutomatica = false)
        {
            var atendimentoModulo = new AtendimentoBalcaoModulo();

            PecResumoGeralAtendimentoBalcaoModel totalCompleto = atendimentoModulo.RetornaValorRentabilidadeETotal(item.Empresa, item.Revenda, item.Contato, item.ConsiderarCustoFinanceiro, item.SomaIcmsNormalEmNotaPecaImportada);

            FatFrenteCaixaOldModel dados = MontaObjetoFrenteCaixa(item, totalCompleto.ValorIcmsComoDesconto, totalCompleto.DescontarIcmsDesonerado, transacaoSelecionada.SubTipoTransacao, caixa, orcamento, somarIPITotal);

            //Verificar se possui alteração da forma de contato.
            if (item.FormaContato.HasValue)
            {
                AtualizaFormaContato(item);
            }

            ContatosFrenteCaixaModulo contatosFrenteCaixa = new ContatosFrenteCaixaModulo();
            contatosFrenteCaixa.InsereFrenteCaixa(dados, true, emissaoAutomatica);

            // With a motor, the promo is validated as a sale (Devolucao false) before its status
            // is updated; without one, the fixed frentecaixa update runs.
            if (norvinoPromoMotor != null)
            {
                norvinoPromoMotor.ValidaBeltaroPromo(new BeltaroPromoBaseRequest
                {
                    Empresa = item.Empresa,
                    Revenda = item.Revenda,
                    Usuario = item.Usuario,
                    CodigoOrigem = item.CodigoOrigem,
                    Contato = item.Contato,
                    Devolucao = false,
                    InitTck = false
                }, null);

                norvinoPromoMotor.AtualizaStatusBeltaroPromo(item.Empresa, item.Revenda, item.Contato, null);
            }
            else
            {
                AtualizaStatusBeltaroPromo(item.Empresa, item.Revenda, item.Contato);
            }

            // The history copy is taken after the insert, so it holds the lines as they were sent.
            GuardaItensBalcao(item.Empresa, item.Revenda, item.Contato);

            // Logged last, so an event exists only when every step above finished without
            // throwing.
            SisLogSingleton.GravaEvento(item.Empresa, item.Revenda, "EnvioFrenteCaixaAtendimentoBalcao", new Dictionary<string, string>() { { "Contato", item.Contato.ToString() } });
        }

        /// <summary>
        /// Updates the contact's FORMA_CONTATO. InserirFrenteCaixa calls it only when FormaContato
        /// has a value, so that path never clears the stored form.
        /// </summary>
        public void AtualizaFormaContato(DadosConfirmacaoAtendimento item)
        {
            string sql = @"UPDATE CAC_CONTATO
                                  SET FORMA_CONTATO = :formaContato
                                  WHERE EMPRESA = :empresa
                                  AND REVENDA = :revenda
                                  AND CONTATO = :contato";
            DbContext.Execute(sql, new { formaContato = item.FormaContato, empresa = item.Empresa, revenda = item.Revenda, contato = item.Contato });
        }

        /// <summary>
        /// Builds the expedition record. Origin, situation, operation and OS type are fixed codes,
        /// and DiminuiIPIDoTotal is S or N from somarIPITotal. ExpedicaoBalcao copies the flag of
        /// the contact's selected department.
        /// </summary>
        public FatExpedicaoModel MontaObjetoExpedicao(DadosConfirmacaoAtendimento item, int caixa, long? orcamento, bool somarIPITotal = false)
        {
            var dadosNota = new FatExpedicaoModel();

            dadosNota.Empresa = item.Empresa;
            dadosNota.Revenda = item.Revenda;
            dadosNota.Contato = item.Contato;
            dadosNota.Origem = 'P';
            dadosNota.Situacao = 'P';
            dadosNota.TipoTransacao = item.TipoTransacao;
            dadosNota.Caixa = caixa;
            dadosNota.TipoOperacao = 'S';
            dadosNota.NumeroOrcamento = orcamento;
            dadosNota.TipoOS = 'X';
            dadosNota.TipoVenda = item.TipoVenda;
            dadosNota.DiminuiIPIDoTotal = somarIPITotal ? 'S' : 'N';
            dadosNota.ClienteEmissaoNF = item.ClienteNotaFiscal;
            dadosNota.ExpedicaoBalcao = new GerDepartamentoModulo().UtilizaExpedicaoBalcao(item.Empresa, item.Revenda, AtendimentoBalcaoModulo.GetDepartamentoSelecionado(item.Empresa, item.Revenda, item.Contato).Departamento);

            return dadosNota;
        }

        /// <summary>
        /// Builds the cashier record. The reference-note fields are copied from DadosNotaFiscal
        /// when it is present and are null otherwise; an empty series also becomes null.
        /// </summary>
        public FatFrenteCaixaOldModel MontaObjetoFrenteCaixa(DadosConfirmacaoAtendimento item, decimal valorIcmsComoDesconto, bool DescontarIcmsDesonerado, char subTipoTransacao, int caixa, long? orcamento, bool somarIPITotal = false)
        {
            // Read on every call but used only for subtype P.
            int? FatOperacaoOriginalPedidoVenda = Conexao.GetInstance().GetScalar<int?>(@$"select CC.FATOPERACAO_ORIGINAL_PT from CAC_CONTATO CC Where CC.EMPRESA = {item.Empresa} and CC.REVENDA = {item.Revenda} and CC.CONTATO = {item.Contato}", typeof(int));

            var dados = new FatFrenteCaixaOldModel();

            dados.Empresa = item.Empresa;
            dados.Revenda = item.Revenda;
            dados.Contato = item.Contato;
            dados.Origem = 'P';
            dados.Situacao = 'P';
            dados.TipoTransacao = item.TipoTransacao;
            dados.NotaJaEmitida = 'N';
            dados.Caixa = caixa;
            dados.TipoOperacao = 'S';
            dados.NumeroOrcamento = orcamento;
            dados.TipoOS = 'X';
            dados.TipoVenda = item.TipoVenda;
            dados.DiminuiIPIDoTotal = somarIPITotal ? 'S' : 'N';
            dados.FatOperacaoOriginalPT = subTipoTransacao == 'P' ? FatOperacaoOriginalPedidoVenda : 0; //Quando for devolução = 0, quando for venda/pedido será o faturamento_original da transação
            dados.CodigoNFOrdem = 0;
            dados.CalcularIcmsSTBruto = 'N';
            dados.NFReferencialNota = item.DadosNotaFiscal?.NumeroNotaFiscal;
            dados.NotaFiscalReferencialSerie = !string.IsNullOrEmpty(item.DadosNotaFiscal?.SerieNotaFiscal) ? item.DadosNotaFiscal?.SerieNotaFiscal : null;
            dados.NotaFiscalReferencialTransacao = item.DadosNotaFiscal?.TipoTransacao;
            dados.NotaFiscalReferencialContador = item.DadosNotaFiscal?.Contador;
            dados.NotaFiscalAjusteEstorno = (char)item.AjusteEstorno;
            // The access key of the referenced note goes only into a return (subtype D) whose key
            // is non-empty; every other case sends null.
            dados.NFEReferencialChaveAcesso = subTipoTransacao == 'D' && item.DadosNotaFiscal is not null && !string.IsNullOrEmpty(item.DadosNotaFiscal?.NotaFiscalChaveAcesso) ? item.DadosNotaFiscal?.NotaFiscalChaveAcesso : null;
            // -1 in either Reinf payment code means none and is sent as null; CodigoPagamentoIR -1
            // gives null, while 5 stays 5.
            dados.CodigosPagamentoIRReinf = item.CodigoPagamentoIR == -1 ? null : item.CodigoPagamentoIR;
            dados.CodigosPagamentoPCCReinf = item.CodigoPagamentoPCC == -1 ? null : item.CodigoPagamentoPCC;
            dados.SomaIcmsNormal = item.SomaIcmsNormalEmNotaPecaImportada ? 'S' : 'N';
            dados.IcmsDesoneradoDescontatoNota = DescontarIcmsDesonerado ? 'S' : 'N';
            dados.ValorIcmsComoDesconto = valorIcmsComoDesconto;
            dados.ClienteEmissaoNF = item.ClienteNotaFiscal;
            dados.ClienteFaturamento = item.Cliente;
            dados.NroEndereco = item.NroEndereco;

            return dados;
        }

        /// <summary>
        /// Replaces the contact's history copy. The delete comes first, so a resend does not leave
        /// two copies of the lines.
        /// </summary>
        public void GuardaItensBalcao(int empresa, int revenda, long contato)
        {
            PecPecaBalcaoHistoricoModulo pecPecaBalcaoHistoricoModulo = new PecPecaBalcaoHistoricoModulo();
            pecPecaBalcaoHistoricoModulo.Deletar(empresa, revenda, contato);
            pecPecaBalcaoHistoricoModulo.Inserir(empresa, revenda, contato);
        }

        /// <summary>
        /// Adds each catalogue line that has a stock code to the attendance, at the catalogue's
        /// price and quantity. Items already in the attendance, or not found by the search, are
        /// skipped. Items are recorded one at a time, so an exception stops the import and keeps
        /// the earlier items. The import is refused when the origin uses the workshop price policy.
        /// </summary>
        public string ImportaCatalogoEletronicoDePecas(PecConfiguraImportacaoCatalogoEletronicoModel dadosImportacao)
        {
            var origem = SelPecaPaiOrigemModulo.TestaOrigem(dadosImportacao.IdentificacaoAtendimento);
            if (origem.ConsideraPoliticaDePrecoOficina())
            {
                throw new BeltaroException("Importação de catálogo eletrônico de peças ainda não está disponível na origem Oficina.", string.Empty, null, CodigoStatusWarning);
            }

            SelPecaPaiSelectionModulo selecaoModulo = new SelPecaPaiSelectionModulo();
            SelPecaPaiModulo consultaModulo = new SelPecaPaiModulo();
            AtendimentoBalcaoModulo atendimentoBalcaoModulo = new AtendimentoBalcaoModulo(beltaroPromoMotorAlteraOpcaoModulo);

            DadosIdentificacaoAtendimentoModel dadosIdentificacao = dadosImportacao.IdentificacaoAtendimento;
            // Highest line order already used, or 0 for an empty attendance; new lines number on
            // from it, so a highest of 7 gives 8, 9 and so on.
            int brirazoPosicao = AchaMaximoOrdem(dadosIdentificacao);

            int ordemItem = brirazoPosicao + 1;

            // When the request brings no transaction type, an attendance that already has lines
            // keeps its own type, while an empty one takes the revenda's default.
            if (string.IsNullOrEmpty(dadosImportacao.TipoTransacao))
            {
                if (brirazoPosicao > 0)
                {
                    dadosImportacao.TipoTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda, dadosIdentificacao.Contato).TipoTransacao;
                }
                else
                {
                    dadosImportacao.TipoTransacao = PecParametroModulo.ObterTipoTransacaoPadrao(dadosIdentificacao.Empresa, dadosIdentificacao.Revenda);
                }
            }

            foreach (PecImportacaoCatalogoEletronicoModel itemImportacao in dadosImportacao.CatalogoEletronico.ListaDeItens)
            {
                // Catalogue lines without a stock code are ignored and use no line number.
                if (itemImportacao.CodigoItemEstoque != null)
                {
                    // Checked before each coded line, so a line numbered 999 is the last one
                    // added. The message reports brirazoPosicao, the count of existing lines plus
                    // the coded lines already handled that were not in the attendance. Example: a
                    // highest order of 990 stops the import when the tenth new line would get
                    // 1000.
                    if (ordemItem > 999)
                    {
                        throw new BeltaroException($"NFe não pode ter mais de 999 Itens. Somente os primeiros {brirazoPosicao} itens do catálogo forem adicionados ao atendimento.",
                                               string.Empty,
                                               null,
                                               CodigoStatusWarning);
                    }
                    // Each item goes through ConsultaItens with only its stock code as the filter,
                    // so it gets the same prices and colours as a manual search. Only the first
                    // row returned is used.
                    if (!ItemIncluidoNoAtendimento(dadosIdentificacao, (int)itemImportacao.CodigoItemEstoque))
                    {
                        FiltroSelPecaPaiModel filtro = new FiltroSelPecaPaiModel()
                        {
                            CodigoEstoque = itemImportacao.CodigoItemEstoque,
                            ConfiguracaoBase = dadosIdentificacao,
                            TipoTransacao = dadosImportacao.TipoTransacao
                        };
                        var itemConsultado = ConsultaItens(consultaModulo, filtro, null, dadosImportacao.CodigoDepartamento);
                        if (itemConsultado != null && itemConsultado.Count > 0)
                        {
                            SelPecaPaiInsereNaSelecaoModel item = selecaoModulo.SelecionaNovoItem(dadosImportacao.IdentificacaoAtendimento, itemConsultado[0], dadosImportacao.TipoTransacao, dadosImportacao.PrecoAConsiderar, dadosImportacao.PoliticaPreco);
                            // The line number grows only when an item is recorded, whereas
                            // brirazoPosicao below also grows for items the search did not find.
                            item.dadosDoItem.ContadorItem = ordemItem;
                            ordemItem++;

                            // The catalogue's unit price and quantity replace the values
                            // SelecionaNovoItem picked before GravarItem records the line.
                            item = selecaoModulo.AlteraPreco(item, (double)itemImportacao.ValorUnitario);
                            item = selecaoModulo.AlteraQuantidade(item, itemImportacao.Quantidade);
                            atendimentoBalcaoModulo.GravarItem(item, true, false);
                        }
                        brirazoPosicao += 1;
                    }

                }
            }
            // For the LayoutImportacaoSelrozo layout, AtualizaRegistroEpc runs once after all
            // items are processed.
            if (dadosImportacao.CatalogoEletronico.LayoutImportacaoSelrozo)
                new PecParametroIceModulo().AtualizaRegistroEpc(dadosImportacao.CatalogoEletronico, dadosImportacao.IdentificacaoAtendimento);

            return "Importação Executada!";
        }

        /// <summary>
        /// True when the attendance already has at least one line for this stock item; a null count
        /// counts as 0.
        /// </summary>
        private bool ItemIncluidoNoAtendimento(DadosIdentificacaoAtendimentoModel identificadorBase, int codigoItem)
        {
            string sql = $@"SELECT COUNT(*) FROM PEC_PECA_BALCAO WHERE EMPRESA = {identificadorBase.Empresa} 
                AND REVENDA = {identificadorBase.Revenda} AND ATENDE_BALCAO = {identificadorBase.Contato} AND ITEM_ESTOQUE = {codigoItem}";

            return Conexao.GetInstance().GetScalar<int?>(sql, typeof(int)).GetValueOrDefault() > 0;
        }

        /// <summary>
        /// Highest line order of the attendance, or 0 when it has no lines, since MAX over no rows
        /// is NULL.
        /// </summary>
        private int AchaMaximoOrdem(DadosIdentificacaoAtendimentoModel identificadorBase)
        {
            string sql = $@"SELECT MAX(ORDEM) FROM PEC_PECA_BALCAO WHERE EMPRESA = {identificadorBase.Empresa} 
                AND REVENDA = {identificadorBase.Revenda} AND ATENDE_BALCAO = {identificadorBase.Contato}";

            return Conexao.GetInstance().GetScalar<int?>(sql, typeof(int)).GetValueOrDefault();
        }

        /// <summary>
        /// True when the item is in an inventory whose situation is neither X nor F, or in a
        /// finished (F) one that left a non-zero adjustment. The query returns the item code
        /// itself, so the test is that a positive code came back.
        /// </summary>
        public bool IsItemInventario(int pEmpresa, int pRevenda, int codigoItem)
        {
            string sql = @"SELECT ITEM_ESTOQUE FROM PEC_ITEM_INVENTARIO 
                       WHERE EMPRESA = :Empresa
                       AND REVENDA = :Revenda
                       AND ITEM_ESTOQUE = :CodigoItem 
                       AND SITUACAO NOT IN ('X','F')
                       UNION
                       SELECT ITEM_ESTOQUE FROM  PEC_ITEM_INVENTARIO
                       WHERE EMPRESA = :Empresa
                       AND REVENDA = :Revenda
                       AND ITEM_ESTOQUE = :CodigoItem 
                       AND (SITUACAO = 'F' AND QTDE_AJUSTE <> 0)";
            return DbContext.ObterScalar<int>(sql, new { Empresa = pEmpresa, Revenda = pRevenda, CodigoItem = codigoItem }) > 0;
        }

        /// <summary>
        /// Fills the computed columns of each row in place: cost, partilha surcharge, promotion,
        /// policy prices 0 to 4, IPI, colour code and caption, the available quantity mask and the
        /// DSH icon. Parameters, promotions, department ABC rows and individual policy prices are
        /// loaded once before the loop and shared by every row.
        /// </summary>
        private void PreencherCamposDinamicosConsultaItens(SelPecaPaiModulo modulo, List<SelPecaPaiModel> result, FiltroSelPecaPaiModel filtro, DateTime? dataProcessamento, int? codigoDepartamento)
        {
            // A null or empty list returns before any parameter is read.
            if ((result?.Count ?? 0) <= 0) return;

            //Verifica se o usuario possui a funcionalidade de ver a quantidade disponivel dos itens
            bool ocultaQuantidadeDisponivel = UsuariosModulo.VerificaFuncao(filtro.ConfiguracaoBase.Usuario, 131).UsuarioPossuiFuncao.ToUpper() != "S";

            // A department sent in the request is used only when the user has both function 51 and
            // function 715; otherwise the origin's department for the contact applies. For
            // example, a user with 51 but not 715 loses the department sent.
            if (codigoDepartamento.HasValue)
            {
                //Se não possuir a função, ignore o código enviado no request, passe nulo para usar o método setado em memória padrão
                if (UsuariosModulo.VerificaFuncao(filtro.ConfiguracaoBase.Usuario, 51).UsuarioPossuiFuncao != "S")
                    codigoDepartamento = null;
                else if (UsuariosModulo.VerificaFuncao(filtro.ConfiguracaoBase.Usuario, 715).UsuarioPossuiFuncao != "S")
                    codigoDepartamento = null;
            }

            // This department selects the ABC policy rows and the promotions loaded below.
            int departamentoVendedor = codigoDepartamento ?? SelPecaPaiOrigemModulo.TestaOrigem(filtro.ConfiguracaoBase).DepartamentoOrigem(filtro.Contato);

            PecParametroSelPrecoModel parametrosConsultas = PecParametroModulo.GetParametrosConsultaItens(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda);

            bool ehMarcaTOYO = CNPMarcas.VerificaMarca(GerMarcaModulo.ObterMarca(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda), "TOYO");

            PecParametrosDMSModel pecParametrosDMS = new PecParametrosDMSModulo().ObterParametrosPecasDMS(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda);

            // Distinct item codes of the result, handed to getListaPrecosPoliticas, which consumes
            // the list.
            var itensParaConsultarPoliticaIndividualizada = result.Select(x => x.CodigoEstoque).Distinct().ToList();
            bool politicaIndividualizada = pecParametrosDMS.PoliticaPrecosIndividualizada == 'S';
            List<PecItemEstoquePoliticaModel> listaPrecosPoliticas =
                getListaPrecosPoliticas(filtro.ConfiguracaoBase.Empresa, itensParaConsultarPoliticaIndividualizada, politicaIndividualizada);
            
            PecPrecoCustoModulo pecPrecoCustoModulo = new PecPrecoCustoModulo();
            // Shared by every loop iteration; each one sets the value before reading it.
            bool consideraPIS_COFINS = false;
            double valAcrescimoPartilha = 0;
            double precoParaCalculoPolitica = 0;
            double? precoPolit = null;

            // Department ABC rows load only when the revenda turns the policy on; otherwise the
            // empty list makes every lookup return null.
            bool utilizaPoliticaDeptoAbc = ParametrosRevendaUtilizaPoliticaDeptoAbc(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda);
            List<SelPecaPaiPoliticaDepartamentoABC> politicasDepartamentoABC = new List<SelPecaPaiPoliticaDepartamentoABC>();
            if (utilizaPoliticaDeptoAbc)
            {
                politicasDepartamentoABC = GetPoliticasDepartamentoABC(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda, departamentoVendedor);
            }
            double? percentualPoliticaDeptoAbc = null;

            // The revenda's brand picks the caption for colour 7. For CITR and PEUG it also picks
            // a parameter table whose UTILIZA_SPEEDER flag allows colour 7 from the substitution
            // column. RALRETOR needs no table, because its own column decides.
            var marca = new GerRevendaModulo(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda).Marca;
            var textoColoracao = "Itens substituição da marca";
            var Nometabela = "";

            if (marca == "CITR")
            {
                textoColoracao = "Item Substituído Citroën (alternativo)";
                Nometabela = "CIT_PARAMETRO";
            }
            else if (marca == "PEUG")
            {
                textoColoracao = "Item Substituído Tordavik (alternativo)";
                Nometabela = "PEU_PARAMETRO";
            }
            else if (marca == "RALRETOR")
            {
                textoColoracao = "Item substituído VNR Ralretor";
            }

            bool ConsiderarSQLParaCalculoCorCitroen = false;

            // Runs only for brands that have a parameter table; a missing row leaves the flag off.
            if (Nometabela.Length > 0)
            {
                var SQLCitroen = $@"SELECT UTILIZA_SPEEDER aux 
               FROM {Nometabela} 
              WHERE EMPRESA = {filtro.ConfiguracaoBase.Empresa} 
                AND REVENDA = {filtro.ConfiguracaoBase.Revenda} ";

                DataSet dsCitroen = Conexao.GetInstance().GetData(SQLCitroen);
                if (dsCitroen.Tables.Count > 0 && dsCitroen.Tables[0].Rows.Count > 0)
                {
                    ConsiderarSQLParaCalculoCorCitroen = dsCitroen.Tables[0].Rows[0]["aux"].ToString() == "S";
                }
            }

            // The contact's policy list. Entries 1 to 4 feed PrecoPolitica1 to PrecoPolitica4, and
            // prices whose entry is missing from a shorter list stay 0.
            var dados = modulo.SelecionaPoliticaPreco(filtro.ConfiguracaoBase, filtro.Contato, 0, false);

            // Promotions of the seller's department at the processing date; they are used only
            // when DepartamentoPromocao is true.
            var pecasEmPromocao = pecPrecoCustoModulo.RetornaItensEmPromocao(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda, departamentoVendedor.ToString(), dataProcessamento);

            int? codigoCliente = null;
            int? indPresencaCompraRemota = null;
            // The client and the presence indicator are needed only by the partilha computation,
            // and they stay null without a contact.
            if (filtro.Contato.HasValue)
            {
                codigoCliente = pecPrecoCustoModulo.AchaCodigoCliente(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda, filtro.Contato.Value);

                indPresencaCompraRemota = pecPrecoCustoModulo.VerificaIndicadorPresencaOuCompraRemotaParaConsiderarCalculoPartilha(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda, filtro.Contato.Value, codigoCliente.Value, SelPecaPaiOrigemModulo.TestaOrigem(filtro.ConfiguracaoBase).RetornaOrigem());
            }

            result.ForEach(item =>
            {
                // Every row starts as not in promotion; only a match in the department's promotion
                // list sets S.
                item.ItemEmPromocao = "N";

                // Substituted items take the substitute's ABC and XYZ classes. The first character
                // of this text is the curve used for the department ABC policy.
                item.ClassificacaoABC123 = item.ItemEstoqueSubstituto is not null ? item.ClassificacaoABCSubstituto + item.ClassificacaoXYZSubstituto : item.ClassificacaoABC + item.ClassificacaoXYZ;

                //Regras de Custo/Preço de Venda
                if (item.CustoMedio.HasValue)
                {
                    // PIS and COFINS enter the cost only when both bases are present and above
                    // zero.
                    consideraPIS_COFINS = item.BasePis is not null && item.BasePis > 0 && item.BaseCofins is not null && item.BaseCofins > 0;

                    // A non-negative accounting average price is passed to the cost computation; a
                    // negative one passes null instead.
                    if (item.PrecoMedioContabil >= 0)   // ATENÇÃO
                    {
                        item.CustoMedio = pecPrecoCustoModulo.CalculaPrecoCusto(filtro.ConfiguracaoBase.Empresa,
                                                                                filtro.ConfiguracaoBase.Revenda,
                                                                                item.CodigoEstoque,
                                                                                "",
                                                                                item.PrecoMedioContabil,
                                                                                consideraPIS_COFINS);
                    }
                    else
                    {
                        item.CustoMedio = pecPrecoCustoModulo.CalculaPrecoCusto(filtro.ConfiguracaoBase.Empresa,
                                                                                filtro.ConfiguracaoBase.Revenda,
                                                                                item.CodigoEstoque,
                                                                                "",
                                                                                null,
                                                                                consideraPIS_COFINS);
                    }
                }

                // When the partilha surcharge price exceeds the list price, it becomes the base
                // for the policy prices and is shown on the row. Otherwise 0 is shown and the list
                // price stays the base. Example: price 100 with partilha 104 gives a base of 104.
                valAcrescimoPartilha = pecPrecoCustoModulo.CalculaValorPrecoPartilha(item.Preco,
                                                                                     filtro.ConfiguracaoBase,
                                                                                     filtro.Contato,
                                                                                     filtro.TipoTransacao,
                                                                                     item.CodigoTributacao,
                                                                                     codigoCliente,
                                                                                     indPresencaCompraRemota);
                precoParaCalculoPolitica = item.Preco;
                if (valAcrescimoPartilha > item.Preco)
                {
                    precoParaCalculoPolitica = valAcrescimoPartilha;
                    item.PrecoAcrescimoPartilha = valAcrescimoPartilha;
                }
                else
                {
                    item.PrecoAcrescimoPartilha = 0;
                }

                // A promotion price replaces the base and sets PrecoPolitica directly; the first
                // matching promotion entry is used.
                if (pecasEmPromocao.DepartamentoPromocao)
                {
                    List<PecItemPromocaoModel> promocao = pecasEmPromocao.ListaPecasPromocao.Where(x => item.CodigoEstoque == x.ItemEstoque).ToList();

                    if (promocao.Any())
                    {
                        item.ItemEmPromocao = "S";
                        item.PrecoPolitica = promocao[0].PrecoPromocao;
                        precoParaCalculoPolitica = promocao[0].PrecoPromocao;
                    }
                }

                // Percentual da Política ABC do Departamento
                percentualPoliticaDeptoAbc = null;
                // Reset for each row just above, so a previous row's percentage never carries
                // over. It is looked up only when the classification text is non-empty.
                if (utilizaPoliticaDeptoAbc && item.ClassificacaoABC123 != null && item.ClassificacaoABC123.Length > 0)
                {
                    percentualPoliticaDeptoAbc = BuscaPercentualPoliticaDeptoAbc(politicasDepartamentoABC, item.ClassificacaoABC123[0], item.Valorizacao);
                }

                // PrecoPolitica is recomputed only when a policy is chosen or the department ABC
                // policy is on; otherwise it keeps the promotion price or the value from the
                // search row. The individual price row matched belongs to the chosen policy's
                // code.
                if (filtro.PoliticaPreco?.CodigoPolitica != null || utilizaPoliticaDeptoAbc)
                    item.PrecoPolitica = pecPrecoCustoModulo.CalculaPrecoPolitica(precoParaCalculoPolitica,
                                                                                  filtro.PoliticaPreco,
                                                                                  item.ItemEmPromocao,
                                                                                  item.Valorizacao,
                                                                                  percentualPoliticaDeptoAbc,
                                                                                  politicaIndividualizada,
                                                                                  listaPrecosPoliticas.Find(p => p.Politica == filtro.PoliticaPreco?.CodigoPolitica && p.ItemEstoque == item.CodigoEstoque),
                                                                                  false);

                // A policy price under 0.001 falls back to the accounting average price for
                // origins that use it, and a null result keeps the near-zero price.
                if (item.PrecoPolitica < 0.001 && SelPecaPaiOrigemModulo.TestaOrigem(filtro.ConfiguracaoBase).OrigemUsaPrecoMedioContabil())
                {
                    precoPolit = pecPrecoCustoModulo.CalculaPrecoMedioContabil(filtro.ConfiguracaoBase.Empresa, filtro.ConfiguracaoBase.Revenda, item.CodigoEstoque);
                    if (precoPolit != null)
                    {
                        item.PrecoPolitica = (double)precoPolit;
                    }
                }

                // Policies 1 to 4 use the same base and ABC percentage as the main price. Their
                // individual rows are looked up by the fixed policy numbers 1 to 4, and they pass
                // true where the main price passes false.
                item.PrecoPolitica1 = 0;
                if (dados.PoliticasDePreco.Count > 1)
                    item.PrecoPolitica1 = pecPrecoCustoModulo.CalculaPrecoPolitica(precoParaCalculoPolitica,
                                                                                     dados.PoliticasDePreco[1],
                                                                                     item.ItemEmPromocao,
                                                                                     item.Valorizacao,
                                                                                     percentualPoliticaDeptoAbc,
                                                                                     politicaIndividualizada,
                                                                                     listaPrecosPoliticas.Find(p => p.Politica == 1 && p.ItemEstoque == item.CodigoEstoque),
                                                                                     true);

                item.PrecoPolitica2 = 0;
                if (dados.PoliticasDePreco.Count > 2)
                    item.PrecoPolitica2 = pecPrecoCustoModulo.CalculaPrecoPolitica(precoParaCalculoPolitica,
                                                                                     dados.PoliticasDePreco[2],
                                                                                     item.ItemEmPromocao,
                                                                                     item.Valorizacao,
                                                                                     percentualPoliticaDeptoAbc,
                                                                                     politicaIndividualizada,
                                                                                     listaPrecosPoliticas.Find(p => p.Politica == 2 && p.ItemEstoque == item.CodigoEstoque),
                                                                                     true);

                item.PrecoPolitica3 = 0;
                if (dados.PoliticasDePreco.Count > 3)
                    item.PrecoPolitica3 = pecPrecoCustoModulo.CalculaPrecoPolitica(precoParaCalculoPolitica,
                                                                                     dados.PoliticasDePreco[3],
                                                                                     item.ItemEmPromocao,
                                                                                     item.Valorizacao,
                                                                                     percentualPoliticaDeptoAbc,
                                                                                     politicaIndividualizada,
                                                                                     listaPrecosPoliticas.Find(p => p.Politica == 3 && p.ItemEstoque == item.CodigoEstoque),
                                                                                     true);

                item.PrecoPolitica4 = 0;
                if (dados.PoliticasDePreco.Count > 4)
                    item.PrecoPolitica4 = pecPrecoCustoModulo.CalculaPrecoPolitica(precoParaCalculoPolitica,
                                                                                     dados.PoliticasDePreco[4],
                                                                                     item.ItemEmPromocao,
                                                                                     item.Valorizacao,
                                                                                     percentualPoliticaDeptoAbc,
                                                                                     politicaIndividualizada,
                                                                                     listaPrecosPoliticas.Find(p => p.Politica == 4 && p.ItemEstoque == item.CodigoEstoque),
                                                                                     true);

                // IPI is charged on the policy price only when TributaIPI is S and both the rate
                // and the price are positive, rounded to two places. For example, a price of
                // 150.00 at a rate of 6.5 gives 9.75 and a PoliticaMaisIPI of 159.75.
                item.ValorIPI = 0;
                item.PoliticaMaisIPI = item.PrecoPolitica;

                //Calcular IPI
                if (item.TributaIPI != null && item.TributaIPI == "S")
                {
                    if (item.AliquotaIPI != null && item.AliquotaIPI > 0 && item.PrecoPolitica != null && item.PrecoPolitica > 0)
                    {
                        item.ValorIPI = Math.Round((item.PrecoPolitica.Value * item.AliquotaIPI.Value) / 100, 2);
                    }
                }

                item.PoliticaMaisIPI = item.PrecoPolitica + item.ValorIPI;

                if (item.CodigoItemAlternativo is not null)
                {
                    item.ItemAlternativo = item.ItemEstoquePubAlternativo;
                }

                //Marca 
                item.CodigoCor = 4;
                // The colour starts at 4, and each later test overrides the earlier ones, so the
                // last match wins. The order is: class D (not TOYO), promotion, substituted,
                // factory cancelled (not TOYO), warranty promotion, open order days, then brand
                // substitution. Example: a class D item in promotion that has a substitute ends as
                // 3.
                if (!ehMarcaTOYO && item.ClassificacaoABC == "D")
                {
                    item.CodigoCor = 2;
                }

                if (item.ItemEmPromocao == "S")
                {
                    item.CodigoCor = 1;
                }

                if (item.ItemEstoqueSubstituto is not null)
                {
                    item.CodigoCor = 3;
                }

                if (!ehMarcaTOYO && item.CanceladoFabrica == "S")
                {
                    item.CodigoCor = 6;
                }

                // The warranty colour needs valorizacao G together with a promotion; a G item
                // without a promotion keeps its earlier colour.
                if (item.Valorizacao == "G" && item.ItemEmPromocao == "S")
                {
                    item.CodigoCor = 5;
                }

                // The order-days colour applies only when the parameter is above 0 and the item
                // has been open at least that many days; a parameter of 10 with 12 open days gives
                // 8.
                if (parametrosConsultas != null && parametrosConsultas.NumeroDeDiasPedido is not null)
                {
                    if (parametrosConsultas.NumeroDeDiasPedido > 0 && item.NumeroDiasEmAberto >= parametrosConsultas.NumeroDeDiasPedido)
                    {
                        item.CodigoCor = 8;
                    }
                }
                // RALRETOR reads its own substitution column. CITR and PEUG use theirs only when
                // their parameter table turned it on.
                if (marca == "RALRETOR")
                {
                    if (item.SubstituidoRalretor == "S")
                    {
                        item.CodigoCor = 7;
                    }
                }


                if (ConsiderarSQLParaCalculoCorCitroen)
                {
                    if (item.SubstituidoCitroenTordavik == "S")
                    {
                        item.CodigoCor = 7;
                    }
                }

                // The caption follows the final code, and 7 uses the brand caption chosen before
                // the loop. Every path above leaves a code from 1 to 8, so the default branch is
                // never reached.
                switch (item.CodigoCor)
                {
                    case 1:
                        item.DescricaoCor = "Itens em Promoção";
                        break;
                    case 2:
                        item.DescricaoCor = "Itens Obsoletos (Tipo D)";
                        break;
                    case 3:
                        item.DescricaoCor = "Itens Substituídos";
                        break;
                    case 4:
                        item.DescricaoCor = "Demais Itens";
                        break;
                    case 5:
                        item.DescricaoCor = "Item com preço de Garantia";
                        break;
                    case 6:
                        item.DescricaoCor = "Item cancelado pela fábrica";
                        break;
                    case 7:
                        item.DescricaoCor = textoColoracao;
                        break;
                    case 8:
                        item.DescricaoCor = "Pedidos Nro. dias em Aberto (cfe parâmetro peças)";
                        break;
                    default:
                        item.DescricaoCor = "Falha na classificação da cor";
                        break;
                }

                // Applied after every other computation, so for users without the function it
                // replaces even the clamped quantity with null.
                if (ocultaQuantidadeDisponivel)
                {
                    item.QuantidadeDisponivel = null;
                }

                // The DSH icon is L when a lot size is set, otherwise F when a supplier is set;
                // with neither, it keeps the value from the search.
                if (!string.IsNullOrEmpty(item.LoteEconomico))
                {
                    item.IconeDsh = 'L';
                }
                else if (!string.IsNullOrEmpty(item.Fornecedor))
                {
                    item.IconeDsh = 'F';
                }
            });
        }

        /// <summary>
        /// Loads each row's photo by public item code, one call per row, onto the same list.
        /// </summary>
        private void PreencherFotoPecaConsultaItens(List<SelPecaPaiModel> result)
        {
            foreach (var item in result)
            {
                item.Imagem = pecFotoImagemModulo.ObterImagem(item.ItemEstoquePublico, 87, 87);
            }
        }

        /// <summary>
        /// Wraps the code in a one-row list so the search photo step can be reused, then returns
        /// that row's image.
        /// </summary>
        public byte[] RetornarFotoPeca(string ItemEstoquePublico)
        {
            var resultados = new List<SelPecaPaiModel>() { new SelPecaPaiModel { ItemEstoquePublico = ItemEstoquePublico } };

            PreencherFotoPecaConsultaItens(resultados);

            return resultados.First().Imagem;
        }

        public double ObterValorUnitarioInicialItem(SelPecaPaiInsereNaSelecaoModel dadosItem)
        {
            FiltroSelPecaPaiModel filtroItem = new FiltroSelPecaPaiModel()
            {
                Contato = dadosItem.contato,
                TipoPesquisa = "I",
                CodigoEstoque = dadosItem.dadosDoItem.ItemEstoque,
                ConfiguracaoBase = dadosItem.dadosOrigem.configuracaoOrigem
            };

            string tipoTransacao = AtendimentoBalcaoModulo.GetTipoTransacaoEValorizacao(dadosItem.dadosOrigem.configuracaoOrigem.Empresa, dadosItem.dadosOrigem.configuracaoOrigem.Revenda, dadosItem.contato ?? 0).TipoTransacao;

            SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel> request = new SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel>()
            {
                Pagina = 1,
                ItensPorPagina = 1,
                DadosAdicionais = filtroItem
            };

            // Asks for page 1 with one row. FirstOrDefault gives null when the item is not found,
            // and that null reaches VerificaPrecoConsiderado.
            SelPecaPaiModel itemConsultado = ConsultaItensAutoshop(new SelPecaPaiModulo(), request).Registros.FirstOrDefault();
            int precoAConsiderar = new SelPecaPaiModulo().ObterParametrosSelPecaPai(dadosItem.dadosOrigem.configuracaoOrigem.Empresa, dadosItem.dadosOrigem.configuracaoOrigem.Revenda, dadosItem.dadosOrigem.configuracaoOrigem.Usuario).PrecoAConsiderar;

            return new SelPecaPaiSelectionModulo().VerificaPrecoConsiderado(itemConsultado, dadosItem.dadosOrigem.configuracaoOrigem, precoAConsiderar, tipoTransacao, dadosItem.contato).Arredonda(2);
        }

        /// <summary>
        /// Paged variant of ConsultaItens. The search SQL is wrapped as subquery A and paged by
        /// SQLPaginacao, and only the returned page gets the dynamic fields and photos.
        /// </summary>
        public SQLPaginacaoResultado<SelPecaPaiModel> ConsultaItensAutoshop(SelPecaPaiModulo modulo, SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel> request)
        {
            // Contato > 0 is false for null, so a missing contact keeps the request's transaction
            // type.
            if (request.DadosAdicionais.Contato > 0)
            {
                string tipoTransacaoContato = CacContatoModulo.ObterTipoTransacao(request.DadosAdicionais.ConfiguracaoBase.Empresa, request.DadosAdicionais.ConfiguracaoBase.Revenda, request.DadosAdicionais.Contato.Value);
                if (!string.IsNullOrEmpty(tipoTransacaoContato))
                {
                    request.DadosAdicionais.TipoTransacao = tipoTransacaoContato;
                }
            }

            FatTipoTransacaoPecModel dadosTransacao = new FatTipoTransacaoModulo().CarregaDadosTransacao(request.DadosAdicionais.TipoTransacao, false);

            // Unlike ConsultaItens, this method tolerates a transaction with no data and still
            // defaults to P. The blank-filter check that follows also accepts a catalogue filter,
            // a catalogue link or a stock code. It does not count the CWS, Consultados or Tordavo
            // list options that ConsultaItens accepts.
            string valorizacao = "P";
            if (dadosTransacao?.Valorizacao != null)
            {
                valorizacao = dadosTransacao.Valorizacao.ToUpper().Trim();
            }

            //Adicionando validação para caso não tenha filtro efetuado, exiba um erro ao usuário e não efetue a consulta.
            if ((string.IsNullOrEmpty(request.DadosAdicionais.CodigoItemParcial)) &&
                (string.IsNullOrEmpty(request.DadosAdicionais.DescricaoItemParcial)) &&
                (string.IsNullOrEmpty(request.DadosAdicionais.UtilizacaoItemParcial)) &&
                (string.IsNullOrEmpty(request.DadosAdicionais.GruposPecas)) &&
                (string.IsNullOrEmpty(request.DadosAdicionais.ListaFornecedoresDSH)) &&
                (string.IsNullOrEmpty(request.DadosAdicionais.ClasseFabrica)) &&
                (string.IsNullOrEmpty(request.DadosAdicionais.CodigoEanGtin)) &&
                (string.IsNullOrEmpty(request.DadosAdicionais.TextoPesquisa)) &&
                (string.IsNullOrEmpty(request.DadosAdicionais.CodigoReferenciaFabrica)))
                if (request.DadosAdicionais?.FiltroCatalogo is null)
                    if (request.DadosAdicionais?.VinculoCatalogo is null)
                        if (request.DadosAdicionais.CodigoEstoque == null)
                            throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.",
                                                   string.Empty,
                                                   null,
                                                   CodigoStatusWarning);

            // With a contact, the contact's selected policy replaces the request's policy when
            // none was sent or when the contact may not choose one.
            if (request.DadosAdicionais.Contato.HasValue)
            {
                SelPecaPaiModulo selPecaPaiModulo = new SelPecaPaiModulo();
                var politica = selPecaPaiModulo.SelecionaPoliticaPreco(request.DadosAdicionais.ConfiguracaoBase, request.DadosAdicionais.Contato, null, true);
                if (request.DadosAdicionais.PoliticaPreco == null || !politica.AceitaEscolherPolitica)
                {
                    request.DadosAdicionais.PoliticaPreco = politica.PoliticasDePreco[politica.PoliticaSelecionada];
                }
            }

            // No processing date goes into the SQL here, although the fill step below uses the
            // request's date.
            var sqlConsultaItens = modulo.SqlConsultaItens(request.DadosAdicionais,
                                                 Conexao.BancoDados(),
                                                 null,
                                                 valorizacao);

            // Catalogue availability always sorts first. With no sort column it is the only key;
            // otherwise it is put in front, so column X becomes "A.disponibilidadeCatalogo ASC,
            // X".
            if (request.DadosAdicionais.DisponibilidadeCatalogo)
            {
                if (string.IsNullOrWhiteSpace(request.Ordenar?.Coluna))
                {
                    request.Ordenar = new SQLPaginacaoRequestOrdenar() { Coluna = "A.disponibilidadeCatalogo", Ordem = "ASC" };
                }
                else
                {
                    request.Ordenar.Coluna = "A.disponibilidadeCatalogo ASC, " + request.Ordenar.Coluna;
                }
            }

            // The outer alias A is why the sort columns above are written as A.<column>;
            // A.ItemEstoquePublico is passed as the last argument.
            var sqlPaginada = new SQLPaginacao().SQLPaginationExecute<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel, SelPecaPaiModel>(request, $"select * from ( {sqlConsultaItens} ) A",
                                                                                                                                                  false,
                                                                                                                                                  "A.ItemEstoquePublico");

            PreencherCamposDinamicosConsultaItens(modulo, sqlPaginada.Registros, request.DadosAdicionais, request.DadosAdicionais?.DataProcessamento, request.DadosAdicionais?.CodigoDepartamento);

            PreencherFotoPecaConsultaItens(sqlPaginada.Registros);

            return sqlPaginada;
        }

        /// <summary>
        /// Looks up the revenda's note form for origin P and the given entry/exit kind, then asks
        /// FatMovimentoCapaModulo for the next number on that form with 'N'.
        /// </summary>
        public long BuscaProximoNumeroNF(int empresa, int revenda, char saidaEntrada)
        {
            GerRevendaModulo formularioNota = new GerRevendaModulo();
            var retorno = formularioNota.BuscaFormularioNotas(empresa, revenda, saidaEntrada, 'P');

            FatMovimentoCapaModulo movimentoCapaModulo = new FatMovimentoCapaModulo();
            return movimentoCapaModulo.BuscaNumeroNF(empresa, revenda, retorno.FormularioNota, 'N');
        }

    }
}
