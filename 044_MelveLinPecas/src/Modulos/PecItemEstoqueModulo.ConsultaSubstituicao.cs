/*
 * Updates and reads parts-stock data through SQL run on DbContext. AtualizaItemPendente finds a
 * pending-part row for an order item and stops early in some cases: when no row is found, or when
 * the brand matches "TOYO" and the attendance has a future booking. Otherwise it hands off to
 * GravaPecaSolicitadaOs or GravaPecaSolicitada, and for the "CUMI" partner it also runs
 * GravaCummins. GravaCummins recomputes the backorder in one of two partner order tables and
 * shifts negotiated and committed quantities in PEC_ITEM_REVENDA. Smaller methods set item
 * situation and GTIN codes and read tax rates, related items and selected items.
 * ConsultaSubstituicao checks its filter and loads an item with its store data and demand history.
 * ValidaSubstituicaoPecas checks a substitution and asks for confirmation by throwing an exception
 * that carries a yes/no dialog, so the caller must resend the request with the answer filled in.
 */
using MelveLin.DTO.Enum;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.GestaoMateriaisConsumo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Financeiro.Modulos;
using Dapper;
using MelveLin.Fabrica.Drabetix;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Fabrica.Renault;
using System.Linq;
using MelveLin.Infra.Enum;
using MelveLin.Fabrica.Ford;
using MelveLin.Fabrica.Citroen;
using MelveLin.Fabrica.Tordavik;
using MelveLin.Fabrica.VW;
using MelveLin.CRM;
using MelveLin.CRM.Modulos;
using MelveLin.GestaoMateriaisConsumo.Modulos;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Oficina.Modulos;
using System.Collections.Concurrent;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        #region AtualizaItemPendente
        /// <summary>
        /// Moves a quantity off the partner backorder and onto committed stock. It reads the
        /// attendance's two order numbers for the pending row's contact, picks a table, rewrites
        /// that order line's backorder and selection, adjusts PEC_ITEM_REVENDA, and deletes counter
        /// rows. If the attendance is not found, or neither order number is filled, nothing is
        /// changed.
        /// </summary>
        public void GravaCummins(ParamAtualizaItemPendenteModel model, LancamentoItemPendenteModel resultadoOfiPecaPendente)
        {
            // Both stay blank unless the attendance has an order number; a blank table name skips
            // every update below.
            string Tabela = "";
            string Pedido = "";
            string sqlCumpas = @"
                    select PEDIDO_PARTNET PedidoPartnet, PEDIDO_CUMPAS PedidoCumpas
                    from OFI_ATENDIMENTO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda
                    and CONTATO = :Contato ";
            var atendimento = DbContext.Obter<OfiAtendimento>(sqlCumpas, new
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Contato = resultadoOfiPecaPendente.Contato
            });
            if (atendimento != null)
            {
                // When both order numbers are filled, PedidoPartnet wins and CUM_PARTNET is used.
                if (!string.IsNullOrEmpty(atendimento.PedidoPartnet))
                {
                    Tabela = "CUM_PARTNET";
                    Pedido = atendimento.PedidoPartnet;
                }
                else if (!string.IsNullOrEmpty(atendimento.PedidoCumpas))
                {
                    Tabela = "CUM_CUMPAS_PEDIDO_ITENS";
                    Pedido = atendimento.PedidoCumpas;
                }
                if (Tabela != "")
                {
                    var parametrosPedidoCummins = new
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        CodigoItem = model.CodigoItem,
                        PedidoCummins = Pedido
                    };
                    // A table name cannot be a bind parameter, so it is spliced into the text;
                    // only the two literal names chosen above can reach it.
                    sqlCumpas = $@"
                        select QUANTIDADE_BO 
                        from {Tabela}
                        where EMPRESA = :Empresa
                        and REVENDA = :Revenda
                        and PEDIDO = :PedidoCummins
                        and ITEM_ESTOQUE_CUMMINS = :CodigoItem ";
                    // GetValueOrDefault turns a missing row or null backorder into 0, so the new
                    // balance is zero or negative and the else branch below runs.
                    var quantidadeBO = DbContext.ObterScalar<int?>(sqlCumpas, parametrosPedidoCummins);
                    var quantidadeBOtmp = quantidadeBO.GetValueOrDefault();
                    // New backorder balance. Example: backorder 10, quantity 4 gives 6; quantity
                    // 12 gives -2.
                    var qtdBoNova = quantidadeBOtmp - model.Quantidade;
                    // The outgoing-note and romaneio fields are cleared in both branches; only the
                    // quantity columns differ.
                    sqlCumpas = @"
                            update " + Tabela + @"
                            set NUMERO_NOTA_SAIDA    = null,
                                SERIE_NOTA_SAIDA     = null,
                                TIPO_TRANSACAO_SAIDA = null,
                                CONTADOR_SAIDA       = null,
                                ORDEM_NOTA_SAIDA     = null,
                                ROMANEIO_AUTO_GERADO = null,
                                CONTATO_ROMANEIO     = null,
                                ROMANEIO             = null";
                    // With backorder 10 and quantity 4, the line keeps 6 in backorder with
                    // situation 'B', and selection grows by 4 minus QTD_ATENDIDA. With quantity
                    // 12, the backorder drops to 0 with situation 'S', and selection grows only by
                    // the old backorder of 10, so no more is selected than was owed.
                    if (qtdBoNova > 0)
                    {
                        // The quantities are written into the statement as literals, not bound, so
                        // their text comes from the C# value's formatting.
                        sqlCumpas += $@"
                            , QTD_SELECAO = QTD_SELECAO + {model.Quantidade} - QTD_ATENDIDA 
                            , QUANTIDADE_BO = {qtdBoNova}
                            , SITUACAO_ITEM = 'B'
                            ";
                    }
                    else
                    {
                        sqlCumpas += $@"
                            , QTD_SELECAO = QTD_SELECAO + {quantidadeBOtmp} - QTD_ATENDIDA 
                            , QUANTIDADE_BO = 0
                            , SITUACAO_ITEM = 'S'
                            ";
                    }
                    sqlCumpas += @"
                            where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and PEDIDO = :PedidoCummins
                            and ITEM_ESTOQUE_CUMMINS = :CodigoItem ";
                    DbContext.Execute(sqlCumpas, parametrosPedidoCummins);
                    // Second pass that floors selection at zero when the subtraction of
                    // QTD_ATENDIDA above left it negative.
                    sqlCumpas = $@"
                            update {Tabela}
                            set QTD_SELECAO = 0
                            where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and PEDIDO = :PedidoCummins
                            and ITEM_ESTOQUE_CUMMINS = :CodigoItem
                            and QTD_SELECAO < 0";
                    DbContext.Execute(sqlCumpas, parametrosPedidoCummins);
                    // Binds the whole model, so :Quantidade and the keys come from its properties.
                    // Only rows with a positive negotiated quantity are reduced.
                    sqlCumpas = @"
                            UPDATE PEC_ITEM_REVENDA
                            SET QTD_NEGOCIACAO = QTD_NEGOCIACAO - :Quantidade
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND ITEM_ESTOQUE = :CodigoItem
                            and QTD_NEGOCIACAO > 0";
                    DbContext.Execute(sqlCumpas, model);
                    // Floors negotiated quantity at zero after the subtraction. Example: 3 - 5 =
                    // -2 becomes 0.
                    sqlCumpas = @"
                            update PEC_ITEM_REVENDA
                            set QTD_NEGOCIACAO = 0
                            where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and ITEM_ESTOQUE = :CodigoItem
                            and QTD_NEGOCIACAO < 0";
                    DbContext.Execute(sqlCumpas, model);
                    // The same quantity taken off backorder and negotiation is added to committed
                    // stock for the store.
                    sqlCumpas = @"
                            UPDATE PEC_ITEM_REVENDA
                            SET QTD_COMPROMETIDA = QTD_COMPROMETIDA + :Quantidade
                            WHERE EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND ITEM_ESTOQUE = :CodigoItem";
                    DbContext.Execute(sqlCumpas, model);
                    // The floor only changes rows where the sum above still left committed stock
                    // below zero.
                    sqlCumpas = @"
                            update PEC_ITEM_REVENDA
                            set QTD_COMPROMETIDA = 0
                            where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and ITEM_ESTOQUE = :CodigoItem
                            and QTD_COMPROMETIDA < 0";
                    DbContext.Execute(sqlCumpas, model);
                    // Removes counter-sale reservations of this item for the pending row's
                    // contact.
                    sqlCumpas = @"
                            delete from PEC_PECA_BALCAO
                            where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and ATENDE_BALCAO = :Contato
                            and ITEM_ESTOQUE = :CodigoItem ";
                    DbContext.Execute(sqlCumpas, new
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Contato = resultadoOfiPecaPendente.Contato,
                        CodigoItem = model.CodigoItem
                    });
                    // Checks whether the order item still has a linked pending row in status 0, 2,
                    // 3 or 5, using the model's Pedido rather than the partner order.
                    sqlCumpas = @"
                            select PP.ITEM_ESTOQUE,
                                   IP.QTDE_PEDIDA,
                                   PP.QUANTIDADE
                            from PEC_ITEM_PEDIDO IP, OFI_PECA_PENDENTE PP
                            where IP.EMPRESA = :Empresa
                            and IP.REVENDA = :Revenda
                            and IP.PEDIDO = :Pedido
                            and IP.ITEM_ESTOQUE = :CodigoItem
                            and PP.EMPRESA = IP.EMPRESA
                            and PP.REVENDA = IP.REVENDA
                            and PP.PEDIDO = IP.PEDIDO
                            and PP.ITEM_ESTOQUE = IP.ITEM_ESTOQUE
                            and PP.STATUS_PROVIDENCIA IN ('0','2','3', '5') ";
                    var pedido = DbContext.Obter<PecItemPedidoPecaPendenteResult>(sqlCumpas, model);
                    // When no such row comes back, the attendance for the contact has its
                    // situation set to 9.
                    if (pedido == null)
                    {
                        sqlCumpas = @"
                            update OFI_ATENDIMENTO
                            set SITUACAO = 9
                            where EMPRESA = :Empresa
                            and REVENDA = :Revenda
                            and CONTATO = :Contato ";
                        DbContext.Execute(sqlCumpas, new
                        {
                            Empresa = model.Empresa,
                            Revenda = model.Revenda,
                            Contato = resultadoOfiPecaPendente.Contato
                        });
                    }
                }

            }
        }

        /// <summary>
        /// Returns false when no pending row in status 5 or 6 matches the order and item, or when
        /// the TOYO rule stops it. Otherwise it dispatches and returns true, even if the OS branch
        /// did nothing.
        /// </summary>
        public bool AtualizaItemPendente(ParamAtualizaItemPendenteModel model)
        {

            // Fixed value passed only to GravaPecaSolicitadaOs.
            var sincronizaModulo = 1;
            // The brand code read here decides both the TOYO and the CUMI branches below.
            var parceiro = GerMarcaModulo.ObterMarca(model.Empresa, model.Revenda);
            var bancoDeDados = BancoDeDados;
            string sql = @"
                select CONTATO Contato,
                       NRO_OS NroOS,
                       CONTADOR Contador,
                       NRO_SOLICITACAO NroSolicitacao,
                       NRO_LANCAMENTO NroLancamento,
                       STATUS_PROVIDENCIA StatusProvidencia,
                       QUANTIDADE Quantidade
                  from OFI_PECA_PENDENTE
                 where EMPRESA = :Empresa
                   and REVENDA = :Revenda
                   and PEDIDO = :Pedido
                   and ITEM_ESTOQUE = :CodigoItem
                   and STATUS_PROVIDENCIA in (5, 6)";
            var resultadoOfiPecaPendente = DbContext.Obter<LancamentoItemPendenteModel>(sql, model);
            var quantidadeMenor = 0;
            if (resultadoOfiPecaPendente != null)
            {
                // Smaller of the pending and requested quantities. Example: pending 5 and request
                // 3 give 3; pending 2 and request 3 give 2. The request is cast to int, dropping
                // any fraction.
                quantidadeMenor = resultadoOfiPecaPendente.Quantidade > model.Quantidade ? (int)model.Quantidade : resultadoOfiPecaPendente.Quantidade;
            }
            else
            {
                return false;
            }

            #region TOYO
            // Uses CNPMarcas.VerificaMarca to match the brand, whereas the CUMI branch compares
            // the code with ==.
            if (CNPMarcas.VerificaMarca(parceiro, "TOYO"))
            {
                // Applies only when the pending row carries OS number 0.
                if (resultadoOfiPecaPendente.NroOS == 0)
                {
                    // Looks for an attendance of origin 'O' booked after the current moment. If
                    // one exists, the method returns false and nothing is written.
                    sql = @"
                    select CONTATO
                      from OFI_ATENDIMENTO
                     where EMPRESA = :Empresa
                       and REVENDA = :Revenda
                       and CONTATO = :Contato
                       and ORIGEM = 'O'
                       and DTA_AGENDAMENTO is not null
                       and DTA_AGENDAMENTO > " + CNPUtils.DataPSql(DateTime.Now, bancoDeDados);
                    var lancamentoItemPendenteModel = DbContext.Obter<LancamentoItemPendenteModel>(sql, new
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Contato = resultadoOfiPecaPendente.Contato
                    });
                    if (lancamentoItemPendenteModel != null && lancamentoItemPendenteModel.Contato > 0)
                    {
                        return false;
                    }
                }
            }
            #endregion TOYO

            // With an OS number, the OS situation is checked first. Without one, the plain request
            // path runs instead.
            if (resultadoOfiPecaPendente.NroOS != null)
            {
                sql = @"Select SITUACAO_OS from OFI_ORDEM_SERVICO 
                    where EMPRESA = :Empresa
                    and REVENDA = :Revenda
                    and NRO_OS  = :NroOS ";
                // Only an OS situation above 1 triggers GravaPecaSolicitadaOs. A lower value skips
                // it, but the CUMI step and the true return still happen.
                if (DbContext.ObterScalar<int>(sql, new
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    NroOS = resultadoOfiPecaPendente.NroOS
                }) > 1)
                {
                    GravaPecaSolicitadaOs(model, resultadoOfiPecaPendente, quantidadeMenor, parceiro, sincronizaModulo);
                }
            }
            else
            {
                GravaPecaSolicitada(model, resultadoOfiPecaPendente);
            }

            #region CUMI
            // Exact string match on the brand code, separate from the TOYO check, so a brand can
            // run both branches.
            if (parceiro == "CUMI")
            {
                GravaCummins(model, resultadoOfiPecaPendente);
            }
            #endregion CUMI

            return true;
        }

        /// <summary>
        /// Marks one pending row concluded. When ComprometeItemPendente is set, it first releases
        /// committed stock equal to the pending row's quantity. It then moves the row from status 5
        /// to 8, stamping alteration and conclusion dates.
        /// </summary>
        private void UpdatePecaPendente(ParamAtualizaItemPendenteModel model, LancamentoItemPendenteModel resultadoOfiPecaPendente)
        {
            string sql;
            string bancoDeDados = BancoDeDados;
            if (model.ComprometeItemPendente)
            {
                sql = @"UPDATE PEC_ITEM_REVENDA SET 
                                    QTD_COMPROMETIDA = QTD_COMPROMETIDA - :QuantidadePc
                             WHERE EMPRESA = :Empresa   
                               AND REVENDA = :Revenda   
                               AND ITEM_ESTOQUE = :CodigoItem ";
                DbContext.Execute(sql, new
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    CodigoItem = model.CodigoItem,
                    QuantidadePc = resultadoOfiPecaPendente.Quantidade
                });
            }

            // The STATUS_PROVIDENCIA = 5 condition means a row already in another status, such as
            // 6, is left untouched. Contato plus Contador pin the single row.
            sql = $@"UPDATE OFI_PECA_PENDENTE 
                                    SET 
                                        DTA_ULT_ALT = {CNPUtils.DataPSql(DateTime.Now, bancoDeDados)}, 
                                        DTA_CONCLUSAO = {CNPUtils.DataPSql(DateTime.Now, bancoDeDados)}, 
                                        STATUS_PROVIDENCIA = 8 
                                    WHERE 
                                        EMPRESA = :Empresa AND 
                                        REVENDA = :Revenda AND 
                                        ITEM_ESTOQUE = :CodigoItem AND 
                                        CONTATO = :Contato AND 
                                        CONTADOR = :Contador AND 
                                        STATUS_PROVIDENCIA = 5";
            DbContext.Execute(sql, new
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                CodigoItem = model.CodigoItem,
                Contato = resultadoOfiPecaPendente.Contato,
                Contador = resultadoOfiPecaPendente.Contador
            });
        }

        #endregion AtualizaItemPendente

        #region AlteraSituacaoItemEstoque

        /// <summary>
        /// Sets the situation at company level, so every store sees it. A null situacao is bound as
        /// a database null and clears the column.
        /// </summary>
        public void AlteraSituacaoItemEstoque(int empresa, int itemEstoque, char? situacao)
        {
            string sql = @"UPDATE PEC_ITEM_ESTOQUE SET SITUACAO = :situacao
                                WHERE EMPRESA = :empresa AND ITEM_ESTOQUE = :itemEstoque ";
            DbContext.Execute(sql, new
            {
                empresa,
                itemEstoque,
                situacao
            });
        }

        #endregion AlteraSituacaoItemEstoque

        /// <summary>
        /// Both GTIN codes are written together; passing null for one clears it.
        /// </summary>
        public void AtualizaGTINItemEstoque(int empresa, int itemEstoque, string codEanGTIN, string codEanTribGTIN)
        {
            string sql = @"UPDATE PEC_ITEM_ESTOQUE SET COD_EAN_GTIN = :codEanGTIN, COD_EAN_TRIB_GTIN = :codEanTribGTIN
                                WHERE EMPRESA = :empresa AND ITEM_ESTOQUE = :itemEstoque ";
            DbContext.Execute(sql, new
            {
                empresa,
                itemEstoque,
                codEanGTIN,
                codEanTribGTIN
            });
        }

        /// <summary>
        /// Looks up by the public item code rather than the internal id. COALESCE returns 0 for
        /// missing import-tax or IPI rates, so callers get 0 instead of nulls.
        /// </summary>
        public RetornaImpostoModel RetornaImposto(int empresa, string itemEstoquePub)
        {
            string sql = @"Select coalesce(IMPOSTO_IMPORTACAO,0) ImpostoImportacao, 
                            coalesce(ALIQUOTA_IPI,0) AliquotaIpi  
                      from  PEC_ITEM_ESTOQUE
                      where EMPRESA = :empresa
                      and   ITEM_ESTOQUE_PUB = :itemEstoquePub ";
            return DbContext.Obter<RetornaImpostoModel>(sql, new { empresa, itemEstoquePub });
        }


        /// <summary>
        /// The given id is matched against ITEM_PUBLICO in PEC_ITEM_RELACAO, and the tax and fiscal
        /// data come from the related internal item. The optional transaction lets the caller run
        /// this inside its own unit of work.
        /// </summary>
        public ConsultaItemRIModel ObterItemRI(int empresa, int itemEstoque, IDbTransaction transaction = null)
        {
            string sql = @"   Select PIR.ITEM_ESTOQUE ItemEstoque,      
                              PIR.ITEM_PUBLICO ItemPublico,       
                             PIE.CODIGO_TRIBUTACAO_E CodigoTributacaoE, 
                              PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                
                              PIE.ITEM_DE_FABRICA ItemDeFabrica, 
                              PIE.POSICAO_FISCAL PosicaoFiscal 
                        from PEC_ITEM_RELACAO PIR, 
                             PEC_ITEM_ESTOQUE PIE
                            where PIR.EMPRESA = :empresa
                        AND   PIR.ITEM_PUBLICO = :itemEstoque
                        AND   PIE.EMPRESA = :empresa
                        AND   PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE";
            return DbContext.Obter<ConsultaItemRIModel>(sql, new
            {
                empresa,
                itemEstoque
            }, transaction);
        }

        public List<ResponseTabelaItensSelecionados> GetTabeladeItensSelecionados(int empresa, int revenda, string itens)
        {
            // GER_CODIGO_TRIBUTACAO contributes no columns. It acts only as a filter, so items
            // whose output tax code has no row for the company are left out. DISTINCT removes
            // repeated rows.
            string sql = @"SELECT distinct PIE.DES_ITEM_ESTOQUE DesItemEstoque, 
                PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                PIE.ITEM_ESTOQUE ItemEstoque, 
                PIE.PRECO_PUBLICO_ATUAL PrecoPubAtual, 
                PIE.CODIGO_TRIBUTACAO_S CodigoTributacaoS, 
                PIE.UNIDADE_MEDIDA UnidadeMedida, 
                PIR.ORDEM_TRANSACAO OrdemTransacao, 
                PIR.QTD_BOUTIQUE QtdBoutique, 
                PIR.QTD_NEGOCIACAO_BOUTIQUE QtdNegociacaoBoutique, 
                PIE.BASE_PIS BasePis, 
                PIE.BASE_COFINS BaseCofins, 
                PIE.POSICAO_FISCAL PosicaoFiscal
                FROM PEC_ITEM_ESTOQUE PIE, 
                GER_CODIGO_TRIBUTACAO GCT, 
                PEC_ITEM_REVENDA PIR 
                WHERE PIE.EMPRESA = :empresa
                AND PIE.ITEM_ESTOQUE_PUB in (:itens)
                AND PIR.EMPRESA = PIE.EMPRESA 
                AND PIR.REVENDA = :revenda
                AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE 
                AND GCT.EMPRESA = PIE.EMPRESA 
                AND GCT.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S ";

            return DbContext.ObterLista<ResponseTabelaItensSelecionados>(sql, new { empresa, revenda, itens });
        }

        /// <summary>
        /// Collects every missing-field message before throwing once with status 412. Example:
        /// company 0 and a blank maker code produce one header plus two lines.
        /// </summary>
        public ConsultaPecItemEstoqueSubstituicaoResponse ConsultaSubstituicao(ConsultaPecItemEstoqueSubstituicaoResquest filtro)
        {
            string msgErro = "";

            if (filtro.Empresa == 0)
            {
                msgErro += "\r\n" + " - Informe código da empresa.";
            }
            if (filtro.Revenda == 0)
            {
                msgErro += "\r\n" + " - Informe código da revenda.";
            }
            if (string.IsNullOrEmpty(filtro.CodigoFabricante))
            {
                msgErro += "\r\n" + " - Informe o código do fabricante.";
            }
            if (!string.IsNullOrEmpty(msgErro))
            {
                msgErro = "Preencha os campos abaixo para realizar a pesquisa: " + msgErro;
                throw new BeltaroException(msgErro, null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            // The LEFT JOINs keep the item even when its group, category or tax-code rows are
            // missing; those descriptions then come back empty.
            string sql = @"SELECT 
                         PIE.EMPRESA Empresa,
                         PIE.ITEM_ESTOQUE ItemEstoque,
                         PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                         PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                         PIE.DTA_DO_CADASTRO DtaDoCadastro,
                         PIE.POSICAO_FISCAL PosicaoFiscal,
                         PG.DES_GRUPO DesGrupo,
                         PC.DES_CATEGORIA DesCategoria,
                         PIE.CODIGO_TRIBUTACAO_S CodigoTributacaoS,
                         CTS.DES_CODIGO_TRIBUTACAO DesCodigoTributacaoS,
                         PIE.CODIGO_TRIBUTACAO_E CodigoTributacaoE,
                         CTE.DES_CODIGO_TRIBUTACAO DesCodigoTributacaoE,
                         PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                         PIE.PRECO_ALTERNATIVO PrecoAlternativo,
                         PIE.PRECO_CUSTO PrecoCusto,
                         PIE.CODIGO_SPEEDER CodigoSpeeder,
                         PIE.ITEM_ESTOQUE_SUBSTITUTO ItemEstoqueSubstituto,
                         PIE.PRECO_GARANTIA PrecoGarantia
                         FROM PEC_ITEM_ESTOQUE PIE
                         LEFT JOIN PEC_GRUPO PG ON
                              (PG.MARCA = PIE.MARCA AND
                               PG.GRUPO = PIE.GRUPO) 
                         LEFT JOIN PEC_CATEGORIA PC ON 
                              (PC.EMPRESA = PIE.EMPRESA AND 
                               PC.CATEGORIA = PIE.CATEGORIA)
                         LEFT JOIN GER_CODIGO_TRIBUTACAO CTS ON
                              (CTS.EMPRESA = PIE.EMPRESA AND  
                               CTS.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_S)
                         LEFT JOIN GER_CODIGO_TRIBUTACAO CTE ON
                              (CTE.EMPRESA = PIE.EMPRESA AND  
                               CTE.CODIGO_TRIBUTACAO = PIE.CODIGO_TRIBUTACAO_E)
                         WHERE PIE.EMPRESA = :Empresa
                           AND PIE.ITEM_ESTOQUE_PUB = :CodigoFabricante";

            // Binds the whole filter, so :Empresa and :CodigoFabricante come from its properties.
            // Revenda is not used in this first query.
            var response = this.DbContext.Obter<ConsultaPecItemEstoqueSubstituicaoResponse>(sql, filtro);

            // An unknown maker code is reported as 412, like a validation failure.
            if (response == null)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", string.Empty, null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            sql = @"SELECT 
                           PIR.DEMANDA_BALCAO DemandaBalcao, 
                           PIR.DEMANDA_TELEMARK DemandaTelemark, 
                           PIR.DEMANDA_OFICINA DemandaOficina, 
                           PIR.DTA_PRIM_ENTRADA DtaPrimEntrada, 
                           PIR.DTA_ULT_ENTRADA DtaUltEntrada, 
                           PIR.DTA_ULT_COMPRA DtaUltCompra, 
                           PIR.DTA_SAIDA DtaSaida, 
                           PIR.QTD_CONTABIL QtdContabil, 
                           PIR.CLASS_ABC ClassAbc, 
                           PIR.CLASS_XYZ ClassXyz,
                           PIR.BASE_ICMS_RETIDO BaseIcmsRetido,
                           PIR.VAL_ICMS_RETIDO ValIcmsRetido,
                           PIR.ITEM_ESTOQUE ItemEstoque
                         FROM  PEC_ITEM_REVENDA PIR 
                         WHERE PIR.EMPRESA = :Empresa  
                           AND PIR.REVENDA = :Revenda  
                           AND PIR.ITEM_ESTOQUE = :ItemEstoque";
            // Uses the ItemEstoque found above, so the store query depends on the first query
            // succeeding.
            response.InformacaoItemRevenda = this.DbContext.ObterLista<InfoItemRevenda>(sql, new { filtro.Empresa, filtro.Revenda, response.ItemEstoque }, null, true);

            // Monthly demand history for the store, newest month first.
            sql = @"SELECT 
                           PDH.ANO Ano, 
                           PDH.MES Mes, 
                           PDH.DEMANDABALCAO DemandaBalcao,
						   PDH.DEMANDAOFICINA Demandaoficina,
						   PDH.DEMANDATELEMARK Demandatelemark,
						   PDH.OCORRENCIAVENDAS Ocorrenciavendas,
                           PDH.TAXA_ESGOTAMENTO TaxaEsgotamento,
                           PDH.CLASS_ABC ClassAbc,
                           PDH.CLASS_XYZ ClassXyz
                           FROM  PEC_DEMANDA_HISTORICA PDH
                           WHERE PDH.EMPRESA = :Empresa 
                             AND PDH.REVENDA = :Revenda 
                             AND PDH.ITEM_ESTOQUE = :ItemEstoque 
                             ORDER BY PDH.ANO DESC, PDH.MES DESC";
            response.DemandaHistorica = this.DbContext.ObterLista<ItemDemandasHistorica>(sql, new { filtro.Empresa, filtro.Revenda, response.ItemEstoque }, null, true);

            return response;
        }

        /// <summary>
        /// Checks a substitution request in a fixed order and returns true only when no check
        /// throws. BloqueiaRelPecas runs first, before any null check. A tax-code mismatch or a
        /// chain of substitutes is answered with a 208 exception carrying a yes/no dialog. The
        /// caller resends with PerguntaConfirmaSubstituicaoClassificacaoFiscalDiferente filled in:
        /// "N" cancels with 412, and any other non-blank value lets the check pass.
        /// </summary>
        public bool ValidaSubstituicaoPecas(RealizaSubstituicaoPecasRequest request)
        {
            BloqueiaRelPecas(request.Empresa, DateTime.Now, request.Revenda.ToString());

            if (request.ItemSubstituido == null)
            {
                throw new BeltaroException("Necessário informar Item a ser substituído.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            if (request.ItemSubstituto == null)
            {
                throw new BeltaroException("Necessário informar Item substituto.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            // Rejects an item that already has a substitute recorded.
            if (request.ItemSubstituido.ItemEstoqueSubstituto != null)
            {
                throw new BeltaroException($"Item {request.ItemSubstituido.ItemEstoqueSubstituto} já substituido por {request.ItemSubstituido.ItemEstoque}.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
            }

            // Compares only the output and input tax codes. Any difference triggers the question
            // unless an answer is already present.
            if (request.ItemSubstituido.CodigoTributacaoS != request.ItemSubstituto.CodigoTributacaoS ||
                request.ItemSubstituido.CodigoTributacaoE != request.ItemSubstituto.CodigoTributacaoE)
            {
                if (string.IsNullOrEmpty(request.PerguntaConfirmaSubstituicaoClassificacaoFiscalDiferente))
                {
                    var msg = "Código de Tributação ou Classificação Fiscal do item substituto é diferente do substituído. Confirma Substituição ?";
                    var diag = ConfiguracoesComunsDeDialogo.PerguntaSimNao(msg, null, null, null, null);
                    throw new BeltaroException(OP_CONF, "", null, (int)System.Net.HttpStatusCode.AlreadyReported, "", diag);
                }
                else if (request.PerguntaConfirmaSubstituicaoClassificacaoFiscalDiferente == "N")
                {
                    throw new BeltaroException("Substituição cancelada.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
                }
            }


            // This applies when the substitute item has itself already been substituted by
            // another part.
            if (request.ItemSubstituto.ItemEstoqueSubstituto != null)
            {
                // Looks up the public code of the substitute's own substitute. A null result skips
                // the question and the substitution goes ahead as requested.
                var itemEstoquePubNaoSubstituido = ObterItemEstoquePub(request.ItemSubstituto.Empresa, (int)request.ItemSubstituto.ItemEstoqueSubstituto);
                if (itemEstoquePubNaoSubstituido != null)
                {
                    if (string.IsNullOrEmpty(request.PerguntaConfirmaSubstituicaoClassificacaoFiscalDiferente))
                    {
                        var msg = $"Item {request.ItemSubstituto.ItemEstoquePub} já substituido por {itemEstoquePubNaoSubstituido}." +
                        "\r\n" + $"Deseja substituir o item [ {request.ItemSubstituido.ItemEstoquePub} ] pelo item [ {itemEstoquePubNaoSubstituido} ]?";
                        var diag = ConfiguracoesComunsDeDialogo.PerguntaSimNao(msg, null, null, null, null);
                        throw new BeltaroException(OP_CONF, "", null, (int)System.Net.HttpStatusCode.AlreadyReported, "", diag);
                    }
                    else if (request.PerguntaConfirmaSubstituicaoClassificacaoFiscalDiferente == "N")
                    {
                        throw new BeltaroException("Substituição cancelada.", null, (int)System.Net.HttpStatusCode.PreconditionFailed);
                    }
                }
            }

            // Reached only when every check passed or was confirmed by a non-"N" answer.
            return true;
        }
    }
}
