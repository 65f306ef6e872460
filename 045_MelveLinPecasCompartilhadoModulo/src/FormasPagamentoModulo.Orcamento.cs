/*
 * Reads budget totals, payment-condition rules, customer credit data and open advances for a
 * service or counter-sale contact, all through the inherited DbContext with an optional
 * transaction. RetornaDadosOrcamentoCondicoesPagamento is the main path. For a parts origin it
 * totals the counter sale, creating a budget if the contact has none. Otherwise it walks every
 * workshop budget of the contact and prices each one by running the SQL built in
 * RetornaSelectValorTotal, which is filtered by the OFI_PARAMETRO flags from DadosOfiParametro,
 * and then applies the franchise from the service order. The other helpers serve credit and
 * condition checks: the advance sum depends on UsaADOutrasRevendas, and the condition list depends
 * on VerificaClientePagamento.
 */
using MelveLin.DTO.Interfaces.Geral;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using OfiParametroModel = MelveLin.DTO.Models.Pecas.Compartilhado.OfiParametroModel;
using MelveLin.DTO.Models.Atendimentos;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public partial class FormasPagamentoModulo : BaseModulo, IFormasPagamentoModulo
    {
        #region privados
        /// <summary>
        /// Splits valor into installments. When numeroDias keeps its default of -1, the
        /// installments come from the condition's day table in FAT condition data. Any other value
        /// yields one installment of the full amount due in that many days. Returns an empty list
        /// when the day table lookup gives null.
        /// </summary>
        private List<ParcelaCondicaoPagamento> SeparaParcelas(int empresa, decimal valor, int condicao, int numeroDias = -1, IDbTransaction transaction = null)
        {
            var parcelas = new List<ParcelaCondicaoPagamento>();

            if (numeroDias == -1)
            {
                var dadosFatCondicaoDias = BuscaDadosFatCondicaoDias(empresa, condicao, (DbTransaction)transaction);



                if (dadosFatCondicaoDias != null)
                {
                    decimal somaValorParcelas;
                    somaValorParcelas = 0;

                    foreach (var fatCondicaoDias in dadosFatCondicaoDias)
                    {
                        // Each installment is valor times the row's PerAmortiza percentage divided
                        // by 100, passed through CNPUtils.RoundToCNP with argument -2. A null
                        // percentage counts as 0 and yields a zero-value installment.
                        var valorParcela = Convert.ToDecimal(CNPUtils.RoundToCNP(Convert.ToDouble(valor) * Convert.ToDouble(fatCondicaoDias.PerAmortiza ?? 0) / 100, -2));

                        somaValorParcelas += valorParcela;

                        // The running sum keeps installments from exceeding valor. Example: valor
                        // 100 with rows of 60% and 50% gives 60 and then 50; the sum reaches 110,
                        // so the second installment is cut by 10 to 40. When the percentages add
                        // up to less than 100, nothing tops up the last installment.
                        if (somaValorParcelas > valor)
                        {
                            valorParcela -= somaValorParcelas - valor;
                        }

                        parcelas.Add(new ParcelaCondicaoPagamento
                        {
                            Dias = fatCondicaoDias.QuantidadeDias,
                            Valor = valorParcela
                        });
                    }
                }
            }
            else
            {
                // With an explicit day count, no condition lookup happens and the whole valor is
                // one installment.
                parcelas.Add(new ParcelaCondicaoPagamento
                {
                    Dias = numeroDias,
                    Valor = valor
                });
            }

            return parcelas;
        }

        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Returns the amounts that can be negotiated for the contact in model. A parts origin
        /// yields a single entry that carries only TotalEmPecas and TotalGeral. Otherwise the
        /// result has one entry per eligible workshop budget whose net total is positive. The list
        /// is empty when the contact has neither a service order nor a budget.
        /// </summary>
        public List<RetornoOrcamentoModel> RetornaDadosOrcamentoCondicoesPagamento(DadosCondicoesPagamentoModel model, IOfiOrcamentoServico ofiOrcamentoServico = null)
        {
            var listaOrcamentos = new List<RetornoOrcamentoModel>();

            PecConsultaAtendimentoBalcaoModulo pecConsultaAtendimentoBalcaoModulo = new PecConsultaAtendimentoBalcaoModulo();

            // The service order number is needed only for the workshop branch, where a value above
            // zero allows budgets to be read even when no budget was found for the contact.
            var nroOs = BuscaNroOS(model.Empresa, model.Revenda, model.Contato);

            var manipulaOrcamentoModulo = new ManipulaOrcamentoModulo();

            var orcamentos = manipulaOrcamentoModulo.AchaOrcamentosDoContato(model, false);

            long? numeroOrcamento = null;

            // Only the first budget returned for the contact is used as the existing budget
            // number. This decides whether a counter-sale budget must be created below.
            if (orcamentos.Count > 0)
            {
                numeroOrcamento = orcamentos[0].NumeroOrcamento;
            }

            if (SelPecaPaiOrigemModulo.TestaOrigem(model).VerificaOrigemPecas())
            {
                decimal valorAjusteOs = 0;

                double valorTotalVendasPecas, valorTotalOS;

                // For origin 40 the purchase value in the model stands for both totals, and no
                // discount adjustment is read. The null-forgiving cast throws if ValorCompra is
                // null.
                if (model.CodigoOrigem == 40)
                {
                    valorTotalVendasPecas = (double)model.ValorCompra!;
                    valorTotalOS = (double)model.ValorCompra!;
                }
                else
                {
                    // Otherwise both totals are the counter-sale value plus IPI, retained ICMS and
                    // freight. For example, 1000 + 50 + 30 + 20 gives 1100. The discounts summed
                    // over the contact's pec_peca_balcao rows become the budget adjustment, and a
                    // null sum counts as 0.
                    var valorRentabilidadeTotalPecaBalcao = pecConsultaAtendimentoBalcaoModulo.GetValorRentabilidadeETotal(model.Empresa, model.Revenda, model.Contato);

                    valorTotalVendasPecas = (double)(valorRentabilidadeTotalPecaBalcao.Valor +
                        valorRentabilidadeTotalPecaBalcao.ValorIPI +
                        valorRentabilidadeTotalPecaBalcao.ValorIcmsRetido +
                        valorRentabilidadeTotalPecaBalcao.ValorFrete);

                    valorTotalOS = (double)(valorRentabilidadeTotalPecaBalcao.Valor +
                                valorRentabilidadeTotalPecaBalcao.ValorIPI +
                                valorRentabilidadeTotalPecaBalcao.ValorIcmsRetido +
                                valorRentabilidadeTotalPecaBalcao.ValorFrete);

                    valorAjusteOs = DbContext.ExecuteScalar<decimal?>("select sum(val_desconto) from pec_peca_balcao where empresa = :Empresa and revenda= :Revenda and atende_balcao = :Contato",
                                                                        model) ?? 0;
                }

                // A budget is created only when the contact has none. Its number is stored in
                // numeroOrcamento but not copied into the returned entry.
                if (numeroOrcamento == null)
                {

                    numeroOrcamento = manipulaOrcamentoModulo.CriaOrcamentoAtendimentoBalcao(model, valorAjusteOs, valorTotalOS);

                }

                listaOrcamentos.Add(new RetornoOrcamentoModel
                {
                    TotalEmPecas = (decimal)valorTotalVendasPecas,
                    TotalGeral = (decimal)valorTotalOS
                });

                return listaOrcamentos;
            }

            if (nroOs > 0 || numeroOrcamento > 0)
            {
                // Only budgets whose Franquia equals 'N' are priced; others are skipped.
                char servTipoInternoExterno = 'N';

                // The named parameters are bound from model's Empresa, Revenda and Contato
                // properties.
                var orcamentosOs = DbContext.ObterLista<OrcamentoModel>("SELECT EMPRESA Empresa, REVENDA Revenda, CONTATO Contato, NRO_ORCAMENTO NumeroOrcamento, SITUACAO Situacao, FRANQUIA Franquia from OFI_ORCAMENTO " +
                                                          "WHERE EMPRESA = :Empresa and REVENDA = :Revenda and CONTATO = :Contato",
                                                           model);

                List<OfiOrcamentoModel> orcamentosSitClassif = null;

                // PCC and ISS withholding values are fetched only when a service is supplied and
                // the origin code is 24. Otherwise each budget keeps the values it already holds.
                if (ofiOrcamentoServico != null && model.CodigoOrigem == 24)
                {
                    orcamentosSitClassif = ofiOrcamentoServico.ObterDadosOrcamento(model.Empresa, model.Revenda, model.Contato, true);
                }

                foreach (var orcamentoOs in orcamentosOs)
                {
                    if (orcamentoOs.Franquia == servTipoInternoExterno && orcamentoOs.Situacao != 8)
                    {
                        var pos = false;

                        // The parameters and franchise are read again on every pass of the loop,
                        // even though they depend only on the model and not on the budget.
                        var dadosOfiParametro = DadosOfiParametro(model.Empresa, model.Revenda)!;

                        // Two queries share the same filters: the first sums requested parts into
                        // TotalEmPecas, and the second sums requested services into
                        // TotalEmServicos. Passing pos as false adds no review-only restriction.
                        // The budget row supplies the :NumeroOrcamento parameter.
                        var dadosOrcamento = DbContext.Obter<OrcamentoModel>(RetornaSelectValorTotal(dadosOfiParametro, pos, true), orcamentoOs)!;
                        var dadosOrcamentoServico = DbContext.Obter<OrcamentoModel>(RetornaSelectValorTotal(dadosOfiParametro, pos), orcamentoOs)!;

                        if (orcamentosSitClassif != null)
                        {
                            var orcamentoSitClassif = orcamentosSitClassif.Find(x => x.Orcamento == orcamentoOs.NumeroOrcamento);
                            orcamentoOs.PCC = orcamentoSitClassif.ValorPcc;
                            orcamentoOs.IssRetido = orcamentoSitClassif.ValorIss;
                        }

                        decimal totalEmPecas = dadosOrcamento.TotalEmPecas;

                        // The net total is parts plus services minus withholdings, with missing
                        // services counted as 0. Example: 500 parts + 300 services − (20 PCC + 10
                        // ISS) = 770, and a franchise of 100 subtracted leaves 670.
                        var totalGeral = totalEmPecas + (dadosOrcamentoServico.TotalEmServicos ?? 0) - (orcamentoOs.PCC + orcamentoOs.IssRetido);

                        var valorFranquia = BuscaValorFranquia(model.Empresa, model.Revenda, model.Contato);

                        // The franchise value from the service order is added when Franquia equals
                        // 83 and subtracted otherwise.
                        if (orcamentoOs.Franquia == 83)
                        {
                            totalGeral += (decimal)valorFranquia;
                        }
                        else
                        {
                            totalGeral -= (decimal)valorFranquia;
                        }

                        // Budgets whose net total is zero or negative are left out of the result.
                        if (totalGeral > 0)
                        {
                            listaOrcamentos.Add(new RetornoOrcamentoModel
                            {
                                NumeroOrcamento = orcamentoOs.NumeroOrcamento,
                                TotalEmPecas = totalEmPecas,
                                Franquia = null,
                                TotalEmServicos = dadosOrcamentoServico.TotalEmServicos,
                                ValorFranquia = valorFranquia,
                                PCC = orcamentoOs.PCC,
                                IssRetido = orcamentoOs.IssRetido,
                                TotalGeral = totalGeral
                            });
                        }
                    }
                }
            }

            return listaOrcamentos;
        }

        /// <summary>
        /// Builds the SQL that sums the value (unit price × quantity − discount) and the discount
        /// over one budget's solicitations. It reads parts when totalEmPecas is true and services
        /// otherwise. The caller must bind Empresa, Revenda, Contato and NumeroOrcamento.
        /// </summary>
        public string RetornaSelectValorTotal(OfiParametroModel dadosOfiParametro, bool notaFiscalRevisaoLorneren, bool totalEmPecas = false)
        {
            var selectServico = "";

            if (totalEmPecas)
            {
                selectServico = @"SELECT Sum(SS.val_unitario * SS.quantidade - SS.val_desconto) TotalEmPecas, 
                            Sum(SS.val_desconto) TotalDesconto 
                            FROM   ofi_peca_solicitada SS, 
                            ofi_solicitacao SOL ";
            }
            else
            {
                selectServico = @"Select SUM(SS.VAL_UNITARIO * SS.QUANTIDADE - SS.VAL_DESCONTO) TotalEmServicos, 
                            SUM(SS.VAL_DESCONTO) TotalDesconto 
                            from OFI_SERVICO_SOLICITADO SS, OFI_SOLICITACAO SOL ";
            }

            selectServico += @"WHERE  SS.EMPRESA = SOL.EMPRESA
                    AND SS.REVENDA = SOL.REVENDA
                    AND SS.CONTATO = SOL.CONTATO
                    AND SS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO
                    AND SOL.EMPRESA = :Empresa
                    AND SOL.REVENDA = :Revenda
                    AND SOL.CONTATO = :Contato
                    AND SOL.NRO_ORCAMENTO = :NumeroOrcamento ";

            // When this flag is set, only 'R' service types are kept. It is ANDed with the in-list
            // below, so if that list omits 'R', no row matches.
            if (notaFiscalRevisaoLorneren)
            {
                selectServico += " AND SOL.TIPO_SERVICO_OS = 'R'";
            }

            // Builds a comma-separated in-list of service types from the negotiation flags, in the
            // fixed order S, E, R, G. Example: the internal and warranty flags set gives "'S',
            // 'G'". With no flag set, no service-type filter is added.
            var servTipoInternoExterno = "";
            if (dadosOfiParametro.PermiteNegociarInterno == 'S')
            {
                servTipoInternoExterno = "'S'";
            }

            if (dadosOfiParametro.PermiteNegociarExterno == 'S')
            {
                if (servTipoInternoExterno != "")
                {
                    servTipoInternoExterno += ", " + "'E'";
                }
                else
                {
                    servTipoInternoExterno = "'E'";
                }
            }

            if (dadosOfiParametro.PermiteNegociarRevisao == 'S')
            {
                if (servTipoInternoExterno != "")
                {
                    servTipoInternoExterno += ", " + "'R'";
                }
                else
                {
                    servTipoInternoExterno = "'R'";
                }
            }

            if (dadosOfiParametro.PermiteNegociarGarantia == 'S')
            {
                if (servTipoInternoExterno != "")
                {
                    servTipoInternoExterno += ", " + "'G'";
                }
                else
                {
                    servTipoInternoExterno = "'G'";
                }

                // For warranty on a dealer whose Marca is "SCA", type 'C' is appended as well. The
                // warranty branch always sets a non-empty list before this, so the leading comma
                // is valid.
                var gerRevendaModulo = new GerRevendaModulo(dadosOfiParametro.Empresa, dadosOfiParametro.Revenda);

                if (gerRevendaModulo.Marca == "SCA")
                {
                    servTipoInternoExterno += ", " + "'C'";
                }
            }

            if (servTipoInternoExterno != "")
            {
                selectServico += @" and SOL.TIPO_SERVICO_OS in (" + servTipoInternoExterno + ")";
            }

            return selectServico;

        }

        /// <summary>
        /// Reads the OFI_PARAMETRO row of the dealer. Its negotiation flags drive
        /// RetornaSelectValorTotal, and its Empresa and Revenda are used there to load the dealer.
        /// </summary>
        public OfiParametroModel? DadosOfiParametro(int empresa, int revenda)
        {
            var sql =
            @"SELECT EMPRESA Empresa, REVENDA Revenda, BLOQUEAR_SEM_ORCAMENTO BloquearSemOrcamento, VERIFICAR_CREDITO_COM_ORC VerificarCreditoComOrcamento, PERMITE_NEGOCIAR_INT PermiteNegociarInterno, PERMITE_NEGOCIAR_EXT PermiteNegociarExterno, PERMITE_NEGOCIAR_GAR PermiteNegociarGarantia, PERMITE_NEGOCIAR_REV PermiteNegociarRevisao
                            FROM OFI_PARAMETRO WHERE EMPRESA = :Empresa and REVENDA = :Revenda";

            return DbContext.Obter<OfiParametroModel>(sql, new { Empresa = empresa, Revenda = revenda });
        }
        /// <summary>
        /// Any condition may be chosen when the origin does not restrict the condition query, or
        /// when the user holds function 558 with "S".
        /// </summary>
        public bool PodeSelecionarQualquerCondicao(IdentificadorBaseAtendimentoModel model)
        {
            return !SelPecaPaiOrigemModulo.TestaOrigem(model).OrigemRestringeConsultaCondicaoPagamento()
                || UsuariosModulo.VerificaFuncao(model.Usuario, 558).UsuarioPossuiFuncao == "S";
        }
        /// <summary>
        /// Returns the order linked to the invoice number, series and transaction type in model,
        /// looking only at relation rows whose contador is 99999.
        /// </summary>
        public int ObterPedidosMateriaisConsumo(DadosCondicoesPagamentoModel model, DbTransaction? transaction = null)
        {
            string sql =
                @"SELECT pedido 
                        FROM   gma_relacao_pedido_nota 
                        WHERE  numero_nota_fiscal = :NumeroNotaFiscal 
                        AND serie_nota_fiscal = :SerieNotaFiscal 
                        AND tipo_transacao = :TipoTransacao 
                        AND contador = 99999 ";

            return DbContext.ExecuteScalar<int>(sql, model, transaction);
        }
        /// <summary>
        /// Outer joins keep a customer with no legal-entity, individual or group row. The missing
        /// columns simply come back empty, so CGC or CPF may be null depending on the person type.
        /// </summary>
        public DadosClienteAtendimentoBalcao BuscaDadosCliente(int cliente, DbTransaction? transaction = null)
        {

            string sql =
                @"SELECT C.CLIENTE Cliente, 
                        C.FISJUR FisicaJuridica, 
                        C.SITUACAO_CREDITO SituacaoCredito, 
                        C.BLOQUEIO_CREDITO BloqueioCredito, 
                        C.LIMITE_CREDITO LimiteCredito, 
                        j.CGC Cgc, 
                        f.CPF Cpf, 
                        C.CATEGORIA Categoria, 
                        C.CLIENTE_ESTRANGEIRO ClienteEstrangeiro, 
                        C.DATA_LIMITE_CREDITO DataLimiteCredito, 
                        FGC.LIMITE_CREDITO LimiteGrupo, 
                        FGC.DATA_LIMITE_CREDITO_GRUPO DataLimiteCreditoGrupo, 
                        FGC.SITUACAO_CREDITO SituacaoCreditoGrupo, 
                        FGC.BLOQUEIO_CREDITO BloqueioCreditoGrupo,
                        FGC.VALIDA_SIT_CAD ValidaSituacaoCadastro
                        FROM   FAT_CLIENTE C  LEFT OUTER JOIN FAT_PESSOA_JURIDICA J ON (C.CLIENTE = J.CLIENTE)
                        LEFT OUTER JOIN FAT_GRUPO_CLIENTE FGC ON (FGC.GRUPO_CLIENTE = C.GRUPO_CLIENTE)
                        LEFT OUTER JOIN FAT_PESSOA_FISICA   F ON (C.CLIENTE = F.CLIENTE) WHERE C.CLIENTE = :Cliente";

            return DbContext.Obter<DadosClienteAtendimentoBalcao>(sql, new { Cliente = cliente }, transaction)!;
        }

        /// <summary>
        /// With pesquisaPorCliente and a positive cliente, the customer is read directly. Otherwise
        /// the customer is resolved through the CAC_CONTATO row of the contact, and the cliente
        /// argument does not filter that query.
        /// </summary>
        public DadosClienteAtendimentoBalcao BuscaDados(int empresa, int revenda, int cliente, long contato, DbTransaction? transaction = null, bool pesquisaPorCliente = false)
        {
            if (pesquisaPorCliente && cliente > 0)
            {
                return this.BuscaDadosCliente(cliente, transaction);
            }

            var sql = @" SELECT O.CLIENTE Cliente,
                                C.SITUACAO_CREDITO SituacaoCredito,
                                C.BLOQUEIO_CREDITO BloqueioCredito,
                                C.LIMITE_CREDITO LimiteCredito,
                                C.FISJUR FisicaJuridica,
                                J.CGC Cgc,
                                F.CPF Cpf,
                                C.CATEGORIA Categoria,
                                C.CLIENTE_ESTRANGEIRO ClienteEstrangeiro,
                                C.DATA_LIMITE_CREDITO DataLimiteCredito,
                                FGC.LIMITE_CREDITO LimiteGrupo, 
                                FGC.DATA_LIMITE_CREDITO_GRUPO DataLimiteCreditoGrupo, 
                                FGC.SITUACAO_CREDITO SituacaoCreditoGrupo, 
                                FGC.BLOQUEIO_CREDITO BloqueioCreditoGrupo,
                                FGC.VALIDA_SIT_CAD ValidaSituacaoCadastro
                                FROM CAC_CONTATO                    O,
                                FAT_CLIENTE                    C
                                LEFT OUTER JOIN FAT_GRUPO_CLIENTE FGC ON (FGC.GRUPO_CLIENTE = C.GRUPO_CLIENTE)
                                LEFT OUTER JOIN FAT_PESSOA_JURIDICA J ON (C.CLIENTE = J.CLIENTE)
                                LEFT OUTER JOIN FAT_PESSOA_FISICA   F ON (C.CLIENTE = F.CLIENTE)
                                WHERE O.CLIENTE = C.CLIENTE AND O.EMPRESA = :Empresa AND O.REVENDA = :Revenda AND O.CONTATO = :Contato";

            return DbContext.Obter<DadosClienteAtendimentoBalcao>(sql, new { Empresa = empresa, Revenda = revenda, Cliente = cliente, Contato = contato }, transaction)!;
        }

        /// <summary>
        /// Removes only payment rows whose ORIGEM is in the listed set; rows of any other origin
        /// stay on the service order.
        /// </summary>
        public void DeletaOfiFormaPagamentoOS(int empresa, int revenda, int nroOs, char tipoServico)
        {
            var sql = @"Delete from OFI_FORMA_PAGAMENTO_OS
                   where EMPRESA = :Empresa
                     and REVENDA = :Revenda
                     and NRO_OS = :NroOS
                     and TIPO_SERVICO_OS = :TipoServicoOs
                     and ORIGEM in ('N', 'T', 'Z', 'A', 'B', 'C', 'D')";

            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs, TipoServicoOs = tipoServico });
        }

        /// <summary>
        /// Reads the service order number of the contact. The caller treats a value above zero as
        /// an existing order.
        /// </summary>
        private int BuscaNroOS(int empresa, int revenda, long contato)
        {
            var sql =
            @"SELECT NRO_OS FROM OFI_ORDEM_SERVICO
                        WHERE EMPRESA = :Empresa
                        AND REVENDA = :Revenda
                        AND CONTATO = :Contato";

            return DbContext.ExecuteScalar<int>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato })!;
        }

        private double BuscaValorFranquia(int empresa, int revenda, long contato)
        {
            var sql =
            @"SELECT VAL_FRANQUIA FROM OFI_ORDEM_SERVICO
                        WHERE EMPRESA = :Empresa
                        AND REVENDA = :Revenda
                        AND CONTATO = :Contato";

            // A missing franchise value is returned as 0, so the caller's add or subtract has no
            // effect.
            return DbContext.ExecuteScalar<double?>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato }, null, null, null, false) ?? 0;
        }

        /// <summary>
        /// Returns the payment condition codes allowed for a transaction type as strings. An empty
        /// tipoTransacao gives an empty list. A query with no match gives the single entry "-1", so
        /// callers always receive a non-empty list once a type is given.
        /// </summary>
        private List<string> BuscaCondicoesPagamentoPorTransacao(int empresa, int revenda, string tipoTransacao, int cliente, DbTransaction? transaction = null, bool clienteNulo = false, int clienteEspecial = 0)
        {
            var condicoesPagamento = new List<string>();
            var cliPagto = "FAT_CLIENTE_PAGTO";

            // A positive clienteEspecial makes the per-customer filter use the special payment
            // table instead of FAT_CLIENTE_PAGTO.
            if (clienteEspecial > 0)
            {
                cliPagto = "FAT_CLIENTE_PAGTO_ESPECIAL";
            }

            if (!string.IsNullOrEmpty(tipoTransacao))
            {
                // Conditions are read under the dealer's RevendaIntegracaoContabil when it has
                // one, falling back to the requested dealer.
                int? revendaExec = GerRevendaModulo.BuscaDadosRevenda(empresa, revenda).RevendaIntegracaoContabil;

                var sql =
                @"select CONDICAO Condicao from FAT_REFCRUZADA_PAGTO FRP where EMPRESA = :Empresa and REVENDA = :Revenda and TIPO_TRANSACAO = :Transacao";

                var dadosFinParametro = ObterDadosFinParametro(empresa, revenda, transaction);

                if (!clienteNulo)
                {
                    // Both halves reduce to the same rule: financial parameters exist, the flag is
                    // 'S' or 'N', and the customer has rows in FAT_CLIENTE_PAGTO. Only then are
                    // the conditions narrowed to those linked to the customer. That check always
                    // reads FAT_CLIENTE_PAGTO, even when the special table is the one filtered.
                    if (dadosFinParametro != null && dadosFinParametro.ConConpagClienteSoNFDespesa == 'S' && VerificaClientePagamento(empresa, cliente, transaction) ||
                        dadosFinParametro != null && dadosFinParametro.ConConpagClienteSoNFDespesa == 'N' && VerificaClientePagamento(empresa, cliente, transaction))
                    {
                        sql += " and exists (select CONDICAO from  " + cliPagto + "  where EMPRESA  = FRP.EMPRESA  and   CONDICAO = FRP.CONDICAO and CLIENTE = :Cliente)";
                    }
                }
                var condicoesTransacoes = base.DbContext.ObterLista<PecConsultaCondicoesPagamentoAtendimentoBalcaoModel>(sql, new { Empresa = empresa, Revenda = revendaExec ?? revenda, Transacao = tipoTransacao, Cliente = cliente }, transaction);

                if (condicoesTransacoes.Count == 0)
                {
                    condicoesPagamento.Add("-1");
                }

                foreach (var condicaoTransacao in condicoesTransacoes)
                {
                    condicoesPagamento.Add(condicaoTransacao.Condicao.ToString()!);
                }

                return condicoesPagamento;
            }

            return condicoesPagamento;
        }

        /// <summary>
        /// True when the query returns a customer number above zero, meaning the customer has
        /// payment rows in the given company.
        /// </summary>
        public bool VerificaClientePagamento(int empresa, int cliente, DbTransaction? transaction = null)
        {
            var sql =
            @"select distinct(CLIENTE) from FAT_CLIENTE_PAGTO where CLIENTE = :cliente and  EMPRESA = :empresa";

            var linha = DbContext.ObterScalar<int>(sql, new { cliente, empresa }, transaction);

            if (linha > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns only a column list with aliases; the caller must supply the SELECT and a FROM
        /// that defines the FCD and OFP aliases.
        /// </summary>
        public string MontaSelectOfiFormaPagamento()
        {
            string selectFormaPagamento = @"   FCD.DES_CONDICAO DescricaoPagamento,
                        OFP.CONTADOR Contador,
                        OFP.NRO_DIAS NumeroDeDias,
                        OFP.VALOR Valor,
                        OFP.EMPRESA Empresa,
                        OFP.REVENDA Revenda,
                        OFP.CONTATO Contato";

            return selectFormaPagamento;
        }
        /// <summary>
        /// Sums open advance titles (type AD, status EM or PP) of the customer. It counts titles
        /// without a review contract, or titles whose review contract belongs to the same customer
        /// and to the chassis of this contact's service.
        /// </summary>
        public decimal VerificaSePossuiAdiantamento(DadosCondicoesPagamentoModel dados, DbTransaction? transaction = null)
        {

            string consulta = @"SELECT Sum(val_titulo) 
                        FROM   fin_titulo FT 
                        WHERE  cliente = :Cliente 
                        AND empresa = :Empresa 
                        AND status IN ( 'EM', 'PP') 
                        AND tipo = 'AD' 
                        AND (( contrato_revisao = 0) 
                        OR ( contrato_revisao > 0 ) 
                        AND EXISTS(SELECT 1 
                        FROM   ofi_contrato_revisao 
                        WHERE  contrato = FT.contrato_revisao 
                        AND cliente = FT.cliente 
                        AND chassi = (SELECT chassi 
                        FROM   ofi_atendimento 
                        WHERE  empresa = :Empresa AND revenda = :Revenda AND contato = :Contato)) ) ";

            // A transaction type whose TIPO is 'S' looks at payable titles ('P'); any other value
            // looks at receivable ones ('R').
            char verificaCondicaoPagarReceber = DbContext.ExecuteScalar<char>("SELECT TIPO FROM FAT_TIPO_TRANSACAO WHERE TIPO_TRANSACAO = :TipoTransacao", dados, transaction);

            if (verificaCondicaoPagarReceber == 'S')
            {
                consulta += " and   PAGAR_RECEBER = 'P'";
            }
            else
            {
                consulta += " and   PAGAR_RECEBER = 'R'";
            }

            // Advances from other dealers of the company count only when the financial parameter
            // allows it; otherwise the sum is limited to this dealer.
            if (!UsaADOutrasRevendas(dados.Empresa, dados.Revenda, transaction))
            {
                consulta += " and REVENDA = :Revenda";
            }

            var valorDisponivel = DbContext.ExecuteScalar<decimal>(consulta, dados, transaction);
            return valorDisponivel;
        }

        public bool UsaADOutrasRevendas(int empresa, int revenda, DbTransaction? transaction = null)
        {
            // Both a null column and a missing parameter row count as 'N'.
            var usaADOutrasRevendas = DbContext.ExecuteScalar<char?>("SELECT coalesce(USA_AD_OUTRASREVENDAS,'N') FROM FIN_PARAMETRO WHERE EMPRESA = :Empresa and REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda }, transaction) ?? 'N';

            return usaADOutrasRevendas == 'S';
        }

        public void AtualizaPagamentos()
        {

        }
        #endregion

    }
}
