/*
 * Records, reverses and queries payment rows of financial titles in FIN_TITULO_PAGAMENTO through
 * the shared DbContext, optionally inside a caller's IDbTransaction. A reversal starts in
 * EstornaPagamento, which checks status, advance links and composite payments, then moves to
 * AtualizaTituloSelecionado. That method numbers a new row with BuscaProximoNumeroPagamento,
 * resolves a cross reference through ContabilidadeModulo, inserts the row, marks the reversed row
 * and resets the title status from ConsultaValorPago. The list queries extend the shared select
 * text with extra AND clauses. Direct-sale emission goes through UpdatePagamentoVendaDireta, which
 * inserts a settlement row per title, rewrites the title history and calls GerPortariaModulo.
 * SaldoAPagar combines paid and returned amounts into an open balance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using FinTituloModel = MelveLin.DTO.Models.Financeiro.Compartilhado.FinTituloModel;
using MelveLin.Geral.Modulos;
using Microsoft.IdentityModel.Tokens;
using System.Linq;
using MelveLin.SisLog.Modulo;
using MelveLin.DTO.Requests.Financeiro;

namespace MelveLin.Financeiro.Modulos;

/// <summary>
/// Every method runs its SQL through the DbContext inherited from BaseModulo. Helper modules
/// created here receive that same DbContext, so their statements can join the caller's transaction.
/// </summary>
public class FinTituloPagamentoModulo : BaseModulo
{
    /// <summary>
    /// Written as TIPO_TRANSACAO only by InsertPagamentoVendaDireta. Reversals and other inserts
    /// take the transaction type from the incoming model instead.
    /// </summary>
    private const string TIPO_TRANSACAO = "BN";

    /// <summary>
    /// Shared select reused by several queries. Banco and Status come from the joined FIN_TITULO
    /// row, not from the payment row. The text ends after the Revenda filter with a trailing space,
    /// so callers append further "AND ..." clauses directly. A null :Revenda makes the "OR :Revenda
    /// IS NULL" branch true, so every revenda of the empresa matches.
    /// </summary>
    private readonly string sqlSelectFinTituloPagamento = @"SELECT 
                        FTP.EMPRESA Empresa,
                        FTP.REVENDA Revenda,
                        FTP.TITULO Titulo,
                        FTP.DUPLICATA Duplicata,
                        FTP.CLIENTE Cliente,
                        FTP.TIPO Tipo,
                        FTP.NRO_PAGAMENTO NroPagamento,
                        FTP.TIPO_COBRANCA TipoCobranca,
                        FTP.DEPARTAMENTO Departamento,
                        FTP.CAIXA Caixa,
                        FTT.BANCO Banco,
                        FTP.DTA_PAGAMENTO DtaPagamento,
                        FTP.DTA_CONTABIL DtaContabil,
                        FTP.VAL_PAGAMENTO ValPagamento,
                        FTP.VAL_ACRESCIMO ValAcrescimo,
                        FTP.VAL_DESCONTO ValDesconto,
                        FTP.VAL_MULTA ValMulta,
                        FTP.REVENDA_PAGAMENTO RevendaPagamento,
                        FTP.OPERACAO Operacao,
                        FTP.REFCRUZADA Refcruzada,
                        FTP.GRUPO Grupo,
                        FTP.TRANSACAO Transacao,
                        FTP.USUARIO Usuario,
                        FTP.REVENDA_REFCRUZADA RevendaRefcruzada,
                        FTP.NRO_CHEQUE NroCheque,
                        FTP.EMPRESA_PGTO EmpresaPgto,
                        FTP.REVENDA_PGTO RevendaPgto,
                        FTP.TITULO_PGTO TituloPgto,
                        FTP.DUPLICATA_PGTO DuplicataPgto,
                        FTP.CLIENTE_PGTO ClientePgto,
                        FTP.TIPO_PGTO TipoPgto,
                        FTP.VAL_CONTRIBUICAO ValContribuicao,
                        FTP.VAL_FLOOR_PLAN ValFloorPlan,
                        FTP.VAL_HOLD_BACK ValHoldBack,
                        FTP.VAL_BONUS ValBonus,
                        FTP.TIPO_ITEM TipoItem,
                        FTP.CATEGORIA Categoria,
                        FTP.REVENDA_LANCAMENTO RevendaLancamento,
                        FTP.LCTO_ESTORNO LctoEstorno,
                        FTP.TIPO_TRANSACAO TipoTransacao,
                        FTP.ORIGEM Origem,
                        FTP.VAL_PIS_SUBST_TRIBUTARIA ValPisSubstTributaria,
                        FTP.VAL_COFINS_SUBST_TRIBUTARIA ValCofinsSubstTributaria,
                        FTP.VAL_CSLL_SUBST_TRIBUTARIA ValCsllSubstTributaria,
                        FTP.REVENDA_MOTIVO RevendaMotivo,
                        FTP.MOTIVO Motivo,
                        FTT.STATUS Status,
                        FTP.VAL_CONTRIB_RETIDAS ValContribRetidas,
                        FTP.OBSERVACAO Observacao,
                        FTP.NRO_PAGAMENTO_PGTO NroPagamentoPgto,
                        FTP.TIPO_CHEQUE_BORDERO TipoChequeBordero,
                        FTP.VAL_DESPESAS_CARTORIO ValDespesasCartorio,
                        FTP.VAL_NOTIF_JUDICIAL ValNotifJudicial,
                        FTP.VAL_TERC_CARTORIO ValTercCartorio,
                        FTP.VAL_SPC ValSpc,
                        FTP.VAL_SERASA ValSerasa,
                        FTP.VAL_GRAVAME ValGravame,
                        FTP.VAL_SEGURO ValSeguro,
                        FTP.VAL_TAXA_BANCO ValTaxaBanco
                    FROM Fin_Titulo_Pagamento FTP
                    INNER JOIN FIN_TITULO FTT ON FTP.EMPRESA = FTT.EMPRESA AND FTP.REVENDA = FTT.REVENDA AND FTP.TITULO = FTT.TITULO  AND FTP.DUPLICATA = FTT.DUPLICATA AND FTP.CLIENTE = FTT.CLIENTE AND FTP.TIPO = FTT.TIPO
                    WHERE 
                        FTP.EMPRESA = :Empresa
                    AND (FTP.REVENDA = :Revenda OR :Revenda IS NULL) ";

    public FinTituloPagamentoModulo() : base()
    {
    }

    public FinTituloPagamentoModulo(Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// Sums VAL_PAGAMENTO over every payment row of one title key, including rows inserted by
    /// reversals. With no matching rows SUM yields NULL, read as a nullable decimal and turned into
    /// 0. AtualizaTituloSelecionado uses the result to choose the new title status, and SaldoAPagar
    /// uses it as part of the balance.
    /// </summary>
    public decimal ConsultaValorPago(FinTituloChaveModel payload, IDbTransaction transaction = null)
    {
        const string sql = @"SELECT sum(VAL_PAGAMENTO) FROM FIN_TITULO_PAGAMENTO 
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND TITULO = :Titulo 
                            AND DUPLICATA = :Duplicata
                            AND CLIENTE = :Cliente
                            AND TIPO = :Tipo";

        return DbContext.ObterScalar<decimal?>(sql, payload, transaction) ?? 0;
    }

    /// <summary>
    /// Binds the named parameters from the model's properties. The date columns take DataPagamento
    /// and DataContabil, and REVENDA_REFCRUZADA takes RevendaIntegracao. Columns absent from the
    /// list, such as the TITULO_PGTO link fields and LCTO_ESTORNO, are left to the database on
    /// insert.
    /// </summary>
    public void InserePagamento(FinTituloPagamentoModel Pagamento, IDbTransaction Transacao = null)
    {
        const string sql = @"INSERT INTO FIN_TITULO_PAGAMENTO 
                            (
                                EMPRESA, 
                                REVENDA, 
                                TITULO,
                                DUPLICATA, 
                                CLIENTE, 
                                TIPO,
                                NRO_PAGAMENTO, 
                                TIPO_COBRANCA, 
                                TIPO_TRANSACAO,
                                DEPARTAMENTO,
                                CAIXA, 
                                BANCO, 
                                DTA_PAGAMENTO, 
                                DTA_CONTABIL,
                                VAL_PAGAMENTO, 
                                VAL_ACRESCIMO, 
                                VAL_DESCONTO,
                                VAL_MULTA, 
                                VAL_HOLD_BACK,
                                VAL_CONTRIBUICAO,
                                VAL_BONUS,
                                VAL_FLOOR_PLAN,
                                REVENDA_PAGAMENTO, 
                                OPERACAO,
                                USUARIO, 
                                GRUPO, 
                                TRANSACAO,
                                REFCRUZADA, 
                                REVENDA_REFCRUZADA,
                                EMPRESA_PGTO,
                                REVENDA_PGTO
                            ) 
                            VALUES
                            (
                                :Empresa, 
                                :Revenda, 
                                :Titulo,
                                :Duplicata,
                                :Cliente, 
                                :Tipo, 
                                :NroPagamento, 
                                :TipoCobranca, 
                                :TipoTransacao,
                                :Departamento, 
                                :Caixa,
                                :Banco,
                                :DataPagamento,
                                :DataContabil,
                                :ValPagamento, 
                                :ValAcrescimo, 
                                :ValDesconto, 
                                :ValMulta, 
                                :ValHoldBack, 
                                :ValContribuicao, 
                                :ValBonus, 
                                :ValFloorPlan, 
                                :RevendaPagamento, 
                                :Operacao, 
                                :Usuario, 
                                :Grupo, 
                                :Transacao, 
                                :RefCruzada,
                                :RevendaIntegracao,
                                :EmpresaPgto,
                                :RevendaPgto
                            )";

        DbContext.Execute(sql, Pagamento, Transacao, commit: true);
    }

   
        /// <summary>
        /// The REVENDA_PGTO filter is always added. Because SQL equality with NULL is never true, a
        /// null RevendaPagto returns no rows. Operacao and TituloPagto narrow the result only when
        /// they have values.
        /// </summary>
        public List<FinTituloPagamentoModel> ObterListaFinTituloPagamentosRenegociados(int Empresa, int? Revenda, int? RevendaPagto = null, int? Operacao = null, long? TituloPagto = null, string Status = null, IDbTransaction transaction = null)
            {
                string sql = sqlSelectFinTituloPagamento;
                sql += " AND FTP.REVENDA_PGTO = :RevendaPagto ";

                if (Operacao.HasValue)
                {
                    sql += " AND FTP.OPERACAO = :Operacao ";
                }

                if (TituloPagto.HasValue)
                {
                    sql += " AND FTP.TITULO_PGTO = :TituloPagto ";
                }
                
                // Only the presence of Status matters. Its value is never bound into the SQL, and
                // any non-null string restricts the titles to PT or PP.
                if (Status != null)
                {
                    sql += " AND FTT.STATUS IN ('PT','PP') ";
                }

                // Always limits the result to payments linked to a paying title of type CR. The
                // anonymous parameter object carries every argument, even ones the final SQL may
                // not reference.
                sql += " AND FTP.TIPO_PGTO = 'CR' ";

                return DbContext.ObterLista<FinTituloPagamentoModel>(sql, new { Empresa, Revenda, RevendaPagto, Operacao, TituloPagto,Status }, transaction);
            }
      
           /// <summary>
           /// Finds the earlier settlement rows of one title: same titulo, cliente and tipo, BL or
           /// BN transactions only. Rows from the operation in Operacao are excluded, so the
           /// caller's own operation is left out.
           /// </summary>
           public List<FinTituloPagamentoModel> ObterListaFinTituloPagamentosOriginais(FinTituloChaveModel finTituloModel, int Operacao, IDbTransaction transaction)
            {
                string sql = sqlSelectFinTituloPagamento;

                sql += @"AND FTP.TITULO = :Titulo
                      AND FTP.CLIENTE = :Cliente
                      AND FTP.TIPO = :Tipo
                      AND FTP.OPERACAO <> :Operacao 
                      AND FTP.TIPO_TRANSACAO IN ('BL', 'BN')";

                // With a null or empty Duplicata every duplicata of the title is returned. The
                // Duplicata value is still passed in the parameter object.
                if (!finTituloModel.Duplicata.IsNullOrEmpty())
                {
                    sql += " AND FTP.DUPLICATA = :Duplicata";
                }

                return DbContext.ObterLista<FinTituloPagamentoModel>(sql, new { finTituloModel.Empresa, finTituloModel.Revenda, finTituloModel.Titulo, finTituloModel.Cliente, finTituloModel.Tipo, finTituloModel.Duplicata, Operacao }, transaction);
            }

        /// <summary>
        /// Inserts one new payment row for the title and then recomputes the title status. The new
        /// row's number is the current maximum plus one, for example 3 when rows 1 and 2 exist. Its
        /// Operacao is taken from NovaOperacao. Its TipoTransacao is the incoming code unchanged,
        /// not the mapped pair below.
        /// </summary>
        public void AtualizaTituloSelecionado(FinTituloPagamentoModel TituloPagamento, IDbTransaction transaction = null)
        {
            // Built without the shared DbContext, unlike FinTituloModulo on the next line.
            ContabilidadeModulo contabilidadeModulo = new ContabilidadeModulo();
            FinTituloModulo finTituloModulo = new FinTituloModulo(DbContext);
            int NroPagamento = BuscaProximoNumeroPagamento(new FinTituloChaveModel { Empresa = TituloPagamento.Empresa, Revenda = TituloPagamento.Revenda, Titulo = TituloPagamento.Titulo, Duplicata = TituloPagamento.Duplicata, Tipo = TituloPagamento.Tipo, Cliente = TituloPagamento.Cliente }, transaction);
            string TipoTransacao = null;
            string TipoTransacaoOposto = null;
            bool estorno = false;

            // Maps the incoming code to the two transaction codes sent to BuscaCruzada. For
            // example, EN gives EP and ES and flags a reversal; BN gives the same pair without the
            // flag. An unlisted code leaves both codes null and estorno false, and the lookup
            // still runs.
            switch (TituloPagamento.TipoTransacao)
            {
                case "EN":
                    estorno = true;
                    TipoTransacao = "EP";
                    TipoTransacaoOposto = "ES";
                    break;

                case "BL":
                    TipoTransacao = "BL";
                    TipoTransacaoOposto = "BL";
                    break;

                case "BN":
                    TipoTransacao = "EP";
                    TipoTransacaoOposto = "ES";
                    break;

                case "EL":
                    estorno = true;
                    TipoTransacao = "P";
                    TipoTransacaoOposto = "PG";
                    break;

            }

            // A null Usuario is sent as -1.
            BuscaRefCruzadaResponse refCruzadaResponse = contabilidadeModulo.BuscaCruzada(TituloPagamento.Empresa, TituloPagamento.Revenda, TituloPagamento.Caixa, TituloPagamento.Banco, TituloPagamento.Origem, TituloPagamento.Tipo, TipoTransacaoOposto, TituloPagamento.TipoCobranca, TipoTransacao, TituloPagamento.Usuario ?? -1);

            // A refCruzada of -1 means the lookup found nothing. The exception message carries
            // both texts returned by the lookup, and nothing has been inserted at that point.
            if (refCruzadaResponse.refCruzada.Equals(-1L))
            {
                throw new BeltaroException("Referencia cruzada não encontrada: " + refCruzadaResponse.mensagem + " - " + refCruzadaResponse.vMensagemErro);
            }
           // The key, amounts, dates and link fields are copied from the input. The cross
           // reference and its revenda come from the lookup result.
           InserePagamento(new FinTituloPagamentoModel
            {
                Duplicata = TituloPagamento.Duplicata,
                Tipo = TituloPagamento.Tipo,
                TipoCobranca = TituloPagamento.TipoCobranca,
                Titulo = TituloPagamento.Titulo,
                Empresa = TituloPagamento.Empresa,
                Revenda = TituloPagamento.Revenda,
                Cliente = TituloPagamento.Cliente,
                Departamento = TituloPagamento.Departamento,
                NroPagamento = NroPagamento,
                Caixa = TituloPagamento.Caixa,
                Banco = TituloPagamento.Banco,
                Grupo = TituloPagamento.Grupo,
                TipoTransacao = TituloPagamento.TipoTransacao,
                Transacao = TituloPagamento.Transacao,
                RevendaPagamento = TituloPagamento.RevendaPagamento,
                Operacao = TituloPagamento.NovaOperacao,
                RefCruzada = (long?)refCruzadaResponse.refCruzada,
                RevendaIntegracao = (int?)refCruzadaResponse.revendaIntegracao,
                ValAcrescimo = TituloPagamento.ValAcrescimo,
                ValPagamento = TituloPagamento.ValPagamento,
                ValMulta = TituloPagamento.ValMulta,
                ValHoldBack = TituloPagamento.ValHoldBack,
                ValFloorPlan = TituloPagamento.ValFloorPlan,
                ValDesconto = TituloPagamento.ValDesconto,
                ValContribuicao = TituloPagamento.ValContribuicao,
                ValBonus = TituloPagamento.ValBonus,
                Usuario = TituloPagamento.Usuario,
                DataContabil = TituloPagamento.DataContabil,
                DataPagamento = TituloPagamento.DataPagamento,
                TituloPgto = TituloPagamento.TituloPgto,
                ClientePgto = TituloPagamento.ClientePgto,
                DuplicataPgto = TituloPagamento.DuplicataPgto,
                RevendaPgto = TituloPagamento.RevendaPgto,
                EmpresaPgto = TituloPagamento.EmpresaPgto,
                NroPagamentoPgto = TituloPagamento.NroPagamentoPgto,
                TipoPgto = TituloPagamento.TipoPgto
            }, transaction);

            // Runs only when the incoming row carries a paying-title link. The history model it
            // sends sets every link field and NroPagamento to null.
            if (TituloPagamento.TituloPgto != null)
            {
                AtualizaHistoricoPagamento(new FinTituloPagamentoHistoricoModel
                {
                    Empresa = TituloPagamento.Empresa,
                    Revenda = TituloPagamento.Revenda,
                    Titulo = TituloPagamento.Titulo,
                    Cliente = TituloPagamento.Cliente,
                    Duplicata = TituloPagamento.Duplicata,
                    Tipo = TituloPagamento.Tipo,
                    ClientePgto = null,
                    DuplicataPgto = null,
                    EmpresaPgto = null,
                    NroPagamento = null,
                    RevendaPgto = null,
                    TipoPgto = null,
                    TituloPgto = null
                }, transaction);
            }

            // For EN and EL reversals, the row identified by the incoming NroPagamento, not the
            // newly inserted number, gets LCTO_ESTORNO set to that same incoming number.
            if (estorno)
            {
                AtualizaLCTOEstorno(TituloPagamento, TituloPagamento.NroPagamento, transaction);
            }

            // The status is read after the insert and inside the same transaction. A nonzero sum
            // gives PP, and a sum of exactly 0 gives EM. For example, a payment of 100 followed by
            // a reversal row that brings the sum to 0 returns the title to EM.
            string AtualicarStatus = ConsultaValorPago(new FinTituloChaveModel { Empresa = TituloPagamento.Empresa, Revenda = TituloPagamento.Revenda, Cliente = TituloPagamento.Cliente, Duplicata = TituloPagamento.Duplicata, Titulo = TituloPagamento.Titulo, Tipo = TituloPagamento.Tipo }, transaction) != 0 ? "PP" : "EM";

            finTituloModulo.AtualizaStatusTitulo(new FinTituloChaveModel { Cliente = TituloPagamento.Cliente, Duplicata = TituloPagamento.Duplicata, Empresa = TituloPagamento.Empresa, Revenda = TituloPagamento.Revenda, Tipo = TituloPagamento.Tipo, Titulo = TituloPagamento.Titulo }, AtualicarStatus, transaction);
        }

        /// <summary>
        /// Updates one payment row, selected by the model's full title key plus its NroPagamento.
        /// Only the LCTO_ESTORNO column changes, and it receives NroPagamentoEstornado. If no row
        /// matches, nothing is updated.
        /// </summary>
        public void AtualizaLCTOEstorno(FinTituloPagamentoModel FinTituloPagamento, int NroPagamentoEstornado, IDbTransaction transaction)
        {
            const string sql = @"UPDATE FIN_TITULO_PAGAMENTO
                             SET LCTO_ESTORNO = :NroPagamentoEstornado
                             WHERE  EMPRESA = :Empresa
                             AND REVENDA = :Revenda 
                             AND TITULO = :Titulo
                             AND DUPLICATA = :Duplicata
                             AND CLIENTE = :Cliente
                             AND TIPO = :Tipo
                             AND NRO_PAGAMENTO = :NroPagamento";

            DbContext.Execute(sql, new
            {
                FinTituloPagamento.Empresa,
                FinTituloPagamento.Revenda,
                FinTituloPagamento.Titulo,
                FinTituloPagamento.Duplicata,
                FinTituloPagamento.Cliente,
                FinTituloPagamento.Tipo,
                FinTituloPagamento.NroPagamento,
                NroPagamentoEstornado
            },
            transaction);
        }

        /// <summary>
        /// Decides whether a payment's link to a paying title holds. When all seven link fields are
        /// filled, the first check returns false at once. Otherwise the payment row must exist; a
        /// link pointing to the row itself counts as valid; and any other link is accepted only if
        /// ConsultaTitulo finds the linked title.
        /// </summary>
        public bool ValidarVinculoPgtoTitulos(FinTituloPagamentoModel Model, IDbTransaction transaction = null)
        {
            FinTituloModulo finTituloModulo = new FinTituloModulo(DbContext);

            if (Model.EmpresaPgto != null &&
                !string.IsNullOrEmpty(Model.DuplicataPgto) &&
                Model.ClientePgto != null &&
                Model.RevendaPgto != null &&
                !string.IsNullOrEmpty(Model.TipoPgto) &&
                Model.TituloPgto != null &&
                Model.NroPagamentoPgto != null)
            {
                return false;
            }

            string sql = sqlSelectFinTituloPagamento;

            sql += @"AND FTP.TITULO = :Titulo
                     AND FTP.DUPLICATA = :Duplicata
                     AND FTP.TIPO = :Tipo
                     AND FTP.CLIENTE = :Cliente
                     AND FTP.NRO_PAGAMENTO = :NroPagamento";

            // The extra clauses bind Titulo, Duplicata, Tipo, Cliente and NroPagamento from the
            // model itself, so this checks the payment row's own existence, not the linked
            // title's.
            if (DbContext.ObterLista<FinTituloPagamentoModel>(sql, Model, transaction).Count == 0)
            {
                return false;
            }

            // A self-reference: all seven link fields equal the row's own key and number.
            if (Model.EmpresaPgto == Model.Empresa &&
                Model.RevendaPgto == Model.Revenda &&
                Model.TituloPgto == Model.Titulo &&
                Model.DuplicataPgto == Model.Duplicata &&
                Model.TipoPgto == Model.Tipo &&
                Model.ClientePgto == Model.Cliente &&
                Model.NroPagamentoPgto == Model.NroPagamento)
            {
                return true;
            }

            // Null link fields are sent as 0, and Duplicata is not part of the request. The lookup
            // therefore matches on empresa, revenda, titulo, cliente and tipo only.
            if (finTituloModulo.ConsultaTitulo(new ConsultaTituloRequest
            {
                Empresa = Model.EmpresaPgto ?? 0,
                Revenda = Model.RevendaPgto ?? 0,
                Titulo = Model.TituloPgto ?? 0,
                Cliente = Model.ClientePgto ?? 0,
                Tipo = Model.TipoPgto
            }).Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reverses one payment inside the given transaction. It rejects the call, throwing
        /// BeltaroException, when the title status or links forbid it or when the operation belongs
        /// to a composite payment. It then delegates the insert and status update to
        /// AtualizaTituloSelecionado and finally resets the PAGO flag in the two VWB_NOTAS views.
        /// </summary>
        public void EstornaPagamento(FinTituloPagamentoModel Pagamento, IDbTransaction transaction = null)
        {
            // Only PT, LP and PP allow a reversal. A null Status is rejected as well.
            if (!(Pagamento.Status == "PT" || Pagamento.Status == "LP" || Pagamento.Status == "PP"))
            {
                throw new BeltaroException($"Status do título {Pagamento.Titulo} - {Pagamento.Duplicata} não disponível para estorno");
            }

            // These are the same seven checks that make ValidarVinculoPgtoTitulos return false
            // immediately. So this branch throws whenever all seven link fields are set.
            if ((Pagamento.EmpresaPgto != null) &&
                !string.IsNullOrEmpty(Pagamento.DuplicataPgto) &&
                (Pagamento.ClientePgto != null) &&
                (Pagamento.RevendaPgto != null) &&
                !string.IsNullOrEmpty(Pagamento.TipoPgto) &&
                (Pagamento.TituloPgto != null) &&
                (Pagamento.NroPagamentoPgto != null) &&
                !ValidarVinculoPgtoTitulos(Pagamento))
            {
                throw new BeltaroException($"Existe adiantamento para o título {Pagamento.Titulo} - {Pagamento.Duplicata}");
            }

            string sql = @"SELECT DOCUMENTO from FIN_PAGAMENTO_COMPOSTO WHERE EMPRESA = :Empresa AND REVENDA_PAGAMENTO = :RevendaPagamento AND OPERACAO = :Operacao";
            // Looks up FIN_PAGAMENTO_COMPOSTO by empresa, revenda of payment and operation. When
            // no row comes back, FirstOrDefault gives null, which counts as empty here, and the
            // reversal continues.
            if (!DbContext.ObterLista<string>(sql, Pagamento, transaction).FirstOrDefault().IsNullOrEmpty())
            {
                throw new BeltaroException($"Existe pagamento composto para a operação {Pagamento.Operacao}");
            }

            // This changes the caller's object too. An LP status leads to EL (mapped to P and PG,
            // with reversal), and PT or PP lead to EN (mapped to EP and ES, with reversal).
            Pagamento.TipoTransacao = Pagamento.Status == "LP" ? "EL" : "EN";

            // A new model is passed so the downstream insert works on a copy. NroPagamentoPgto in
            // the copy is filled from Pagamento.NroPagamento.
            AtualizaTituloSelecionado(new FinTituloPagamentoModel
            {
                Banco = Pagamento.Banco,
                Caixa = Pagamento.Caixa,
                Cliente = Pagamento.Cliente,
                Empresa = Pagamento.Empresa,
                Departamento = Pagamento.Departamento,
                Duplicata = Pagamento.Duplicata,
                Grupo = Pagamento.Grupo,
                ClientePgto = Pagamento.ClientePgto,
                DataContabil = Pagamento.DataContabil,
                DataPagamento = Pagamento.DataPagamento,
                DuplicataPgto = Pagamento.DuplicataPgto,
                EmpresaPgto = Pagamento.EmpresaPgto,
                NroPagamento = Pagamento.NroPagamento,
                NroPagamentoPgto = Pagamento.NroPagamento,
                Operacao = Pagamento.Operacao,
                RefCruzada = Pagamento.RefCruzada,
                Revenda = Pagamento.Revenda,
                RevendaIntegracao = Pagamento.RevendaIntegracao,
                RevendaPagamento = Pagamento.RevendaPagamento,
                RevendaPgto = Pagamento.RevendaPgto,
                Status = Pagamento.Status,
                Tipo = Pagamento.Tipo,
                TipoCobranca = Pagamento.TipoCobranca,
                TipoPgto = Pagamento.TipoPgto,
                TipoTransacao = Pagamento.TipoTransacao,
                Titulo = Pagamento.Titulo,
                TituloPgto = Pagamento.TituloPgto,
                Transacao = Pagamento.Transacao,
                Usuario = Pagamento.Usuario,
                ValAcrescimo = Pagamento.ValAcrescimo,
                ValBonus = Pagamento.ValBonus,
                ValContribuicao = Pagamento.ValContribuicao,
                ValDesconto = Pagamento.ValDesconto,
                ValFloorPlan = Pagamento.ValFloorPlan,
                ValHoldBack = Pagamento.ValHoldBack,
                ValMulta = Pagamento.ValMulta,
                ValPagamento = Pagamento.ValPagamento,
                Origem = Pagamento.Origem,
                NovaOperacao = Pagamento.NovaOperacao
            }, transaction);

            sql = @"SELECT CLIENTE from VWB_NOTAS_FNT 
                     WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TITULO = :Titulo AND DUPLICATA = :Duplicata AND CLIENTE = :Cliente";

            // The update runs only when at least one matching note row exists. The FNT lookup
            // binds an explicit key object, while the FA3 lookup below binds the whole Pagamento
            // model.
            if (DbContext.ObterListaScalar<int?>(sql, new { Pagamento.Empresa, Pagamento.Revenda, Pagamento.Titulo, Pagamento.Duplicata, Pagamento.Cliente }, transaction).FirstOrDefault() != null)
            {
                sql = @"UPDATE VWB_NOTAS_FNT
                         SET PAGO = 'N'
                         WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TITULO = :Titulo AND DUPLICATA = :Duplicata AND CLIENTE = :Cliente";

                DbContext.Execute(sql, Pagamento, transaction);
            }

            sql = @"SELECT CLIENTE from VWB_NOTAS_FA3 
                     WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TITULO = :Titulo AND DUPLICATA = :Duplicata AND CLIENTE = :Cliente";

            if (DbContext.ObterListaScalar<int?>(sql, Pagamento, transaction).FirstOrDefault() != null)
            {
                sql = @"UPDATE VWB_NOTAS_FA3
                         SET PAGO = 'N'
                         WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TITULO = :Titulo AND DUPLICATA = :Duplicata AND CLIENTE = :Cliente";

                DbContext.Execute(sql, Pagamento, transaction);
            }
           
        }

        /// <summary>
        /// Overwrites the seven link columns of a single payment row, chosen by the title key plus
        /// NroPagamento. Passing nulls in the link fields blanks them. Like InserePagamento, it
        /// sends commit: true to Execute.
        /// </summary>
        public void AtualizaHistoricoPagamento(FinTituloPagamentoHistoricoModel Pagamento, IDbTransaction Transacao = null)
        {
            const string sql = @"   update FIN_TITULO_PAGAMENTO
                                  set EMPRESA_PGTO   = :EmpresaPgto,
                                      REVENDA_PGTO   = :RevendaPgto,
                                      TITULO_PGTO    = :TituloPgto,
                                      DUPLICATA_PGTO = :DuplicataPgto,
                                      CLIENTE_PGTO   = :ClientePgto,
                                      TIPO_PGTO      = :TipoPgto,
                                      NRO_PAGAMENTO_PGTO = :NroPagamentoPgto
                                where EMPRESA = :Empresa
                                  and REVENDA = :Revenda
                                  and TITULO = :Titulo
                                  and DUPLICATA = :Duplicata
                                  and CLIENTE = :Cliente
                                  and TIPO = :Tipo
                                  and NRO_PAGAMENTO = :NroPagamento";

            DbContext.Execute(sql, Pagamento, Transacao, commit: true);
        }

        /// <summary>
        /// Reads the highest existing number for the title key and adds one. A title with no
        /// payments gets 1, and one with rows 1 to 4 gets 5. The number is only read here; nothing
        /// reserves it until the caller inserts the row.
        /// </summary>
        public int BuscaProximoNumeroPagamento(FinTituloChaveModel Titulo, IDbTransaction tr = null)
        {
            const string sql = @"select max(nro_pagamento) from fin_titulo_pagamento
                           where empresa = :Empresa
                           and revenda = :Revenda
                           and titulo = :Titulo
                           and duplicata = :Duplicata
                           and cliente = :Cliente
                           and tipo = :Tipo";

            return (DbContext.ObterScalar<int?>(sql, Titulo, tr) ?? 0) + 1;
        }

        /// <summary>
        /// Deletes every payment row created by one operation, matching REVENDA_PAGAMENTO rather
        /// than REVENDA, so rows of titles from other revendas are included.
        /// </summary>
        public void DesfazPagamentoTitulo(int Empresa, int Revenda, int Operacao, IDbTransaction transaction = null)
        {
            string sql;
            try
            {
                sql = @"DELETE FROM FIN_TITULO_PAGAMENTO 
                    WHERE EMPRESA = :Empresa
                        AND REVENDA_PAGAMENTO = :Revenda
                        AND OPERACAO = :Operacao";
                DbContext.Execute(sql, new
                {
                    Empresa,
                    Revenda,
                    Operacao
                }, transaction);
            }
            catch (Exception e)
            {
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
                {
                    Descricao = "Erro ao excluir pagamentos de titulos renegociados.",
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Processo = EnumListaProcessos.IntegracaoContabil,
                    Operacao = 1
                }, e);
            }
        }

        /// <summary>
        /// For each direct-sale payment, this loads the title, inserts a BN settlement row,
        /// rewrites the title history with vehicle data, updates the title and records the sale
        /// through GerPortariaModulo. The ref parameters return the last insert SQL and the running
        /// origem, caixa and banco values to the caller.
        /// </summary>
        public void UpdatePagamentoVendaDireta(RealizarEmissaoModel model, IDbTransaction transacao, ref string sql, ref int iLcOrigem, ref int iLcCaixa, ref int iLcBanco, List<VeiPagamentoModel> dicPagamento, int operacao)
        {
            var modulo = new Compartilhado.Modulo.FinTituloModulo(this.DbContext);
            // A local counter sent to InsertVendaDireta, starting at 0 and rising by one per
            // payment. It is separate from the NroPagamento used in the payment row.
            int nroPagamento = 0;
            foreach (var pagamento in dicPagamento)
            {
                var Empresa = pagamento.Empresa;
                var Revenda = pagamento.Revenda;
                var Titulo = pagamento.Titulo;
                var Duplicata = pagamento.Duplicata;
                var Cliente = pagamento.Cliente;
                var Tipo = pagamento.Tipo;

                var retornoFinTitulo = modulo.ObterFinTitulo(new FinTituloIdentificadorModel() { Empresa = Empresa, Revenda = Revenda, Titulo = Titulo.Value, Duplicata = Duplicata, Cliente = Cliente.Value, Tipo = Tipo }, transacao);

                // Only titles still in EM status add their origem, caixa and banco, each falling
                // back to -1 when null. Because the ref values are added to rather than replaced,
                // their totals carry into later iterations and back to the caller.
                if (retornoFinTitulo != null && retornoFinTitulo.Status == "EM")
                {
                    iLcOrigem += retornoFinTitulo.Origem ?? -1;
                    iLcCaixa += retornoFinTitulo.Caixa ?? -1;
                    iLcBanco += retornoFinTitulo.Banco ?? -1;
                }

                // ObtemNroPagamento returns the current maximum, not maximum plus one, and that
                // value becomes the NRO_PAGAMENTO of the inserted row.
                int NroPagamento = ObtemNroPagamento(transacao, retornoFinTitulo);

                sql = InsertPagamentoVendaDireta(model, transacao, iLcOrigem, iLcCaixa, iLcBanco, operacao, retornoFinTitulo, NroPagamento);

                string historico = retornoFinTitulo?.Historico;

                // The spaced marker is checked first so that a marker in mid-text keeps a single
                // leading space. For example, "NF 10 VEÍCULO: " becomes "NF 10 Veículo: " followed
                // by the vehicle. The unspaced form only runs when the marker has no space before
                // it, such as at the start of the text, and then gains a leading space. Replace
                // changes every occurrence.
                if (!string.IsNullOrEmpty(retornoFinTitulo?.Historico))
                {
                    if (historico.Contains(" VEÍCULO: "))
                    {
                        historico = historico.Replace(" VEÍCULO: ", " Veículo: " + model.Veiculo.Veiculo);
                    }
                    else if (historico.Contains("VEÍCULO: "))
                    {
                        historico = historico.Replace("VEÍCULO: ", " Veículo: " + model.Veiculo.Veiculo);
                    }

                    if (historico.Contains(" CHASSI: "))
                    {
                        historico = historico.Replace(" CHASSI: ", " Chassi: " + model.Veiculo.Chassi);
                    }
                    else if (historico.Contains("CHASSI: "))
                    {
                        historico = historico.Replace("CHASSI: ", " Chassi: " + model.Veiculo.Chassi);
                    }
                }
               
                // The possibly rewritten history is passed along with the title loaded before the
                // insert. The title is then reloaded so InsertVendaDireta sees its updated state.
                modulo.UpdateFinTituloVendaDireta(transacao, retornoFinTitulo, historico);

                retornoFinTitulo = modulo.ObterFinTitulo(new FinTituloIdentificadorModel() { Empresa = Empresa, Revenda = Revenda, Titulo = Titulo.Value, Duplicata = Duplicata, Cliente = Cliente.Value, Tipo = Tipo }, transacao);
              

                var modulo2 = new GerPortariaModulo(this.DbContext);

                modulo2.InsertVendaDireta(transacao, operacao, nroPagamento, retornoFinTitulo);

                nroPagamento++;
            }

        }

        /// <summary>
        /// Inserts a settlement row for the full ValTitulo of the title. Both dates are set to the
        /// current local time, and acréscimo, desconto, multa, contribuição, floor plan, hold back
        /// and bônus are set to 0. Revenda fills both REVENDA_PAGAMENTO and REVENDA_LANCAMENTO. The
        /// SQL text is returned so the caller can hand it back through its ref parameter.
        /// </summary>
        public string InsertPagamentoVendaDireta(RealizarEmissaoModel model, IDbTransaction conexao, int iLcOrigem, int iLcCaixa, int iLcBanco, int operacao, FinTituloModel retornoFinTitulo, int NroPagamento)
        {
            var sql = @"INSERT INTO FIN_TITULO_PAGAMENTO (
                EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO, NRO_PAGAMENTO, TIPO_COBRANCA, DTA_PAGAMENTO, DTA_CONTABIL,
                VAL_PAGAMENTO, VAL_ACRESCIMO, VAL_DESCONTO, VAL_MULTA, REVENDA_PAGAMENTO, OPERACAO, GRUPO, TRANSACAO, USUARIO, REVENDA_REFCRUZADA, 
                VAL_CONTRIBUICAO, VAL_FLOOR_PLAN, VAL_HOLD_BACK, VAL_BONUS, TIPO_ITEM, CATEGORIA, REVENDA_LANCAMENTO, TIPO_TRANSACAO, REFCRUZADA, BANCO, 
                CAIXA, ORIGEM)
            VALUES(:empresa, :revenda, :titulo, :duplicata, :cliente, :tipo, :nroPagamento, :tipoCobranca, :dtaPagamento, :dtaContabil,
                    :valPagamento, 0, 0, 0, :revendaPagamento, :operacao, :grupo, :transacao, :usuario, :revendaRefCruzada,
                    0, 0, 0, 0, :tipoItem, :categoria, :revendaLancamento, :tipoTransacao, :refCruzada, :banco, :caixa, :origem)";

            var dataAtual = DateTime.Now;

            var param = new
            {
                empresa = retornoFinTitulo.Empresa,
                revenda = retornoFinTitulo.Revenda,
                titulo = retornoFinTitulo.Titulo,
                duplicata = retornoFinTitulo.Duplicata,
                cliente = retornoFinTitulo.Cliente,
                tipo = retornoFinTitulo.Tipo,
                nroPagamento = NroPagamento,
                tipoCobranca = retornoFinTitulo.TipoCobranca,
                dtaPagamento = dataAtual,
                dtaContabil = dataAtual,
                valPagamento = retornoFinTitulo.ValTitulo,
                revendaPagamento = retornoFinTitulo.Revenda,
                operacao,
                grupo = retornoFinTitulo.Grupo,
                transacao = retornoFinTitulo.Transacao,
                usuario = model.Usuario,
                revendaRefCruzada = retornoFinTitulo.RevendaRefcruzada,
                tipoItem = retornoFinTitulo.TipoItem,
                categoria = retornoFinTitulo.Categoria,
                revendaLancamento = retornoFinTitulo.Revenda,
                tipoTransacao = TIPO_TRANSACAO,
                refCruzada = retornoFinTitulo.Refcruzada,
                banco = (iLcBanco != -1) ? (int?)iLcBanco : null,
                caixa = (iLcCaixa != -1) ? (int?)iLcCaixa : null,
                origem = (iLcOrigem != -1) ? (int?)iLcOrigem : null
            };

            DbContext.Execute(sql, param, conexao);

            return sql;
        }

        /// <summary>
        /// Returns the largest NRO_PAGAMENTO for the title's key, without adding one. That differs
        /// from BuscaProximoNumeroPagamento, which adds one.
        /// </summary>
        public int ObtemNroPagamento(IDbTransaction conexao, FinTituloModel retornoFinTitulo)
        {
            return DbContext.ObterScalar<int>(@"
                                            select max(NRO_PAGAMENTO) NRO_PAGAMENTO
                                             from  FIN_TITULO_PAGAMENTO 
                                             where EMPRESA   =   :Empresa
                                               and REVENDA   =   :Revenda
                                               and TITULO    = :Titulo
                                               and DUPLICATA =  :Duplicata
                                              and CLIENTE   = :Cliente
                                              and TIPO      =  :Tipo ", new
            {
                retornoFinTitulo.Empresa,
                retornoFinTitulo.Revenda,
                retornoFinTitulo.Titulo,
                retornoFinTitulo.Duplicata,
                retornoFinTitulo.Cliente,
                retornoFinTitulo.Tipo
            }, conexao);
        }

        /// <summary>
        /// Computes the open balance of a title. The amount settled is payments plus returns, minus
        /// cheque returns for CH titles, and it is subtracted from valTitulo. For example,
        /// valTitulo 1000 with 300 paid and 50 returned gives 650 for a CR title. A CH title with
        /// the same figures and 100 of returned cheques gives 1000 - 250 = 750.
        /// </summary>
        public decimal SaldoAPagar(FinTituloChaveModel titulo, decimal valTitulo, IDbTransaction transaction = null)
        {
            decimal saldo = 0;

            // Without a titulo, cliente and duplicata the balance stays 0, and no query runs.
            if (titulo.Titulo != 0 && titulo.Cliente != 0 && !string.IsNullOrEmpty(titulo.Duplicata))
            {
                FinDevolucaoModulo finDevolucaoModulo = new FinDevolucaoModulo(this.DbContext);
                FinDevolucaoChequeModulo finDevolucaoChequeModulo = new FinDevolucaoChequeModulo(this.DbContext);

                saldo += this.ConsultaValorPago(titulo, transaction);
                saldo += finDevolucaoModulo.ObterValDevolucaoTitulos(new FinDevolucaoBaseModel { Empresa = titulo.Empresa, Revenda = titulo.Revenda, Titulo = titulo.Titulo, Cliente = titulo.Cliente, Tipo = titulo.Tipo, Duplicata = titulo.Duplicata }, transaction);

                if(titulo.Tipo.Equals("CH"))
                {
                    saldo -= finDevolucaoChequeModulo.ObterValDevolucaoCheque(new FinTituloChaveModel { Empresa = titulo.Empresa, Revenda = titulo.Revenda, Titulo = titulo.Titulo, Cliente = titulo.Cliente, Tipo = titulo.Tipo, Duplicata = titulo.Duplicata }, transaction);
                }

                // Only CR, CP, CH, AD and CT titles get a real balance. Any other type returns 0
                // even after the amounts were summed.
                if (titulo.Tipo.Equals("CR") || titulo.Tipo.Equals("CP") || titulo.Tipo.Equals("CH") || titulo.Tipo.Equals("AD") || titulo.Tipo.Equals("CT"))
                {
                    saldo = valTitulo - saldo;
                }
                else
                {
                    saldo = decimal.Zero;
                }
            }

            return saldo;
        }

    

}
