/*
 * Recalculates the promotional discount of one service call (identified by company, dealership and
 * contact) against the benefits of the chosen promotion option, and writes the result back to the
 * item tables. AtualizaAtendimento resolves the option, then loads the part and service lines
 * through OrigemDadosSelecionadosPecas and OrigemDadosSelecionadosServicos. It compares the promo
 * discount already stored with the option's benefit total. If they differ, it rewrites each line's
 * discount through AtualizaDescontoPecas or AtualizaDescontoServico and updates the promo records.
 * It then applies or removes coupon and card data, all inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.BeltaroPromo;
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.BeltaroPromo.Motor
{
    /// <summary>
    /// Both promo modules are built on this instance's DbContext, so every write in
    /// AtualizaAtendimento can share the single transaction passed down to them.
    /// </summary>
    public class BeltaroPromoMotorAtualizaAtendimentoModulo : BaseModulo
    {
        /// <summary>
        /// Updates the per-part promo record for each part line; used only inside the transactional
        /// loop of AtualizaAtendimento.
        /// </summary>
        private readonly NorvinoPromoPecaModulo norvinoPromoPecaModulo;
        private readonly NorvinoPromoServicoModulo norvinoPromoServicoModulo;

        /// <summary>
        /// Chains to the context constructor with null; what the base class does with a null
        /// context is decided there.
        /// </summary>
        public BeltaroPromoMotorAtualizaAtendimentoModulo() : this(null)
        {

        }
        /// <summary>
        /// The promo modules are created after base(...) has run, so they receive the DbContext the
        /// base constructor set up.
        /// </summary>
        public BeltaroPromoMotorAtualizaAtendimentoModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            norvinoPromoPecaModulo = new(this.DbContext);
            norvinoPromoServicoModulo = new(this.DbContext);
        }

        /// <summary>
        /// Returns the given atendimento model filled in, or a new one. When choseOption is null it
        /// is read from the database. Pass transaction to join a caller's unit of work; otherwise
        /// the method opens, commits and rolls back its own.
        /// </summary>
        public BeltaroPromoDadosAtendimentoModel AtualizaAtendimento(
            BeltaroPromoItemPromocaoModel opcoes,
            DadosIdentificacaoAtendimentoModel identificador,
            BeltaroPromoBaseRequest request = null,
            BeltaroPromoDadosAtendimentoModel atendimento = null,
            int? choseOption = null,
            IDbTransaction transaction = null)
        {
            // The caller's model is changed in place, not copied, so the caller sees the same
            // totals that are returned.
            BeltaroPromoDadosAtendimentoModel retorno = atendimento ?? new();

            #region Obter o grupo do pecapromo que foi selecionado pelo atendimento;

            // An explicit choseOption skips the lookup. ObterChoseOptionAtendimento returns -1
            // when nothing is stored, which finds no option unless one is numbered -1.
            if (choseOption == null)
            {
                choseOption = ObterChoseOptionAtendimento(identificador.Empresa, identificador.Revenda, identificador.Contato, transaction);
            }

            // Find returns the first option with that number, or null.
            var opcao = opcoes.Opcoes.Find(x => x.Opcao == choseOption);
            #endregion

            // Nothing is calculated or written when the option is missing or has no benefits; the
            // model comes back untouched.
            if (opcao == null || !opcao.Beneficios.Any())
            {
                return retorno;
            }

            // Target promo discount for the whole call: the sum of every benefit value in the
            // chosen option, passed through Trunca(4).
            var valorTotalDesconto = opcao.Beneficios.Sum(x => x.Valor).Trunca(4);

            #region Obter as opeções selecionadas no atendimento, para realizar o calculo do total geral;

            // Only the three key fields are filled; both loaders use just Empresa, Revenda and
            // Contato.
            ParametrosSelecaoPecasModel parametros = new()
            {
                Contato = identificador.Contato,
                Empresa = identificador.Empresa,
                Revenda = identificador.Revenda,
            };

            // CodigoOrigem chooses which part table is read. An origin the loader does not handle
            // gives an empty list, so only services take part.
            List<BeltaroPromoPecaAtendimentoPecaModel> itensAtendimentosPecas = OrigemDadosSelecionadosPecas(
                parametros,
                identificador.CodigoOrigem,
                transaction
            );

            // Service lines are read the same way for every origin.
            List<BeltaroPromoPecaAtendimentoServicoModel> itensAtendimentosServicos = OrigemDadosSelecionadosServicos(
                parametros,
                transaction
            );

            // DescontoBeltaroPromo is the promo discount stored now (0 when no promo row joined).
            // Nulls count as 0 through GetValueOrDefault.
            var valorAtualPecas = itensAtendimentosPecas.Sum(x => x.DescontoBeltaroPromo.GetValueOrDefault()).Trunca(4);
            var valorAtualMo = itensAtendimentosServicos.Sum(x => x.DescontoBeltaroPromo.GetValueOrDefault()).Trunca(4);
            var valorAtual = (valorAtualPecas + valorAtualMo).Trunca(4);

            #endregion

            // Positive when the option grants more than is applied now, negative when less.
            // Example: benefits 20, stored parts 12 and services 5, so the difference is 3.
            retorno.DiferencaDescontoBeltaroPromo = (valorTotalDesconto - valorAtual).Trunca(4);
            retorno.ValDescontoPecaBeltaroPromo = valorAtualPecas;
            retorno.ValDescontoMoBeltaroPromo = valorAtualMo;
            retorno.ValDescontoPeca = itensAtendimentosPecas.Sum(x => x.Desconto);
            retorno.ValDescontoMo = itensAtendimentosServicos.Sum(x => x.Desconto);
            // The net totals start at 0 and are only built up in the loops below. On the early
            // return they stay 0.
            retorno.ValLiquidoPecas = 0;
            retorno.ValLiquidoMo = 0;

            // When the stored promo discount already equals the option total (e.g. 20 against 12 +
            // 8), nothing is written. The result then carries the current promo amounts and zero
            // net totals.
            if (valorTotalDesconto.CompareTo(valorAtual).Equals(0))
            {
                return retorno;
            }

            // From here the promo totals are rebuilt from the benefits actually applied per line,
            // replacing the stored amounts set above.
            retorno.ValDescontoPecaBeltaroPromo = 0;
            retorno.ValDescontoMoBeltaroPromo = 0;

            // Only a transaction opened here is committed or rolled back here. A caller's
            // transaction is left for the caller to finish.
            bool localTransaction = transaction == null;
            if (localTransaction)
            {
                transaction = DbContext.BeginTrasaction();
            }
            try
            {
                // Each part line gets its new discount. Lines whose Sequencia matches no benefit
                // get a promo value of 0, so their discount falls back to the non-promo part.
                foreach (var item in itensAtendimentosPecas)
                {
                    // Benefits are matched to a line by Sequencia; several benefits with the same
                    // sequence are summed together.
                    var beneficios = opcao.Beneficios
                        .Where(x => x.Sequencia == item.Sequencia)
                        .Select(x => x)
                        .ToList();

                    // The part loop uses Trunca(2) here, while the service loop uses Trunca(4).
                    double valorTabelaBeneficio = beneficios.Sum(x => x.Valor).Trunca(2);
                    // Desconto from the query already excludes the old promo value, so adding the
                    // new benefit gives the full discount to store. Example: discount 15 with old
                    // promo 10 gives Desconto 5; a new benefit of 8 makes the total 13.
                    double valorTotalCalculo = (item.Desconto + valorTabelaBeneficio);
                    double valorDeTabelaItem = (item.Quantidade * item.ValorUnitario).Trunca(4);
                    // The percentages are taken from the list value quantity × unit price. A zero
                    // list value gives 0% and avoids dividing by zero. Example: 2 × 50 = 100,
                    // total discount 15 gives 15%, benefit 10 gives 10%.
                    double perTotalDesconto = valorDeTabelaItem == 0 ? 0 : (valorTotalCalculo / valorDeTabelaItem * 100).Trunca(4);
                    double perDescontoPromo = valorDeTabelaItem == 0 ? 0 : (valorTabelaBeneficio / valorDeTabelaItem * 100).Trunca(4);

                    // Net value per line is list value minus total discount. In the example above,
                    // 100 − 15 adds 85 to ValLiquidoPecas.
                    retorno.ValDescontoPecaBeltaroPromo += valorTabelaBeneficio;
                    retorno.ValLiquidoPecas += valorDeTabelaItem - valorTotalCalculo;

                    // Writes the total (own plus promo) discount and percentage into the source
                    // item tables chosen by CodigoOrigem.
                    AtualizaDescontoPecas(
                        identificador.Empresa,
                        identificador.Revenda,
                        identificador.Contato,
                        identificador.CodigoOrigem,
                        item.ItemEstoque,
                        item.Ordem,
                        item.NroSolicitacao,
                        item.NroLancamento,
                        perTotalDesconto,
                        valorTotalCalculo,
                        transaction
                    );

                    // The promo record keeps only the promo share: ValDesconto and PerDesconto
                    // come from the benefit, not the total. Its status is set to "sales" and it is
                    // tied to the option's log id.
                    var filtro = new NorvinoPromoPecaModel
                    {
                        Id = item.Id,
                        Empresa = identificador.Empresa,
                        Revenda = identificador.Revenda,
                        Contato = identificador.Contato,
                        ItemEstoque = item.ItemEstoque,
                        Sequencia = item.Sequencia,
                        Ordem = item.Ordem,
                        Status = "sales",
                        Quantidade = item.Quantidade,
                        ValDesconto = valorTabelaBeneficio,
                        PerDesconto = perDescontoPromo,
                        NroSolicitacao = item.NroSolicitacao,
                        NroLancamentoSol = item.NroLancamento,
                        IdLogInclusao = opcao.IdLog
                    };

                    // The matched benefits, option number and MapVersion are passed along so the
                    // module can store them with the part record.
                    norvinoPromoPecaModulo.AlteraRegistroNorvinoPromoPeca(filtro, beneficios, opcao.Opcao, opcao.MapVersion, transaction);
                }

                // Same calculation as for parts. Services have no origin switch, so
                // AtualizaDescontoServico always updates its three service tables.
                foreach (var item in itensAtendimentosServicos)
                {
                    var beneficios = opcao.Beneficios
                        .Where(x => x.Sequencia == item.Sequencia)
                        .Select(x => x)
                        .ToList();

                    // Service benefits go through Trunca(4), unlike the part loop above.
                    double valorTabelaBeneficio = beneficios.Sum(x => x.Valor).Trunca(4);
                    double valorTotalCalculo = item.Desconto + valorTabelaBeneficio;
                    // List value of the service line. Zero gives 0% for both percentages instead
                    // of a division by zero.
                    double valorTotaServico = (item.Quantidade * item.ValorUnitario).Trunca(4);
                    double perTotalDesconto = valorTotaServico == 0 ? 0 : (valorTotalCalculo / valorTotaServico * 100).Trunca(4);
                    double perDescontoPromo = valorTotaServico == 0 ? 0 : (valorTabelaBeneficio / valorTotaServico * 100).Trunca(4);

                    retorno.ValDescontoMoBeltaroPromo += valorTabelaBeneficio;
                    retorno.ValLiquidoMo += valorTotaServico - valorTotalCalculo;

                    // Writes the total discount and percentage to the requested, quoted and
                    // order-level service rows for this line.
                    AtualizaDescontoServico(
                        identificador.Empresa,
                        identificador.Revenda,
                        identificador.Contato,
                        item.Servico,
                        item.NroSolicitacao,
                        item.NroLancamento,
                        perTotalDesconto,
                        valorTotalCalculo,
                        transaction
                    );

                    // Promo-only share for the service promo record, built the same way as the
                    // part record.
                    var filtro = new NorvinoPromoServicoModel
                    {
                        Id = item.Id,
                        Empresa = identificador.Empresa,
                        Revenda = identificador.Revenda,
                        Contato = identificador.Contato,
                        Servico = item.Servico,
                        Sequencia = item.Sequencia,
                        Status = "sales",
                        Quantidade = item.Quantidade,
                        ValDesconto = valorTabelaBeneficio,
                        PerDesconto = perDescontoPromo,
                        NroSolicitacao = item.NroSolicitacao,
                        NroLancamentoSol = item.NroLancamento,
                        IdLogInclusao = opcao.IdLog
                    };

                    // Passes the service's matched benefits and option data so the module can
                    // store them with the service record.
                    norvinoPromoServicoModulo.AlteraRegistroNorvinoPromoServico(filtro, beneficios, opcao.Opcao, opcao.MapVersion, transaction);
                }

                // Coupon and card changes run after all line updates and inside the same
                // transaction, so a failure here also rolls back the line discounts when the
                // transaction is local.
                ManterCupom(identificador, request, opcao.IdLog, transaction);
                ManterCartao(identificador, request, opcao.IdLog, transaction);

                // Committed only when opened here; with a caller's transaction nothing is final
                // until the caller commits.
                if (localTransaction)
                {
                    DbContext.CommitTransaction(transaction);
                }

            }
            catch (Exception)
            {
                // The exception is rethrown after rollback, so callers always see the failure.
                if (localTransaction)
                {
                    DbContext.RollbackTransaction(transaction);
                }
                throw;
            }

            return retorno;
        }

        /// <summary>
        /// Does nothing when there is no request or no coupon. Otherwise RemoverCupom decides
        /// whether the coupon is stored or removed for this call.
        /// </summary>
        private void ManterCupom(
            DadosIdentificacaoAtendimentoModel identificador,
            BeltaroPromoBaseRequest request,
            long? idLog,
            IDbTransaction transaction = null)

        {
            // The null-conditional check covers both a missing request and a request without a
            // coupon.
            if (request?.Cupom != null)
            {
                // The stored coupon always uses sequence 1, status "loyaltyvalidation" and the
                // server's local time, and is tied to the option's log id.
                if (!request.Cupom.RemoverCupom)
                {
                    NorvinoPromoCupomModulo modulo = new(this.DbContext);

                    NorvinoPromoCupomModel q = new()
                    {
                        Empresa = identificador.Empresa,
                        Revenda = identificador.Revenda,
                        Contato = identificador.Contato,
                        Cupom = request.Cupom.Cupom,
                        Tipo = request.Cupom.Tipo,
                        Sequencia = 1,
                        Status = "loyaltyvalidation",
                        DtaAplicacao = DateTime.Now,
                        IdLogInclusao = idLog
                    };

                    modulo.ManterCupom(q, transaction);
                }
                else
                {
                    // Removal is keyed only by company, dealership and contact; the coupon code in
                    // the request is not used.
                    NorvinoPromoCupomModulo modulo = new(this.DbContext);
                    NorvinoPromoCupomModel q = new()
                    {
                        Empresa = identificador.Empresa,
                        Revenda = identificador.Revenda,
                        Contato = identificador.Contato,
                    };
                    modulo.RemoverCupom(q, transaction);
                }
            }
        }

        /// <summary>
        /// Same pattern as ManterCupom for card data. The stored card carries the requested amount,
        /// converted to double, as ValUtilizado, with status "sales".
        /// </summary>
        private void ManterCartao(
            DadosIdentificacaoAtendimentoModel identificador,
            BeltaroPromoBaseRequest request,
            long? idLog,
            IDbTransaction transaction = null)

        {
            if (request?.Cartao != null)
            {
                if (!request.Cartao.RemoverCartao)
                {
                    NorvinoPromoCartaoModulo modulo = new(this.DbContext);

                    // Sequencia is fixed at 1 and DtaAplicacao is the server's local time, as with
                    // the coupon.
                    NorvinoPromoCartaoModel q = new()
                    {
                        Empresa = identificador.Empresa,
                        Revenda = identificador.Revenda,
                        Contato = identificador.Contato,
                        Cartao = request.Cartao.Cartao,
                        Tipo = request.Cartao.Tipo,
                        ValUtilizado = (double)request.Cartao.Valor,
                        Sequencia = 1,
                        Status = "sales",
                        DtaAplicacao = DateTime.Now,
                        IdLogInclusao = idLog
                    };

                    modulo.ManterCartao(q, transaction);
                }
                else
                {
                    NorvinoPromoCartaoModulo modulo = new(this.DbContext);
                    NorvinoPromoCartaoModel q = new()
                    {
                        Empresa = identificador.Empresa,
                        Revenda = identificador.Revenda,
                        Contato = identificador.Contato,
                    };
                    modulo.RemoverCartao(q, transaction);
                }
            }
        }

        /// <summary>
        /// Looks in the part promo records first and uses the service promo records only when no
        /// part row yields a value. Example: parts give -1 and services give 2, so 2 is returned.
        /// </summary>
        public int ObterChoseOptionAtendimento(
            int empresa,
            int revenda,
            long contato,
            IDbTransaction transaction = null
        )
        {
            // MAX picks the highest selected option when several part rows hold different values.
            // COALESCE turns "no rows" into -1, the sentinel checked below.
            string sql = @" SELECT COALESCE(MAX(LPPP.OPCAO_SELECIONADA),-1)
                                  FROM NORVINO_PROMO_PEC_PROMOCAO LPPP
                                 INNER JOIN NORVINO_PROMO_PECA LPP ON (LPP.ID = LPPP.ID_NORVINO_PROMO_PECA)
                                 WHERE LPP.EMPRESA = :empresa
                                   AND LPP.REVENDA = :revenda
                                   AND LPP.CONTATO = :contato";

            var choseOption = this.DbContext.ExecuteScalar<int>(sql,
                new { empresa, revenda, contato }, transaction);

            // -1 means no part promo row had a selected option, so the service promo rows are
            // tried with the same keys.
            if (choseOption == -1)
            {
                sql = @" SELECT COALESCE(MAX(LPSP.OPCAO_SELECIONADA),-1)
                                  FROM NORVINO_PROMO_SER_PROMOCAO LPSP
                                 INNER JOIN NORVINO_PROMO_SERVICO LPS ON (LPS.ID = LPSP.ID_NORVINO_PROMO_SERVICO)
                                 WHERE LPS.EMPRESA = :empresa
                                   AND LPS.REVENDA = :revenda
                                   AND LPS.CONTATO = :contato";
                choseOption = this.DbContext.ExecuteScalar<int>(sql,
                    new { empresa, revenda, contato }, transaction);
            }
            return choseOption;
        }
        /// <summary>
        /// Origins 32 and 81–85 read PEC_PECA_BALCAO, matched by ATENDE_BALCAO and ORDEM. Origins
        /// 27 and 28 read OFI_PECA_SOLICITADA, matched by request and entry numbers. Desconto is
        /// the line's discount minus its stored promo discount, and only counts when quantity is
        /// above 0.009 and the discount is positive.
        /// </summary>
        public List<BeltaroPromoPecaAtendimentoPecaModel> OrigemDadosSelecionadosPecas(
            ParametrosSelecaoPecasModel filtro,
            int codigoOrigem,
            IDbTransaction transaction = null
        )
        {
            // This origin test must stay in step with the one in AtualizaDescontoPecas, or lines
            // would be read from one table and written to another.
            if (codigoOrigem == 32 || (codigoOrigem >= 81 && codigoOrigem <= 85))
            {
                return this.DbContext.ObterLista<BeltaroPromoPecaAtendimentoPecaModel>(@" 
                      SELECT 
                            ITEM.ITEM_ESTOQUE ItemEstoque,
                            ITEM.QUANTIDADE Quantidade,
                            ITEM.VAL_UNITARIO ValorUnitario,
                            ITEM.PER_DESCONTO PerDesconto,
                            CASE WHEN ITEM.QUANTIDADE > 0.009 and COALESCE(ITEM.VAL_DESCONTO,0) > 0
                                THEN (ITEM.VAL_DESCONTO-COALESCE(LPP.VAL_DESCONTO,0))
                                ELSE 0 
                            END Desconto,
                            COALESCE(LPP.VAL_DESCONTO,0) DescontoBeltaroPromo,
                            ITEM.ORDEM,
                            LPP.ID,
                            LPP.SEQUENCIA
                       FROM PEC_PECA_BALCAO ITEM
                       LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = ITEM.EMPRESA AND LPP.REVENDA = ITEM.REVENDA AND LPP.ORDEM = ITEM.ORDEM AND LPP.ITEM_ESTOQUE = ITEM.ITEM_ESTOQUE AND LPP.CONTATO = ITEM.ATENDE_BALCAO)
                      WHERE ITEM.EMPRESA = :Empresa
                        AND ITEM.REVENDA = :Revenda
                        AND ITEM.ATENDE_BALCAO = :Contato
                        ", new { filtro.Empresa, filtro.Revenda, filtro.Contato }, transaction, true);
            }
            else if (codigoOrigem == 28 || codigoOrigem == 27)
            {
                // The LEFT JOIN keeps parts without a promo record. Their ID and SEQUENCIA come
                // back empty and DescontoBeltaroPromo is 0.
                return this.DbContext.ObterLista<BeltaroPromoPecaAtendimentoPecaModel>(@"
                      SELECT 
                            ITEM.ITEM_ESTOQUE ItemEstoque,
                            ITEM.QUANTIDADE Quantidade,
                            ITEM.VAL_UNITARIO ValorUnitario,
                            ITEM.PER_DESCONTO PerDesconto,
                            CASE WHEN ITEM.QUANTIDADE > 0.009 and COALESCE(ITEM.VAL_DESCONTO,0) > 0
                                THEN (ITEM.VAL_DESCONTO-COALESCE(LPP.VAL_DESCONTO,0))
                                ELSE 0
                            END Desconto,
                            COALESCE(LPP.VAL_DESCONTO,0) DescontoBeltaroPromo,
                            ITEM.NRO_SOLICITACAO nroSolicitacao,
                            ITEM.NRO_LANCAMENTO nroLancamento,
                            LPP.ID,
                            LPP.SEQUENCIA
                       FROM OFI_PECA_SOLICITADA ITEM
                       LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = ITEM.EMPRESA AND LPP.REVENDA = ITEM.REVENDA AND LPP.ITEM_ESTOQUE = ITEM.ITEM_ESTOQUE AND LPP.CONTATO = ITEM.CONTATO AND LPP.NRO_SOLICITACAO = ITEM.NRO_SOLICITACAO AND LPP.NRO_LANCAMENTO_SOL = ITEM.NRO_LANCAMENTO)
                      WHERE ITEM.EMPRESA = :Empresa
                        AND ITEM.REVENDA = :Revenda
                        AND ITEM.CONTATO = :Contato
                        ", new { filtro.Empresa, filtro.Revenda, filtro.Contato }, transaction, true);
            }
            // Any other origin returns an empty list, never null, so the sums in
            // AtualizaAtendimento work unchanged.
            return new List<BeltaroPromoPecaAtendimentoPecaModel>();
        }
        /// <summary>
        /// Service lines come from OFI_SERVICO_SOLICITADO. The inner join keeps only lines with a
        /// matching OFI_SOLICITACAO row, and the left join adds the promo record if there is one.
        /// </summary>
        public List<BeltaroPromoPecaAtendimentoServicoModel> OrigemDadosSelecionadosServicos(
            ParametrosSelecaoPecasModel filtro,
            IDbTransaction transaction = null
        )
        {
            // Desconto follows the same rule as for parts: own discount minus stored promo
            // discount, or 0 when quantity is at most 0.009 or there is no discount.
            var sql = @" SELECT OSS.SERVICO,
                            OSS.QUANTIDADE,
                            OSS.VAL_UNITARIO ValorUnitario,
                            OSS.PER_DESCONTO PerDesconto,
                            CASE WHEN OSS.QUANTIDADE > 0.009 and COALESCE(OSS.VAL_DESCONTO,0) > 0
                                THEN(OSS.VAL_DESCONTO-COALESCE(LPS.VAL_DESCONTO,0))
                                ELSE 0
                            END Desconto,
                            COALESCE(LPS.VAL_DESCONTO,0) DescontoBeltaroPromo,
                            OSS.NRO_SOLICITACAO nroSolicitacao,
                            OSS.NRO_LANCAMENTO nroLancamento,
                            LPS.ID,
                            LPS.SEQUENCIA
                         FROM OFI_SERVICO_SOLICITADO OSS
                        INNER JOIN OFI_SOLICITACAO OST ON (OST.EMPRESA = OSS.EMPRESA AND OST.REVENDA = OSS.REVENDA AND OST.CONTATO = OSS.CONTATO AND OST.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO)
                         LEFT JOIN NORVINO_PROMO_SERVICO LPS ON (LPS.EMPRESA = OSS.EMPRESA AND LPS.REVENDA = OSS.REVENDA AND LPS.CONTATO = OSS.CONTATO AND LPS.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO AND LPS.NRO_LANCAMENTO_SOL = OSS.NRO_LANCAMENTO)
                        WHERE OSS.EMPRESA = :Empresa 
                          AND OSS.REVENDA = :Revenda 
                          AND OSS.CONTATO = :Contato ";

            // A null result from ObterLista is replaced with an empty list.
            return this.DbContext.ObterLista<BeltaroPromoPecaAtendimentoServicoModel>(sql,
                new { filtro.Empresa, filtro.Revenda, filtro.Contato }, transaction, true)
                ?? new List<BeltaroPromoPecaAtendimentoServicoModel>();
        }
        /// <summary>
        /// Writes the combined discount to the part tables for the origin. An origin outside 32,
        /// 81–85, 27 and 28 updates nothing.
        /// </summary>
        private void AtualizaDescontoPecas(
            int empresa,
            int revenda,
            long contato,
            int codigoOrigem,
            int itemEstoque,
            int? ordem,
            int? nroSolicitacao,
            int? nroLancamento,
            double perDesconto,
            double valDesconto,
            IDbTransaction transaction = null)

        {
            string sql;
            // Only PEC_PECA_BALCAO has VAL_TOTAL recalculated here. Example: 2 × 50 with discount
            // 15 gives 85. The OFI tables below get only the discount columns.
            if (codigoOrigem == 32 || (codigoOrigem >= 81 && codigoOrigem <= 85))
            {
                sql = @"UPDATE PEC_PECA_BALCAO SET PER_DESCONTO = :perDesconto,
                                                        VAL_DESCONTO = :valDesconto,
                                                        VAL_TOTAL = ((VAL_UNITARIO * QUANTIDADE) - :valDesconto)
                                     WHERE EMPRESA = :empresa
                                       AND REVENDA = :revenda
                                       AND ATENDE_BALCAO = :contato
                                       AND ITEM_ESTOQUE = :itemEstoque
                                       AND ORDEM = :ordem ";

                this.DbContext.Execute(sql, new
                {
                    empresa,
                    revenda,
                    contato,
                    itemEstoque,
                    ordem,
                    perDesconto,
                    valDesconto
                }, transaction, true);
            }
            else if (codigoOrigem == 28 || codigoOrigem == 27)
            {
                // The same discount goes to the requested, quoted and order-level part rows, in
                // that order, all keyed by request number, entry number and item.
                sql = @"UPDATE OFI_PECA_SOLICITADA SET VAL_DESCONTO = :valDesconto,
					                                       PER_DESCONTO = :perDesconto
						     WHERE EMPRESA = :empresa
					           AND REVENDA = :revenda
					           AND CONTATO = :contato
					           AND NRO_SOLICITACAO = :nroSolicitacao
					           AND NRO_LANCAMENTO = :nroLancamento
                               AND ITEM_ESTOQUE = :itemEstoque ";

                this.DbContext.Execute(sql, new
                {
                    empresa,
                    revenda,
                    contato,
                    itemEstoque,
                    nroSolicitacao,
                    nroLancamento,
                    perDesconto,
                    valDesconto
                }, transaction, true);

                // The quote row uses the same keys as the requested row, so both end up with equal
                // discounts.
                sql = @"UPDATE OFI_PECA_ORCAMENTO SET VAL_DESCONTO = :valDesconto,
					                                      PER_DESCONTO = :perDesconto
						     WHERE EMPRESA = :empresa
					           AND REVENDA = :revenda
					           AND CONTATO = :contato
					           AND NRO_SOLICITACAO = :nroSolicitacao
					           AND NRO_LANCAMENTO = :nroLancamento
                               AND ITEM_ESTOQUE = :itemEstoque ";

                this.DbContext.Execute(sql, new
                {
                    empresa,
                    revenda,
                    contato,
                    itemEstoque,
                    nroSolicitacao,
                    nroLancamento,
                    perDesconto,
                    valDesconto
                }, transaction, true);

                // On the order table the entry number column is NRO_LANCAMENTO_SOL. Only rows
                // whose QUANTIDADE exceeds QTD_DEVOLVIDA (null counted as 0) are updated.
                sql = @"UPDATE OFI_PECA_OS set PER_DESCONTO = :perDesconto,
                                                   VAL_DESCONTO = :valDesconto
                             where EMPRESA = :empresa
                               AND REVENDA = :revenda
					           AND CONTATO = :contato
					           AND NRO_SOLICITACAO = :nroSolicitacao
                               AND NRO_LANCAMENTO_SOL = :NroLancamento
                               AND ITEM_ESTOQUE = :itemEstoque
                               AND QUANTIDADE > COALESCE(QTD_DEVOLVIDA,0) ";

                this.DbContext.Execute(sql, new
                {
                    empresa,
                    revenda,
                    contato,
                    itemEstoque,
                    nroSolicitacao,
                    nroLancamento,
                    perDesconto,
                    valDesconto
                }, transaction, true);
            }
        }

        /// <summary>
        /// Unlike parts, there is no origin check: all three service tables are updated for every
        /// call, keyed by request number, entry number and service code.
        /// </summary>
        private void AtualizaDescontoServico(
            int empresa,
            int revenda,
            long contato,
            int servico,
            int? nroSolicitacao,
            int? nroLancamento,
            double perDesconto,
            double valDesconto,
            IDbTransaction transaction = null)

        {
            string sql;

            // Requested service row: discount value and percentage only, with no total
            // recalculated.
            sql = @"UPDATE OFI_SERVICO_SOLICITADO SET VAL_DESCONTO = :valDesconto,
					                                         PER_DESCONTO = :perDesconto
						     WHERE EMPRESA = :empresa
					           AND REVENDA = :revenda
					           AND CONTATO = :contato
					           AND NRO_SOLICITACAO = :nroSolicitacao
					           AND NRO_LANCAMENTO = :nroLancamento
                               AND SERVICO = :servico ";

            this.DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato,
                servico,
                nroSolicitacao,
                nroLancamento,
                perDesconto,
                valDesconto
            }, transaction, true);

            // Quote row, matched with the same keys as the requested row.
            sql = @"UPDATE OFI_SERVICO_ORCAMENTO SET VAL_DESCONTO = :valDesconto,
					                                 PER_DESCONTO = :perDesconto
						     WHERE EMPRESA = :empresa
					           AND REVENDA = :revenda
					           AND CONTATO = :contato
					           AND NRO_SOLICITACAO = :nroSolicitacao
					           AND NRO_LANCAMENTO = :nroLancamento
                               AND SERVICO = :servico  ";

            this.DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato,
                servico,
                nroSolicitacao,
                nroLancamento,
                perDesconto,
                valDesconto
            }, transaction, true);

            // The order-level row matches on NRO_LANCAMENTO_SOL. Unlike the part order update, it
            // has no returned-quantity filter.
            sql = @"UPDATE OFI_SERVICO_OS set PER_DESCONTO = :perDesconto,
                                           VAL_DESCONTO = :valDesconto
                             where EMPRESA = :empresa
                               AND REVENDA = :revenda
					           AND CONTATO = :contato
					           AND NRO_SOLICITACAO = :nroSolicitacao
                               AND NRO_LANCAMENTO_SOL = :NroLancamento
                               AND SERVICO = :servico ";

            this.DbContext.Execute(sql, new
            {
                empresa,
                revenda,
                contato,
                servico,
                nroSolicitacao,
                nroLancamento,
                perDesconto,
                valDesconto
            }, transaction, true);
        }

    }
}
