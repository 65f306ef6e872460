/*
 * Two reads over the stock item table of one company, each taking an optional transaction so it
 * can run inside a caller's unit of work. The first builds its WHERE clause from the first search
 * criterion that is filled. It self-joins the table to get the replacement item's public code. The
 * second reads the item's price columns by internal code.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo
    {
        /// <summary>
        /// Item da empresa para o cadastro de itens alternativos, pelo código interno, pelo código
        /// público ou pelo início da descrição (o primeiro critério informado, nessa ordem).
        /// ItemEstoqueAlternativo repete o código do item e Substituto é o código público do item
        /// substituto. Null quando nenhum item é encontrado.
        /// </summary>
        public PecItemEstoqueAlternativoRequest GetPecItemEstoqueAlternativo(BuscaItemAlternativo filtro, IDbTransaction transaction = null)
        {
            // The self-join is a LEFT join, so an item with no replacement, or whose replacement
            // row is missing, still comes back with Substituto null.
            string sql = @"SELECT PIE.EMPRESA Empresa,
                                  PIE.ITEM_ESTOQUE ItemEstoque,
                                  PIE.MARCA Marca,
                                  PIE.GRUPO Grupo,
                                  PIE.GRUPO_DESCONTO GrupoDesconto,
                                  PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                                  PIE.CODIGO_INVERTIDO CodigoInvertido,
                                  PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                  PIE.PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                  PIE.PRECO_GARANTIA PrecoGarantia,
                                  PIE.ALIQUOTA_IPI AliquotaIpi,
                                  PIE.QTD_EMBALAGEM QtdEmbalagem,
                                  PIE.PESO_ITEM PesoItem,
                                  PIE.PRECO_CUSTO PrecoCusto,
                                  PIE.CODIGO_TRIBUTACAO_E CodigoTributacaoE,
                                  PIE.UNIDADE_MEDIDA UnidadeMedida,
                                  PIE.CATEGORIA Categoria,
                                  PIE.UTILIZACAO_ITEM UtilizacaoItem,
                                  PIE.DTA_PRECO_ATUAL DtaPrecoAtual,
                                  PIE.PRECO_ALTERNATIVO PrecoAlternativo,
                                  PIE.INDICE_DE_PRECO IndiceDePreco,
                                  PIE.PRECO_A_VISTA PrecoAVista,
                                  PIE.PRECO_PUBLICO_ANTER PrecoPublicoAnter,
                                  PIE.DTA_PRECO_ANTER DtaPrecoAnter,
                                  PIE.POSICAO_FISCAL PosicaoFiscal,
                                  PIE.PESO_EMBALAGEM PesoEmbalagem,
                                  PIE.SIST_CODIFICACAO_MB SistCodificacaoMb,
                                  PIE.SAZONAL Sazonal,
                                  PIE.DTA_DO_CADASTRO DtaDoCadastro,
                                  PIE.SITUACAO Situacao,
                                  PIE.CANCELADO_FABRICA CanceladoFabrica,
                                  PIE.STATUS_GMB StatusGmb,
                                  PIE.AUTOGIRO_GMB AutogiroGmb,
                                  PIE.DEMANDA_DIARIA_GMB DemandaDiariaGmb,
                                  PIE.ITEM_EDICAO ItemEdicao,
                                  PIE.ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
                                  PIE.ITEM_ESTOQUE_SUBSTITUTO ItemEstoqueSubstituto,
                                  PIE.SUBSTITUIDO_CITROEN_TORDAVIK SubstituidoCitroenTordavik,
                                  PIE.ITEM_ESTOQUE ItemEstoqueAlternativo,
                                  SUB.ITEM_ESTOQUE_PUB Substituto
                             FROM PEC_ITEM_ESTOQUE PIE
                             LEFT JOIN PEC_ITEM_ESTOQUE SUB ON (SUB.EMPRESA = PIE.EMPRESA AND SUB.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE_SUBSTITUTO)
                            WHERE PIE.EMPRESA = :Empresa";

            // The criteria exclude each other. A positive internal code wins even when the public
            // code or description is also filled, and zero or negative codes fall through to the
            // next criterion.
            if (filtro.ItemEstoque.HasValue && filtro.ItemEstoque.Value > 0)
            {
                sql += " AND PIE.ITEM_ESTOQUE = :ItemEstoque";
            }
            else if (!string.IsNullOrWhiteSpace(filtro.ItemEstoquePub))
            {
                sql += " AND PIE.ITEM_ESTOQUE_PUB = :ItemEstoquePub";
            }
            else if (!string.IsNullOrWhiteSpace(filtro.DesItemEstoque))
            {
                // This is a prefix match: the trimmed text gets a trailing % below, so "FILTRO "
                // becomes "FILTRO%".
                sql += " AND PIE.DES_ITEM_ESTOQUE LIKE :DesItemEstoque";
            }
            else
            {
                // With no criterion the request is rejected with status 412 before any query runs.
                throw new BeltaroException("Informe o código ou a descrição do item.", null, 412);
            }
            // Ordering by public code matters when a description prefix matches several items,
            // because only one model is returned.
            sql += " ORDER BY PIE.ITEM_ESTOQUE_PUB";

            // All three values are always bound, even those the chosen clause does not use. A null
            // description binds just "%", which is harmless because that clause is then absent.
            return DbContext.Obter<PecItemEstoqueAlternativoRequest>(sql, new
            {
                filtro.Empresa,
                filtro.ItemEstoque,
                ItemEstoquePub = filtro.ItemEstoquePub?.Trim(),
                DesItemEstoque = filtro.DesItemEstoque?.Trim() + "%"
            }, transaction);
        }

        /// <summary>
        /// Preços do item na empresa: à vista, de garantia e o público atual com a sua data.
        /// Null quando o item não existe.
        /// </summary>
        public PecItemEstoquePrecosModel ObtemInfoPrecoItem(int empresa, int itemEstoque, int usuario, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT PRECO_A_VISTA PrecoAVista,
                                        PRECO_GARANTIA PrecoGarantia,
                                        PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
                                        DTA_PRECO_ATUAL DataPrecoAtual
                                   FROM PEC_ITEM_ESTOQUE
                                  WHERE EMPRESA = :Empresa
                                    AND ITEM_ESTOQUE = :ItemEstoque";

            // Only company and internal code select the row, so the prices come from the item's
            // own columns and not from a price table.
            return DbContext.Obter<PecItemEstoquePrecosModel>(sql, new { Empresa = empresa, ItemEstoque = itemEstoque }, transaction);
        }
    }
}
