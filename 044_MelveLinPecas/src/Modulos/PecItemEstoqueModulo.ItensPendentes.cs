/*
 * Closes a parts receipt check and serves pending parts from stock, using the shared
 * base.DbContext for every query and BancoDeDados to format dates written into SQL text.
 * EncerraItensEmConferencia reads two dealership flags, stores each item's checked quantity, calls
 * LiberaItensConferencia, marks brand-specific invoice rows, and finally runs
 * AtualizaItensPendentes, which sums invoiced quantities per item and posts a closing entry and
 * stock adjustment. GravaPecaSolicitadaOs serves a part to a service order, first using OSFechada
 * to decide whether only the pending row should be updated. GravaPecaSolicitada routes a contact
 * by origin and status, calling GravaPecaBalcao to open a new counter line when quantity remains.
 */
using Dapper;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Text.RegularExpressions;
using static MelveLin.Utils.CNPComponentes.CNPUtils;
using MelveLin.Utils.CNPComponentes;
using System.Transactions;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.Faturamento.Modulos;
using MelveLin.Fabrica.VW;
using Newtonsoft.Json;
using MelveLin.Geral.Modulos;
using MelveLin.Fabrica.Citroen;
using MelveLin.DTO.Models.Fabrica.Ford;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Fabrica.Tordavik;
using MelveLin.Fabrica.Renault;
using MelveLin.Oficina.Modulos;
using MelveLin.Fabrica.Drabetix;

#nullable disable
namespace MelveLin.Pecas.Modulos;

public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
{
    /// <summary>
    /// Makes two passes over model.ListaItens. The first runs only when AtualizarItemPendente is
    /// 'S' and passes each checked item's invoiced total to AtualizaItemPendente. The second runs
    /// when either flag is on and posts a closing entry and stock adjustment for every item in the
    /// list, checked or not.
    /// </summary>
    public void AtualizaItensPendentes(EncerraItensEmConferenciaModel model, char AtualizarItemPendente, bool ComprometeItemPendente)
    {
        if (AtualizarItemPendente == 'S')
        {
            foreach (var item in model.ListaItens)
            {
                // Only items marked "S" with no order number qualify, so the Pedido passed below
                // is always null or empty.
                if (item.Conferido == "S" && string.IsNullOrEmpty(item.Pedido))
                {
                    // Sums all movement lines for the item within one invoice key (company,
                    // dealership, number, series, transaction type and counter). An item split
                    // over three invoice lines of 2, 1 and 4 units therefore yields a single 7.
                    var sql = @" select sum(QUANTIDADE) as QUANTIDADE
                                                                    from FAT_MOVIMENTO_ITEM 
                                                                   where EMPRESA =  :Empresa
                                                                     and REVENDA =  :Revenda
                                                                     and NUMERO_NOTA_FISCAL =  :NotaFiscal
                                                                     and SERIE_NOTA_FISCAL =  :Serie
                                                                     and TIPO_TRANSACAO =  :TipoTransacao
                                                                     and CONTADOR =  :Contador
                                                                     and ITEM_ESTOQUE =  :ItemEstoque
                                                                     ";
                    // Dapper binds these members by name, so each member must match a placeholder,
                    // for example item.NotaFiscal to :NotaFiscal. Company and dealership come from
                    // the model and the rest come from the item.
                    var param = new
                    {
                        model.Empresa,
                        model.Revenda,
                        item.NotaFiscal,
                        item.Serie,
                        item.TipoTransacao,
                        item.Contador,
                        item.ItemEstoque
                    };
                    var qtd = base.DbContext.ExecuteScalar<decimal>(sql, param);
                    this.AtualizaItemPendente(new ParamAtualizaItemPendenteModel
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        CodigoItem = item.ItemEstoque,
                        Pedido = item.Pedido,
                        Quantidade = qtd,
                        ComprometeItemPendente = ComprometeItemPendente
                    });
                }
            }
        }

        // The non-short-circuit | evaluates both operands, with the same result as ||. For
        // example, AtualizarItemPendente 'N' with ComprometeItemPendente true still runs this
        // pass.
        if (AtualizarItemPendente == 'S' | ComprometeItemPendente)
        {
            foreach (var item in model.ListaItens)
            {
                // Fresh module instances are created for each item. The closing entry uses the
                // item's own company and dealership and the current time. AcertaEstoque then
                // receives the model's company, dealership and user for the same item code.
                var movimento = new MovimentaItemModulo();
                movimento.LancaEncerramentoItem(item.Empresa, item.Revenda, item.ItemEstoque, DateTime.Now, null);
                var itemRevenda = new PecItemRevendaModulo();
                itemRevenda.AcertaEstoque(model.Empresa, model.Revenda, model.Usuario, item.ItemEstoque);
            }
        }
    }

    /// <summary>
    /// Runs the steps in a fixed order: read flags, write checked quantities,
    /// LiberaItensConferencia, the brand-specific invoice update, then AtualizaItensPendentes. It
    /// returns a fixed message on completion; exceptions from any Execute call propagate because
    /// nothing here catches them.
    /// </summary>
    public string EncerraItensEmConferencia(EncerraItensEmConferenciaModel model)
    {
        // The brand is read up front but is only used for the brand-code check further down.
        var marca = GerMarcaModulo.ObterMarca(model.Empresa, model.Revenda);
        char AtualizarItemPendente;
        var ComprometeItemPendente = false;
        var sql = @" SELECT COMPROMETE_ITEM_PENDENTE 
                                        FROM PEC_PARAMETRO 
                                WHERE EMPRESA = :Empresa
                                 AND REVENDA = :Revenda ";
        // The commitment flag becomes true only when the parameter column is exactly "S". Any
        // other value, including "s" or a null result, leaves it false.
        if (base.DbContext.ExecuteScalar<string>(sql, new { model.Empresa, model.Revenda }) == "S")
        {
            ComprometeItemPendente = true;
        }

        sql = @" SELECT ATUALIZAR_ITEM_PENDENTE 
                                      from OFI_PARAMETRO 
                                WHERE EMPRESA = :Empresa
                                 AND REVENDA = :Revenda ";
        // Read as a single char so that AtualizaItensPendentes can compare it with 'S'.
        AtualizarItemPendente = base.DbContext.ExecuteScalar<char>(sql, new { model.Empresa, model.Revenda });

        // Overwrites rather than adds to QTD_CONFERENCIA for each item. If the same item code
        // appears twice in the list, the last entry's quantity is what remains.
        foreach (var item in model.ListaItens)
        {
            sql = @" UPDATE PEC_ITEM_REVENDA  
                                      SET    QTD_CONFERENCIA = :QtdConferencia
                                      WHERE  EMPRESA = :Empresa
                                      AND    REVENDA = :Revenda
                                      AND    ITEM_ESTOQUE = :ItemEstoque";
            base.DbContext.Execute(sql, new
            {
                model.Empresa,
                model.Revenda,
                item.ItemEstoque,
                QtdConferencia = item.Quantidade
            });
        }

        LiberaItensConferencia(model);

        // VerificaMarca receives the codes as one pipe-separated string, so any of the listed
        // codes enables the invoice update.
        if (CNPMarcas.VerificaMarca(marca, "HYUN|HYD|HYU|HMB"))
        {
            foreach (var item in model.ListaItens)
            {
                // Items missing either the document id or the event id are skipped, and their
                // invoice rows are left as they were.
                if (!string.IsNullOrEmpty(item.DocumentIdHyu) && item.IdEventoHyu.HasValue)
                {
                    // The confirmation date is interpolated into the SQL text through DataPSql for
                    // the current database, while the status and keys are bound parameters.
                    // RECEIVE_STATUS takes the item's Conferencia value.
                    sql = $@" update HYU_PARTS_INVOICE    
                                  set RECEIVE_STATUS = :Conferencia,
                                  CONFIRM_DATE       =  {DataPSql(DateTime.Now, BancoDeDados)}
                           where ID_EVENTO_HYU       =  :IdEventoHyu
                            and  DOCUMENT_ID_HYU     =  :DocumentIdHyu";

                    base.DbContext.Execute(sql, new { item.Conferencia, item.IdEventoHyu, item.DocumentIdHyu });
                }
            }
        }

        // Runs last, after the checked quantities have been stored and the items released.
        AtualizaItensPendentes(model, AtualizarItemPendente, ComprometeItemPendente);

        return " Confirmação realizada com sucesso";
    }

    /// <summary>
    /// Returns true only when a service order row is found and its ServicoExterno is greater than
    /// 1. In that case a brand containing "SCA" combined with a 'C' in TipoServicoOs returns true
    /// at once; otherwise the type must contain E, I, R or G in either case. Example:
    /// ServicoExterno 2 with type "xg" returns true, while ServicoExterno 1 returns false whatever
    /// the type.
    /// </summary>
    public bool OSFechada(ParamAtualizaItemPendenteModel model, LancamentoItemPendenteModel resultadoOfiPecaPendente, string marca)
    {
        // Joins the request to its order by company, dealership and contact. Obter yields one row
        // or null, and the null case falls through to false.
        var dadosOrdem = base.DbContext.Obter<LancamentoItemPendenteServicosInfo>(@"  Select  OSO.TIPO_SERVICO_OS as TipoServicoOs, 
                                                                                                OOS.SERVICO_EXTERNO as ServicoExterno, 
                                                                                                OOS.SERVICO_INTERNO as ServicoInterno, 
                                                                                                OOS.SERVICO_REVISAO as ServicoRevisao, 
                                                                                                OOS.SERVICO_GARANTIA as ServicoGarantia, 
                                                                                                OOS.SERVICO_PMS_SCANIA as ServicoPmsScania
                                                                                        from    OFI_SOLICITACAO OSO
                                                                                        inner   join OFI_ORDEM_SERVICO OOS
                                                                                        on      OOS.EMPRESA = OSO.EMPRESA
                                                                                        and     OOS.REVENDA = OSO.REVENDA
                                                                                        and     OOS.CONTATO = OSO.CONTATO
                                                                                        where   OSO.EMPRESA = :Empresa
                                                                                        and     OSO.REVENDA = :Revenda
                                                                                        and     OSO.CONTATO = :Contato
                                                                                        and     OSO.NRO_SOLICITACAO = :NroSolicitacao", new
        {
            model.Empresa,
            model.Revenda,
            resultadoOfiPecaPendente.Contato,
            resultadoOfiPecaPendente.NroSolicitacao
        });

        if (dadosOrdem is not null && dadosOrdem.ServicoExterno > 1)
        {
            // Contains('C') is case-sensitive, unlike the regex below, so a lowercase 'c' does not
            // satisfy this brand rule.
            if (marca.Contains("SCA") && dadosOrdem.TipoServicoOs.Contains('C'))
            {
                return true;
            }

            // The alternation matches any single listed letter anywhere in the string. The 100 ms
            // timeout makes .NET throw RegexMatchTimeoutException if matching runs longer.
            return Regex.IsMatch(dadosOrdem.TipoServicoOs, @"E|I|R|G", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100));
        }

        return false;
    }

    /// <summary>
    /// When OSFechada is true, only UpdatePecaPendente runs. Otherwise it reads the requested-part
    /// line and either tops up an existing partial allocation or opens a new order line. It then
    /// adjusts the dealership item's committed and quoted quantities and moves the pending row from
    /// status 5 to 7.
    /// </summary>
    public void GravaPecaSolicitadaOs(ParamAtualizaItemPendenteModel model, LancamentoItemPendenteModel resultadoOfiPecaPendente, int QtdAlocada, string marcaRevenda, int indTot)
    {
        // The local copy shadows the property and feeds the DataPSql calls below.
        var BancoDeDados = this.BancoDeDados;
        if (OSFechada(model, resultadoOfiPecaPendente, marcaRevenda))
        {
            UpdatePecaPendente(model, resultadoOfiPecaPendente);
            return;
        }
        var sql = @"
                select OPS.SEM_ESTOQUE SemEstoque,
                       OPS.VAL_DESCONTO ValDesconto, OPS.PER_DESCONTO PerDesconto,
                       OPS.VAL_UNITARIO ValUnitario, OPS.TIPO_DESCONTO TipoDesconto,
                       OSO.TIPO_SERVICO TipoServico, OAT.VENDEDOR Vendedor,
                       OPS.QUANTIDADE Quantidade, OPS.QTD_ALOCADA QtdAlocada,
                       coalesce(OPS.INDTOT, 1) IndTot
                  from OFI_PECA_SOLICITADA OPS
                       inner join OFI_SOLICITACAO OSO
                       on (OSO.EMPRESA = OPS.EMPRESA and
                           OSO.REVENDA = OPS.REVENDA and
                           OSO.CONTATO = OPS.CONTATO and
                           OSO.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                       inner join OFI_ATENDIMENTO OAT
                       on (OAT.EMPRESA = OPS.EMPRESA and
                           OAT.REVENDA = OPS.REVENDA and
                           OAT.CONTATO = OPS.CONTATO)
                 where OPS.EMPRESA = :Empresa
                   and OPS.REVENDA = :Revenda
                   and OPS.CONTATO = :Contato
                   and OPS.NRO_SOLICITACAO = :NroSolicitacao
                   and OPS.NRO_LANCAMENTO = :NroLancamento ";
        var param = new
        {
            model.Empresa,
            model.Revenda,
            resultadoOfiPecaPendente.Contato,
            resultadoOfiPecaPendente.NroSolicitacao,
            resultadoOfiPecaPendente.NroLancamento
        };
        // When no requested-part row exists, zeros are used. A QtdAlocada of 0 fails the first
        // test below, so that case always takes the insert branch.
        var itensPecaSolicitada = base.DbContext.Obter<LancamentoItemPendenteModelAuxModel>(sql, param) ?? new LancamentoItemPendenteModelAuxModel
        {
            ValDesconto = 0,
            PerDesconto = 0,
            ValUnitario = 0,
            TipoDesconto = "",
            TipoServico = "",
            Vendedor = 0,
            Quantidade = 0,
            QtdAlocada = 0
        };

        // Checks for a partial allocation: more than 0 and less than the requested quantity,
        // within a tolerance of 0.002. Example: Quantidade 5 and QtdAlocada 2 increments the
        // existing rows, while 0 or 5 allocated takes the insert branch.
        if (CompareValue(itensPecaSolicitada.QtdAlocada, 0, 0.002) > 0 && CompareValue(itensPecaSolicitada.QtdAlocada, itensPecaSolicitada.Quantidade, 0.002) < 0)
        {
            // Matches by contact and item with status 2 or 9, not by request number, so every such
            // row for that contact and item grows by QtdAlocada.
            var sqlItensPecaSolicitada = @"UPDATE OFI_PECA_SOLICITADA
                            SET QTD_ALOCADA = QTD_ALOCADA + :QtdAlocada
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                            AND ITEM_ESTOQUE = :CodigoItem
                            AND SITUACAO IN (2, 9)";
            base.DbContext.Execute(sqlItensPecaSolicitada, new
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = resultadoOfiPecaPendente.Contato,
                CodigoItem = model.CodigoItem,
                QtdAlocada
            });
            // The existing order line tied to this exact request and launch grows by the same
            // QtdAlocada, keeping it in step with the request row.
            var sqlOficinaPecaOs = @"UPDATE OFI_PECA_OS
                            SET QUANTIDADE = QUANTIDADE + :QtdAlocada
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                            AND ITEM_ESTOQUE = :CodigoItem
                            AND NRO_SOLICITACAO = :NroSolicitacao
                            AND NRO_LANCAMENTO_SOL = :NroLancamento ";
            base.DbContext.Execute(sqlOficinaPecaOs, new
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = resultadoOfiPecaPendente.Contato,
                CodigoItem = model.CodigoItem,
                NroSolicitacao = resultadoOfiPecaPendente.NroSolicitacao,
                NroLancamento = resultadoOfiPecaPendente.NroLancamento,
                QtdAlocada
            });
        }
        else
        {
            // Moves matching rows from status 4 to 2 while adding the allocation. Rows in any
            // other status are left unchanged.
            var sqlItensPecaSolicitada = @"UPDATE OFI_PECA_SOLICITADA
                            SET SITUACAO = 2,
                                QTD_ALOCADA = QTD_ALOCADA + :QtdAlocada
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                            AND ITEM_ESTOQUE = :CodigoItem
                            AND SITUACAO = 4";
            base.DbContext.Execute(sqlItensPecaSolicitada, new
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = resultadoOfiPecaPendente.Contato,
                CodigoItem = model.CodigoItem,
                QtdAlocada
            });

            // The launch number is computed by BuscaProximoNumeroTran for this order and written
            // into the SQL text. TIPO_LANCAMENTO 1 and SITUACAO 'A' are fixed, and INDTOT comes
            // from the indTot argument, not from the IndTot that was read.
            var sqlOficinaPecaOs = $@"INSERT INTO OFI_PECA_OS
                            (EMPRESA, REVENDA, NRO_OS, NRO_LANCAMENTO, CONTATO, NRO_SOLICITACAO, NRO_LANCAMENTO_SOL, 
                             ITEM_ESTOQUE, VENDEDOR, TIPO_SERVICO, QUANTIDADE, VAL_DESCONTO, PER_DESCONTO, VAL_UNITARIO, 
                                TIPO_LANCAMENTO, TIPO_DESCONTO, SITUACAO, INDTOT)
                            VALUES (:Empresa, 
                                    :Revenda, 
                                    :NroOS, 
                                    {new FuncoesGerais().BuscaProximoNumeroTran(model.Empresa, model.Revenda, OFI_PECA_OS, resultadoOfiPecaPendente.NroOS.ToString())},
                                    :Contato, 
                                    :NroSolicitacao, 
                                    :NroLancamento, 
                                    :CodigoItem, 
                                    :Vendedor, 
                                    :TipoServico, 
                                    :QtdAlocada,
                                    :ValDesconto, 
                                    :PerDesconto, 
                                    :ValUnitario, 
                                    1, 
                                    :TipoDesconto, 
                                    'A',
                                    :indTot)";
            var paramInsert = new
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                NroOS = resultadoOfiPecaPendente.NroOS,
                Contato = resultadoOfiPecaPendente.Contato,
                NroSolicitacao = resultadoOfiPecaPendente.NroSolicitacao,
                NroLancamento = resultadoOfiPecaPendente.NroLancamento,
                CodigoItem = model.CodigoItem,
                itensPecaSolicitada.Vendedor,
                itensPecaSolicitada.TipoServico,
                QtdAlocada,
                itensPecaSolicitada.ValDesconto,
                itensPecaSolicitada.PerDesconto,
                itensPecaSolicitada.ValUnitario,
                itensPecaSolicitada.TipoDesconto,
                indTot
            };
            base.DbContext.Execute(sqlOficinaPecaOs, paramInsert);
        }

        // The SET list is built in pieces. Each optional fragment ends in a comma so the list
        // stays valid when QTD_ORCADA is appended.
        var updateItemRevenda = @" UPDATE PEC_ITEM_REVENDA SET ";
        if (model.ComprometeItemPendente)
        {
            // itensPecaSolicitada holds values read before the updates above. If the prior
            // allocation plus model.Quantidade, rounded, equals the requested quantity, commitment
            // drops by the pending row's quantity; otherwise it drops by QtdAlocada. Example:
            // requested 5, prior 3 and incoming 2 gives 5, so the pending quantity is subtracted.
            if (CompareValue(RoundToCNPDecimal(itensPecaSolicitada.QtdAlocada + model.Quantidade, -2),
                    itensPecaSolicitada.Quantidade, 0.002) == 0)
            {
                updateItemRevenda += " QTD_COMPROMETIDA = QTD_COMPROMETIDA - :QuantidadePc,";
            }
            else
            {
                updateItemRevenda += "QTD_COMPROMETIDA = QTD_COMPROMETIDA - :QtdAlocada,";
            }

        }

        // QTD_ORCADA grows by QtdAlocada whether or not commitment is tracked.
        updateItemRevenda += @"QTD_ORCADA = QTD_ORCADA + :QtdAlocada
                                               WHERE EMPRESA = :Empresa
                                               AND REVENDA = :Revenda
                                               AND ITEM_ESTOQUE = :CodigoItem ";
        base.DbContext.Execute(updateItemRevenda, new
        {
            Empresa = model.Empresa,
            Revenda = model.Revenda,
            CodigoItem = model.CodigoItem,
            QtdAlocada,
            QuantidadePc = resultadoOfiPecaPendente.Quantidade
        });

        // Only a pending row still at status 5 is moved to 7 and given both dates, so calling this
        // again leaves an already closed row untouched.
        var updatePecaPendente = $@"update OFI_PECA_PENDENTE
                               set DTA_ULT_ALT = {DataPSql(DateTime.Now, BancoDeDados)},
                                   DTA_CONCLUSAO = {DataPSql(DateTime.Now, BancoDeDados)},
                                   STATUS_PROVIDENCIA = 7
                              where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and ITEM_ESTOQUE = :CodigoItem
                                and CONTATO = :Contato
                                and CONTADOR = :Contador
                                and STATUS_PROVIDENCIA = 5";
        base.DbContext.Execute(updatePecaPendente, new
        {
            Empresa = model.Empresa,
            Revenda = model.Revenda,
            CodigoItem = model.CodigoItem,
            Contato = resultadoOfiPecaPendente.Contato,
            Contador = resultadoOfiPecaPendente.Contador,
        });
    }

    /// <summary>
    /// Returns the new counter order number, or 0 when no counter line matches the contact, item
    /// and launch. In the 0 case nothing is inserted.
    /// </summary>
    public int GravaPecaBalcao(ParamAtualizaItemPendenteModel model, LancamentoItemPendenteModel resultadoOfiPecaPendente)
    {
        int iLcNroNovoLancamento = 0;
        var sqlPecaBalcao = @"Select VAL_UNITARIO ValUnitario, ATENDE_BALCAO AtendeBalcao
                            from PEC_PECA_BALCAO
                        where EMPRESA       = :Empresa
                          and REVENDA       = :Revenda
                          and ATENDE_BALCAO = :Contato
                          and ITEM_ESTOQUE  = :CodigoItem
                          and ORDEM         = :NroLancamento";
        var balcao = base.DbContext.Obter<PecPecaBalcaoModel>(sqlPecaBalcao, new
        {
            model.Empresa,
            model.Revenda,
            resultadoOfiPecaPendente.Contato,
            model.CodigoItem,
            resultadoOfiPecaPendente.NroLancamento
        });

        if (balcao is not null)
        {
            // Holds unit price times the requested quantity, for example 12.50 × 4 = 50.00, and is
            // written to VAL_TOTAL below.
            var qtdAlocada = balcao.ValUnitario * model.Quantidade;
            // The next number is scoped to the counter contact. Existing orders 1, 2 and 5 give 6.
            // Because a line was just found, the maximum is not null.
            sqlPecaBalcao = @"select max(ORDEM)+1 ORDEM
                                  from PEC_PECA_BALCAO
                                 where EMPRESA       = :Empresa
                                   and REVENDA       = :Revenda
                                   and ATENDE_BALCAO = :AtendeBalcao ";
            var paramPecaBalcao = new
            {
                model.Empresa,
                model.Revenda,
                AtendeBalcao = balcao.AtendeBalcao
            };
            iLcNroNovoLancamento = base.DbContext.ObterScalar<int>(sqlPecaBalcao, paramPecaBalcao);

            // The new line starts with zero romaneio, committed and available quantities, and with
            // both flags set to 'N'.
            sqlPecaBalcao = @"INSERT INTO PEC_PECA_BALCAO (ORDEM, 
                                    QUANTIDADE, 
                                    VAL_TOTAL,
                                    QTDE_ROMANEIO,
                                    QTDE_COMPROMETIDA,
                                    QTDE_DISPONIVEL,
                                    COMPROMETIDO,
                                    ROMANEIO)
                                    VALUES ( :iLcNroNovoLancamento,
                                    :qtdPedida, 
                                    :dLcVlrTotal, 
                                    0,
                                    0,
                                    0,
                                    'N',
                                    'N');";
            var paramPecaBalcaoTempo = new
            {
                iLcNroNovoLancamento,
                qtdPedida = model.Quantidade,
                dLcVlrTotal = qtdAlocada
            };
            base.DbContext.Execute(sqlPecaBalcao, paramPecaBalcaoTempo);
        }

        return iLcNroNovoLancamento;
    }

    /// <summary>
    /// Serves a pending part for a contact. Workshop-origin contacts ('O') first update the
    /// request. Other open contacts receive counter handling. A finished contact ('F') only has its
    /// pending row closed.
    /// </summary>
    public void GravaPecaSolicitada(ParamAtualizaItemPendenteModel model, LancamentoItemPendenteModel resultadoOfiPecaPendente)
    {
        // The contact's situation and origin decide which of the three paths below runs.
        var sqlSituacao = @"Select SITUACAO Situacao, ORIGEM Origem from CAC_CONTATO
                        where EMPRESA = :Empresa
                          and REVENDA = :Revenda
                          and CONTATO = :Contato ";
        var situacao = base.DbContext.Obter<CacDetalheContatoModel>(sqlSituacao, new
        {
            model.Empresa,
            model.Revenda,
            resultadoOfiPecaPendente.Contato
        });
        var finalizado = situacao.Situacao == "F";

        if (situacao.Origem == "O")
        {
            // Applies four steps in order: request rows from 4 to 2, commitment and quoted
            // quantities on the dealership item, and the pending row from 5 to 7. Each amount is
            // the pending row's quantity rather than a separate allocation.
            if (!finalizado)
            {
                // O
                var sqlItensPecaSolicitada = @"update OFI_PECA_SOLICITADA
                        set SITUACAO = 2,
                            QTD_ALOCADA = QTD_ALOCADA + :QuantidadePc
                        where EMPRESA = :Empresa
                          and REVENDA = :Revenda
                          and CONTATO = :Contato
                          and ITEM_ESTOQUE = :CodigoItem
                          and SITUACAO = 4";
                base.DbContext.Execute(sqlItensPecaSolicitada, new
                {
                    model.Empresa,
                    model.Revenda,
                    resultadoOfiPecaPendente.Contato,
                    model.CodigoItem,
                    QuantidadePc = resultadoOfiPecaPendente.Quantidade
                });


                // The commitment fragment is included only when the flag is set, and it ends in a
                // comma so the QTD_ORCADA clause can follow.
                var updateItemRevenda = @"UPDATE PEC_ITEM_REVENDA SET ";
                if (model.ComprometeItemPendente)
                {
                    updateItemRevenda += " QTD_COMPROMETIDA = QTD_COMPROMETIDA - :QuantidadePc,";
                }

                updateItemRevenda += @"QTD_ORCADA = QTD_ORCADA + :QuantidadePc
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND ITEM_ESTOQUE = :CodigoItem ";
                base.DbContext.Execute(updateItemRevenda, new
                {
                    model.Empresa,
                    model.Revenda,
                    model.CodigoItem,
                    QuantidadePc = resultadoOfiPecaPendente.Quantidade
                });
                // These dates go through DataPSql, whereas the counter path below writes them with
                // DataHoraPSql.
                var sqlPecaPendente = $@"update OFI_PECA_PENDENTE
                            set DTA_ULT_ALT        = {DataPSql(DateTime.Now, BancoDeDados)},
                                DTA_CONCLUSAO      = {DataPSql(DateTime.Now, BancoDeDados)},
                                STATUS_PROVIDENCIA = 7
                            where EMPRESA             = :Empresa
                              and REVENDA             = :Revenda
                              and ITEM_ESTOQUE        = :CodigoItem
                              and CONTATO             = :Contato
                              and CONTADOR            = :Contador
                              and STATUS_PROVIDENCIA  = 5";
                base.DbContext.Execute(sqlPecaPendente, new
                {
                    model.Empresa,
                    model.Revenda,
                    model.CodigoItem,
                    resultadoOfiPecaPendente.Contato,
                    resultadoOfiPecaPendente.Contador
                });
            }
            else
            {
                // O - F
                UpdatePecaPendente(model, resultadoOfiPecaPendente);
            }
        }

        // The workshop branch above handles workshop-origin contacts on its own. Only other
        // contacts run the counter steps below.
        else if (!finalizado)
        {
            // A positive quantity beyond the 0.005 tolerance opens a new counter line and a new
            // pending row with status 3. If GravaPecaBalcao found no line, the returned 0 is
            // stored as the launch number.
            if (CompareValue(model.Quantidade, 0, 0.005) == 1)
            {
                var iLcNroNovoLancamento = GravaPecaBalcao(model, resultadoOfiPecaPendente);
                // Takes the next CONTADOR for this contact and item, so a new pending row follows
                // the highest existing one, for example 4 after 3.
                var sqlContadorPec = @"select max(CONTADOR)+1 CONTADOR
                        from OFI_PECA_PENDENTE
                        where EMPRESA      = :Empresa
                          and REVENDA      = :Revenda
                          and CONTATO      = :Contato
                          and ITEM_ESTOQUE = :CodigoItem ";
                var itempedido = base.DbContext.ObterScalar<int>(sqlContadorPec, new
                {
                    model.Empresa,
                    model.Revenda,
                    resultadoOfiPecaPendente.Contato,
                    model.CodigoItem
                });
                var sqlInsertPec = $@"INSERT INTO OFI_PECA_PENDENTE (CONTADOR, 
                                    QUANTIDADE, 
                                    NRO_LANCAMENTO,
                                    STATUS_PROVIDENCIA,
                                    DTA_INCLUSAO,
                                    DTA_ULT_ALT)
                                    VALUES (:Contador,
                                    :qtdPedida, 
                                    :iLcNroNovoLancamento, 
                                    3,
                                    {DataHoraPSql(DateTime.Now, BancoDeDados)},
                                    {DataHoraPSql(DateTime.Now, BancoDeDados)});";
                base.DbContext.Execute(sqlInsertPec, new
                {
                    Contador = itempedido,
                    qtdPedida = model.Quantidade,
                    iLcNroNovoLancamento = iLcNroNovoLancamento
                });
            }

            // A negative quantity zeroes the pending quantity on the caller's object. From here
            // on, every update adds or subtracts 0, and the pending row's QUANTIDADE is set to 0.
            if (CompareValue(model.Quantidade, 0, 0.005) < 0)
            {
                resultadoOfiPecaPendente.Quantidade = 0;
            }

            if (model.ComprometeItemPendente)
            {
                var sqlUpdateRevenda = @"UPDATE PEC_ITEM_REVENDA
                        SET QTD_COMPROMETIDA = QTD_COMPROMETIDA - :QuantidadePc
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND ITEM_ESTOQUE = :CodigoItem ";
                base.DbContext.Execute(sqlUpdateRevenda, new
                {
                    model.Empresa,
                    model.Revenda,
                    model.CodigoItem,
                    QuantidadePc = resultadoOfiPecaPendente.Quantidade
                });
            }

            // SQL evaluates every right-hand side against the row's values before the update. With
            // QTDE_COMPROMETIDA 2 and a pending quantity of 3, both QUANTIDADE and
            // QTDE_COMPROMETIDA end at 5.
            var sqlPecaBalcao = @"Update PEC_PECA_BALCAO
                        set COMPROMETIDO      = 'S',
                            QUANTIDADE        = QTDE_COMPROMETIDA + :QuantidadePc,
                            QTDE_COMPROMETIDA = QTDE_COMPROMETIDA + :QuantidadePc
                        where EMPRESA       = :Empresa
                          and REVENDA       = :Revenda
                          and ATENDE_BALCAO = :Contato
                          and ITEM_ESTOQUE  = :CodigoItem
                          and ORDEM         = :NroLancamento ";
            base.DbContext.Execute(sqlPecaBalcao, new
            {
                model.Empresa,
                model.Revenda,
                resultadoOfiPecaPendente.Contato,
                model.CodigoItem,
                resultadoOfiPecaPendente.NroLancamento,
                QuantidadePc = resultadoOfiPecaPendente.Quantidade,
            });

            // The value returned by MovimentaItem is used below as the available quantity.
            var movimento = new MovimentaItemModulo()
                .MovimentaItem(model.Empresa, model.Revenda, model.CodigoItem, "DISPONIVEL", "BALCAO", 0, DateTime.Now);

            // Assumes the text form uses '.' for thousands and ',' for decimals. Example:
            // "1.234,50" loses the dot and becomes "1234.50".
            string qtdeDisponivel = movimento.ToString().Replace(".", "").Replace(",", ".");

            // Must run after the previous update, because VAL_TOTAL is recomputed from the
            // QUANTIDADE just set.
            sqlPecaBalcao = @"Update PEC_PECA_BALCAO
                        set QTDE_DISPONIVEL = :qtdeDisponivel,
                            VAL_TOTAL = VAL_UNITARIO * QUANTIDADE
                        where EMPRESA       = :Empresa
                          and REVENDA       = :Revenda
                          and ATENDE_BALCAO = :Contato
                          and ITEM_ESTOQUE  = :CodigoItem
                          and ORDEM         = :NroLancamento ";
            base.DbContext.Execute(sqlPecaBalcao, new
            {
                qtdeDisponivel,
                model.Empresa,
                model.Revenda,
                resultadoOfiPecaPendente.Contato,
                model.CodigoItem,
                resultadoOfiPecaPendente.NroLancamento
            });

            // Unlike the workshop path, this update has no status 5 filter. The row is closed to 7
            // whatever its status, and its quantity is overwritten with the pending value.
            var sqlPecaPendente = $@"Update OFI_PECA_PENDENTE
                        set DTA_ULT_ALT        = {DataHoraPSql(DateTime.Now, BancoDeDados)},
                            DTA_CONCLUSAO      = {DataHoraPSql(DateTime.Now, BancoDeDados)},
                            STATUS_PROVIDENCIA = 7,
                            QUANTIDADE         = :QuantidadePc
                        where EMPRESA      = :Empresa
                          and REVENDA      = :Revenda
                          and CONTATO      = :Contato
                          and ITEM_ESTOQUE = :CodigoItem
                          and CONTADOR     = :Contador ";
            base.DbContext.Execute(sqlPecaPendente, new
            {
                model.Empresa,
                model.Revenda,
                resultadoOfiPecaPendente.Contato,
                model.CodigoItem,
                resultadoOfiPecaPendente.Contador,
                QuantidadePc = resultadoOfiPecaPendente.Quantidade
            });

            // The negotiated quantity grows by the pending quantity on every open counter-contact
            // call.
            var sqlUpdateItemRevenda = @"UPDATE PEC_ITEM_REVENDA
                        SET QTD_NEGOCIACAO = QTD_NEGOCIACAO + :QuantidadePc
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND ITEM_ESTOQUE = :CodigoItem ";
            base.DbContext.Execute(sqlUpdateItemRevenda, new
            {
                model.Empresa,
                model.Revenda,
                model.CodigoItem,
                QuantidadePc = resultadoOfiPecaPendente.Quantidade
            });
        }
        else
        {
            UpdatePecaPendente(model, resultadoOfiPecaPendente);
        }
    }
}
