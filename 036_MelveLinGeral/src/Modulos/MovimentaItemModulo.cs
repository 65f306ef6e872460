/*
 * Moves stock quantities between the QTD_ columns of an item's PEC_ITEM_REVENDA row, then rebuilds
 * the item's month-end records. MovimentaItem first finds how much is available by calling itself
 * with campo "DISPONIVEL", a read-only path. It then builds an UPDATE on QTD_<campo>, decides
 * whether to run it, and commits or rolls back when it began the transaction itself. After the
 * move, LancaEncerramentoItem clears negative stock, creates or refreshes next month's
 * PEC_ESTOQUEINICIAL row, copies PEC_ITEM_ARMAZEM, maintains PEC_DEMANDA_HISTORICA and the opening
 * cost, and repeats month by month while the processing date lies in an earlier month. Every
 * statement goes through the shared DbContext with the optional transaction passed down, so a
 * caller that supplies one owns its commit and rollback.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Security.Claims;

namespace MelveLin.Geral.Modulos
{
    public partial class MovimentaItemModulo : BaseModulo
    {
        /// <summary>
        /// Status code carried by the BeltaroException thrown when the month-end closing called
        /// after a move reports failure.
        /// </summary>
        public const int CodigoStatusWarning = 412;
        /// <summary>
        /// Status code used both for an invalid stock field name and for any unexpected exception
        /// that MovimentaItem wraps.
        /// </summary>
        public const int CodigoStatusErro = 500;

        /// <summary>
        /// Passes null to the BaseModulo constructor; which DbContext the module then uses is
        /// decided there.
        /// </summary>
        public MovimentaItemModulo() : this(null)
        { }

        /// <summary>
        /// Every query and statement in this class runs through the DbContext handed to BaseModulo
        /// here.
        /// </summary>
        public MovimentaItemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        { }

        /// <summary>
        /// Metodo que movimenta qualquer campo da tabela de estoque.
        /// Campo = de qual campo no pec_item_revenda deve ser subtraido ou somado a quantidade.
        /// Opcao = quando o campo nao é o principal, deve ser passado esse campo. Em casos o campo não seja utilizado deve ser valorizado como '' sempre.
        /// </summary>
        public double MovimentaItem(int empresa, int revenda, int codigoItem, string campo, string opcao, double quantidade, DateTime? dataProcessamento, IDbTransaction transacaoEmUso = null)
        {
            // The returned task is discarded, so the stock move neither waits for this debug log
            // entry nor observes its outcome.
            _ = SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Processo = EnumListaProcessos.GerenciaItens,
                Operacao = EnumListaOperacoes.AlteraçãoCadastro,
                Empresa = empresa,
                Revenda = revenda,
                Descricao = $"Movimentação de {quantidade} do item {codigoItem} para a situação {campo} [{opcao}]",
            }, EnumListaSeveridades.Debug);

            // Shared filter for every statement this method runs against PEC_ITEM_REVENDA; it
            // binds Empresa, Revenda and CodigoItem from dadosCapa.
            var stringWhereEmpRvn = " WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND ITEM_ESTOQUE = :CodigoItem ";
            // Parameter object for all statements of the move; :Quantidade is the signed amount
            // added to the chosen column, so positive values raise it and negative values lower
            // it.
            object dadosCapa = new
            {
                Empresa = empresa,
                Revenda = revenda,
                CodigoItem = codigoItem,
                Quantidade = quantidade
            };

            // Holds the available quantity from the read-only DISPONIVEL call. It is compared with
            // the requested quantity to refuse moves, and it is the base for the value returned
            // after the move.
            double quantidadeRetornada = 0;
            // Return value of the method. It stays 0 unless the zero-quantity branch fills it;
            // when it is still 0 after a successful update, it is derived from quantidadeRetornada
            // and quantidade.
            var quantidadeAtual = 0.0;
            // Se for consulta de campo capaz de acabar com estoque, devolver quantidade maxima possivel.
            if (campo.ToUpper() == "DISPONIVEL" || campo.ToUpper() == "FULFILLMENT" && opcao.ToUpper() == "NEGOCIACAO_FULFILLMEN")
            {
                // Reached when campo is DISPONIVEL, or when campo is FULFILLMENT and opcao is
                // NEGOCIACAO_FULFILLMEN, because && binds tighter than ||. This branch only reads
                // the row and returns an availability figure; it never updates anything.
                var sql = $@" SELECT 
                        QTD_CONTABIL QuantidadeContabil,
                        QTD_PEDIDA QuantidadePedida,
                        QTD_RES_OFICINA QuantidadeReservadoOficina,
                        QTD_NEGOCIACAO QuantidadeNegociacao,
                        QTD_ALOCADA QuantidadeAlocada,
                        QTD_ORCADA QuantidadeOrcada,
                        QTD_LITIGIO QuantidadeLitigio,
                        QTD_TRANSITO QuantidadeTransito,
                        QTD_TERCEIROS QuantidadeTerceiros,
                        QTD_CONFERENCIA QuantidadeConferencia,
                        QTD_COMPROMETIDA QuantidadeComprometida,
                        QTD_FABRICACAO QuantidadeFabricacao,
                        QTD_NEGOCIACAO_BOUTIQUE QuantidadeNegociacaoBoutique,
                        QTD_BOUTIQUE QuantidadeBoutique,
                        QTD_FULFILLMENT QtdFulfillment,
                        QTD_NEGOCIACAO_FULFILLMEN QtdFulfillmentNeg,
                        QTD_ORDEM QuantidadeOrdem,
                        QTD_PERTENCE_TERCEIROS QuantidadePertenceTerceiros
                    FROM PEC_ITEM_REVENDA {stringWhereEmpRvn} ";

                // Reads every quantity column of the item in one row, using the caller's
                // transaction so that uncommitted moves in it are visible.
                var itemRevenda = DbContext.Obter<QuantidadesItemNaRevendaModel>(sql, dadosCapa, transacaoEmUso);

                // An item without a row for this empresa and revenda has nothing available, so 0
                // is returned instead of failing.
                if (itemRevenda is null)
                {
                    return 0;
                }

                // The opcao chooses which availability formula applies. For BOUTIQUE it is the
                // boutique quantity minus what is under boutique negotiation, e.g. 10 in boutique
                // with 3 negotiated gives 7.
                if (opcao.ToUpper() == "BOUTIQUE")
                {
                    quantidadeAtual = itemRevenda.QuantidadeBoutique - itemRevenda.QuantidadeNegociacaoBoutique;
                }
                else if (opcao.ToUpper() == "PERTENCE_TERCEIROS")
                {
                    // QTD_PERTENCE_TERCEIROS is nullable in the model, and a null column counts as
                    // 0 available.
                    quantidadeAtual = itemRevenda.QuantidadePertenceTerceiros ?? 0;
                }
                else if (opcao.ToUpper() == "INVENTARIO")
                {
                    // For INVENTARIO, the accounting quantity is reduced only by allocated,
                    // budgeted, litigation, conference and both fulfillment columns, and each is
                    // subtracted only when positive. E.g. contábil 20, alocada 5, orçada −2 gives
                    // 15, because the negative column is ignored. Negotiation, third-party and
                    // committed quantities are not subtracted here.
                    quantidadeAtual = itemRevenda.QuantidadeContabil;
                    if (itemRevenda.QuantidadeAlocada > 0)
                    {
                        quantidadeAtual -= itemRevenda.QuantidadeAlocada;
                    }
                    if (itemRevenda.QuantidadeOrcada > 0)
                    {
                        quantidadeAtual -= itemRevenda.QuantidadeOrcada;
                    }
                    if (itemRevenda.QuantidadeLitigio > 0)
                    {
                        quantidadeAtual -= itemRevenda.QuantidadeLitigio;
                    }
                    if (itemRevenda.QuantidadeConferencia > 0)
                    {
                        quantidadeAtual -= itemRevenda.QuantidadeConferencia;
                    }
                    if (itemRevenda.QtdFulfillment > 0)
                    {
                        quantidadeAtual -= itemRevenda.QtdFulfillment;
                    }
                    if (itemRevenda.QtdFulfillmentNeg > 0)
                    {
                        quantidadeAtual -= itemRevenda.QtdFulfillmentNeg;
                    }
                }
                else if (opcao.ToUpper() == "FULFILLMENT")
                {
                    // For FULFILLMENT the available amount is simply the fulfillment column, with
                    // nothing subtracted.
                    quantidadeAtual = itemRevenda.QtdFulfillment;
                }
                else if (opcao.ToUpper() == "NEGOCIACAO_FULFILLMEN")
                {
                    // When the call arrived with campo FULFILLMENT, both fulfillment columns
                    // together count as available, e.g. 4 + 6 = 10. A DISPONIVEL request with this
                    // opcao counts only the negotiated fulfillment quantity.
                    if (campo.ToUpper() == "FULFILLMENT")
                    {
                        quantidadeAtual = itemRevenda.QtdFulfillment + itemRevenda.QtdFulfillmentNeg;
                    }
                    else
                    {
                        quantidadeAtual = itemRevenda.QtdFulfillmentNeg;
                    }
                }
                else
                {
                    // Default formula, used for BALCAO, OFICINA and any other opcao: the
                    // accounting quantity minus every positive reservation column. E.g. contábil
                    // 30, negociação 5, alocada 2, fulfillment 3 gives 20.
                    quantidadeAtual = itemRevenda.QuantidadeContabil;
                    if (itemRevenda.QuantidadeNegociacao > 0)
                    {
                        quantidadeAtual -= itemRevenda.QuantidadeNegociacao;
                    }
                    if (itemRevenda.QuantidadeAlocada > 0)
                    {
                        quantidadeAtual -= itemRevenda.QuantidadeAlocada;
                    }
                    if (itemRevenda.QuantidadeOrcada > 0)
                    {
                        quantidadeAtual -= itemRevenda.QuantidadeOrcada;
                    }
                    if (itemRevenda.QuantidadeLitigio > 0)
                    {
                        quantidadeAtual -= itemRevenda.QuantidadeLitigio;
                    }
                    if (itemRevenda.QuantidadeTerceiros > 0)
                    {
                        quantidadeAtual -= itemRevenda.QuantidadeTerceiros;
                    }
                    if (itemRevenda.QuantidadeConferencia > 0)
                    {
                        quantidadeAtual -= itemRevenda.QuantidadeConferencia;
                    }
                    if (itemRevenda.QuantidadeComprometida > 0)
                    {
                        quantidadeAtual -= itemRevenda.QuantidadeComprometida;
                    }
                    if (itemRevenda.QtdFulfillment > 0)
                    {
                        quantidadeAtual -= itemRevenda.QtdFulfillment;
                    }
                    if (itemRevenda.QtdFulfillmentNeg > 0)
                    {
                        quantidadeAtual -= itemRevenda.QtdFulfillmentNeg;
                    }
                    if (opcao.ToUpper() == "OFICINA")
                    {
                        // OFICINA also removes the boutique negotiation, but only when that amount
                        // is positive and strictly below what remains. E.g. 20 remaining and 4
                        // negotiated gives 16, while 25 negotiated leaves 20 untouched.
                        if (quantidadeAtual > itemRevenda.QuantidadeNegociacaoBoutique && itemRevenda.QuantidadeNegociacaoBoutique > 0)
                        {
                            quantidadeAtual -= itemRevenda.QuantidadeNegociacaoBoutique;
                        }
                    }
                    else if (opcao.ToUpper() == "BALCAO")
                    {
                        // BALCAO removes the workshop reservation and then the boutique quantity,
                        // each under the same strictly-below rule. The second test uses the value
                        // left after the first subtraction: 20 with reservation 5 gives 15, and a
                        // boutique of 15 is then not removed because 15 > 15 is false.
                        if (quantidadeAtual > itemRevenda.QuantidadeReservadoOficina && itemRevenda.QuantidadeReservadoOficina > 0)
                        {
                            quantidadeAtual -= itemRevenda.QuantidadeReservadoOficina;
                        }
                        if (quantidadeAtual > itemRevenda.QuantidadeBoutique && itemRevenda.QuantidadeBoutique > 0)
                        {
                            quantidadeAtual -= itemRevenda.QuantidadeBoutique;
                        }
                    }
                }

                // A zero or negative result is reported as 0, so this branch never returns a
                // negative availability.
                if (quantidadeAtual <= 0)
                {
                    return 0;
                }
                else
                {
                    return quantidadeAtual;
                }
            }

            // A requested quantity within 0.001 of zero means "move everything available": the
            // available amount replaces quantidade. For OFICINA nothing is moved and 0 is returned
            // before any transaction is opened.
            if (quantidade > -0.001 && quantidade < 0.001)
            {
                if (opcao.ToUpper() == "OFICINA")
                {
                    return 0;
                }

                // Recursive read-only call with the same opcao; it does not open a transaction or
                // write anything.
                quantidadeRetornada = MovimentaItem(empresa, revenda, codigoItem, "DISPONIVEL", opcao, 0, dataProcessamento, transacaoEmUso);
                quantidade = quantidadeRetornada;
                // Setting quantidadeAtual here makes it non-zero when stock is available, so the
                // value recomputed after the update is skipped and the moved amount is returned as
                // is.
                quantidadeAtual = quantidade;
            }
            else
            {
                // For a non-zero quantity the availability checked depends on the kind of move.
                // For a RETORNO, CONTABIL checks balcão stock and the two fulfillment columns
                // check their own availability. Any other campo under RETORNO leaves
                // quantidadeRetornada at 0.
                if (opcao.ToUpper() == "RETORNO")
                {
                    switch (campo.ToUpper())
                    {
                        case "CONTABIL":
                            quantidadeRetornada = MovimentaItem(empresa, revenda, codigoItem, "DISPONIVEL", "BALCAO", 0, dataProcessamento, transacaoEmUso);
                            break;
                        case "FULFILLMENT":
                            quantidadeRetornada = MovimentaItem(empresa, revenda, codigoItem, "DISPONIVEL", "FULFILLMENT", 0, dataProcessamento, transacaoEmUso);
                            break;
                        case "NEGOCIACAO_FULFILLMEN":
                            quantidadeRetornada = MovimentaItem(empresa, revenda, codigoItem, "DISPONIVEL", "NEGOCIACAO_FULFILLMEN", 0, dataProcessamento, transacaoEmUso);
                            break;
                        default:
                            break;
                    }
                }
                else if (campo.ToUpper() == "FULFILLMENT")
                {
                    // Moving stock into FULFILLMENT is checked against what the balcão formula
                    // leaves available.
                    quantidadeRetornada = MovimentaItem(empresa, revenda, codigoItem, "DISPONIVEL", "BALCAO", 0, dataProcessamento, transacaoEmUso);
                }
                else if (campo.ToUpper() == "NEGOCIACAO_FULFILLMEN")
                {
                    // Moving into NEGOCIACAO_FULFILLMEN is checked against the FULFILLMENT column
                    // alone.
                    quantidadeRetornada = MovimentaItem(empresa, revenda, codigoItem, "DISPONIVEL", "FULFILLMENT", 0, dataProcessamento, transacaoEmUso);
                }
                else if (opcao == "FULFILLMENT" && campo == "CONTABIL")
                {
                    // These two comparisons do not use ToUpper, so only upper-case arguments take
                    // this branch. A CONTABIL move from fulfillment is checked against the
                    // negotiated fulfillment quantity.
                    quantidadeRetornada = MovimentaItem(empresa, revenda, codigoItem, "DISPONIVEL", "NEGOCIACAO_FULFILLMEN", 0, dataProcessamento, transacaoEmUso);
                }
                else
                {
                    // Every other move is checked against the availability formula of its own
                    // opcao.
                    quantidadeRetornada = MovimentaItem(empresa, revenda, codigoItem, "DISPONIVEL", opcao, 0, dataProcessamento, transacaoEmUso);
                }
            }

            // Either the caller's transaction or one begun here. Commit and rollback happen here
            // only for a transaction this method began, so a caller's transaction is left open
            // either way.
            var transactionLocal = transacaoEmUso;

            try
            {
                if (transacaoEmUso is null)
                {
                    // The local transaction begins only after the availability reads above, so
                    // those reads run outside it.
                    transactionLocal = DbContext.BeginTrasaction();
                }
                // campo is interpolated into the column name QTD_{campo}, so any character other
                // than a letter, digit or underscore is refused with status 500 before SQL is
                // built. The local transaction is rolled back in the catch block.
                if (campo.Any(caractere => !char.IsLetterOrDigit(caractere) && caractere != '_'))
                {
                    throw new BeltaroException("Campo de estoque inválido.", "", null, CodigoStatusErro);
                }
                if (campo.ToUpper() == "PEDIDO")
                {
                    // The name PEDIDO is accepted and mapped to the column QTD_PEDIDA, with
                    // exactly this upper-case spelling that the PEDIDA check further down compares
                    // against.
                    campo = "PEDIDA";
                }
                // Every update also stamps DTA_ESTOQUE_ALTERADO with the current time, formatted
                // by CNPUtils.DataPSql for the connected database.
                var stringControlaDataDoEstoqueAlterado = ", DTA_ESTOQUE_ALTERADO = " + CNPUtils.DataPSql(DateTime.Now, ConexaoDat.BancoDados) + " ";
                if (campo.ToUpper() == "NEGOCIACAO_FULFILLMEN")
                {
                    // Negotiated fulfillment and fulfillment always move in opposite directions by
                    // the same amount. With quantity 3, a normal move adds 3 to
                    // QTD_NEGOCIACAO_FULFILLMEN and removes 3 from QTD_FULFILLMENT. A RETORNO,
                    // whose main SET is replaced with a subtraction further down, removes 3 from
                    // the negotiation and adds 3 back.
                    stringControlaDataDoEstoqueAlterado = opcao.ToUpper() == "RETORNO" ?
                    ", QTD_FULFILLMENT = (COALESCE(QTD_FULFILLMENT, 0) + :Quantidade)" + stringControlaDataDoEstoqueAlterado :
                    ", QTD_FULFILLMENT = (COALESCE(QTD_FULFILLMENT, 0) - :Quantidade)" + stringControlaDataDoEstoqueAlterado;
                }
                // Default statement: adds the signed quantity to QTD_<campo>, treating NULL as 0.
                // E.g. NULL plus 2 gives 2, and 5 plus −2 gives 3.
                var sql = $" UPDATE PEC_ITEM_REVENDA SET QTD_{campo} = COALESCE(QTD_{campo}, 0) + :Quantidade {stringControlaDataDoEstoqueAlterado} {stringWhereEmpRvn} ";

                // Decides whether the UPDATE runs and whether a local transaction commits. When it
                // ends false, the method returns −1.
                var preencheCampoEstoque = true;

                if (campo.ToUpper() == "CONTABIL")
                {
                    // A CONTABIL move with opcao FULFILLMENT lowers both the accounting and the
                    // negotiated fulfillment quantity by the amount, while a RETORNO raises both.
                    // Any other opcao keeps the plain single-column statement.
                    if (opcao.ToUpper() == "FULFILLMENT")
                    {
                        sql = $@"UPDATE PEC_ITEM_REVENDA SET 
									QTD_NEGOCIACAO_FULFILLMEN = (COALESCE(QTD_NEGOCIACAO_FULFILLMEN, 0) - :Quantidade),
                                    QTD_CONTABIL = (COALESCE(QTD_CONTABIL, 0) - :Quantidade) 
                                    {stringControlaDataDoEstoqueAlterado} 
                                {stringWhereEmpRvn} ";
                    }
                    else if (opcao.ToUpper() == "RETORNO")
                    {
                        sql = $@"UPDATE PEC_ITEM_REVENDA SET 
									QTD_NEGOCIACAO_FULFILLMEN = (COALESCE(QTD_NEGOCIACAO_FULFILLMEN, 0) + :Quantidade),
                                    QTD_CONTABIL = (COALESCE(QTD_CONTABIL, 0) + :Quantidade) 
                                    {stringControlaDataDoEstoqueAlterado} 
                                {stringWhereEmpRvn} ";
                    }
                }
                else if (opcao.ToUpper() == "RETORNO" && new[] { "FULFILLMENT", "NEGOCIACAO_FULFILLMEN" }.Any(camposValidos => camposValidos == campo.ToUpper()))
                {
                    // For a RETORNO on either fulfillment column the sign is reversed, so the
                    // amount is taken out of that column.
                    sql = $" UPDATE PEC_ITEM_REVENDA SET QTD_{campo} = COALESCE(QTD_{campo}, 0) - :Quantidade {stringControlaDataDoEstoqueAlterado} {stringWhereEmpRvn} ";
                }

                // Refusals for a shortfall against availability. The read-only availability is
                // never negative, so moves with a negative quantity never enter this block.
                if (quantidadeRetornada < quantidade)
                {
                    // For these columns, any fulfillment opcao and a RETORNO on the fulfillment
                    // columns, any shortfall at all refuses the move, even one below 0.001.
                    if (campo.ToUpper() == "NEGOCIACAO" || campo.ToUpper() == "BOUTIQUE"
                        || campo.ToUpper() == "NEGOCIACAO_BOUTIQUE"
                        || campo.ToUpper() == "LITIGIO"
                        || campo.ToUpper() == "TERCEIROS"
                        || campo.ToUpper() == "COMPROMETIDA"
                        || campo.ToUpper() == "TRANSITO" || campo.ToUpper() == "CONFERENCIA" || opcao.ToUpper() == "FULFILLMENT" || (opcao.ToUpper() == "RETORNO" && new[] { "FULFILLMENT", "NEGOCIACAO_FULFILLMEN" }.Any(camposValidos => camposValidos == campo.ToUpper())))
                    {
                        preencheCampoEstoque = false;
                    }
                    // ALOCADA and ORCADA tolerate a shortfall of up to 0.001. Requesting 5 with
                    // 4.9995 available passes, while 4.99 available refuses the move.
                    if (quantidadeRetornada < quantidade - 0.001)
                    {
                        if (campo.ToUpper() == "ALOCADA" || campo.ToUpper() == "ORCADA")
                        {
                            preencheCampoEstoque = false;
                        }
                    }
                    if (campo.ToUpper() == "PERTENCE_TERCEIROS" && quantidade < 0)
                    {
                        preencheCampoEstoque = false;
                    }
                }

                // A reduction of ALOCADA or ORCADA may not take the column below zero. With
                // QTD_ORCADA at 3, a move of −3 leaves 0 and runs, while −5 would leave −2 and is
                // refused.
                if (quantidade < 0)
                {
                    if (campo.ToUpper() == "ALOCADA" || campo.ToUpper() == "ORCADA")
                    {
                        // Read inside transactionLocal so it sees the current value, including
                        // earlier uncommitted changes. campo is concatenated here after having
                        // passed the character check.
                        var qtdAtual = DbContext.ObterScalar<double>("SELECT QTD_" + campo + " FROM PEC_ITEM_REVENDA " + stringWhereEmpRvn, dadosCapa, transactionLocal);
                        if (quantidade + qtdAtual < 0)
                        {
                            preencheCampoEstoque = false;
                        }
                    }
                }

                if (preencheCampoEstoque)
                {
                    // Runs whichever UPDATE was chosen above inside transactionLocal.
                    DbContext.Execute(sql, dadosCapa, transactionLocal);

                    //Evita que os campos que não podem ser negativos fiquem com quantidade negativa.
                    if (campo.ToUpper() == "NEGOCIACAO"
                    || campo.ToUpper() == "CONFERENCIA"
                    || campo.ToUpper() == "BOUTIQUE")
                    {
                        // Clamping is a separate statement run after the addition, so taking 5
                        // from a NEGOCIACAO of 2 ends at 0 rather than −3.
                        sql = $" UPDATE PEC_ITEM_REVENDA SET QTD_{campo} = 0 {stringWhereEmpRvn} AND QTD_{campo} < 0 ";
                        DbContext.Execute(sql, dadosCapa, transactionLocal);
                    }
                }
                // After a PEDIDA move, the resulting QTD_PEDIDA must be at least the moved
                // quantity, or the move is marked refused. When it is, the new total becomes the
                // returned value, e.g. 2 ordered plus 3 gives 5.
                if (campo == "PEDIDA")
                {
                    sql = " SELECT QTD_PEDIDA FROM PEC_ITEM_REVENDA " + stringWhereEmpRvn + " ";
                    var qtdPedida = DbContext.ExecuteScalar<double>(sql, dadosCapa, transactionLocal);
                    if (qtdPedida < quantidade)
                    {
                        preencheCampoEstoque = false;
                    }
                    else
                    {
                        quantidadeRetornada = qtdPedida;
                    }
                }

                // Only a transaction begun here is committed or rolled back. With a caller's
                // transaction, an update that already ran stays pending in it, and the −1 return
                // is the only sign of refusal.
                if (transacaoEmUso is null)
                {
                    if (preencheCampoEstoque)
                    {
                        DbContext.FazCommit(transactionLocal);
                    }
                    else
                    {
                        DbContext.FazRollback(transactionLocal);
                    }
                }

                if (preencheCampoEstoque)
                {
                    // Runs only when quantidadeAtual was not already set by the zero-quantity
                    // path. Each case then turns availability and the moved amount into the figure
                    // returned.
                    if (quantidadeAtual.IsEqual(0))
                    {
                        if (opcao.ToUpper() == "RETORNO")
                        {
                            switch (campo.ToUpper())
                            {
                                case "CONTABIL":
                                    // Returning stock to CONTABIL reports availability plus the
                                    // amount, passed through Trunca(2); e.g. 10 available and 2
                                    // returned gives 12.
                                    quantidadeAtual = (quantidadeRetornada + quantidade).Trunca(2);
                                    break;
                                case "FULFILLMENT":
                                case "NEGOCIACAO_FULFILLMEN":
                                    // Returning stock from a fulfillment column reports its
                                    // availability minus the amount moved back.
                                    quantidadeAtual = (quantidadeRetornada - quantidade).Trunca(2);
                                    break;
                                default:
                                    break;
                            }
                        }
                        else if (campo.ToUpper() == "RES_OFICINA" || campo.ToUpper() == "PEDIDA")
                        {
                            // These columns report quantidadeRetornada directly. For PEDIDA that
                            // is the new ordered total read after the update; for RES_OFICINA it
                            // is the availability read before the move.
                            quantidadeAtual = quantidadeRetornada;
                        }
                        else if (campo.ToUpper() == "PERTENCE_TERCEIROS" && quantidade > 0)
                        {
                            // An incoming third-party quantity adds to the availability instead of
                            // consuming it.
                            quantidadeAtual = (quantidadeRetornada + quantidade).Trunca(2);
                        }
                        else
                        {
                            // Default: availability left after the move, e.g. 8 available and 3
                            // moved gives 5.
                            quantidadeAtual = (quantidadeRetornada - quantidade).Trunca(2);
                        }
                    }
                }
                else
                {
                    // −1 tells the caller that the move was refused.
                    quantidadeAtual = -1;
                }
                // The month-end closing runs after the move and after any local commit or
                // rollback. It receives only the caller's transaction, so when this method opened
                // its own, the closing runs without one. A false result becomes a status-412
                // exception.
                if (!LancaEncerramentoItem(empresa, revenda, codigoItem, dataProcessamento, transacaoEmUso))
                {
                    throw new BeltaroException("Erro ao realizar encerramento.", "", null, CodigoStatusWarning);
                }
            }
            catch (Exception ex)
            {
                // A local transaction is rolled back only if it still holds a connection, because
                // after a commit or rollback it no longer does. BeltaroException is rethrown
                // unchanged, and other exceptions are wrapped with status 500.
                if (transacaoEmUso is null && transactionLocal.Connection is not null)
                {
                    DbContext.FazRollback(transactionLocal);
                }
                // The exact type comparison means only a plain BeltaroException passes through
                // unchanged; subclasses are wrapped like any other exception.
                if (ex.GetType() == typeof(BeltaroException))
                {
                    throw (BeltaroException)ex;
                }
                // The wrapper keeps the original exception, its full text and a stack trace with
                // file information.
                throw new BeltaroException(ex, $"Falha na movimentação de itens: {ex.Message}", ex.ToString(), new StackTrace(true), CodigoStatusErro);
            }
            // Availability-based figure after a successful move, or −1 when refused.
            return quantidadeAtual;
        }

        /// <summary>
        /// Rebuilds the month-end data of one item for the month of dataProcessamento, defaulting
        /// to now. It writes the next month's opening stock, warehouse rows, demand history and
        /// opening cost. For a processing month that ended before the current month, it calls
        /// itself one month later until it reaches the current month, so every later month is
        /// rebuilt in turn.
        /// </summary>
        public bool LancaEncerramentoItem(int empresa, int revenda, int codigoItem, DateTime? dataProcessamento, IDbTransaction transacaoEmUso = null)
        {
            // The month being closed; a null processing date means the current month.
            var anoLancamento = (dataProcessamento ?? DateTime.Now).Year;
            var mesLancamento = (dataProcessamento ?? DateTime.Now).Month;
            // The month whose opening row is written. Using AddMonths makes a month-12 date yield
            // month 1 of the following year.
            var proximoAno = (dataProcessamento ?? DateTime.Now).AddMonths(1).Year;
            var proximoMes = (dataProcessamento ?? DateTime.Now).AddMonths(1).Month;
            // True only for a given processing date whose month ended before the current month
            // began. A date two months back gives true, while any date in the current month, or a
            // null date, gives false.
            var controlaUltimosDiasDoMesAnterior = dataProcessamento is not null && dataProcessamento.Value.UltimoDia() < DateTime.Now.PrimeiroDia();
            // Negative stock is cleared before any opening row is copied from PEC_ITEM_REVENDA, so
            // no negative quantity is carried into the next month.
            ZeraEstoquesSemQuantidade(empresa, revenda, codigoItem, anoLancamento, mesLancamento, transacaoEmUso);
            // Whether the next month's opening row already exists decides between inserting it and
            // refreshing it.
            var existeEstoqueInicial = ExisteEstoqueInicial(empresa, revenda, codigoItem, proximoAno, proximoMes, transacaoEmUso);

            if (!existeEstoqueInicial && !controlaUltimosDiasDoMesAnterior)
            {
                // Current month with no next-month row: a snapshot of the current PEC_ITEM_REVENDA
                // row is inserted as next month's opening stock.
                InsereDadosDaRevendaNaPecEstoqueInicial(empresa, revenda, codigoItem, proximoAno, proximoMes, transacaoEmUso);
            }
            else if (existeEstoqueInicial && !controlaUltimosDiasDoMesAnterior)
            {
                // Current month with the row present: it is overwritten with the current
                // PEC_ITEM_REVENDA figures.
                AtualizaDadosDaRevendaNaPecEstoqueInicial(empresa, revenda, codigoItem, proximoAno, proximoMes, transacaoEmUso);
            }
            else if (!existeEstoqueInicial && controlaUltimosDiasDoMesAnterior)
            {
                // Past month with no next-month row: the processed month's opening row is copied
                // forward when it exists; otherwise the current revenda figures are inserted.
                if (ExisteEstoqueInicial(empresa, revenda, codigoItem, anoLancamento, mesLancamento, transacaoEmUso))
                {
                    CopiaDadosPecEstoqueInicialDoMesAnterior(empresa, revenda, codigoItem, proximoAno, proximoMes, anoLancamento, mesLancamento, transacaoEmUso);
                }
                else
                {
                    InsereDadosDaRevendaNaPecEstoqueInicial(empresa, revenda, codigoItem, proximoAno, proximoMes, transacaoEmUso);
                }
            }
            else
            {
                // Past month whose next-month row exists: its quantity and value are recomputed by
                // replaying that month's invoices on top of the month's opening stock.
                CopiaDadosFatMovimentoItemParaPecEstoqueInicial(empresa, revenda, codigoItem, proximoAno, proximoMes, anoLancamento, mesLancamento, transacaoEmUso);
            }

            // The next month's warehouse rows are always replaced by a copy of the processed
            // month's rows.
            InicializaPecItemArmazem(empresa, revenda, codigoItem, proximoAno, proximoMes, anoLancamento, mesLancamento, transacaoEmUso);

            if (!controlaUltimosDiasDoMesAnterior)
            {
                // Counts invoiced lines of this item in the current calendar month; with none, the
                // demand counters on PEC_ITEM_REVENDA are zeroed before they are copied into
                // history.
                var somaQuantidadeItemNaStpFatMovimentoItem = AchaQuantidadeRegistrosFatMovimentoItem(empresa, revenda, codigoItem, DateTime.Now, transacaoEmUso);
                if (somaQuantidadeItemNaStpFatMovimentoItem == 0)
                {
                    ZeraDemandaPecItemRevenda(empresa, revenda, codigoItem, transacaoEmUso);
                }

                // Current demand counters and ABC/XYZ classes of the revenda row become the
                // processed month's history, updating the row when it exists and inserting it
                // otherwise. No revenda row means no history is written.
                var dadosItem = CarregaDadosRevendaDemandaHistoricaDoItem(empresa, revenda, codigoItem, anoLancamento, mesLancamento, transacaoEmUso);

                if (dadosItem is not null)
                {
                    if (ExisteDemandaHistorica(empresa, revenda, codigoItem, anoLancamento, mesLancamento, transacaoEmUso))
                    {
                        AtualizaPecDemandaHistorica(dadosItem, transacaoEmUso);
                    }
                    else
                    {
                        InicializaPecDemandaHistorica(dadosItem, transacaoEmUso);
                    }
                }
            }
            else
            {
                // For a past month, a missing history row is inserted with zero demand and the
                // item's classes, while an existing one has its demand recounted from that month's
                // invoices.
                if (!ExisteDemandaHistorica(empresa, revenda, codigoItem, anoLancamento, mesLancamento, transacaoEmUso))
                {
                    var dadosItem = CarregaDadosClasseDoItem(empresa, revenda, codigoItem, anoLancamento, mesLancamento, transacaoEmUso);
                    InicializaPecDemandaHistorica(dadosItem, transacaoEmUso);
                }
                else
                {
                    AtualizaPecDemandaHistoricaPelaFatMovimentoItem(empresa, revenda, codigoItem, anoLancamento, mesLancamento, transacaoEmUso);
                }
            }

            if (!controlaUltimosDiasDoMesAnterior) // uso de CustoReposicao para não zerar custo do estoque.
            {
                // The current replacement cost becomes next month's opening PRECO_CUSTO. A null,
                // zero or negative cost leaves the existing price unchanged.
                AtualizaCustoPecEstoqueInicial(empresa, revenda, codigoItem, proximoAno, proximoMes, CustoReposicao(empresa, revenda, codigoItem, transacaoEmUso), transacaoEmUso);
            }
            else
            {
                // For a past month, the latest replacement cost recorded on an invoice item is
                // used, falling back to the processed month's opening PRECO_CUSTO when no invoice
                // carries one.
                var custo = AchaCustoReposicaoPelaFatMovimentoItem(empresa, revenda, codigoItem, transacaoEmUso);
                if (custo == null)
                {
                    custo = AchaCustoPelaPecEstoqueInicial(empresa, revenda, codigoItem, anoLancamento, mesLancamento, transacaoEmUso);
                }
                AtualizaCustoPecEstoqueInicial(empresa, revenda, codigoItem, proximoAno, proximoMes, custo, transacaoEmUso);
            }
            if (controlaUltimosDiasDoMesAnterior)
            {
                // Closes the following month the same way. E.g. with a processing date two months
                // back, the call for that month recurses into the previous month, which recurses
                // into the current month; there the flag is false and the chain ends.
                return LancaEncerramentoItem(empresa, revenda, codigoItem, ((DateTime)dataProcessamento).AddMonths(1), transacaoEmUso);
            }
            return true;
        }

        /// <summary>
        /// Metodo que retorna o custo de reposicao desse item.
        /// A funcao apenas busca a ultima versao e nao faz o acerto com as notas
        /// </summary>
        public double? CustoReposicao(int empresa, int revenda, int codigoItem, IDbTransaction transacaoEmUso = null)
        {
            // Reads the cost without permission checks, under user 0. No item row yields 0 rather
            // than null.
            var dados = ObtemInfoCustoItem(empresa, revenda, codigoItem, 0, false, transacaoEmUso);
            if (dados is null)
            {
                return 0;
            }
            else
            {
                return dados.CustoReposicao;
            }
        }

        private string MontaSqlCalculaCusto()
        {
            // Average cost is the stock value divided by the accounting quantity, cast to
            // numeric(11,2), and 0 when the quantity is not positive; e.g. 150 / 4 gives 37.50.
            // The fragment ends with a comma because the caller appends more columns.
            var retorno = @"case when PIR.QTD_CONTABIL > 0 
                            then cast ((PIR.VAL_ESTOQUE / PIR.QTD_CONTABIL) as numeric (11,2)) else 0 end CustoMedio,
                                case when PIR.QTD_CONTABIL > 0 
                            then cast ((coalesce(PIR.VAL_ESTOQUE_SEM_ICMSRET, 0) / PIR.QTD_CONTABIL) as numeric (11,2)) else 0 end CustoMedioSemIcmsRetido,
                        ";

            // The third-party average cost column is always returned as NULL.
            retorno += @" NULL CustoMedioTerceiros, ";

            return retorno;
        }

        /// <summary>
        /// Builds and runs a single-row cost query on PEC_ITEM_REVENDA. With testaPermissoes, the
        /// user needs function 14 or a BeltaroException is thrown, and function 71 decides whether
        /// average costs are computed or returned as NULL. The replacement cost is always included.
        /// Callers treat a null result as "no item row".
        /// </summary>
        public InfoCustoNaItemRevendaModel ObtemInfoCustoItem(int empresa, int revenda, int codigoItem, int codigoUsuario, bool testaPermissoes = true, IDbTransaction transacaoEmUso = null)
        {
            var verificaCustos = string.Empty;
            string custoMedios;
            if (testaPermissoes)
            {
                // A function is held when VerificaFuncao reports UsuarioPossuiFuncao as "S"; any
                // other value counts as not held.
                var permissao = Cadastro.Usuarios.UsuariosModulo.VerificaFuncao(codigoUsuario, 14);
                if (permissao.UsuarioPossuiFuncao != "S")
                {
                    throw new BeltaroException("Você não tem a função 14 - " + permissao.DescricaoFuncao + " para consultar esse serviço.");
                }

                permissao = Cadastro.Usuarios.UsuariosModulo.VerificaFuncao(codigoUsuario, 71);
                if (permissao.UsuarioPossuiFuncao == "S")
                {
                    verificaCustos = MontaSqlCalculaCusto();
                }
                else
                {
                    // Same three column aliases as the computed version, so the model maps alike
                    // whether or not costs are visible.
                    verificaCustos = @" NULL CustoMedio, 
                            NULL CustoMedioSemIcmsRetido, 
                            NULL CustoMedioTerceiros, ";
                }
            }
            else
            {
                verificaCustos = MontaSqlCalculaCusto();
            }

            // On SQL Server the CUSTO_REPOS function needs the dbo. schema prefix. The integer
            // arguments are interpolated into the SQL, and a NULL result becomes 0.
            if (DbContext.IsSqlServer())
            {
                verificaCustos += $" cast (coalesce(dbo.CUSTO_REPOS({empresa}, {revenda}, {codigoItem}), 0) as numeric (11,2)) CustoReposicao ";
            }
            else
            {
                verificaCustos += $" cast (coalesce(CUSTO_REPOS({empresa}, {revenda}, {codigoItem}), 0) as numeric (11,2)) CustoReposicao ";
            }

            custoMedios = $@"SELECT 
                        {verificaCustos}                      
                    FROM PEC_ITEM_REVENDA PIR
                    WHERE 
                        PIR.EMPRESA = :empresa
                        AND PIR.REVENDA = :revenda
                        AND PIR.ITEM_ESTOQUE = :codigoItem";
            var retorno = DbContext.Obter<InfoCustoNaItemRevendaModel>(custoMedios,
                                                                    new
                                                                    {
                                                                        empresa,
                                                                        revenda,
                                                                        codigoItem
                                                                    }, transacaoEmUso);
            return retorno;
        }

        /// <summary>
        /// Overwrites one month's history row with the model's demand, classes and depletion rate;
        /// nothing is inserted when the row is missing, so callers first check
        /// ExisteDemandaHistorica.
        /// </summary>
        private void AtualizaPecDemandaHistorica(AtualizaDemandaHistoricaNaItemRevendaModel dadosItem, IDbTransaction transacaoEmUso = null)
        {
            var sqlUpdate = @"UPDATE PEC_DEMANDA_HISTORICA SET
                            DEMANDABALCAO = :DemandaBalcao,
                            DEMANDAOFICINA = :DemandaOficina,
                            DEMANDATELEMARK = :DemandaTelemark,
                            OCORRENCIAVENDAS = :OcorrenciaVendas,
                            CLASS_ABC = :ClassificacaoABC,
                            CLASS_XYZ = :Classificacao123,
                            TAXA_ESGOTAMENTO = :TaxaEsgotamento
                        WHERE EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and ITEM_ESTOQUE = :CodigoEstoque
                            and ANO = :AnoLancamento 
                            and MES = :MesLancamento ";

            DbContext.Execute(sqlUpdate, dadosItem, transacaoEmUso);
        }

        /// <summary>
        /// Builds a history template for one month from the item's revenda row: all demand counters
        /// and the depletion rate are 0, and only the ABC/XYZ classes come from the row. The year
        /// and month are interpolated as numeric literals. Returns null when the row does not
        /// exist.
        /// </summary>
        private AtualizaDemandaHistoricaNaItemRevendaModel CarregaDadosClasseDoItem(int empresa, int revenda, int codigoItem, int anoLancamento, int mesLancamento, IDbTransaction transacaoEmUso = null)
        {
            var sqlSelect = $@"SELECT
                            EMPRESA Empresa, 
                            REVENDA Revenda,
                            ITEM_ESTOQUE CodigoEstoque,
                            CAST ({anoLancamento} AS NUMERIC(4,0)) AnoLancamento,
                            CAST ({mesLancamento} AS NUMERIC(2,0)) MesLancamento,
                            CAST (0 AS NUMERIC(7,0)) DemandaBalcao,
                            CAST (0 AS NUMERIC(7,0)) DemandaOficina,
                            CAST (0 AS NUMERIC(7,0)) DemandaTelemark,
                            CAST (0 AS NUMERIC(7,0)) OcorrenciaVendas,
                            CLASS_ABC ClassificacaoABC,
                            CLASS_XYZ Classificacao123,
                            CAST (0 AS NUMERIC(14,5)) TaxaEsgotamento
                        FROM PEC_ITEM_REVENDA
                        WHERE EMPRESA = :empresa
                            and REVENDA = :revenda
                            and ITEM_ESTOQUE = :codigoItem ";

            return DbContext.Obter<AtualizaDemandaHistoricaNaItemRevendaModel>(sqlSelect,
                    new { empresa, revenda, codigoItem }, transacaoEmUso);
        }

        /// <summary>
        /// Like the class template, but the demand counters are copied from the current revenda
        /// row. The depletion rate is still written as 0.
        /// </summary>
        private AtualizaDemandaHistoricaNaItemRevendaModel CarregaDadosRevendaDemandaHistoricaDoItem(int empresa, int revenda, int codigoItem, int anoLancamento, int mesLancamento, IDbTransaction transacaoEmUso = null)
        {
            var sqlSelect = $@"SELECT
                            EMPRESA Empresa, 
                            REVENDA Revenda,
                            ITEM_ESTOQUE CodigoEstoque,
                            CAST ({anoLancamento} AS NUMERIC(4,0)) AnoLancamento,
                            CAST ({mesLancamento} AS NUMERIC(2,0)) MesLancamento,
                            DEMANDA_BALCAO DemandaBalcao,
                            DEMANDA_OFICINA DemandaOficina,
                            DEMANDA_TELEMARK DemandaTelemark,
                            OCORRENCIA_VENDAS OcorrenciaVendas,
                            CLASS_ABC ClassificacaoABC,
                            CLASS_XYZ Classificacao123,
                            CAST (0 AS NUMERIC(14,5)) TaxaEsgotamento
                        FROM PEC_ITEM_REVENDA
                        WHERE EMPRESA = :empresa
                            and REVENDA = :revenda
                            and ITEM_ESTOQUE = :codigoItem ";

            return DbContext.Obter<AtualizaDemandaHistoricaNaItemRevendaModel>(sqlSelect,
                new { empresa, revenda, codigoItem }, transacaoEmUso);
        }

        /// <summary>
        /// Replacement cost of the item's most recent invoice line that has one, taken as the first
        /// value of the result ordered by ORDEM_TRANSACAO descending; null when no line carries a
        /// cost.
        /// </summary>
        private double? AchaCustoReposicaoPelaFatMovimentoItem(int empresa, int revenda, int codigoItem, IDbTransaction transacaoEmUso = null)
        {
            var sqlSelect = @"select fmi.val_custo_reposicao 
                        from fat_movimento_capa fmc
                        inner join fat_movimento_item fmi on (fmc.empresa = fmi.empresa 
                                                            and fmc.revenda = fmi.revenda
                                                            and fmc.numero_Nota_fiscal = fmi.numero_nota_fiscal 
                                                            and fmc.serie_nota_fiscal = fmi.serie_nota_fiscal 
                                                            and fmc.tipo_transacao = fmi.tipo_transacao 
                                                            and fmc.contador = fmi.contador) 
                        where fmc.empresa = :empresa
                            and fmc.revenda = :revenda
                            and fmi.item_estoque = :codigoItem
                            and fmi.val_custo_reposicao is not null 
                        order by fmi.ordem_transacao desc ";

            return DbContext.ExecuteScalar<double?>(sqlSelect, new
            {
                empresa,
                revenda,
                codigoItem,
            }, transacaoEmUso);
        }

        /// <summary>
        /// PRECO_CUSTO of the given month's opening row, or null when that row does not exist.
        /// </summary>
        private double? AchaCustoPelaPecEstoqueInicial(int empresa, int revenda, int codigoItem, int anoLancamento, int mesLancamento, IDbTransaction transacaoEmUso = null)
        {
            var sqlSelect = @"select PRECO_CUSTO 
                        from PEC_ESTOQUEINICIAL
                        where empresa = :empresa
                            and revenda = :revenda
                            and item_estoque = :codigoItem
                            and ANO = :anoLancamento 
                            and MES = :mesLancamento ";

            return DbContext.ExecuteScalar<double?>(sqlSelect, new
            {
                empresa,
                revenda,
                codigoItem,
                anoLancamento,
                mesLancamento
            }, transacaoEmUso);
        }

        private void AtualizaCustoPecEstoqueInicial(int empresa, int revenda, int codigoItem, int proximoAno, int proximoMes, double? custo, IDbTransaction transacaoEmUso = null)
        {
            custo ??= 0;
            // A null cost becomes 0, and only a positive cost is written, so a missing or zero
            // cost keeps the PRECO_CUSTO already stored for that month.
            if (custo.GetValueOrDefault(0) > 0)
            {
                var sqlUpdate = @"UPDATE PEC_ESTOQUEINICIAL SET PRECO_CUSTO = :custo
                            WHERE EMPRESA = :empresa
                                AND REVENDA = :revenda
                                AND ITEM_ESTOQUE = :codigoItem
                                AND ANO = :proximoAno
                                AND MES = :proximoMes ";

                DbContext.Execute(sqlUpdate, new
                {
                    empresa,
                    revenda,
                    codigoItem,
                    proximoAno,
                    proximoMes,
                    custo
                }, transacaoEmUso);
            }
        }

        /// <summary>
        /// Inserts a new history row; the model's property names bind to the named parameters.
        /// </summary>
        private void InicializaPecDemandaHistorica(AtualizaDemandaHistoricaNaItemRevendaModel dadosItem, IDbTransaction transacaoEmUso = null)
        {
            var sqlInsert = @"INSERT INTO PEC_DEMANDA_HISTORICA 
                            (EMPRESA, REVENDA, ITEM_ESTOQUE, ANO, MES, DEMANDABALCAO, DEMANDAOFICINA, DEMANDATELEMARK, 
                            OCORRENCIAVENDAS, CLASS_ABC, CLASS_XYZ, TAXA_ESGOTAMENTO)
                        VALUES (:Empresa, :Revenda, :CodigoEstoque, :AnoLancamento, :MesLancamento,
                            :DemandaBalcao, :DemandaOficina, :DemandaTelemark, :OcorrenciaVendas,
                            :ClassificacaoABC, :Classificacao123, :TaxaEsgotamento ) ";

            DbContext.Execute(sqlInsert, dadosItem, transacaoEmUso);
        }

        /// <summary>
        /// Returns SQL listing the item's lines on finalized invoices (STATUS 'F') of a revenda in
        /// a date range, ordered by ORDEM_TRANSACAO. Each line carries its quantity, average cost,
        /// transaction type and subtype, the department identification and the highest subtype of
        /// the original operation. The caller must bind :dtaInicioMes, :dtaFimMes, :codigoItem,
        /// :empresa and :revenda. Transactions excluded in PEC_PARAMETRO are filtered out.
        /// </summary>
        private string PreparaConsultaSqlDadosFatMovimentoItem(int empresa, int revenda, IDbTransaction transacaoEmUso = null)
        {
            var sqlDadosFatMovimentoItem = @"select FMI.QUANTIDADE Quantidade,
                                FMI.VAL_CUSTO_MEDIO CustoMedio, 
                                FMI.ITEM_ESTOQUE CodigoItemEstoque, 
                                TT.TIPO Tipo,          
                                GDP.IDENTIFICACAO Identificacao,
                                TT.ATUALIZA_DEMANDA AtualizaDemanda,
                                FMC.FATOPERACAO_ORIGINAL OperacaoOriginal, 
                                (SELECT MAX(STT.SUBTIPO_TRANSACAO)  
                                    FROM FAT_MOVIMENTO_CAPA SMC, FAT_TIPO_TRANSACAO STT  
                                    WHERE SMC.TIPO_TRANSACAO = STT.TIPO_TRANSACAO  
                                        AND SMC.EMPRESA = FMC.EMPRESA  
                                        AND SMC.REVENDA = FMC.REVENDA  
                                        AND SMC.FATOPERACAO = FMC.FATOPERACAO_ORIGINAL) SubtipoOriginal,  
                                TT.SUBTIPO_TRANSACAO SubtipoTransacao
                        from   FAT_MOVIMENTO_ITEM FMI,
                                FAT_MOVIMENTO_CAPA FMC,
                                FAT_TIPO_TRANSACAO TT, 
                                GER_DEPARTAMENTO GDP
                        where  FMC.EMPRESA = FMI.EMPRESA 
                        and    FMC.REVENDA = FMI.REVENDA 
                        and    FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                        and    FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                        and    FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                        and    FMC.CONTADOR = FMI.CONTADOR 
                        and    FMI.TIPO_TRANSACAO = TT.TIPO_TRANSACAO " +
                        @" AND ((FMI.TIPO_PEDIDO_RENAULT) is null or
                                (FMI.TIPO_PEDIDO_RENAULT) <> 480  or
                                (FMI.TIPO_PEDIDO_RENAULT   = 480 and FMI.SEM_ESTOQUE = 'S')) " +
                        @" AND GDP.EMPRESA = FMC.EMPRESA
                            AND GDP.REVENDA = FMC.REVENDA
                            AND GDP.DEPARTAMENTO = FMC.DEPARTAMENTO 
                            " + SqlTransacoesNaoConsidera(empresa, revenda, transacaoEmUso: transacaoEmUso) + @"
                            AND FMC.DTA_ENTRADA_SAIDA BETWEEN :dtaInicioMes AND :dtaFimMes
                            AND FMI.ITEM_ESTOQUE = :codigoItem
                            AND FMC.STATUS = 'F'
                            AND FMC.EMPRESA = :empresa
                            AND FMC.REVENDA = :revenda
                        order by FMI.ORDEM_TRANSACAO ";
            return sqlDadosFatMovimentoItem;
        }

        /// <summary>
        /// Reads the space-separated transaction list from PEC_PARAMETRO and returns it as a NOT IN
        /// clause, each entry quoted with embedded single quotes doubled. E.g. "V1 V2" gives " AND
        /// FMI.TIPO_TRANSACAO NOT IN ( 'V1', 'V2' ) ". An empty or null list returns "" so no
        /// filter is added. filtro allows another column or operator.
        /// </summary>
        public string SqlTransacoesNaoConsidera(int empresa, int revenda, string filtro = " AND FMI.TIPO_TRANSACAO NOT IN", IDbTransaction transacaoEmUso = null)
        {
            var consultaTransacoesNaoConsideradas = @"SELECT TRANSACOES_NAO_MOVIMENTA FROM PEC_PARAMETRO
                        WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            var transacoesNaoConsideradas = DbContext.ExecuteScalar<string>(consultaTransacoesNaoConsideradas,
                new { empresa, revenda }, transacaoEmUso);
            if (!string.IsNullOrEmpty(transacoesNaoConsideradas))
            {
                var sepador = "";
                var lista = filtro + " ( ";

                foreach (var item in transacoesNaoConsideradas.Split(" "))
                {
                    lista = lista + sepador + "'" + item.Replace("'", "''") + "'";
                    sepador = ", ";
                }
                lista += " ) ";
                return lista;
            }
            return "";
        }

        /// <summary>
        /// Opening value and accounting quantity of one month's row, or null when that month has no
        /// opening stock.
        /// </summary>
        private EstoqueInicialNaItemRevendaResumoModel ObtemResumoEstoqueInicial(int empresa, int revenda, int codigoItem, int anoLancamento, int mesLancamento, IDbTransaction transacaoEmUso = null)
        {
            var sqlSelect = @"SELECT VAL_ESTOQUE ValorEstoque,
                            QTD_CONTABIL QuantidadeContabil
                        FROM PEC_ESTOQUEINICIAL
                        WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND ITEM_ESTOQUE = :codigoItem
                            AND ANO = :anoLancamento
                            AND MES = :mesLancamento ";

            return DbContext.Obter<EstoqueInicialNaItemRevendaResumoModel>(sqlSelect,
                new { empresa, revenda, codigoItem, anoLancamento, mesLancamento }, transacaoEmUso);
        }

        /// <summary>
        /// Replaces the next month's warehouse rows with a copy of the processed month's rows.
        /// Deleting first means a repeated closing does not duplicate rows, and a month without
        /// rows leaves the next month with none.
        /// </summary>
        private void InicializaPecItemArmazem(int empresa, int revenda, int codigoItem, int proximoAno, int proximoMes, int anoLancamento, int mesLancamento, IDbTransaction transacaoEmUso = null)
        {
            var dados = new
            {
                empresa,
                revenda,
                codigoItem,
                proximoAno,
                proximoMes,
                anoLancamento,
                mesLancamento,
            };

            // The delete and the insert share one parameter object, which carries both month
            // pairs.
            var sqlDelete = @"DELETE FROM PEC_ITEM_ARMAZEM
                        WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND ITEM_ESTOQUE = :codigoItem
                            AND ANO = :proximoAno
                            AND MES = :proximoMes ";

            DbContext.Execute(sqlDelete, dados, transacaoEmUso);

            var sqlInsert = @"INSERT INTO PEC_ITEM_ARMAZEM
                        (EMPRESA, REVENDA, ITEM_ESTOQUE, ANO, MES, CLIENTE_ARMAZEM, QUANTIDADE)
                        SELECT EMPRESA, REVENDA, ITEM_ESTOQUE, :proximoAno, :proximoMes, CLIENTE_ARMAZEM, QUANTIDADE
                        FROM PEC_ITEM_ARMAZEM
                        WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND ITEM_ESTOQUE = :codigoItem
                            AND ANO = :anoLancamento
                            AND MES = :mesLancamento ";

            DbContext.Execute(sqlInsert, dados, transacaoEmUso);
        }

        /// <summary>
        /// Counts the item's lines on finalized invoices dated from the first to the last day of
        /// the month containing dtaMesAtual, using the PrimeiroDia and UltimoDia extensions.
        /// </summary>
        private int AchaQuantidadeRegistrosFatMovimentoItem(int empresa, int revenda, int codigoItem, DateTime dtaMesAtual, IDbTransaction transacaoEmUso = null)
        {
            return DbContext.ExecuteScalar<int>(@"SELECT COUNT(FMI.ITEM_ESTOQUE)
                                        FROM FAT_MOVIMENTO_CAPA FMC
                                        inner join fat_movimento_item fmi on (fmc.empresa = fmi.empresa
                                            and fmc.revenda = fmi.revenda
                                            and fmc.numero_nota_fiscal = fmi.numero_nota_fiscal
                                            and fmc.serie_nota_fiscal = fmi.serie_nota_fiscal
                                            and fmc.tipo_transacao = fmi.tipo_transacao
                                            and fmc.contador = fmi.contador)
                                        WHERE FMC.EMPRESA = :empresa
                                            AND FMC.REVENDA = :revenda
                                            AND FMI.ITEM_ESTOQUE = :codigoItem
                                            AND FMC.STATUS = 'F'
                                        AND FMC.DTA_ENTRADA_SAIDA BETWEEN :dtaPrimeiroDia AND :dtaUltimoDia ",
                                        new
                                        {
                                            empresa,
                                            revenda,
                                            codigoItem,
                                            dtaPrimeiroDia = dtaMesAtual.PrimeiroDia(),
                                            dtaUltimoDia = dtaMesAtual.UltimoDia()
                                        }, transacaoEmUso);
        }

        /// <summary>
        /// Resets every demand counter on the revenda row, including DEMANDA_MES.
        /// </summary>
        private void ZeraDemandaPecItemRevenda(int empresa, int revenda, int codigoItem, IDbTransaction transacaoEmUso = null)
        {
            var sqlUpdate = @"UPDATE PEC_ITEM_REVENDA
                        SET DEMANDA_BALCAO    = 0,
                            DEMANDA_OFICINA   = 0,
                            DEMANDA_TELEMARK  = 0,
                            OCORRENCIA_VENDAS = 0,
                            DEMANDA_MES       = 0
                        WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND ITEM_ESTOQUE = :codigoItem ";

            DbContext.Execute(sqlUpdate, new { empresa, revenda, codigoItem }, transacaoEmUso);
        }

        /// <summary>
        /// Clears invalid stock before a snapshot. A negative accounting quantity zeroes the
        /// quantity and both stock values; a remaining negative value is set to 0.01 per unit;
        /// warehouse quantities of the processed month below 0.01 become 0. The first statement
        /// runs first, so the second only meets non-negative quantities.
        /// </summary>
        private void ZeraEstoquesSemQuantidade(int empresa, int revenda, int codigoItem, int anoLancamento, int mesLancamento, IDbTransaction transacaoEmUso = null)
        {
            var dados = new
            {
                empresa,
                revenda,
                codigoItem,
                anoLancamento,
                mesLancamento
            };

            //limpa a quantidade negativa e valor negativo
            var sqlUpdate = @"UPDATE PEC_ITEM_REVENDA 
                    SET QTD_CONTABIL = 0,
                        VAL_ESTOQUE = 0,
                        VAL_ESTOQUE_SEM_ICMSRET = 0
                    WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda
                        AND ITEM_ESTOQUE = :codigoItem
                        AND QTD_CONTABIL < 0 ";

            DbContext.Execute(sqlUpdate, dados, transacaoEmUso);

            // E.g. a quantity of 4 with a value of −10 gets a value of 0.04 in both value columns.
            sqlUpdate = @"UPDATE PEC_ITEM_REVENDA 
                    SET VAL_ESTOQUE = QTD_CONTABIL * 0.01,
                        VAL_ESTOQUE_SEM_ICMSRET = QTD_CONTABIL * 0.01
                    WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda
                        AND ITEM_ESTOQUE = :codigoItem
                        AND VAL_ESTOQUE < 0 ";

            DbContext.Execute(sqlUpdate, dados, transacaoEmUso);

            // Also catches tiny positive leftovers such as 0.005, which become 0.
            sqlUpdate = @"UPDATE PEC_ITEM_ARMAZEM 
                    SET QUANTIDADE = 0
                    WHERE EMPRESA = :empresa
                        AND REVENDA = :revenda
                        AND ITEM_ESTOQUE = :codigoItem
                        AND ANO = :anoLancamento
                        AND MES = :mesLancamento
                        AND QUANTIDADE < 0.01 ";

            DbContext.Execute(sqlUpdate, dados, transacaoEmUso);
        }

        /// <summary>
        /// Overwrites the next month's opening row with the current revenda quantities and values
        /// plus the item's cost and public price from PEC_ITEM_ESTOQUE. Because of the inner joins,
        /// nothing changes when either joined row is missing. Each database gets its own UPDATE
        /// form.
        /// </summary>
        private void AtualizaDadosDaRevendaNaPecEstoqueInicial(int empresa, int revenda, int codigoItem, int proximoAno, int proximoMes, IDbTransaction transacaoEmUso = null)
        {
            var stringWhere = @" WHERE PEI.EMPRESA = :empresa
                                AND PEI.REVENDA = :revenda
                                AND PEI.ITEM_ESTOQUE = :codigoItem
                                AND PEI.ANO = :proximoAno
                                AND PEI.MES = :proximoMes ";

            var sql = "UPDATE ";

            if (DbContext.IsSqlServer())
            {
                // SQL Server form: UPDATE by alias with FROM and joins; the unqualified SET
                // targets refer to the updated PEC_ESTOQUEINICIAL row.
                sql += @" PEI  
                    SET PEI.VAL_ESTOQUE = PIR.VAL_ESTOQUE,
                        QTD_CONTABIL = PIR.QTD_CONTABIL,
                        QTD_PEDIDA = PIR.QTD_PEDIDA,
                        QTD_RES_OFICINA = PIR.QTD_RES_OFICINA,
                        QTD_NEGOCIACAO = PIR.QTD_NEGOCIACAO,
                        QTD_ALOCADA = PIR.QTD_ALOCADA,
                        QTD_ORCADA = PIR.QTD_ORCADA,
                        QTD_LITIGIO = PIR.QTD_LITIGIO,
                        QTD_TRANSITO = PIR.QTD_TRANSITO,
                        QTD_TERCEIROS = PIR.QTD_TERCEIROS,
                        QTD_PERTENCE_TERCEIROS = COALESCE(PIR.QTD_PERTENCE_TERCEIROS, 0),
                        QTD_ENTREGA_FUTURA = COALESCE(PIR.QTD_ENTREGA_FUTURA, 0),
                        QTD_VENDA_FUTURA = COALESCE(PIR.QTD_VENDA_FUTURA, 0),
                        QTD_ORDEM = COALESCE(PIR.QTD_ORDEM, 0),
                        QTD_BOUTIQUE = PIR.QTD_BOUTIQUE,
                        QTD_NEGOCIACAO_BOUTIQUE = PIR.QTD_NEGOCIACAO_BOUTIQUE,
                        VAL_EST_MOEDA1 = PIR.VAL_EST_MOEDA1,
                        VAL_EST_MOEDA2 = PIR.VAL_EST_MOEDA2,
                        VAL_EST_MOEDA3 = PIR.VAL_EST_MOEDA3,
                        ORDEM_TRANSACAO = PIR.ORDEM_TRANSACAO,
                        BASE_ICMS_RETIDO = PIR.BASE_ICMS_RETIDO,
                        QTD_CONFERENCIA = PIR.QTD_CONFERENCIA,
                        QTD_COMPROMETIDA = PIR.QTD_COMPROMETIDA,
                        QTD_FABRICACAO = PIR.QTD_FABRICACAO,
                        PRECO_CUSTO = PIE.PRECO_CUSTO,
                        PRECO_PUBLICO = PIE.PRECO_PUBLICO_ATUAL,
                        VAL_ESTOQUE_SEM_ICMSRET = PIR.VAL_ESTOQUE_SEM_ICMSRET,
                        VAL_ICMS_RETIDO = PIR.VAL_ICMS_RETIDO
                    FROM PEC_ESTOQUEINICIAL PEI
                    INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PEI.EMPRESA 
                                                    AND PIE.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE)
                    INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PEI.EMPRESA
                                                    AND PIR.REVENDA = PEI.REVENDA
                                                    AND PIR.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE)
                    " + stringWhere + @" ";
            }
            else
            {
                // on MySql, Update SET multiple colmuns from a sub-query only works within a sub-select
                sql += @" (SELECT PEI.MES, PEI.ANO,
                        PEI.VAL_ESTOQUE, PEI.QTD_CONTABIL, PEI.QTD_PEDIDA,
                        PEI.QTD_RES_OFICINA, PEI.QTD_NEGOCIACAO, PEI.QTD_ALOCADA,
                        PEI.QTD_ORCADA, PEI.QTD_LITIGIO, PEI.QTD_TRANSITO,
                        PEI.QTD_TERCEIROS, PEI.QTD_PERTENCE_TERCEIROS, PEI.QTD_ENTREGA_FUTURA,
                        PEI.QTD_VENDA_FUTURA, PEI.QTD_ORDEM,
                        PEI.QTD_BOUTIQUE, PEI.QTD_NEGOCIACAO_BOUTIQUE, PEI.VAL_EST_MOEDA1,
                        PEI.VAL_EST_MOEDA2, PEI.VAL_EST_MOEDA3, PEI.ORDEM_TRANSACAO,
                        PEI.BASE_ICMS_RETIDO, PEI.QTD_CONFERENCIA, PEI.QTD_COMPROMETIDA,
                        PEI.QTD_FABRICACAO, PEI.PRECO_CUSTO, PEI.PRECO_PUBLICO,
                        PEI.VAL_ESTOQUE_SEM_ICMSRET, PEI.VAL_ICMS_RETIDO, ";

                // The _P aliases keep the new revenda values apart from the same-named columns of
                // the row being updated in the derived table.
                sql += @" PIR.VAL_ESTOQUE VAL_ESTOQUE_P, PIR.QTD_CONTABIL QTD_CONTABIL_P, PIR.QTD_PEDIDA QTD_PEDIDA_P,
                        PIR.QTD_RES_OFICINA QTD_RES_OFICINA_P, PIR.QTD_NEGOCIACAO QTD_NEGOCIACAO_P, 
                        PIR.QTD_ALOCADA QTD_ALOCADA_P, PIR.QTD_ORCADA QTD_ORCADA_P, PIR.QTD_LITIGIO QTD_LITIGIO_P, 
                        PIR.QTD_TRANSITO QTD_TRANSITO_P, PIR.QTD_TERCEIROS QTD_TERCEIROS_P, 
                        COALESCE(PIR.QTD_PERTENCE_TERCEIROS, 0) QTD_PERTENCE_TERCEIROS_P, 
                        COALESCE(PIR.QTD_ENTREGA_FUTURA, 0) QTD_ENTREGA_FUTURA_P, 
                        COALESCE(PIR.QTD_VENDA_FUTURA, 0) QTD_VENDA_FUTURA_P, 
                        COALESCE(PIR.QTD_ORDEM, 0) QTD_ORDEM_P, 
                        PIR.QTD_BOUTIQUE QTD_BOUTIQUE_P, PIR.QTD_NEGOCIACAO_BOUTIQUE QTD_NEGOCIACAO_BOUTIQUE_P, 
                        PIR.VAL_EST_MOEDA1 VAL_EST_MOEDA1_P, PIR.VAL_EST_MOEDA2 VAL_EST_MOEDA2_P, 
                        PIR.VAL_EST_MOEDA3 VAL_EST_MOEDA3_P, PIR.ORDEM_TRANSACAO ORDEM_TRANSACAO_P, 
                        PIR.BASE_ICMS_RETIDO BASE_ICMS_RETIDO_P, PIR.QTD_CONFERENCIA QTD_CONFERENCIA_P, 
                        PIR.QTD_COMPROMETIDA QTD_COMPROMETIDA_P, PIR.QTD_FABRICACAO QTD_FABRICACAO_P, 
                        PIE.PRECO_CUSTO PRECO_CUSTO_P, PIE.PRECO_PUBLICO_ATUAL PRECO_PUBLICO_ATUAL_P, 
                        PIR.VAL_ESTOQUE_SEM_ICMSRET VAL_ESTOQUE_SEM_ICMSRET_P, PIR.VAL_ICMS_RETIDO VAL_ICMS_RETIDO_P 
                    FROM PEC_ESTOQUEINICIAL PEI 
                    INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PEI.EMPRESA 
                                                 AND PIE.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE) 
                    INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PEI.EMPRESA 
                                                 AND PIR.REVENDA = PEI.REVENDA  
                                                 AND PIR.ITEM_ESTOQUE = PEI.ITEM_ESTOQUE) ";

                // The derived table is already filtered by stringWhere; the outer WHERE repeats
                // the year and month on its own columns.
                sql += stringWhere + ") DADOS " +
                        @"SET DADOS.VAL_ESTOQUE = DADOS.VAL_ESTOQUE_P,
                            DADOS.QTD_CONTABIL = DADOS.QTD_CONTABIL_P,
                            DADOS.QTD_PEDIDA = DADOS.QTD_PEDIDA_P,
                            DADOS.QTD_RES_OFICINA = DADOS.QTD_RES_OFICINA_P,
                            DADOS.QTD_NEGOCIACAO = DADOS.QTD_NEGOCIACAO_P,
                            DADOS.QTD_ALOCADA = DADOS.QTD_ALOCADA_P,
                            DADOS.QTD_ORCADA = DADOS.QTD_ORCADA_P,
                            DADOS.QTD_LITIGIO = DADOS.QTD_LITIGIO_P,
                            DADOS.QTD_TRANSITO = DADOS.QTD_TRANSITO_P,
                            DADOS.QTD_TERCEIROS = DADOS.QTD_TERCEIROS_P,
                            DADOS.QTD_PERTENCE_TERCEIROS = QTD_PERTENCE_TERCEIROS_P,
                            DADOS.QTD_ENTREGA_FUTURA = QTD_ENTREGA_FUTURA_P,
                            DADOS.QTD_VENDA_FUTURA = QTD_VENDA_FUTURA_P,
                            DADOS.QTD_ORDEM = QTD_ORDEM_P,
                            DADOS.QTD_BOUTIQUE = QTD_BOUTIQUE_P,
                            DADOS.QTD_NEGOCIACAO_BOUTIQUE = QTD_NEGOCIACAO_BOUTIQUE_P,
                            DADOS.VAL_EST_MOEDA1 = VAL_EST_MOEDA1_P,
                            DADOS.VAL_EST_MOEDA2 = VAL_EST_MOEDA2_P,
                            DADOS.VAL_EST_MOEDA3 = VAL_EST_MOEDA3_P,
                            DADOS.ORDEM_TRANSACAO = ORDEM_TRANSACAO_P,
                            DADOS.BASE_ICMS_RETIDO = DADOS.BASE_ICMS_RETIDO_P,
                            DADOS.QTD_CONFERENCIA = DADOS.QTD_CONFERENCIA_P,
                            DADOS.QTD_COMPROMETIDA = DADOS.QTD_COMPROMETIDA_P,
                            DADOS.QTD_FABRICACAO = QTD_FABRICACAO_P,
                            DADOS.PRECO_CUSTO = DADOS.PRECO_CUSTO_P,
                            DADOS.PRECO_PUBLICO = DADOS.PRECO_PUBLICO_ATUAL_P,
                            DADOS.VAL_ESTOQUE_SEM_ICMSRET = DADOS.VAL_ESTOQUE_SEM_ICMSRET_P,
                            DADOS.VAL_ICMS_RETIDO = DADOS.VAL_ICMS_RETIDO_P
                        WHERE DADOS.ANO = :proximoAno
                            AND  DADOS.MES = :proximoMes ";
            }

            // Parameters for both SQL forms; the month bound is the next month, not the processed
            // one.
            var dados = new
            {
                empresa,
                revenda,
                codigoItem,
                proximoAno,
                proximoMes
            };

            DbContext.Execute(sql, dados, transacaoEmUso);
        }

        /// <summary>
        /// True when any history row exists for the item in that month; the selected value itself
        /// is not used.
        /// </summary>
        private bool ExisteDemandaHistorica(int empresa, int revenda, int codigoItem, int anoLancamento, int mesLancamento, IDbTransaction transacaoEmUso = null)
        {
            var itemExiste = DbContext.ExecuteScalar<int?>(@"SELECT ITEM_ESTOQUE
                                FROM PEC_DEMANDA_HISTORICA
                                WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND ITEM_ESTOQUE = :codigoItem
                                    AND ANO = :anoLancamento
                                    AND MES = :mesLancamento ", new
            {
                empresa,
                revenda,
                codigoItem,
                anoLancamento,
                mesLancamento
            }, transacaoEmUso);
            return itemExiste != null;
        }

        /// <summary>
        /// True when the item has an opening row for that month.
        /// </summary>
        private bool ExisteEstoqueInicial(int empresa, int revenda, int codigoItem, int anoLancamento, int mesLancamento, IDbTransaction transacaoEmUso = null)
        {
            var itemExiste = DbContext.ExecuteScalar<int?>(@"SELECT ITEM_ESTOQUE
                                FROM PEC_ESTOQUEINICIAL
                                WHERE EMPRESA = :empresa
                                    AND REVENDA = :revenda
                                    AND ITEM_ESTOQUE = :codigoItem
                                    AND ANO = :anoLancamento
                                    AND MES = :mesLancamento ", new
            {
                empresa,
                revenda,
                codigoItem,
                anoLancamento,
                mesLancamento
            }, transacaoEmUso);
            return itemExiste != null;
        }

        /// <summary>
        /// Duplicates the processed month's opening row as the next month's, including the
        /// file-sending status columns. When the source row is missing, nothing is inserted.
        /// </summary>
        private void CopiaDadosPecEstoqueInicialDoMesAnterior(int empresa, int revenda, int codigoItem, int proximoAno, int proximoMes, int anoLancamento, int mesLancamento, IDbTransaction transacaoEmUso = null)
        {
            var sqlInsert = @"insert into pec_estoqueinicial 
                                (EMPRESA, 
                                REVENDA, 
                                ITEM_ESTOQUE,
                                ANO, 
                                MES, 
                                VAL_ESTOQUE,
                                QTD_CONTABIL,
                                QTD_PEDIDA, 
                                QTD_RES_OFICINA, 
                                QTD_NEGOCIACAO, 
                                QTD_ALOCADA, 
                                QTD_ORCADA, 
                                QTD_LITIGIO, 
                                QTD_TRANSITO, 
                                QTD_TERCEIROS, 
                                VAL_EST_MOEDA1,
                                VAL_EST_MOEDA2,
                                VAL_EST_MOEDA3,
                                ORDEM_TRANSACAO,
                                BASE_ICMS_RETIDO,
                                QTD_CONFERENCIA, 
                                QTD_COMPROMETIDA,
                                QTD_FABRICACAO, 
                                PRECO_CUSTO, 
                                PRECO_PUBLICO,
                                VAL_ESTOQUE_SEM_ICMSRET, 
                                VAL_ICMS_RETIDO, 
                                QTD_PERTENCE_TERCEIROS, 
                                QTD_BOUTIQUE, 
                                QTD_NEGOCIACAO_BOUTIQUE, 
                                RECIBO_ENVIO_ARQ_ESTQUE, 
                                STATUS_ENVIO_ARQ_ESTOQUE,
                                CONTADOR_ENVIO_ARQESTOQ, 
                                DATA_ENVIO_ARQESTOQ, 
                                QTD_ENTREGA_FUTURA, 
                                QTD_ORDEM, 
                                QTD_VENDA_FUTURA) 
                            select EMPRESA, 
                                REVENDA, 
                                ITEM_ESTOQUE, 
                                :proximoAno,
                                :proximoMes,
                                VAL_ESTOQUE, 
                                QTD_CONTABIL,
                                QTD_PEDIDA,  
                                QTD_RES_OFICINA,
                                QTD_NEGOCIACAO, 
                                QTD_ALOCADA,    
                                QTD_ORCADA,     
                                QTD_LITIGIO,    
                                QTD_TRANSITO,   
                                QTD_TERCEIROS,  
                                VAL_EST_MOEDA1, 
                                VAL_EST_MOEDA2, 
                                VAL_EST_MOEDA3, 
                                ORDEM_TRANSACAO,
                                BASE_ICMS_RETIDO,
                                QTD_CONFERENCIA, 
                                QTD_COMPROMETIDA,
                                QTD_FABRICACAO,  
                                PRECO_CUSTO,     
                                PRECO_PUBLICO,   
                                VAL_ESTOQUE_SEM_ICMSRET, 
                                VAL_ICMS_RETIDO,         
                                QTD_PERTENCE_TERCEIROS,  
                                QTD_BOUTIQUE,            
                                QTD_NEGOCIACAO_BOUTIQUE, 
                                RECIBO_ENVIO_ARQ_ESTQUE, 
                                STATUS_ENVIO_ARQ_ESTOQUE,
                                CONTADOR_ENVIO_ARQESTOQ, 
                                DATA_ENVIO_ARQESTOQ,     
                                QTD_ENTREGA_FUTURA,      
                                QTD_ORDEM, 
                                QTD_VENDA_FUTURA
                            from pec_estoqueinicial
                            where empresa = :empresa
                                and revenda = :revenda
                                and item_estoque = :codigoItem
                                and ano = :anoLancamento
                                and mes = :mesLancamento ";

            var dadosPesquisa = new
            {
                empresa,
                revenda,
                codigoItem,
                proximoAno,
                proximoMes,
                anoLancamento,
                mesLancamento
            };

            DbContext.Execute(sqlInsert, dadosPesquisa, transacaoEmUso);
        }

        /// <summary>
        /// Inserts the next month's opening row from the current revenda row. Nullable third-party,
        /// future and order quantities become 0, and prices come from PEC_ITEM_ESTOQUE. Nothing is
        /// inserted when either row is missing.
        /// </summary>
        private void InsereDadosDaRevendaNaPecEstoqueInicial(int empresa, int revenda, int codigoItem, int proximoAno, int proximoMes, IDbTransaction transacaoEmUso = null)
        {
            var sqlInsert = @"INSERT INTO PEC_ESTOQUEINICIAL 
                     (EMPRESA,REVENDA,ITEM_ESTOQUE,ANO,MES,VAL_ESTOQUE, 
                      QTD_CONTABIL,QTD_PEDIDA,QTD_RES_OFICINA,QTD_NEGOCIACAO, 
                      QTD_ALOCADA,QTD_ORCADA,QTD_LITIGIO,QTD_TRANSITO,QTD_TERCEIROS, 
                      QTD_PERTENCE_TERCEIROS, QTD_ENTREGA_FUTURA, QTD_VENDA_FUTURA, 
                      QTD_BOUTIQUE, QTD_NEGOCIACAO_BOUTIQUE,QTD_ORDEM, 
                      VAL_EST_MOEDA1,VAL_EST_MOEDA2,VAL_EST_MOEDA3,ORDEM_TRANSACAO, 
                      BASE_ICMS_RETIDO,QTD_CONFERENCIA,QTD_COMPROMETIDA,QTD_FABRICACAO, 
                      PRECO_CUSTO,PRECO_PUBLICO, VAL_ESTOQUE_SEM_ICMSRET, VAL_ICMS_RETIDO)
                    SELECT PIR.EMPRESA, PIR.REVENDA, PIR.ITEM_ESTOQUE, 
                    :proximoAno, :proximoMes, PIR.VAL_ESTOQUE, 
                      PIR.QTD_CONTABIL, PIR.QTD_PEDIDA, 
                      PIR.QTD_RES_OFICINA, PIR.QTD_NEGOCIACAO, 
                      PIR.QTD_ALOCADA, PIR.QTD_ORCADA, PIR.QTD_LITIGIO, 
                      PIR.QTD_TRANSITO, PIR.QTD_TERCEIROS, 
                      coalesce(PIR.QTD_PERTENCE_TERCEIROS, 0) QTD_PERTENCE_TERCEIROS, 
                      coalesce(PIR.QTD_ENTREGA_FUTURA, 0) QTD_ENTREGA_FUTURA, 
                      coalesce(PIR.QTD_VENDA_FUTURA, 0) QTD_VENDA_FUTURA, 
                      coalesce(PIR.QTD_ORDEM, 0) QTD_ORDEM, 
                      PIR.QTD_BOUTIQUE, PIR.QTD_NEGOCIACAO_BOUTIQUE, 
                      PIR.VAL_EST_MOEDA1, PIR.VAL_EST_MOEDA2, 
                      PIR.VAL_EST_MOEDA3, PIR.ORDEM_TRANSACAO, 
                      PIR.BASE_ICMS_RETIDO, PIR.QTD_CONFERENCIA, 
                      PIR.QTD_COMPROMETIDA, PIR.QTD_FABRICACAO, 
                      PIE.PRECO_CUSTO, PIE.PRECO_PUBLICO_ATUAL, 
                      PIR.VAL_ESTOQUE_SEM_ICMSRET, PIR.VAL_ICMS_RETIDO 
                     from PEC_ITEM_REVENDA PIR, PEC_ITEM_ESTOQUE PIE 
                     where PIR.EMPRESA = PIE.EMPRESA 
                       and PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE 
                       and PIR.EMPRESA = :empresa 
                       and PIR.REVENDA = :revenda 
                       and PIR.ITEM_ESTOQUE = :codigoItem ";

            var dados = new
            {
                empresa,
                revenda,
                codigoItem,
                proximoAno,
                proximoMes
            };

            DbContext.Execute(sqlInsert, dados, transacaoEmUso);
        }

        /// <summary>
        /// Recounts one past month's demand from its invoices and overwrites that month's history
        /// row. It starts from the zero-demand template, so earlier counters are replaced rather
        /// than added to.
        /// </summary>
        private void AtualizaPecDemandaHistoricaPelaFatMovimentoItem(int empresa, int revenda, int codigoItem, int anoLancamento, int mesLancamento, IDbTransaction transacaoEmUso = null)
        {
            var dadosItem = CarregaDadosClasseDoItem(empresa, revenda, codigoItem, anoLancamento, mesLancamento, transacaoEmUso);
            // The invoice range runs from day 1 to the last day of that month.
            var dtaInicioMes = new DateTimeBeltaro(1, mesLancamento, anoLancamento, 0, 0, 0).ToDateTime();

            // The NOT IN filter is read from PEC_PARAMETRO each time the SQL is built.
            var sqlSelect = PreparaConsultaSqlDadosFatMovimentoItem(empresa, revenda, transacaoEmUso);

            foreach (var registro in DbContext.ObterLista<ConsultaDadosFatMovimentoItemModel>(sqlSelect, new { empresa, revenda, codigoItem, dtaInicioMes, dtaFimMes = dtaInicioMes.UltimoDia() }, transacaoEmUso))
            {
                // Lines of type 'E' are skipped; every other line counts as demand.
                if (registro.Tipo != 'E')
                {
                    // Quantity rounded half up to an integer, e.g. 2.5 gives 3 and 2.4 gives 2.
                    var quantidade = (int)(registro.Quantidade + 0.5M);
                    // The department identification picks the counter: 'O', 'B' and 'T' each feed
                    // one demand column, and any other value feeds none of them.
                    if (registro.Identificacao == 'O')
                    {
                        dadosItem.DemandaOficina += quantidade;
                    }
                    else if (registro.Identificacao == 'B')
                    {
                        dadosItem.DemandaBalcao += quantidade;
                    }
                    else if (registro.Identificacao == 'T')
                    {
                        dadosItem.DemandaTelemark += quantidade;
                    }
                    // OcorrenciaVendas receives every counted line, including those from
                    // departments with no counter of their own.
                    dadosItem.OcorrenciaVendas += quantidade;
                }
            }

            AtualizaPecDemandaHistorica(dadosItem, transacaoEmUso);
        }

        private void CopiaDadosFatMovimentoItemParaPecEstoqueInicial(int empresa, int revenda, int codigoItem, int proximoAno, int proximoMes, int anoLancamento, int mesLancamento, IDbTransaction transacaoEmUso = null)
        {
            var resumoEstoque = ObtemResumoEstoqueInicial(empresa, revenda, codigoItem, anoLancamento, mesLancamento, transacaoEmUso);
            // The month is replayed from day 1 to its last day on top of that month's opening
            // quantity and value. A month with no opening row starts from zero.
            resumoEstoque ??= new EstoqueInicialNaItemRevendaResumoModel();
            // Start of the replayed period; the end is the last day of the same month.
            var dtaInicioMes = new DateTimeBeltaro(1, mesLancamento, anoLancamento, 0, 0, 0).ToDateTime();

            var sqlSelect = PreparaConsultaSqlDadosFatMovimentoItem(empresa, revenda, transacaoEmUso);

            foreach (var registro in DbContext.ObterLista<ConsultaDadosFatMovimentoItemModel>(sqlSelect, new { empresa, revenda, codigoItem, dtaInicioMes, dtaFimMes = dtaInicioMes.UltimoDia() }, transacaoEmUso))
            {
                // Type 'E' lines add their quantity and VAL_CUSTO_MEDIO, the latter taken as it
                // stands without multiplying by the quantity, unless the line has subtype 'D' and
                // its original operation has subtype 'S'. Other lines subtract unless their own
                // subtype is 'S'. E.g. opening 10 worth 100, one entry of 5 at 50 and one exit of
                // 3 at 30 give 12 worth 120.
                if (registro.Tipo == 'E')
                {
                    if (registro.SubtipoTransacao != 'D' || registro.SubtipoOriginal != 'S')
                    {
                        resumoEstoque.QuantidadeContabil += (double)registro.Quantidade;
                        resumoEstoque.ValorEstoque += (double)(registro.CustoMedio ?? 0);
                    }
                }
                else if (registro.SubtipoTransacao != 'S')
                {
                    resumoEstoque.QuantidadeContabil -= (double)registro.Quantidade;
                    resumoEstoque.ValorEstoque -= (double)(registro.CustoMedio ?? 0);
                }
            }

            // A quantity below 0.01, negative results included, resets both quantity and value to
            // 0.
            if (resumoEstoque.QuantidadeContabil < 0.01)
            {
                resumoEstoque.QuantidadeContabil = 0;
                resumoEstoque.ValorEstoque = 0;
            }

            // A positive quantity never keeps a value below 0.01; it becomes 0.01 per unit, e.g. 4
            // units give 0.04.
            if (resumoEstoque.ValorEstoque < 0.01 && resumoEstoque.QuantidadeContabil > 0)
            {
                resumoEstoque.ValorEstoque = 0.01 * resumoEstoque.QuantidadeContabil;
            }

            // Only updates; this path runs when the next month's row already exists.
            AtualizaResumoPecEstoqueInicial(empresa, revenda, codigoItem, proximoAno, proximoMes, resumoEstoque, transacaoEmUso);
        }

        /// <summary>
        /// Writes only the value and accounting quantity of one month's opening row and leaves the
        /// other columns unchanged.
        /// </summary>
        private void AtualizaResumoPecEstoqueInicial(int empresa, int revenda, int codigoItem, int proximoAno, int proximoMes, EstoqueInicialNaItemRevendaResumoModel resumoEstoque, IDbTransaction transacaoEmUso = null)
        {
            var sqlUpdate = @"UPDATE PEC_ESTOQUEINICIAL SET
                            VAL_ESTOQUE = :valorEstoque,
                            QTD_CONTABIL = :quantidadeContabil
                        WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND ITEM_ESTOQUE = :codigoItem
                            AND ANO = :proximoAno
                            AND MES = :proximoMes ";

            DbContext.Execute(sqlUpdate,
                new
                {
                    empresa,
                    revenda,
                    codigoItem,
                    proximoAno,
                    proximoMes,
                    resumoEstoque.ValorEstoque,
                    resumoEstoque.QuantidadeContabil
                }, transacaoEmUso);
        }

        /// <summary>
        /// Links one item of a return invoice to the sale invoice it refers to in
        /// FAT_MOVIMENTO_ITEM_DEVOLUCAO. Returns true when the insert affected at least one row.
        /// </summary>
        public bool InsertDevolucaoItem(FatMovimentoCapaDadosModel capaNotaFiscalDevolucao, FatMovimentoNfeCapaBaseModel capaNotaFiscalVenda, FatMovimentoItemModel produtoNotaFiscalDevolucao, string nfReferencialNota, IDbTransaction transacaoEmUso = null)
        {
            var insert = @"INSERT INTO FAT_MOVIMENTO_ITEM_DEVOLUCAO 
            (EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, TIPO_TRANSACAO, CONTADOR, ORDEM, 
             CONTA_NOTA_DEVOL, ITEM_ESTOQUE, NF_REFERENCIAL_NOTA, NF_REFERENCIAL_SERIE, 
             NF_REFERENCIAL_TRANSACAO, NF_REFERENCIAL_CONTADOR, NFE_REFERENCIAL_CHAVE_ACESSO)
            VALUES (:Empresa, 
                    :Revenda,
                    :NumeroNotaFiscal,
                    :SerieNotaFiscal, 
                    :TipoTransacao, 
                    :Contador,
                    :Ordem,
                    :ContaNotaDevol, 
                    :ItemEstoque,
                    :NfReferencialNota, 
                    :NfReferencialSerie,
                    :NfReferencialTransacao, 
                    :NfReferencialContador,
                    :ChaveNfe)";

            // The return invoice's key and its item's order and stock code form the row key.
            // CONTA_NOTA_DEVOL receives the return invoice's Contador, the same value as CONTADOR.
            // The NF_REFERENCIAL_ columns and the access key come from the sale invoice header.
            var dados = new
            {
                Empresa = capaNotaFiscalDevolucao.Empresa,
                Revenda = capaNotaFiscalDevolucao.Revenda,
                NumeroNotaFiscal = capaNotaFiscalDevolucao.NumeroNotaFiscal,
                SerieNotaFiscal = capaNotaFiscalDevolucao.SerieNotaFiscal,
                TipoTransacao = capaNotaFiscalDevolucao.TipoTransacao,
                Contador = capaNotaFiscalDevolucao.Contador,
                Ordem = produtoNotaFiscalDevolucao.Ordem,
                ContaNotaDevol = capaNotaFiscalDevolucao.Contador,
                ItemEstoque = produtoNotaFiscalDevolucao.ItemEstoque,
                NfReferencialNota = capaNotaFiscalVenda.NumeroNotaFiscal,
                NfReferencialSerie = capaNotaFiscalVenda.SerieNotaFiscal,
                NfReferencialTransacao = capaNotaFiscalVenda.TipoTransacao,
                NfReferencialContador = capaNotaFiscalVenda.Contador,
                ChaveNfe = capaNotaFiscalVenda.ChaveNfe
            };

            return DbContext.Execute(insert, dados, transacaoEmUso) > 0;
        }
    }
}
