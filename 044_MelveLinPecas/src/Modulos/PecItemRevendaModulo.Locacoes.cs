/*
 * Maintains per-revenda fields of PEC_ITEM_REVENDA: shelf locations, e-commerce settings, transfer
 * code, purchase block and DSM send flags. It also provides reads for excess stock and for the
 * blocked-item search. Most writers read the current row as a before-image, throw a 412
 * BeltaroException when it is missing, update the columns through AtualizaColunas with the item
 * key, then pass the before and after values to GravaLogItemRevenda. Dynamic SQL is assembled only
 * from fixed fragments, and user values always go in as bound parameters.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.DTO.Results.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Locações (zona, rua, estante, prateleira e número, e a locação alternativa), dados de
    /// e-commerce, código de transferência, excesso entre revendas, bloqueio de compras e as
    /// marcas de envio ao DSM do item na revenda.
    /// </summary>
    public partial class PecItemRevendaModulo
    {
        #region Locações

        /// <summary>
        /// Null street, rack and number come back as 0, while zone and shelf stay as stored and may
        /// be null. Callers treat a null result as a missing row.
        /// </summary>
        public PecItemRevendaLocalizacoesModel ObtemLocalizacoes(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT LOCACAO_ZONA Zona,
                                        COALESCE(LOCACAO_RUA, 0) Rua,
                                        COALESCE(LOCACAO_ESTANTE, 0) Estante,
                                        LOCACAO_PRATELEIRA Prateleira,
                                        COALESCE(LOCACAO_NUMERO, 0) Numero,
                                        LOCACAO_ZONA_A ZonaAlternativa,
                                        LOCACAO_RUA_A RuaAlternativa,
                                        LOCACAO_ESTANTE_A EstanteAlternativa,
                                        LOCACAO_PRATELEIRA_A PrateleiraAlternativa,
                                        LOCACAO_NUMERO_A NumeroAlternativo
                                   FROM PEC_ITEM_REVENDA" + WhereChave;

            return DbContext.Obter<PecItemRevendaLocalizacoesModel>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);
        }

        /// <summary>
        /// This returns the full maintenance snapshot, which also serves as the before-image for
        /// the change log. Unlike ObtemLocalizacoes, the location numbers are not COALESCEd, so
        /// nulls stay null.
        /// </summary>
        public PecItemRevendaLocalizacoesItemModel ObterLocalizacaoItem(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT EMPRESA Empresa,
                                        REVENDA Revenda,
                                        ITEM_ESTOQUE ItemEstoque,
                                        LOCACAO_ZONA LocacaoZona,
                                        LOCACAO_PRATELEIRA LocacaoPrateleira,
                                        LOCACAO_RUA LocacaoRua,
                                        LOCACAO_NUMERO LocacaoNumero,
                                        LOCACAO_ESTANTE LocacaoEstante,
                                        LOCACAO_ZONA_A LocacaoZonaA,
                                        LOCACAO_PRATELEIRA_A LocacaoPrateleiraA,
                                        LOCACAO_RUA_A LocacaoRuaA,
                                        LOCACAO_NUMERO_A LocacaoNumeroA,
                                        LOCACAO_ESTANTE_A LocacaoEstanteA,
                                        COD_ITEM_TRANSFERENCIA CodItemTransferencia,
                                        COALESCE(QTD_RES_OFICINA, 0) QtdResOficina,
                                        PRC_IMPORTACAO_CI PrcImportacaoCi,
                                        CODIGO_FCI CodigoFci,
                                        PCT_MARGEM_LUCRO PctMargemLucro,
                                        ESTOQUE_IDEAL_MAD_FIXO_TOY EstoqueIdealMadFixoToy
                                   FROM PEC_ITEM_REVENDA" + WhereChave;

            return DbContext.Obter<PecItemRevendaLocalizacoesItemModel>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);
        }

        /// <summary>
        /// Grava as locações e os demais dados da manutenção do item na revenda, com o log da
        /// alteração em nome do usuário.
        /// </summary>
        public void AlterarLocalizacaoItem(int usuario, PecItemRevendaLocalizacoesItemModel itemRevenda, IDbTransaction transaction = null)
        {
            // The read happens before the update so the log gets the old values. Without a row,
            // the call fails with 412 and nothing is written.
            PecItemRevendaLocalizacoesItemModel anterior = ObterLocalizacaoItem(itemRevenda.Empresa, itemRevenda.Revenda, itemRevenda.ItemEstoque, transaction)
                ?? throw new BeltaroException("Item não cadastrado na revenda.", statusCode: 412);

            // Text parts are written as the caller sent them, without NormalizaTexto. The whole
            // set of columns is rewritten, so a field left null in itemRevenda stores null.
            int alterados = AtualizaColunas(@"LOCACAO_ZONA = :LocacaoZona,
                                              LOCACAO_PRATELEIRA = :LocacaoPrateleira,
                                              LOCACAO_RUA = :LocacaoRua,
                                              LOCACAO_NUMERO = :LocacaoNumero,
                                              LOCACAO_ESTANTE = :LocacaoEstante,
                                              LOCACAO_ZONA_A = :LocacaoZonaA,
                                              LOCACAO_PRATELEIRA_A = :LocacaoPrateleiraA,
                                              LOCACAO_RUA_A = :LocacaoRuaA,
                                              LOCACAO_NUMERO_A = :LocacaoNumeroA,
                                              LOCACAO_ESTANTE_A = :LocacaoEstanteA,
                                              COD_ITEM_TRANSFERENCIA = :CodItemTransferencia,
                                              PRC_IMPORTACAO_CI = :PrcImportacaoCi,
                                              CODIGO_FCI = :CodigoFci,
                                              PCT_MARGEM_LUCRO = :PctMargemLucro,
                                              ESTOQUE_IDEAL_MAD_FIXO_TOY = :EstoqueIdealMadFixoToy,
                                              DTA_ULT_ALTERACAO = :Agora",
                itemRevenda.Empresa, itemRevenda.Revenda, itemRevenda.ItemEstoque, new
                {
                    itemRevenda.LocacaoZona,
                    itemRevenda.LocacaoPrateleira,
                    itemRevenda.LocacaoRua,
                    itemRevenda.LocacaoNumero,
                    itemRevenda.LocacaoEstante,
                    itemRevenda.LocacaoZonaA,
                    itemRevenda.LocacaoPrateleiraA,
                    itemRevenda.LocacaoRuaA,
                    itemRevenda.LocacaoNumeroA,
                    itemRevenda.LocacaoEstanteA,
                    itemRevenda.CodItemTransferencia,
                    itemRevenda.PrcImportacaoCi,
                    itemRevenda.CodigoFci,
                    itemRevenda.PctMargemLucro,
                    itemRevenda.EstoqueIdealMadFixoToy,
                    Agora = DateTime.Now
                }, transaction);

            // The log entry is written only when AtualizaColunas reports at least one changed row.
            if (alterados > 0)
            {
                GravaLogItemRevenda(itemRevenda.Empresa, itemRevenda.Revenda, itemRevenda.ItemEstoque, anterior, itemRevenda, transaction);
            }
        }

        /// <summary>
        /// Locação principal e alternativa informadas na digitação da contagem do inventário.
        /// </summary>
        public string AlterarLocalizacaoItemDigitacaoContagem(int empresa, int revenda, int usuario, int itemEstoque, PecItemRevendaLocalizacoesModel localizacoes, IDbTransaction transaction = null)
        {
            // This follows the same snapshot-then-update flow as AlterarLocalizacaoItem, limited
            // to the principal and alternate location columns.
            PecItemRevendaLocalizacoesModel anterior = ObtemLocalizacoes(empresa, revenda, itemEstoque, transaction)
                ?? throw new BeltaroException("Item não cadastrado na revenda.", statusCode: 412);

            AtualizaColunas(@"LOCACAO_ZONA = :Zona,
                              LOCACAO_RUA = :Rua,
                              LOCACAO_ESTANTE = :Estante,
                              LOCACAO_PRATELEIRA = :Prateleira,
                              LOCACAO_NUMERO = :Numero,
                              LOCACAO_ZONA_A = :ZonaAlternativa,
                              LOCACAO_RUA_A = :RuaAlternativa,
                              LOCACAO_ESTANTE_A = :EstanteAlternativa,
                              LOCACAO_PRATELEIRA_A = :PrateleiraAlternativa,
                              LOCACAO_NUMERO_A = :NumeroAlternativo,
                              DTA_ULT_ALTERACAO = :Agora",
                empresa, revenda, itemEstoque, new
                {
                    localizacoes.Zona,
                    localizacoes.Rua,
                    localizacoes.Estante,
                    localizacoes.Prateleira,
                    localizacoes.Numero,
                    localizacoes.ZonaAlternativa,
                    localizacoes.RuaAlternativa,
                    localizacoes.EstanteAlternativa,
                    localizacoes.PrateleiraAlternativa,
                    localizacoes.NumeroAlternativo,
                    Agora = DateTime.Now
                }, transaction);

            // The log is written whatever count AtualizaColunas returned. The fixed message is
            // returned once no exception has been thrown.
            GravaLogItemRevenda(empresa, revenda, itemEstoque, anterior, localizacoes, transaction);
            return "Localização alterada com sucesso";
        }

        /// <summary>
        /// Disponível e locação do item, para a alteração de locação em lote.
        /// </summary>
        public PecItemRevendaLocacaoResult ObtemDisponivelLocacaoItem(int empresa, int revenda, int itemEstoque)
        {
            const string sql = @"SELECT PIR.ITEM_ESTOQUE ItemEstoque,
                                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                        PIE.DES_ITEM_ESTOQUE DesIemEstoque,
                                        PIR.LOCACAO_ZONA LocacaoZona,
                                        COALESCE(PIR.LOCACAO_RUA, 0) LocacaoRua,
                                        COALESCE(PIR.LOCACAO_ESTANTE, 0) LocacaoEstante,
                                        PIR.LOCACAO_PRATELEIRA LocacaoPrateleira,
                                        COALESCE(PIR.LOCACAO_NUMERO, 0) LocacaoNumero
                                   FROM PEC_ITEM_REVENDA PIR
                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                                  WHERE PIR.EMPRESA = :Empresa
                                    AND PIR.REVENDA = :Revenda
                                    AND PIR.ITEM_ESTOQUE = :ItemEstoque";

            // This runs without a transaction. A missing row becomes a 412 error before the
            // available quantity is computed.
            PecItemRevendaLocacaoResult resultado = DbContext.Obter<PecItemRevendaLocacaoResult>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque })
                ?? throw new BeltaroException("Item não cadastrado na revenda.", statusCode: 412);

            // The available counter stock is cast to decimal for the result.
            resultado.Disponivel = (decimal)MovimentaItem(empresa, revenda, itemEstoque, "DISPONIVEL", "BALCAO", 0);
            return resultado;
        }

        /// <summary>
        /// Se outro item da revenda já ocupa a locação informada.
        /// </summary>
        public bool VerificaExisteLocacao(PecItemRevendaLocacaoRequest request)
        {
            // Counts rows of other items (ITEM_ESTOQUE differs) at the same five-part location, so
            // the item's own current location never counts as taken. Stored zone and shelf are
            // compared as they are against normalized input. A match therefore needs them stored
            // in trimmed upper case, which is how AlteraLocacoes writes them.
            const string sql = @"SELECT COUNT(*)
                                   FROM PEC_ITEM_REVENDA
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ITEM_ESTOQUE <> :ItemEstoque
                                    AND LOCACAO_ZONA = :LocacaoZona
                                    AND LOCACAO_RUA = :LocacaoRua
                                    AND LOCACAO_ESTANTE = :LocacaoEstante
                                    AND LOCACAO_PRATELEIRA = :LocacaoPrateleira
                                    AND LOCACAO_NUMERO = :LocacaoNumero";

            return DbContext.ObterScalar<int>(sql, new
            {
                request.Empresa,
                request.Revenda,
                request.ItemEstoque,
                LocacaoZona = NormalizaTexto(request.LocacaoZona),
                request.LocacaoRua,
                request.LocacaoEstante,
                LocacaoPrateleira = NormalizaTexto(request.LocacaoPrateleira),
                request.LocacaoNumero
            }) > 0;
        }

        /// <summary>
        /// Valida a nova locação do item: o item precisa ter registro na revenda e a zona e a
        /// prateleira precisam ser informadas. Devolve false quando a locação é a mesma (nada a
        /// alterar) e true quando ela muda.
        /// </summary>
        public bool VerificaLocacao(PecItemRevendaLocacaoRequest model)
        {
            // This check runs before any database read, so a blank zone or shelf fails with 412
            // immediately.
            if (string.IsNullOrWhiteSpace(model.LocacaoZona) || string.IsNullOrWhiteSpace(model.LocacaoPrateleira))
            {
                throw new BeltaroException("Informe a zona e a prateleira da locação.", statusCode: 412);
            }

            PecItemRevendaLocalizacoesModel atual = ObtemLocalizacoes(model.Empresa, model.Revenda, model.ItemEstoque)
                ?? throw new BeltaroException("Item não cadastrado na revenda.", statusCode: 412);

            // True means the location changes. An unchanged location returns false rather than
            // throwing.
            return !MesmaLocacao(atual, model);
        }

        /// <summary>
        /// Zone and shelf match ignoring case and surrounding spaces: ' a1 ' equals 'A1', and null
        /// equals empty. Street, rack and number must match exactly.
        /// </summary>
        public static bool MesmaLocacao(PecItemRevendaLocalizacoesModel atual, PecItemRevendaLocacaoRequest nova)
        {
            return string.Equals(NormalizaTexto(atual.Zona), NormalizaTexto(nova.LocacaoZona), StringComparison.Ordinal)
                && atual.Rua == nova.LocacaoRua
                && atual.Estante == nova.LocacaoEstante
                && string.Equals(NormalizaTexto(atual.Prateleira), NormalizaTexto(nova.LocacaoPrateleira), StringComparison.Ordinal)
                && atual.Numero == nova.LocacaoNumero;
        }

        /// <summary>
        /// Null becomes empty, then the text is trimmed and upper-cased with the invariant culture.
        /// Results therefore do not depend on the server's locale.
        /// </summary>
        private static string NormalizaTexto(string texto)
        {
            return (texto ?? string.Empty).Trim().ToUpperInvariant();
        }

        /// <summary>
        /// Grava a nova locação principal de cada item da lista, numa transação, com o log de
        /// cada alteração.
        /// </summary>
        public bool AlteraLocacoes(PecItemRevendaLocacoesRequest listaLocacoes)
        {
            // A null request or an empty list returns false without opening a transaction.
            if (listaLocacoes?.Locacoes == null || listaLocacoes.Locacoes.Count == 0)
            {
                return false;
            }

            // All items share one transaction. Either every changed location is saved with its
            // log, or none is.
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                foreach (PecItemRevendaLocacaoRequest locacao in listaLocacoes.Locacoes)
                {
                    PecItemRevendaLocalizacoesModel anterior = ObtemLocalizacoes(locacao.Empresa, locacao.Revenda, locacao.ItemEstoque, transaction);
                    // Items with no row in the revenda, or whose location is unchanged, are
                    // skipped without an error and without a log entry.
                    if (anterior == null || MesmaLocacao(anterior, locacao))
                    {
                        continue;
                    }

                    // Only the principal location is written, in normalized form; the alternate
                    // location columns are left as they are.
                    AtualizaColunas(@"LOCACAO_ZONA = :LocacaoZona,
                                      LOCACAO_RUA = :LocacaoRua,
                                      LOCACAO_ESTANTE = :LocacaoEstante,
                                      LOCACAO_PRATELEIRA = :LocacaoPrateleira,
                                      LOCACAO_NUMERO = :LocacaoNumero,
                                      DTA_ULT_ALTERACAO = :Agora",
                        locacao.Empresa, locacao.Revenda, locacao.ItemEstoque, new
                        {
                            LocacaoZona = NormalizaTexto(locacao.LocacaoZona),
                            locacao.LocacaoRua,
                            locacao.LocacaoEstante,
                            LocacaoPrateleira = NormalizaTexto(locacao.LocacaoPrateleira),
                            locacao.LocacaoNumero,
                            Agora = DateTime.Now
                        }, transaction);

                    GravaLogItemRevenda(locacao.Empresa, locacao.Revenda, locacao.ItemEstoque, anterior, locacao, transaction);
                }

                // This returns true after the commit even when every item was skipped.
                DbContext.FazCommit(transaction);
                return true;
            }
            catch
            {
                // Any failure, including a logging failure, rolls back all earlier items and
                // rethrows the original exception.
                DbContext.FazRollback(transaction);
                throw;
            }
        }

        /// <summary>
        /// The log key is 'empresa-revenda-item', for example '1-3-4520', with action 'A' on table
        /// PEC_ITEM_REVENDA. The before and after objects are passed on to GravaLogAlteracao as
        /// given.
        /// </summary>
        private void GravaLogItemRevenda(int empresa, int revenda, int itemEstoque, object anterior, object atual, IDbTransaction transaction)
        {
            new FuncoesGerais(DbContext).GravaLogAlteracao(empresa, revenda, "A", "PEC_ITEM_REVENDA", $"{empresa}-{revenda}-{itemEstoque}", anterior, atual, transaction);
        }

        #endregion

        #region E-commerce e transferência

        /// <summary>
        /// Itens da revenda ligados ao agrupamento de e-commerce (AGRUPO_ITEM), com código público e descrição.
        /// </summary>
        public List<PecItemRevendaAgrupaItemModel> ObtemDadosAgrupaItem(ListaAgrupaItemRequestModel request, IDbTransaction transaction = null)
        {
            // Lists only items of the given empresa and revenda whose AGRUPO_ITEM equals the
            // request's value, ordered by public code.
            const string sql = @"SELECT PIR.EMPRESA Empresa,
                                        PIR.REVENDA Revenda,
                                        PIR.ITEM_ESTOQUE ItemEstoque,
                                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                        PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                        PIR.AGRUPO_ITEM AgrupoItem
                                   FROM PEC_ITEM_REVENDA PIR
                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIR.EMPRESA AND
                                                                      PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                                  WHERE PIR.EMPRESA = :Empresa
                                    AND PIR.REVENDA = :Revenda
                                    AND PIR.AGRUPO_ITEM = :AgrupoItem
                                  ORDER BY PIE.ITEM_ESTOQUE_PUB";

            return DbContext.ObterLista<PecItemRevendaAgrupaItemModel>(sql, new { request.Empresa, request.Revenda, request.AgrupoItem }, transaction);
        }

        public PecItemRevendaDetalhesCommerceItemRequest ObterDetalhesCommerceItem(int empresa, int revenda, int itemEstoque)
        {
            const string sql = @"SELECT EMPRESA Empresa,
                                        REVENDA Revenda,
                                        ITEM_ESTOQUE ItemEstoque,
                                        INTEGRA_ECOMMERCE IntegraEcommerce,
                                        AGRUPO_ITEM AgrupoItem,
                                        VAL_FRETE_ECOMMERCE ValFreteEcommerce
                                   FROM PEC_ITEM_REVENDA" + WhereChave;

            return DbContext.Obter<PecItemRevendaDetalhesCommerceItemRequest>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque });
        }

        /// <summary>
        /// Grava os dados de e-commerce do item na revenda e marca o estoque como alterado, para a
        /// loja reler o item.
        /// </summary>
        public void AtualizarDetalhesCommerceItem(int usuario, PecItemRevendaDetalhesCommerceItemRequest itemRevenda)
        {
            // No transaction is used anywhere in this method: the read, the update and the log
            // each pass none.
            PecItemRevendaDetalhesCommerceItemRequest anterior = ObterDetalhesCommerceItem(itemRevenda.Empresa, itemRevenda.Revenda, itemRevenda.ItemEstoque)
                ?? throw new BeltaroException("Item não cadastrado na revenda.", statusCode: 412);

            // IntegraEcommerce is sent as its ToString text, or as null when it is null. This
            // stamps DTA_ESTOQUE_ALTERADO rather than DTA_ULT_ALTERACAO.
            AtualizaColunas(@"INTEGRA_ECOMMERCE = :IntegraEcommerce,
                              AGRUPO_ITEM = :AgrupoItem,
                              VAL_FRETE_ECOMMERCE = :ValFreteEcommerce,
                              DTA_ESTOQUE_ALTERADO = :Agora",
                itemRevenda.Empresa, itemRevenda.Revenda, itemRevenda.ItemEstoque, new
                {
                    IntegraEcommerce = itemRevenda.IntegraEcommerce?.ToString(),
                    itemRevenda.AgrupoItem,
                    itemRevenda.ValFreteEcommerce,
                    Agora = DateTime.Now
                }, null);

            GravaLogItemRevenda(itemRevenda.Empresa, itemRevenda.Revenda, itemRevenda.ItemEstoque, anterior, itemRevenda, null);
        }

        /// <summary>
        /// Empresa e revenda do texto "empresa-revenda" (qualquer separador não numérico).
        /// </summary>
        public static (int Empresa, int Revenda) LeEmpresaRevenda(string empresaRevenda)
        {
            // Splits on every run of non-digits and drops empty pieces. So '1-3', '1/3' and ' 1 -
            // 3' all give ['1','3'], and '-1-3' gives the same, because a minus sign counts as a
            // separator.
            string[] partes = System.Text.RegularExpressions.Regex.Split(empresaRevenda ?? string.Empty, @"\D+")
                .Where(p => p.Length > 0)
                .ToArray();

            // Fewer than two numbers, for example '7' or null, is a 412 error. Numbers after the
            // second, as in '1-3-9', are ignored.
            if (partes.Length < 2)
            {
                throw new BeltaroException($"Empresa/revenda inválida: {empresaRevenda}", statusCode: 412);
            }

            // Every piece is all digits, so int.Parse can only fail with an OverflowException,
            // when a piece exceeds the int range.
            return (int.Parse(partes[0], CultureInfo.InvariantCulture), int.Parse(partes[1], CultureInfo.InvariantCulture));
        }

        public void AlterarCodItemTransferencia(PecItemRevendaCodItemTransRequest parametros)
        {
            // The composite text is parsed first, so a bad value throws 412 before any update.
            var (empresa, revenda) = LeEmpresaRevenda(parametros.EmpresaRevenda);
            // A blank code is stored as null; otherwise it is trimmed. No log entry is written for
            // this change.
            AtualizaColunas("COD_ITEM_TRANSFERENCIA = :CodItemTransferencia", empresa, revenda, parametros.ItemEstoque,
                new { CodItemTransferencia = string.IsNullOrWhiteSpace(parametros.CodItemTransferencia) ? null : parametros.CodItemTransferencia.Trim() }, null);
        }

        /// <summary>
        /// Código de transferência do item na revenda (o código do item correspondente na revenda
        /// de destino); vazio quando não há.
        /// </summary>
        public string RetornaCodItemTransferencia(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // Reads a single column by key. A missing row and a null column both give an empty
            // string, and any value is trimmed.
            const string sql = "SELECT COD_ITEM_TRANSFERENCIA FROM PEC_ITEM_REVENDA" + WhereChave;
            return DbContext.ObterScalar<string>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction)?.Trim() ?? string.Empty;
        }

        /// <summary>
        /// Item e descrição pelo código público do item; null quando o item não existe
        /// ou não tem registro na revenda.
        /// </summary>
        public DesItemEstoqueModel ObtemItemEstoqueRevenda(int empresa, int revenda, string itemEstoquePub, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT PIR.ITEM_ESTOQUE ItemEstoque,
                                        PIE.DES_ITEM_ESTOQUE DesItemEstoque
                                   FROM PEC_ITEM_REVENDA PIR
                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIR.EMPRESA AND
                                                                      PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                                  WHERE PIR.EMPRESA = :Empresa
                                    AND PIR.REVENDA = :Revenda
                                    AND PIE.ITEM_ESTOQUE_PUB = :ItemEstoquePub";

            // The public code is trimmed before binding. Because the join is inner, both the item
            // master row and the revenda row must exist.
            return DbContext.Obter<DesItemEstoqueModel>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoquePub = itemEstoquePub?.Trim() }, transaction);
        }

        #endregion

        #region Excesso entre revendas

        /// <summary>
        /// Excesso do item em cada revenda da empresa: o estoque livre (contábil menos o reservado
        /// para a oficina, em negociação, alocado, orçado, em litígio e em conferência) acima do
        /// estoque máximo. Só as revendas com excesso positivo.
        /// </summary>
        public List<PecItemRevendaExcessoModel> ObterExcesso(int empresa, int itemEstoque, IDbTransaction transaction = null)
        {
            // Free stock is computed in SQL, with each null quantity treated as 0. For example,
            // contábil 20, workshop reserve 2, negotiation 1, other deductions 0 and maximum 10
            // give 20 - 2 - 1 - 10 = 7. A null ESTOQUE_MAXIMO counts as 0, so all free stock then
            // counts as excess.
            const string sql = @"SELECT EMPRESA Empresa,
                                        REVENDA Revenda,
                                        ITEM_ESTOQUE ItemEstoque,
                                        COALESCE(QTD_CONTABIL, 0)
                                          - COALESCE(QTD_RES_OFICINA, 0)
                                          - COALESCE(QTD_NEGOCIACAO, 0)
                                          - COALESCE(QTD_ALOCADA, 0)
                                          - COALESCE(QTD_ORCADA, 0)
                                          - COALESCE(QTD_LITIGIO, 0)
                                          - COALESCE(QTD_CONFERENCIA, 0)
                                          - COALESCE(ESTOQUE_MAXIMO, 0) Excesso
                                   FROM PEC_ITEM_REVENDA
                                  WHERE EMPRESA = :Empresa
                                    AND ITEM_ESTOQUE = :ItemEstoque
                                  ORDER BY REVENDA";

            // Rows with zero or negative excess are dropped in memory after the read; the revenda
            // order is kept.
            return DbContext.ObterLista<PecItemRevendaExcessoModel>(sql, new { Empresa = empresa, ItemEstoque = itemEstoque }, transaction)
                .Where(e => e.Excesso > 0)
                .ToList();
        }

        #endregion

        #region Bloqueio de compras

        /// <summary>
        /// Itens da revenda para o bloqueio de compras, filtrados pelo código público, pelos
        /// grupos, categorias e grupos de desconto escolhidos e, se pedido, só os bloqueados
        /// manualmente (TIPO_BLOQUEIO = 'M').
        /// </summary>
        public PecBuscaItensBloqueioComprasResponse BuscaItensBloqueioManual(PecBuscaItensBloqueioComprasRequest request)
        {
            // Dynamic parameters are used because the number of bound values depends on which
            // filters are chosen.
            var parametros = new Dapper.DynamicParameters();
            parametros.Add("Empresa", request.Empresa);
            parametros.Add("Revenda", request.Revenda);

            string sql = @"SELECT PIE.EMPRESA Empresa,
                                  PIE.ITEM_ESTOQUE ItemEstoque,
                                  PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                  PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                  PIE.MARCA Marca,
                                  PIE.GRUPO Grupo,
                                  PIE.CATEGORIA Categoria,
                                  PIE.GRUPO_DESCONTO GrupoDesconto,
                                  PIR.TIPO_BLOQUEIO TipoBloqueio
                             FROM PEC_ITEM_REVENDA PIR
                            INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                            WHERE PIR.EMPRESA = :Empresa
                              AND PIR.REVENDA = :Revenda";

            // A blank public code adds no filter. Otherwise the code is trimmed and must match
            // exactly.
            if (!string.IsNullOrWhiteSpace(request.ItemPublico))
            {
                sql += " AND PIE.ITEM_ESTOQUE_PUB = :ItemPublico";
                parametros.Add("ItemPublico", request.ItemPublico.Trim());
            }

            if (request.SomenteItensBloqueados)
            {
                // Uses the literal 'M', the same value BloquearDesbloquearItens writes when it
                // blocks an item.
                sql += " AND PIR.TIPO_BLOQUEIO = 'M'";
            }

            // Each selection string becomes an IN list; an empty or unparsable selection adds no
            // filter. Group and category keep only numeric codes, while discount groups keep text.
            sql += FiltroLista("PIE.GRUPO", "Grupo", LeCodigos(request.SelecionadosGrupos), parametros);
            sql += FiltroLista("PIE.CATEGORIA", "Categoria", LeCodigos(request.SelecionadosCategorias), parametros);
            sql += FiltroLista("PIE.GRUPO_DESCONTO", "GrupoDesconto", LeTextos(request.SelecionadosGruposDesconto), parametros);
            sql += " ORDER BY PIE.ITEM_ESTOQUE_PUB";

            List<PecItemEstoquePlanejamentoModel> itens = DbContext.ObterLista<PecItemEstoquePlanejamentoModel>(sql, parametros);
            // NumeroRegistros is the count of the returned list, which is read whole, without
            // paging.
            return new PecBuscaItensBloqueioComprasResponse { Itens = itens, NumeroRegistros = itens.Count };
        }

        /// <summary>
        /// Adds one bound parameter per value, named with the index appended. For nome 'Grupo' and
        /// values [3, 5], it adds Grupo0=3 and Grupo1=5 and returns ' AND PIE.GRUPO IN (:Grupo0,
        /// :Grupo1)'. The distinct prefixes keep the three filters from overwriting each other's
        /// parameters.
        /// </summary>
        private static string FiltroLista<T>(string coluna, string nome, List<T> valores, Dapper.DynamicParameters parametros)
        {
            // An empty list returns empty text, because 'IN ()' is not valid SQL.
            if (valores.Count == 0)
            {
                return string.Empty;
            }

            List<string> nomes = new List<string>();
            for (int i = 0; i < valores.Count; i++)
            {
                parametros.Add(nome + i, valores[i]);
                nomes.Add(":" + nome + i);
            }

            return $" AND {coluna} IN ({string.Join(", ", nomes)})";
        }

        /// <summary>
        /// Códigos numéricos de uma seleção ("1, 2;3"); o que não é número fica de fora.
        /// </summary>
        public static List<int> LeCodigos(string selecionados)
        {
            // Starts from LeTextos, then drops pieces that are not integers and removes duplicates
            // again after parsing. For example, '1, 2;x;01' gives [1, 2], because '01' parses to
            // 1.
            return LeTextos(selecionados)
                .Select(t => int.TryParse(t, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? (int?)v : null)
                .Where(v => v.HasValue)
                .Select(v => v.Value)
                .Distinct()
                .ToList();
        }

        public static List<string> LeTextos(string selecionados)
        {
            // Splits on commas and semicolons only, trims each piece, and drops empty pieces and
            // exact duplicates; null gives an empty list. Spaces alone do not separate, so '1 2'
            // stays one piece.
            return (selecionados ?? string.Empty)
                .Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => t.Trim())
                .Where(t => t.Length > 0)
                .Distinct()
                .ToList();
        }

        /// <summary>
        /// Bloqueia (TIPO_BLOQUEIO = 'M') ou desbloqueia ('N') as compras do item na revenda, com o
        /// log em nome do usuário.
        /// </summary>
        public string BloquearDesbloquearItens(PecBloqueioDesbloqueioItensRequest request)
        {
            // A null item is rejected before any write.
            if (request.Item == null)
            {
                throw new BeltaroException("Item não informado.", statusCode: 412);
            }

            // Any operation other than Bloqueio unblocks the item, writing 'N'.
            string tipoBloqueio = request.TipoOperacao == ETipoOperacao.Bloqueio ? "M" : "N";
            // The before-value in the log is the one carried by the request; the row is not read
            // first.
            string anterior = request.Item.TipoBloqueio;

            int alterados = AtualizaColunas("TIPO_BLOQUEIO = :TipoBloqueio, DTA_ULT_ALTERACAO = :Agora",
                request.Empresa, request.Revenda, request.Item.ItemEstoque, new { TipoBloqueio = tipoBloqueio, Agora = DateTime.Now }, null);

            // Zero rows updated means there is no row for the key. This is reported as 412, and no
            // log entry is written.
            if (alterados <= 0)
            {
                throw new BeltaroException("Item não cadastrado na revenda.", statusCode: 412);
            }

            // The before and after objects are small anonymous objects holding only TipoBloqueio;
            // the after-object also carries the requesting user.
            GravaLogItemRevenda(request.Empresa, request.Revenda, request.Item.ItemEstoque,
                new { TipoBloqueio = anterior }, new { TipoBloqueio = tipoBloqueio, request.Usuario }, null);

            return request.TipoOperacao == ETipoOperacao.Bloqueio ? "Item bloqueado com sucesso" : "Item desbloqueado com sucesso";
        }

        #endregion

        #region DSM

        /// <summary>
        /// Marca a correção de estoque do item como enviada ao DSM.
        /// </summary>
        public string AlteraScaDsmEnvioCorrecao(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            // Nothing is bound beyond the key. The flag is set to 'S', and the count of updated
            // rows picks the message.
            return AtualizaColunas("DSM_ENVIO_CORRECAO = 'S'", empresa, revenda, itemEstoque, null, transaction) > 0
                ? "Registro atualizado com sucesso"
                : "Nenhum registro foi atualizado";
        }

        /// <summary>
        /// Marca a locação do item como enviada ao DSM.
        /// </summary>
        public string AlteraScaDsmEnvioLocacao(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            return AtualizaColunas("DSM_ENVIO_LOCACAO = 'S'", empresa, revenda, itemEstoque, null, transaction) > 0
                ? "Registro atualizado com sucesso"
                : "Nenhum registro foi atualizado";
        }

        /// <summary>
        /// Níveis máximo e mínimo recebidos do DSM (arquivo TSL) para o item de código público
        /// PartNumber.
        /// </summary>
        public string AlteraReceberTslPecItemRevenda(int empresa, int revenda, string partNumber, double nivelMaximo, double nivelMinimo, IDbTransaction transaction = null)
        {
            // The subquery finds the item by public code within the same empresa. Every item
            // sharing that code in the empresa therefore gets these levels.
            const string sql = @"UPDATE PEC_ITEM_REVENDA
                                    SET NIVEL_MAXIMO = :NivelMaximo,
                                        NIVEL_MINIMO = :NivelMinimo
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ITEM_ESTOQUE IN (SELECT PIE.ITEM_ESTOQUE
                                                           FROM PEC_ITEM_ESTOQUE PIE
                                                          WHERE PIE.EMPRESA = :Empresa
                                                            AND PIE.ITEM_ESTOQUE_PUB = :PartNumber)";

            // The public code is trimmed before binding. A null code matches nothing, and the
            // message then reports that no row was updated.
            int alterados = DbContext.Execute(sql, new
            {
                NivelMaximo = nivelMaximo,
                NivelMinimo = nivelMinimo,
                Empresa = empresa,
                Revenda = revenda,
                PartNumber = partNumber?.Trim()
            }, transaction);

            return alterados > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
        }

        #endregion
    }
}
