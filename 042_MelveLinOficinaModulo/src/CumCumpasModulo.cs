using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Back-order lines of Cummins Cumpas parts orders (CUM_CUMPAS_PEDIDO_ITENS); SELECIONADO marks the
    /// lines picked for the sale.
    /// A line is keyed by EMPRESA, REVENDA, PEDIDO and SEQUENCIA; ITEM_ESTOQUE_CUMMINS is the
    /// part it asks for. SITUACAO_ITEM 'B' is a line still on back order, 'S' a line fully
    /// selected, 'L' a released (cancelled) line.
    /// </summary>
    public class CumCumpasModulo : BaseModulo
    {
        public CumCumpasModulo() : this(null) { }
        public CumCumpasModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The order line of the part, or null when the order has no line for it.
        /// </summary>
        public CumCumpasModel ObtemCumCumpas(int empresa, int revenda, string pedido, int itemEstoque, IDbTransaction transaction = null)
        {
            return DbContext.Obter<CumCumpasModel>(@"SELECT EMPRESA Empresa,
                                                          REVENDA Revenda,
                                                          PEDIDO Pedido,
                                                          SEQUENCIA Sequencia,
                                                          SITUACAO_ITEM SituacaoItem,
                                                          QUANTIDADE_PEDIDA QuantidadePedida,
                                                          QUANTIDADE_BO QuantidadeBo,
                                                          QTD_ATENDIDA QtdAtendida,
                                                          QTD_SELECAO QtdSelecao,
                                                          ROMANEIO_AUTO_GERADO RomaneioAutoGerado,
                                                          CONTATO_ROMANEIO ContatoRomaneio,
                                                          ROMANEIO Romaneio,
                                                          ORDEM_NOTA_SAIDA OrdemNotaSaida,
                                                          TIPO_TRANSACAO_SAIDA TipoTransacaoSaida,
                                                          CONTADOR_SAIDA ContadorSaida,
                                                          SERIE_NOTA_SAIDA SerieNotaSaida,
                                                          NUMERO_NOTA_SAIDA NumeroNotaSaida,
                                                          ITEM_ESTOQUE_CUMMINS ItemEstoqueCummins,
                                                          SELECIONADO Selecionado
                                                     FROM CUM_CUMPAS_PEDIDO_ITENS
                                                    WHERE EMPRESA = :empresa
                                                      AND REVENDA = :revenda
                                                      AND PEDIDO = :pedido
                                                      AND ITEM_ESTOQUE_CUMMINS = :itemEstoque",
                new { empresa, revenda, pedido, itemEstoque }, transaction);
        }

        /// <summary>
        /// Sets the situation of the order's line for the part (e.g. "L" when the order is
        /// cancelled); the quantities are left as they are.
        /// </summary>
        public void AtualizaSituacaoItem(int empresa, int revenda, string pedido, int itemEstoque, string situacaoItem, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE CUM_CUMPAS_PEDIDO_ITENS
                                   SET SITUACAO_ITEM = :situacaoItem
                                 WHERE EMPRESA = :empresa
                                   AND REVENDA = :revenda
                                   AND PEDIDO = :pedido
                                   AND ITEM_ESTOQUE_CUMMINS = :itemEstoque",
                new { empresa, revenda, pedido, itemEstoque, situacaoItem }, transaction);
        }

        /// <summary>
        /// Writes the new selection, back order and situation of one line, together with its
        /// outgoing invoice and packing-list fields as the model carries them (null clears them).
        /// </summary>
        public void AtualizaCumCumpas(CumCumpasModel registro, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE CUM_CUMPAS_PEDIDO_ITENS
                                   SET QTD_SELECAO = :QtdSelecao,
                                       QUANTIDADE_BO = :QuantidadeBo,
                                       SITUACAO_ITEM = :SituacaoItem,
                                       NUMERO_NOTA_SAIDA = :NumeroNotaSaida,
                                       SERIE_NOTA_SAIDA = :SerieNotaSaida,
                                       TIPO_TRANSACAO_SAIDA = :TipoTransacaoSaida,
                                       CONTADOR_SAIDA = :ContadorSaida,
                                       ORDEM_NOTA_SAIDA = :OrdemNotaSaida,
                                       ROMANEIO_AUTO_GERADO = :RomaneioAutoGerado,
                                       CONTATO_ROMANEIO = :ContatoRomaneio,
                                       ROMANEIO = :Romaneio,
                                       SELECIONADO = :Selecionado
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND PEDIDO = :Pedido
                                   AND SEQUENCIA = :Sequencia
                                   AND ITEM_ESTOQUE_CUMMINS = :ItemEstoqueCummins",
                registro, transaction);
        }
    }
}
