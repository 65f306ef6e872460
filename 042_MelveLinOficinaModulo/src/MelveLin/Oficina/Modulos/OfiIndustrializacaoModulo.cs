using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Oficina.Modulos
{
    /// <summary>
    /// Industrialisation (production order, "O.P.") records of service orders
    /// (OFI_INDUSTRIALIZACAO), one per order: the industrialisation transaction, its type, the
    /// situation ("F" once the production order is closed) and the product made.
    /// </summary>
    public class OfiIndustrializacaoModulo : BaseModulo
    {
        public OfiIndustrializacaoModulo() : this(null)
        {
        }

        public OfiIndustrializacaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// All industrialisation records of the store, ordered by order number.
        /// </summary>
        public List<OfiIndustrializacaoModel> ObterListaOfiIndustrializacao(int empresa, int revenda, IDbTransaction transaction = null)
        {
            var commandText = @"select EMPRESA Empresa,
                                       REVENDA Revenda,
                                       NRO_OS NroOs,
                                       TIPO_TRANSACAO TipoTransacao,
                                       TIPO_INDUSTRIALIZACAO TipoIndustrializacao,
                                       SITUACAO Situacao,
                                       DTA_INICIO DtaInicio,
                                       DTA_TERMINO DtaTermino,
                                       TIPO_PRODUTO TipoProduto,
                                       ITEM_ESTOQUE ItemEstoque,
                                       VEICULO Veiculo,
                                       DES_PRODUTO DesProduto,
                                       QTDE Qtde,
                                       CONTATO_NF_FEC ContatoNfFec,
                                       VLR_PREVISTO_VENDA VlrPrevistoVenda
                                  from OFI_INDUSTRIALIZACAO
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                 order by NRO_OS";

            return DbContext.ObterLista<OfiIndustrializacaoModel>(commandText, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Situation of the order's production order ("F" when closed); null when the order has
        /// no industrialisation record.
        /// </summary>
        public string ObterSituacaoIndustrializacao(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var commandText = @"select SITUACAO
                                  from OFI_INDUSTRIALIZACAO
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and NRO_OS = :nroOs";

            return DbContext.ObterScalar<string>(commandText, new { empresa, revenda, nroOs }, transaction);
        }

        /// <summary>
        /// Industrialisation transaction type of the order's production order; null when the order
        /// has no industrialisation record.
        /// </summary>
        public string BuscaTransacaoPorOP(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var commandText = @"select TIPO_TRANSACAO
                                  from OFI_INDUSTRIALIZACAO
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and NRO_OS = :nroOs";

            return DbContext.ObterScalar<string>(commandText, new { empresa, revenda, nroOs }, transaction);
        }
    }
}
