/*
 * Keeps a working list of selected parts in PEC_PECA_SELECAO, where each selection is one ORDEM
 * with a header row at ITEM 0 and one row per selected part at ITEM above 0. CriaRegistroBase
 * inserts the header, and the other methods then read the header's parameters, list or total the
 * part rows, check for duplicates and delete parts. Column lists, values and WHERE fragments that
 * differ by origin are spliced in from SelPecaPaiOrigemModulo.TestaOrigem. Business rules are
 * reported by throwing BeltaroException, with a status code and sometimes a yes/no dialog asking
 * the user to confirm. Methods that take a DbTransaction pass it to every statement they run, so a
 * caller can group them, as ExcluiTodosItemSelecionados does.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        /// <summary>
        /// Inserts the header row (ITEM 0) of a new selection and returns its ORDEM. The ORDEM is
        /// computed inside the INSERT as the table-wide MAX(ORDEM) plus one, without filtering by
        /// EMPRESA or REVENDA. An empty table gives COALESCE(NULL, 0) + 1 = 1, and a highest ORDEM
        /// of 41 gives 42.
        /// </summary>
        private int CriaRegistroBase(
            SelPecaPaiConfiguraOrigemModel dadosOrigem,
            DateTime? dataProcessamento,
            bool atendimentoSimulado,
            DbTransaction dbTransaction = null)
        {
            // The date literal is built once and used both in the INSERT and in the simulated
            // lookup below, so the DTA_EDICAO comparison matches exactly what was written. When no
            // processing date is given, the current time is used.
            var dataAtualizacao =
                CNPUtils.PreparaSqlGravaData(dataProcessamento ?? DateTime.Now);

            // The origin's field fragment sits between ITEM and DTA_EDICAO with no comma of its
            // own, so for the statement to parse it and its values fragment must each be empty or
            // end with a separating comma, and they must list the same number of entries.
            var sql =
                $@"INSERT INTO PEC_PECA_SELECAO (
                            EMPRESA, 
                            REVENDA, 
                            ORIGEM, 
                            USUARIO, 
                            ORDEM, 
                            ITEM,
                            {SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).CamposReferencia}
                            DTA_EDICAO
                        ) 
                        VALUES (
                            {dadosOrigem.parametrosSelecao.Empresa},
                            {dadosOrigem.parametrosSelecao.Revenda},
                            {dadosOrigem.configuracaoOrigem.CodigoOrigem},
                            {dadosOrigem.configuracaoOrigem.Usuario},
                            (SELECT COALESCE(MAX(ORDEM),0) FROM PEC_PECA_SELECAO) + 1,
                            0,
                            {SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).ValoresParaCamposReferencia(dadosOrigem.parametrosSelecao)}
                            {dataAtualizacao}
                        )";

            // Runs on the caller's transaction, so the SELECT below can see the uncommitted header
            // row.
            DbContext.Execute(sql, null, dbTransaction);

            // A simulated service finds the new row by user and the exact DTA_EDICAO just written.
            // Otherwise the origin's own reference condition is used, through
            // ObterSQLOrdemSelecaoPorOrigem.
            if (atendimentoSimulado)
            {
                sql = $@"SELECT ORDEM 
                FROM PEC_PECA_SELECAO 
                WHERE 
                    EMPRESA = {dadosOrigem.parametrosSelecao.Empresa}
                    AND REVENDA = {dadosOrigem.parametrosSelecao.Revenda}
                    AND ORIGEM = {dadosOrigem.configuracaoOrigem.CodigoOrigem}
                    AND USUARIO = {dadosOrigem.configuracaoOrigem.Usuario}
                    AND DTA_EDICAO = {dataAtualizacao} ";
            }
            else
            {
                sql = ObterSQLOrdemSelecaoPorOrigem(dadosOrigem);
            }

            // The scalar read from the chosen query becomes the ORDEM that the caller receives.
            return DbContext.ExecuteScalar<int>(sql, null, dbTransaction);
        }

        /// <summary>
        /// Returns SQL that looks up a selection's ORDEM by company, branch and origin code,
        /// narrowed by the WHERE fragment that the origin builds from the selection parameters.
        /// </summary>
        private string ObterSQLOrdemSelecaoPorOrigem(SelPecaPaiConfiguraOrigemModel dadosOrigem)
        {
            var sql = $@"SELECT ORDEM 
                FROM PEC_PECA_SELECAO 
                WHERE 
                    EMPRESA = {dadosOrigem.parametrosSelecao.Empresa}
                    AND REVENDA = {dadosOrigem.parametrosSelecao.Revenda}
                    AND ORIGEM = {dadosOrigem.configuracaoOrigem.CodigoOrigem}
                    {SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).CondicaoParaRegistroDeSelecao(dadosOrigem.parametrosSelecao)}";
            return sql;
        }

        /// <summary>
        /// Runs the SQL the caller supplies unchanged and maps each row onto
        /// SelPecaPaiDadosOrigemParaSelecao.
        /// </summary>
        private List<SelPecaPaiDadosOrigemParaSelecao> CarregaDadosSelecionados(
            string sql, DbTransaction dbTransaction = null)
        {
            return DbContext.ObterLista<SelPecaPaiDadosOrigemParaSelecao>(sql, null, dbTransaction);
        }

        /// <summary>
        /// Returns a message when the open selection is blocked, or "" otherwise. Blocked by the
        /// same user adds " - Em outra seção" and transfers nothing. Blocked by another user with
        /// trocaUsuario set moves the selection to the current user but still returns the message.
        /// Not blocked, owned by another user and trocaUsuario set moves it silently. A null
        /// selection returns "".
        /// </summary>
        private string VerificaBloqueioParaEdicaoSimultanea(
            SelPecaPaiDadosSelecaoEmAberto selecaoAberta, IdentificadorBaseAtendimentoModel configuracaoOrigem, bool trocaUsuario, DbTransaction dbTransaction = null)
        {
            if (selecaoAberta != null && selecaoAberta.Bloqueado == "S")
            {
                // Only the date part of the last edit is shown, formatted with the current
                // culture's short date pattern.
                var msg = $"Seleção de peças para {configuracaoOrigem.IdentificadorOrigem} está bloqueada por {selecaoAberta.Nome} desde {selecaoAberta.DataUltimaEdicao.ToShortDateString()}";
                if (selecaoAberta.CodigoUsuario == configuracaoOrigem.Usuario)
                {
                    msg += " - Em outra seção";
                }
                else if (trocaUsuario)
                {
                    TrocaUsuarioSelecao(
                        selecaoAberta.Ordem,
                        configuracaoOrigem.Empresa,
                        configuracaoOrigem.Revenda,
                        configuracaoOrigem.CodigoOrigem,
                        configuracaoOrigem.Usuario, dbTransaction);
                }

                return msg;
            }

            // This second transfer covers a selection that is not blocked, so no message is
            // produced.
            if (selecaoAberta != null && selecaoAberta.CodigoUsuario != configuracaoOrigem.Usuario &&
                trocaUsuario)
            {
                TrocaUsuarioSelecao(
                    selecaoAberta.Ordem,
                    configuracaoOrigem.Empresa,
                    configuracaoOrigem.Revenda,
                    configuracaoOrigem.CodigoOrigem,
                    configuracaoOrigem.Usuario, dbTransaction);
            }

            return "";
        }

        /// <summary>
        /// Updates USUARIO with bind parameters on every row of the ORDEM, header and parts alike,
        /// because there is no ITEM filter.
        /// </summary>
        private void TrocaUsuarioSelecao(int ordem, int empresa, int revenda, int codigoOrigem, int usuario, DbTransaction dbTransaction = null)
        {
            const string sqlUpdate =
                @"UPDATE PEC_PECA_SELECAO SET USUARIO = :usuario
                WHERE 
                    EMPRESA = :empresa
                    AND REVENDA = :revenda
                    AND ORIGEM = :codigoOrigem
                    AND ORDEM = :ordem ";

            DbContext.Execute(sqlUpdate, new {
                usuario,
                empresa,
                revenda,
                codigoOrigem,
                ordem
            }, dbTransaction);
        }

        /// <summary>
        /// Finds an existing selection for the origin and returns its row with the highest ITEM,
        /// because of ORDER BY ITEM DESC. ContadorItem therefore carries the last item number in
        /// use. The INNER JOIN to GER_USUARIO leaves out rows whose USUARIO has no user record.
        /// </summary>
        internal SelPecaPaiDadosSelecaoEmAberto VerificaSeExisteSelecaoAbertaParaOrigem(
            SelPecaPaiConfiguraOrigemModel dadosOrigem, int? numeroOrdemSimulacao = null, DbTransaction dbTransaction = null)
        {
            // With a simulation order number the search is limited to that ORDEM. Without one, any
            // ORDEM that meets the origin's condition can be returned.
            var sqlOrdemSimulacao = numeroOrdemSimulacao.HasValue ? $" AND PPS.ORDEM = {numeroOrdemSimulacao.Value} " : "";
            var sql = $@"SELECT 
                        GU.NOME Nome, 
                        GU.USUARIO CodigoUsuario,
                        PPS.ITEM ContadorItem, 
                        PPS.ORDEM Ordem, 
                        PPS.BLOQUEADO Bloqueado, 
                        PPS.DTA_EDICAO DataUltimaEdicao
                    FROM PEC_PECA_SELECAO PPS
                        INNER JOIN GER_USUARIO GU 
                            ON GU.USUARIO = PPS.USUARIO
                    WHERE 
                        PPS.EMPRESA = {dadosOrigem.parametrosSelecao.Empresa}
                        AND PPS.REVENDA = {dadosOrigem.parametrosSelecao.Revenda} 
                        AND PPS.ORIGEM = {dadosOrigem.configuracaoOrigem.CodigoOrigem}
                        {SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem.configuracaoOrigem).CondicaoParaRegistroDeSelecao(dadosOrigem.parametrosSelecao)}
                        {sqlOrdemSimulacao}
                    ORDER BY PPS.ITEM DESC";

            var carregouSelecaoFinalizada = DbContext.Obter<SelPecaPaiDadosSelecaoEmAberto>(sql, dbTransaction: dbTransaction);
            return carregouSelecaoFinalizada;
        }

        /// <summary>
        /// Builds the base query for a selection's rows. It ends in an open WHERE clause with no
        /// ORDER BY, so callers append "AND ..." filters and their own ordering. Promotion
        /// discounts come from NORVINO_PROMO_PECA through a LEFT JOIN, so parts without a promotion
        /// record still appear, with null LPP columns.
        /// </summary>
        private string SqlConsultaPecasSelecionadas(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            int numeroDeOrdem)
        {
            string joinNORVINO_PROMO;

            // The join keys depend on the origin code. Codes 27 and 28 match on contact, request
            // number and NRO_LANCAMENTO_SOL equal to the item. Code 7 matches on origin, ORDEM_SEL
            // and SEQUENCIA equal to the item. Every other code matches on contact and LPP.ORDEM
            // equal to the item.
            switch (configuracaoOrigem.CodigoOrigem)
            {
                case 27:
                case 28:
                    joinNORVINO_PROMO =
                        "LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = PPS.EMPRESA AND LPP.REVENDA = PPS.REVENDA AND LPP.ITEM_ESTOQUE = PPS.ITEM_ESTOQUE AND LPP.CONTATO = PPS.CONTATO AND LPP.NRO_SOLICITACAO = PPS.NRO_SOLICITACAO AND LPP.NRO_LANCAMENTO_SOL = PPS.ITEM) ";
                    break;
                case 7:
                    joinNORVINO_PROMO =
                        " LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = PPS.EMPRESA AND LPP.REVENDA = PPS.REVENDA AND LPP.ITEM_ESTOQUE = PPS.ITEM_ESTOQUE AND LPP.ORIGEM = PPS.ORIGEM  AND LPP.ORDEM_SEL = PPS.ORDEM AND LPP.SEQUENCIA = PPS.ITEM) ";
                    break;
                default:
                    joinNORVINO_PROMO =
                        " LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = PPS.EMPRESA AND LPP.REVENDA = PPS.REVENDA AND LPP.ITEM_ESTOQUE = PPS.ITEM_ESTOQUE AND LPP.CONTATO = PPS.CONTATO AND LPP.ORDEM = PPS.ITEM) ";
                    break;
            }

            // Desconto adds the promotion discount to the normal one, with a null promotion value
            // counted as 0, so 10 plus null gives 10. IndTot is 'TRUE' only when INDTOT is 0, and
            // a null INDTOT counts as 1, giving 'FALSE'. KitEditavel is 'N' when there is no kit
            // or when the kit's PEC_KIT type is 'K', and 'S' otherwise, including a kit with no
            // PEC_KIT row.
            var sql = $@"SELECT
                            PPS.EMPRESA Empresa, 
                            PPS.REVENDA Revenda, 
                            PPS.ORIGEM Origem, 
                            PPS.ORDEM Ordem, 
                            PPS.ITEM ContadorItem,
                            PPS.ITEM_ESTOQUE ItemEstoque,
                            PPS.QUANTIDADE Quantidade,
                            PPS.ORDEM_COMPRA_CLIENTE OrdemCompraCliente,
                            PPS.COD_ITEM_PEDIDO_COMPRA CodigoItemPedidoCompra,
                            PPS.ITEM_ESTOQUE_PUB ItemEstoquePublico,
                            PPS.DES_ITEM_ESTOQUE DescricaoItemEstoque,
                            PPS.LOCACAO Localizacao,
                            PPS.ITEM_ESTOQUE_PUB_PAF ItemEstoquePaf,
                            PPS.VALOR_UNITARIO ValorUnitario,
                            (PPS.VALOR_DESCONTO + COALESCE(PPS.VALOR_DESCONTO_BELTARO_PROMO,0)) Desconto,
                            LPP.VAL_DESCONTO DescontoBeltaroPromo,
                            PPS.VALOR_TOTAL ValorTotal,
                            PPS.PCT_DESCONTO PercentualDesconto,
                            LPP.PER_DESCONTO PercentualDescontoBeltaroPromo,
                            PPS.QTD_DISPONIVEL QuantidadeDisponivel,
                            PPS.QTD_PERTENCE_TERCEIROS QuantidadePertenceTerceiros,
                            PPS.VALOR_IPI ValorIPI,
                            PPS.VALOR_ICMS ValorIcms,
                            PPS.VALOR_PIS_COFINS ValorPisCofins,
                            PPS.VALOR_ICMS_RETIDO ValorIcmsRetido,
                            PPS.VALOR_ICMS_COMO_DESCONTO ValorIcmsComoDesconto,
                            PPS.VALOR_RENTABILIDADE Rentabilidade,
                            PPS.LOTE_ECONOMICO LoteEconomico,
                            PPS.FORNECEDOR Fornecedor,
                            PPS.NRO_SOLICITACAO NroSolicitacao,
                            PPS.KIT,
                            CASE WHEN COALESCE(PPS.INDTOT, 1) = 0 THEN 'TRUE'
                                ELSE 'FALSE'
                            END AS IndTot,
                            CASE 
                              WHEN PPS.KIT IS NULL THEN 
                                'N'
                              WHEN COALESCE(PK.TIPO, '') = 'K' THEN 
                                'N'
                              ELSE 
                                'S' 
                            END KitEditavel,
                            PPS.APROVACAO
                        FROM PEC_PECA_SELECAO PPS
                   LEFT JOIN PEC_KIT PK ON (PK.EMPRESA = PPS.EMPRESA AND PK.KIT = PPS.KIT)
                   {joinNORVINO_PROMO}
                        WHERE
                            PPS.EMPRESA = {configuracaoOrigem.Empresa}
                            AND PPS.REVENDA = {configuracaoOrigem.Revenda}
                            AND PPS.ORIGEM = {configuracaoOrigem.CodigoOrigem}
                            AND PPS.ORDEM = {numeroDeOrdem}
                ";
            return sql;
        }

        /// <summary>
        /// Lists the part rows of a selection. The origin's permission check runs only when
        /// TestaSePermiteSimulacaoDeItens returns zero or less, and the editing check runs before
        /// the query.
        /// </summary>
        public List<SelPecaPaiSelectionModel> ListaPecasSelecionadas(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            int numeroDeOrdem, DbTransaction transaction = null)
        {
            try
            {
                var origem = SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem);
                if (origem.TestaSePermiteSimulacaoDeItens() <= 0)
                {
                    origem.VerificaSePermiteSelecaoDeItens(true);
                }
                VerificaQueSelecaoJaFoiCriadaEQueUsuarioPodeEditar(configuracaoOrigem, numeroDeOrdem, transaction);

                // ITEM > 0 leaves out the header row, and ordering by ITEM returns parts in the
                // order they were added to the list.
                var sql = SqlConsultaPecasSelecionadas(configuracaoOrigem, numeroDeOrdem)
                        + "  AND ITEM > 0 ORDER BY ITEM ";

                var rs = DbContext.ObterLista<SelPecaPaiSelectionModel>(sql, transaction: transaction);

                return rs;
            }
            catch (Exception e)
            {
                // Every failure, including a BeltaroException raised by the checks above, is
                // replaced by a new BeltaroException that keeps only the original message text.
                throw new BeltaroException("Erro na geração da Grid de Peças Selecionadas", e.Message);
            }
        }
        /// <summary>
        /// Reads a single part row by its ITEM number. It uses Conexao.GetInstance() with no
        /// transaction and runs no permission or editing check.
        /// </summary>
        internal SelPecaPaiSelectionModel AchaPecaSelecionada(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            int numeroDeOrdem, int contadorItem)
        {
            var sql = SqlConsultaPecasSelecionadas(configuracaoOrigem, numeroDeOrdem)
                    + $" AND ITEM = {contadorItem} ";
            return Conexao.GetInstance().Obter<SelPecaPaiSelectionModel>(sql);
        }

        /// <summary>
        /// Totals the selection's part rows for a summary. Every total starts at 0, so a selection
        /// without rows returns all zeros.
        /// </summary>
        public SelPecaPaiResumoSelectionModel ResumoPecasSelecionadas(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            int numeroDeOrdem, bool usaRentabilidadeReal = false)
        {
            SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem)
                .VerificaSePermiteSelecaoDeItens(true);

            VerificaQueSelecaoJaFoiCriadaEQueUsuarioPodeEditar(configuracaoOrigem, numeroDeOrdem);
            var rs = new SelPecaPaiResumoSelectionModel
            {
                TotalDesconto = 0,
                TotalDespesas = 0,
                TotalIPI = 0,
                TotalIcmsComoDesconto = 0,
                TotalIcmsRetido = 0,
                TotalVenda = 0,
                TotalLiquido = 0,
                RentabilidadePercentual = 0,
                RentabilidadeTotal = 0
            };

            // Uses bind parameters and reads only rows with QUANTIDADE > 0. Because of this
            // filter, a part with quantity 0 adds nothing to any total.
            const string sql = $@"	  SELECT PPS.CONTATO Contato,
                              		 PPS.VALOR_UNITARIO TotalVenda,
                              		 (PPS.VALOR_DESCONTO + COALESCE(PPS.VALOR_DESCONTO_BELTARO_PROMO,0)) TotalDesconto,
                              		 PPS.VALOR_TOTAL TotalLiquido,
                              		 PPS.VALOR_ICMS_COMO_DESCONTO TotalIcmsComoDesconto,
                              		 PPS.VALOR_IPI TotalIPI,
                              		 PPS.VALOR_PIS_COFINS TotalDespesas,
                              		 PPS.VALOR_ICMS VlrICMS,
                              		 PPS.VALOR_ICMS_RETIDO TotalIcmsRetido,
                              		 PPS.VALOR_RENTABILIDADE RentabilidadeTotal,
                              		 PPS.QUANTIDADE Quantidade,
                              		 PPS.ITEM_ESTOQUE ItemEstoque,
                              		 PPS.VALOR_DESPESA VlrDespesa,
                                     PPS.INDTOT Gratuidade
                                 FROM PEC_PECA_SELECAO PPS
                              WHERE PPS.EMPRESA = :Empresa
                              AND PPS.REVENDA = :Revenda
                              AND PPS.ORIGEM = :CodigoOrigem
                              AND PPS.ORDEM = :numeroDeOrdem
                              AND PPS.QUANTIDADE > 0
                              Order by PPS.CONTATO ";

            var retorno = DbContext.ObterLista<SelPecaPaiResumoSelectionModelRequest>(sql,
                new
                {
                    configuracaoOrigem.Empresa,
                    configuracaoOrigem.Revenda,
                    configuracaoOrigem.CodigoOrigem,
                    numeroDeOrdem
                }, null, true);
            // For each row, an ICMS-as-discount value above 0 is added to TotalDesconto as well as
            // to TotalIcmsComoDesconto. For example, ICMS 5 and discount 10 add 15 to
            // TotalDesconto. The row's profitability and unit price are multiplied by quantity,
            // while VALOR_TOTAL is added as it stands.
            if (retorno.Count > 0)
            {
                foreach (var valor in retorno)
                {
                    if (valor.TotalIcmsComoDesconto > 0)
                    {
                        rs.TotalDesconto += valor.TotalIcmsComoDesconto;
                    }
                    rs.RentabilidadeTotal += (valor.RentabilidadeTotal * valor.Quantidade);
                    rs.TotalDesconto += valor.TotalDesconto;
                    rs.TotalDespesas += valor.TotalDespesas;
                    rs.TotalIPI += valor.TotalIPI;
                    rs.TotalIcmsComoDesconto += valor.TotalIcmsComoDesconto;
                    rs.TotalIcmsRetido += valor.TotalIcmsRetido;
                    // Rows with Gratuidade 0 add nothing to TotalVenda or TotalLiquido, but they
                    // still count toward the discount, tax and profitability totals.
                    rs.TotalVenda += valor.Gratuidade == 0 ? 0 : valor.TotalVenda * valor.Quantidade;
                    rs.TotalLiquido += valor.Gratuidade == 0 ? 0 : valor.TotalLiquido;
                }

                // The percentage is profitability over net total times 100, so 30 over 200 gives
                // 15.00. It is skipped when the net total is zero, which avoids dividing by zero
                // and leaves the percentage at 0.
                if (!rs.TotalLiquido.IsEqual(0))
                {
                    rs.RentabilidadePercentual = (rs.RentabilidadeTotal / rs.TotalLiquido * 100).Arredonda(2);
                }

                // The net total is rounded only after the percentage is computed, so the
                // percentage is based on the unrounded sum.
                rs.TotalLiquido = rs.TotalLiquido.Arredonda(2);
            }

            // This rounding runs even when no rows were found.
            rs.RentabilidadeTotal = rs.RentabilidadeTotal.Arredonda(2);

            return rs;
        }

        /// <summary>
        /// Returns only false and reports everything else by throwing. If the stock item is already
        /// in this ORDEM, MensagemItemJaSelecionado throws. Otherwise the Recon check may throw.
        /// The query uses Conexao.GetInstance() with no transaction.
        /// </summary>
        public bool VerificaItemJaSelecionado(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            int numeroDeOrdem, int codigoItem)
        {
            var sql = $@"SELECT ITEM FROM PEC_PECA_SELECAO WHERE
                            EMPRESA = {configuracaoOrigem.Empresa}
                            AND REVENDA = {configuracaoOrigem.Revenda}
                            AND ORIGEM = {configuracaoOrigem.CodigoOrigem}
                            AND ORDEM = {numeroDeOrdem} 
                            AND ITEM_ESTOQUE = {codigoItem} ";

            var rs = Conexao.GetInstance().GetScalar<int?>(sql, typeof(int));
            if (rs != null)
            {
                MensagemItemJaSelecionado(SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).PermiteSelecaoMultipla(), rs.Value);
            }

            VerificaAlertaParaItemRecon(configuracaoOrigem.Empresa, codigoItem);

            return false;
        }

        /// <summary>
        /// Reads the item's ITEM_RECON flag. Only 'S' stops the flow, with a confirmation-required
        /// exception carrying a yes/no dialog; null or any other value lets the caller go on.
        /// </summary>
        private void VerificaAlertaParaItemRecon(int empresa, int codigoItem)
        {
            var sql = "SELECT ITEM_RECON FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = :empresa AND ITEM_ESTOQUE = :codigoItem";

            var reconItem = DbContext.ObterScalar<char?>(sql, new
            {
                empresa,
                codigoItem
            });

            if (reconItem == 'S')
            {
                const string msg = "Atenção! Esse Item é Recon! Confirma a inclusão do item no atendimento? ";
                var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao(msg);
                throw new BeltaroException("Operação necessita de confirmação", dialogo: dialog, statusCode: CodigoStatusConfirmationRequired);
            }
        }

        /// <summary>
        /// Throws in both branches. If the origin allows multiple selection, it asks for
        /// confirmation with a yes/no dialog. Otherwise it raises a warning. indiceSelecao is the
        /// ITEM number of the earlier selection.
        /// </summary>
        private void MensagemItemJaSelecionado(
            bool permiteSelecaoMultipla, int indiceSelecao)
        {
            if (permiteSelecaoMultipla)
            {
                var mensagem = new StringBuilder($"Este item já está selecionado na posição {indiceSelecao} da lista. Você deseja fazer uma nova seleção do mesmo item? ");
                var dialog = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagem.ToString());
                throw new BeltaroException($"Operação necessita de confirmação", dialogo: dialog, statusCode: CodigoStatusConfirmationRequired);
            }
            throw new BeltaroException($"Este item já foi selecionado na posição {indiceSelecao} da lista e esta operação não aceita seleção múltipla.", statusCode: CodigoStatusWarning);
        }

        /// <summary>
        /// IndicesSelecionadosItem is a comma-separated list of item numbers, so "3,5" deletes
        /// items 3 and then 5 on one transaction. Any exception rolls back every deletion in the
        /// batch and is rethrown. The request itself is passed as the origin identifier.
        /// </summary>
        public void ExcluiTodosItemSelecionados(ExcluiTodosItemSelecionadosRequest request)
        {
            var dbTransaction = DbContext.BeginTrasaction();
            try
            {
                var indicesParaExcluir = request.IndicesSelecionadosItem.Split(",");
                foreach (var indiceParaExcluir in indicesParaExcluir)
                {
                    ExcluiItemSelecionado(request, request.NumeroDeOrdem, indiceParaExcluir.ToInt(), dbTransaction);
                }
                DbContext.FazCommit(dbTransaction);
            }
            catch
            {
                DbContext.FazRollback(dbTransaction);
                throw;
            }
        }

        /// <summary>
        /// Runs the editing and item-block checks, then deletes the row. It returns true when
        /// ApagaItemDaSelecao reports at least one affected row, and throws a warning when it
        /// reports none, so false is never returned.
        /// </summary>
        public bool ExcluiItemSelecionado(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            int numeroDeOrdem, int indiceItem, DbTransaction dbTransaction = null)
        {
            VerificaQueSelecaoJaFoiCriadaEQueUsuarioPodeEditar(configuracaoOrigem, numeroDeOrdem, dbTransaction);
            // The header parameters returned by the block check are kept, because their Contato is
            // needed for the promotion cleanup.
            var parametrosSelecao = VerificaQueItemNaoEstaBloqueado(configuracaoOrigem, numeroDeOrdem, indiceItem, true, dbTransaction);

            if (ApagaItemDaSelecao(configuracaoOrigem, numeroDeOrdem, indiceItem, dbTransaction) > 0)
            {
                // The promotion record is removed only when BeltaroPromoAtivo is true for the
                // company. It is keyed by company, branch, item code, the header's contact, the
                // origin code, the ORDEM and the item index passed as the sequence.
                if (BeltaroPromoAtivo(configuracaoOrigem.Empresa))
                {
                    NorvinoPromoPecaModulo servico = new();
                    var empresa = configuracaoOrigem.Empresa;
                    var revenda = configuracaoOrigem.Revenda;
                    var codigoItem = AchaCodigoItemSelecionado(numeroDeOrdem, indiceItem, dbTransaction);
                    var contato = parametrosSelecao.Contato;
                    int? solicitacao = configuracaoOrigem.CodigoOrigem;
                    int? ordem = numeroDeOrdem;
                    int? sequencia = indiceItem;
                    servico.ExcluiRegistroNorvinoPromoPeca(empresa, revenda, codigoItem,
                        null, contato, solicitacao, ordem, null, null, null, null, null, null, null, sequencia);
                }
                return true;
            }
            throw new BeltaroException($"Não é possível excluir o item de índice {indiceItem}", statusCode: CodigoStatusWarning);
        }

        /// <summary>
        /// Reads the header parameters and runs the checks only when the header has a Contato;
        /// without one, the parameters are returned with no check. Each check throws a warning:
        /// first an open providence request for the item, then an origin situation above 1, then a
        /// committed quantity above 0.001. By that last threshold 0.0005 passes and 0.002 blocks.
        /// </summary>
        private ParametrosSelecaoPecasModel VerificaQueItemNaoEstaBloqueado(IdentificadorBaseAtendimentoModel configuracaoOrigem, int numeroDeOrdem, int indiceItem, bool solicitaExclusao, DbTransaction dbTransaction = null)
        {
            var parametrosSelecao = AchaParametrosSelecao(configuracaoOrigem, numeroDeOrdem, dbTransaction);
            if (parametrosSelecao.Contato.HasValue)
            {
                var codigoItem = AchaCodigoItemSelecionado(numeroDeOrdem, indiceItem, dbTransaction);

                var retorno = VerificaItemEmProvidencia(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, parametrosSelecao.Contato.Value, codigoItem, dbTransaction);

                // The message names the item by the public stock code returned by
                // VerificaItemEmProvidencia.
                if (!string.IsNullOrEmpty(retorno))
                    throw new BeltaroException("[Erro 2593] Não foi possível alterar o item [" + retorno + "]." + ", pois há solicitação de providência para o mesmo.", statusCode: CodigoStatusWarning);

                if (SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).VerificaSituacao(parametrosSelecao, codigoItem, solicitaExclusao) > 1)
                {
                    throw new BeltaroException("Item já gravado na O.S.. Quantidade não pode ser alterada.", statusCode: CodigoStatusWarning);
                }

                if (SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).QuantidadeComprometida(parametrosSelecao, codigoItem) > 0.001)
                {
                    throw new BeltaroException("Não pode excluir/alterar item comprometido!", statusCode: CodigoStatusWarning);
                }
            }

            return parametrosSelecao;
        }

        /// <summary>
        /// Looks up the stock item code by ORDEM and ITEM only, with no company filter, and returns
        /// 0 when no row matches.
        /// </summary>
        private int AchaCodigoItemSelecionado(
            int numeroDeOrdem, int indiceItem, DbTransaction dbTransaction = null)
        {
            var sql =
                @"SELECT ITEM_ESTOQUE FROM PEC_PECA_SELECAO 
                                WHERE ORDEM = :numeroDeOrdem AND ITEM = :indiceItem ";

            var rs = DbContext.ObterScalar<int?>(sql,
                new
                {
                    numeroDeOrdem,
                    indiceItem
                },
                            dbTransaction);
            return rs ?? 0;
        }

        /// <summary>
        /// Returns the item's public code when a pending-part record exists for the contact and
        /// item with STATUS_PROVIDENCIA outside 7, 8 and 9. It returns null when no such record
        /// exists, and the caller treats null or "" as no block.
        /// </summary>
        private string VerificaItemEmProvidencia(int empresa, int revenda, long contato, int codigoItem, DbTransaction dbTransaction = null)
        {
            var sql = @" select PIE.ITEM_ESTOQUE_PUB
                   from PEC_ITEM_ESTOQUE  PIE, 
                      OFI_PECA_PENDENTE OPP  
                   where PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE
                      and PIE.EMPRESA      = OPP.EMPRESA      
                      and OPP.EMPRESA      = :empresa
                      and OPP.REVENDA      = :revenda
                      and OPP.CONTATO      = :contato
                      and OPP.ITEM_ESTOQUE = :codigoItem
                      and OPP.STATUS_PROVIDENCIA not in (7, 8, 9) ";

            return DbContext.ObterScalar<string>(sql, new
            {
                empresa,
                revenda,
                contato,
                codigoItem
            },
                                                    dbTransaction);
        }
        /// <summary>
        /// Reads the selection parameters from the header row (ITEM 0) of the given ORDEM, using
        /// bind parameters and the caller's transaction.
        /// </summary>
        public ParametrosSelecaoPecasModel AchaParametrosSelecao(
            IdentificadorBaseAtendimentoModel configuracaoOrigem, 
            int numeroDeOrdem, DbTransaction dbTransaction = null)
        {
            var sql =
                @"SELECT
                            EMPRESA Empresa,
                            REVENDA Revenda,
                            CONTATO Contato,
                            PROMOCAO Promocao, 
                            ORDEM_COMPRA OrdemCompra, 
                            KIT CodigoKit, 
                            COTACAO Cotacao, 
                            PEDIDO Pedido, 
                            NRO_SOLICITACAO Solicitacao, 
                            NRO_OS OrdemServico, 
                            SERVICO CodigoServico
                        FROM PEC_PECA_SELECAO
                        WHERE 
                            EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND ORIGEM = :CodigoOrigem
                            AND ORDEM = :numeroDeOrdem
                            AND ITEM = 0 ";

            var parametrosSelecao = DbContext.Obter<ParametrosSelecaoPecasModel>(sql,
                new
                {
                    configuracaoOrigem.Empresa,
                    configuracaoOrigem.Revenda,
                    configuracaoOrigem.CodigoOrigem,
                    numeroDeOrdem
                }, dbTransaction);

            return parametrosSelecao;
        }


    }
}
