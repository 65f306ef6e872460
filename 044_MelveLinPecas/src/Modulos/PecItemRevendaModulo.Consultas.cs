using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Consultas do item na revenda para a seleção de peças e a manutenção do item: custo de
    /// reposição, dados do cadastro, demandas, grupo de desconto e preço mínimo.
    /// </summary>
    public partial class PecItemRevendaModulo
    {
        /// <summary>
        /// Custo de reposição do item na revenda (MovimentaItemModulo.CustoReposicao).
        /// </summary>
        public static double? CustoReposicao(int empresa, int revenda, int itemEstoque, IDbTransaction transaction = null)
        {
            return new MovimentaItemModulo().CustoReposicao(empresa, revenda, itemEstoque, transaction);
        }

        /// <summary>
        /// Quantidades e locação do item na revenda da origem para a seleção de peças: o disponível
        /// no balcão, a quantidade de terceiros e a locação; zerados quando o item não tem registro
        /// na revenda.
        /// </summary>
        public static PecItemRevendaDadosReferenciaNaSelecaoModel ObtemDadosIdentificacaoDoItem(IdentificadorBaseAtendimentoModel configuracaoOrigem, int itemEstoque, IDbTransaction transaction = null)
        {
            var modulo = new PecItemRevendaModulo();

            const string sql = @"SELECT COALESCE(QTD_PERTENCE_TERCEIROS, 0) QuantidadePertenceTerceiros,
                                        LOCACAO_ZONA Zona,
                                        COALESCE(LOCACAO_RUA, 0) Rua,
                                        COALESCE(LOCACAO_ESTANTE, 0) Estante,
                                        LOCACAO_PRATELEIRA Prateleira,
                                        COALESCE(LOCACAO_NUMERO, 0) Numero
                                   FROM PEC_ITEM_REVENDA
                                  WHERE EMPRESA = :Empresa
                                    AND REVENDA = :Revenda
                                    AND ITEM_ESTOQUE = :ItemEstoque";

            var dados = modulo.DbContext.Obter<PecItemRevendaDadosReferenciaNaSelecaoModel>(sql,
                            new { configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, ItemEstoque = itemEstoque }, transaction)
                        ?? new PecItemRevendaDadosReferenciaNaSelecaoModel();

            dados.QuantidadeDisponivel = modulo.MovimentaItem(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, itemEstoque, "DISPONIVEL", "BALCAO", 0, null, transaction);

            return dados;
        }

        /// <summary>
        /// Dados do cadastro do item e da sua classificação na revenda; null quando o item não
        /// tem registro na revenda.
        /// </summary>
        public PecItemRevendaInfoCadastroModel ObtemInfoCadastroItem(int empresa, int revenda, int itemEstoque, int usuario, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT COALESCE(PIE.GRUPO, 0) Grupo,
                                        PIE.GRUPO_DESCONTO GrupoDesconto,
                                        COALESCE(PIE.QTD_EMBALAGEM, 0) QuantidadeEmbalagem,
                                        COALESCE(PIE.CATEGORIA, 0) Categoria,
                                        COALESCE(PIE.ALIQUOTA_IPI, 0) AliquotaIpi,
                                        PIE.DTA_DO_CADASTRO DataDoCadastro,
                                        PIR.DTA_ULT_COMPRA DataUltimaCompra,
                                        PIE.CLASSE_FABRICA ClasseFabrica,
                                        COALESCE(PIR.BASE_ICMS_RETIDO, 0) BaseIcmsRetido,
                                        COALESCE(PIR.VAL_ICMS_RETIDO, 0) ValorIcmsRetido,
                                        PIR.CLASS_ABC ClassificacaoABC,
                                        PIR.CLASS_XYZ Classificacao123
                                   FROM PEC_ITEM_REVENDA PIR
                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                                  WHERE PIR.EMPRESA = :Empresa
                                    AND PIR.REVENDA = :Revenda
                                    AND PIR.ITEM_ESTOQUE = :ItemEstoque";

            return DbContext.Obter<PecItemRevendaInfoCadastroModel>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);
        }

        /// <summary>
        /// Demandas do item na revenda; a total é a soma de balcão, oficina e telemarketing.
        /// </summary>
        public PecItemRevendaInfoDemandaModel ObtemInfoDemandaItem(int empresa, int revenda, int itemEstoque, int usuario, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT COALESCE(DEMANDA_BALCAO, 0) DemandaBalcao,
                                        COALESCE(DEMANDA_OFICINA, 0) DemandaOficina,
                                        COALESCE(DEMANDA_MEDIA, 0) DemandaMedia,
                                        COALESCE(DEMANDA_TELEMARK, 0) DemandaTelemark
                                   FROM PEC_ITEM_REVENDA" + WhereChave;

            PecItemRevendaInfoDemandaModel demanda = DbContext.Obter<PecItemRevendaInfoDemandaModel>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction)
                ?? new PecItemRevendaInfoDemandaModel();

            demanda.DemandaTotal = demanda.DemandaBalcao + demanda.DemandaOficina + demanda.DemandaTelemark;
            return demanda;
        }

        /// <summary>
        /// Estoque, grupo de desconto e classificações ABC/123 do item na revenda. Com
        /// buscaPrecoMinimo, também o tipo de custo e se considera a reposição com quantidade
        /// zero, da regra de preço mínimo (PEC_PRECO_MINIMO) do departamento, grupo de desconto e
        /// classificações do item. Null quando o item não tem registro na revenda.
        /// </summary>
        public PecItemRevendaDadosGrupoDesconto ObtemDadosGrupoDesconto(int empresa, int revenda, int itemEstoque, int departamento,
                                                                        bool buscaPrecoMinimo = false, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT COALESCE(PIR.QTD_CONTABIL, 0) QuantidadeEstoque,
                                        PIE.GRUPO_DESCONTO GrupoDesconto,
                                        PIR.CLASS_ABC ClassificacaoABC,
                                        PIR.CLASS_XYZ Classificacao123
                                   FROM PEC_ITEM_REVENDA PIR
                                  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE)
                                  WHERE PIR.EMPRESA = :Empresa
                                    AND PIR.REVENDA = :Revenda
                                    AND PIR.ITEM_ESTOQUE = :ItemEstoque";

            PecItemRevendaDadosGrupoDesconto dados = DbContext.Obter<PecItemRevendaDadosGrupoDesconto>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);
            if (dados == null || !buscaPrecoMinimo)
            {
                return dados;
            }

            const string sqlPrecoMinimo = @"SELECT TIPO_CUSTO TipoCusto,
                                                   CONSI_REPOSQTDZERO ConsiderarReposicaoQtdeZero
                                              FROM PEC_PRECO_MINIMO
                                             WHERE EMPRESA = :Empresa
                                               AND REVENDA = :Revenda
                                               AND DEPARTAMENTO = :Departamento
                                               AND GRUPO_DESCONTO = :GrupoDesconto
                                               AND CLASS_ABC = :ClassAbc
                                               AND CLASS_XYZ = :ClassXyz";

            PecItemRevendaDadosGrupoDesconto precoMinimo = DbContext.Obter<PecItemRevendaDadosGrupoDesconto>(sqlPrecoMinimo, new
            {
                Empresa = empresa,
                Revenda = revenda,
                Departamento = departamento,
                dados.GrupoDesconto,
                ClassAbc = dados.ClassificacaoABC,
                ClassXyz = dados.Classificacao123
            }, transaction);

            if (precoMinimo != null)
            {
                dados.TipoCusto = precoMinimo.TipoCusto;
                dados.ConsiderarReposicaoQtdeZero = precoMinimo.ConsiderarReposicaoQtdeZero;
            }

            return dados;
        }

        /// <summary>
        /// Registros do item para a manutenção do item: o da revenda do filtro, ou os de todas as
        /// revendas da empresa quando a revenda é 0.
        /// </summary>
        public List<PecItemRevendaModel> ObterPecItemRevenda(BuscaManutencaoItemEstoqueRequestModel filtro, IDbTransaction transaction = null)
        {
            string sql = SelectItemRevenda + @"
             WHERE EMPRESA = :Empresa
               AND ITEM_ESTOQUE = :ItemEstoque";
            if (filtro.Revenda > 0)
            {
                sql += " AND REVENDA = :Revenda";
            }
            sql += " ORDER BY REVENDA";

            return DbContext.ObterLista<PecItemRevendaModel>(sql, new { filtro.Empresa, filtro.Revenda, filtro.ItemEstoque }, transaction);
        }
    

        /// <summary>
        /// Quantidade contábil do item em cada revenda da empresa, com o nome fantasia da revenda.
        /// </summary>
        public List<EstoqueFiliaisModel> EstoqueFiliais(int empresa, int itemEstoque, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT PIR.EMPRESA Empresa,
                                        PIR.ITEM_ESTOQUE ItemEstoque,
                                        GR.NOME_FANTASIA NomeFantasia,
                                        COALESCE(PIR.QTD_CONTABIL, 0) QtdContabil
                                   FROM PEC_ITEM_REVENDA PIR
                                  INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = PIR.EMPRESA
                                                            AND GR.REVENDA = PIR.REVENDA)
                                  WHERE PIR.EMPRESA = :Empresa
                                    AND PIR.ITEM_ESTOQUE = :ItemEstoque
                                  ORDER BY PIR.REVENDA";

            return DbContext.ObterLista<EstoqueFiliaisModel>(sql, new { Empresa = empresa, ItemEstoque = itemEstoque }, transaction);
        }
    }
}
