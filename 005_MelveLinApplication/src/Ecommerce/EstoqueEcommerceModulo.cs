using MelveLin.Data.Modulos.Ecommerce;
using MelveLin.DTO.Requests.Ecommerce;
using MelveLin.DTO.Responses.Ecommerce;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Model;
using System;
using System.Data;

namespace MelveLin.Application.Ecommerce
{
    /// <summary>
    /// Estoque das peças para as lojas de e-commerce: a consulta paginada de estoque e preço
    /// (PecEstoqueEcommerceModulo) e a marcação de estoque alterado que faz a loja reler o item e
    /// os kits em que ele entra.
    /// </summary>
    public class EstoqueEcommerceModulo : BaseModulo
    {
        public EstoqueEcommerceModulo() : base()
        {
        }

        public EstoqueEcommerceModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Estoque e preço das peças integradas à loja, paginados.
        /// </summary>
        public SQLPaginacaoResultado<BuscaPrecoEstoqueResponse> BuscaEstoquePreco(SQLPaginacaoRequest<BuscaPrecoEstoqueFiltro, BuscaPrecoEstoqueRequest> request)
        {
            return new PecEstoqueEcommerceModulo { DbContext = DbContext }.BuscaEstoquePreco(request);
        }

        /// <summary>
        /// Marca que o estoque do item mudou: a data de estoque alterado do item na revenda (em
        /// todas as revendas da empresa quando revenda é 0) e a data de alteração dos kits
        /// integrados que contêm o item, e do kit informado (kit maior que zero).
        /// </summary>
        public void AtualizaDataEcommerceItensKit(int empresa, int revenda, int itemEstoque, int? kit, IDbTransaction transaction = null)
        {
            DateTime agora = DateTime.Now;

            string sqlItemRevenda = @"UPDATE PEC_ITEM_REVENDA
                                         SET DTA_ESTOQUE_ALTERADO = :Agora
                                       WHERE EMPRESA = :Empresa
                                         AND ITEM_ESTOQUE = :ItemEstoque";
            if (revenda > 0)
            {
                sqlItemRevenda += " AND REVENDA = :Revenda";
            }

            DbContext.Execute(sqlItemRevenda, new { Agora = agora, Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);

            const string sqlKitsDoItem = @"UPDATE PEC_KITS_INTEGRADOS
                                              SET DTA_ALTERACAO = :Agora
                                            WHERE EMPRESA = :Empresa
                                              AND KIT IN (SELECT PK.KIT
                                                            FROM PEC_PECAS_KIT PK
                                                           WHERE PK.EMPRESA = :Empresa
                                                             AND PK.ITEM_ESTOQUE = :ItemEstoque)";

            DbContext.Execute(sqlKitsDoItem, new { Agora = agora, Empresa = empresa, ItemEstoque = itemEstoque }, transaction);

            if (kit.GetValueOrDefault() > 0)
            {
                const string sqlKit = @"UPDATE PEC_KITS_INTEGRADOS
                                           SET DTA_ALTERACAO = :Agora
                                         WHERE EMPRESA = :Empresa
                                           AND KIT = :Kit";

                DbContext.Execute(sqlKit, new { Agora = agora, Empresa = empresa, Kit = kit.Value }, transaction);
            }
        }
    }
}
