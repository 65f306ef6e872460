/*
 * Reads and writes rows of PEC_PREVISAO_ENTREGA_PED through the module's DbContext. Each method
 * runs one SQL statement with named parameters and passes the optional transaction straight to the
 * context. A row is identified by empresa, revenda, codigo and the one-character tipo de pedido,
 * which every method binds as a string. VerificaBanco reports whether that key exists, because the
 * insert makes no such check itself. Category choices come from PecCategoriaItensModulo, which
 * shares this module's context.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Manutenção da previsão de entrega de pedidos (PEC_PREVISAO_ENTREGA_PED): número de dias
    /// por empresa, revenda, código, tipo de pedido e categoria do item. O número de dias é lido
    /// pela manutenção de pedidos para calcular a data prevista de entrega.
    /// </summary>
    public class PecPrevisaoEntregaPedModulo : BaseModulo
    {
        public PecPrevisaoEntregaPedModulo() : base()
        {
        }

        /// <summary>
        /// Lets the calls run on a context supplied by the caller; GetCategoria passes this same
        /// context on to PecCategoriaItensModulo.
        /// </summary>
        public PecPrevisaoEntregaPedModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Registros da previsão de entrega da empresa e revenda.
        /// </summary>
        public List<PecPrevisaoEntregaPedModel> GetPecManutencaoPrevisaoEntregaPedidos(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // The lowercase aliases are the property names of PecPrevisaoEntregaPedModel, and rows
            // come back ordered by codigo within the given empresa and revenda.
            string sql = @"SELECT EMPRESA empresa,
                                  REVENDA revenda,
                                  CODIGO codigo,
                                  TIPO_PEDIDO tipoPedido,
                                  CATEGORIA categoria,
                                  NR_DIAS_PREVISAO_ENTREGA nrDiasPrevisaoEntrega
                             FROM PEC_PREVISAO_ENTREGA_PED
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                            ORDER BY CODIGO";

            return DbContext.ObterLista<PecPrevisaoEntregaPedModel>(sql, new { Empresa = empresa, Revenda = revenda }, transaction);
        }

        /// <summary>
        /// Categorias de itens da empresa, para a escolha da categoria na tela.
        /// </summary>
        public PecCategoriaItensModel[] GetCategoria(int empresa)
        {
            // Only empresa is passed, so the category list is the same for every revenda of that
            // company.
            return new PecCategoriaItensModulo(DbContext).Get(empresa);
        }

        /// <summary>
        /// Se existe o registro com a chave empresa, revenda, código e tipo de pedido.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, int codigo, char tipoPedido, IDbTransaction transaction = null)
        {
            string sql = @"SELECT COUNT(*)
                             FROM PEC_PREVISAO_ENTREGA_PED
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND CODIGO = :Codigo
                              AND TIPO_PEDIDO = :TipoPedido";

            // COUNT(*) is taken over the key without categoria, so any count above zero gives
            // true, even several rows.
            return DbContext.ObterScalar<int>(sql, new { Empresa = empresa, Revenda = revenda, Codigo = codigo, TipoPedido = tipoPedido.ToString() }, transaction) > 0;
        }

        public void PostPecManutencaoPrevisaoEntregaPedidos(PecPrevisaoEntregaPedModel model, IDbTransaction transaction = null)
        {
            string sql = @"INSERT INTO PEC_PREVISAO_ENTREGA_PED (EMPRESA,
                                                                 REVENDA,
                                                                 CODIGO,
                                                                 TIPO_PEDIDO,
                                                                 CATEGORIA,
                                                                 NR_DIAS_PREVISAO_ENTREGA)
                                                         VALUES (:Empresa,
                                                                 :Revenda,
                                                                 :Codigo,
                                                                 :TipoPedido,
                                                                 :Categoria,
                                                                 :NrDias)";

            // Inserts the model's key exactly as given, with no check that it exists; the
            // tipoPedido char is sent as a one-character string, as in the other statements.
            DbContext.Execute(sql, new
            {
                Empresa = model.empresa,
                Revenda = model.revenda,
                Codigo = model.codigo,
                TipoPedido = model.tipoPedido.ToString(),
                Categoria = model.categoria,
                NrDias = model.nrDiasPrevisaoEntrega
            }, transaction);
        }

        /// <summary>
        /// Altera o registro achado pela chave da rota (empresa, revenda, código, tipo de pedido);
        /// a chave do modelo não escolhe o registro.
        /// </summary>
        public void PutPecManutencaoPrevisaoEntregaPedidos(PecPrevisaoEntregaPedModel model, int empresa, int revenda, int codigo, char tipoPedido, IDbTransaction transaction = null)
        {
            // The empresa, revenda and codigo columns are never changed here; only TIPO_PEDIDO can
            // move, so an update can re-key a row to another order type.
            string sql = @"UPDATE PEC_PREVISAO_ENTREGA_PED
                              SET TIPO_PEDIDO = :NovoTipoPedido,
                                  CATEGORIA = :Categoria,
                                  NR_DIAS_PREVISAO_ENTREGA = :NrDias
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND CODIGO = :Codigo
                              AND TIPO_PEDIDO = :TipoPedido";

            DbContext.Execute(sql, new
            {
                NovoTipoPedido = model.tipoPedido == default(char) ? tipoPedido.ToString() : model.tipoPedido.ToString(),
                Categoria = model.categoria,
                NrDias = model.nrDiasPrevisaoEntrega,
                Empresa = empresa,
                Revenda = revenda,
                Codigo = codigo,
                TipoPedido = tipoPedido.ToString()
            }, transaction);
        }

        public void DeletePecManutencaoPrevisaoEntregaPedidos(int empresa, int revenda, int codigo, char tipoPedido, IDbTransaction transaction = null)
        {
            string sql = @"DELETE FROM PEC_PREVISAO_ENTREGA_PED
                            WHERE EMPRESA = :Empresa
                              AND REVENDA = :Revenda
                              AND CODIGO = :Codigo
                              AND TIPO_PEDIDO = :TipoPedido";

            // Removes every row that matches the four-part key; when none matches, no row is
            // deleted and the statement raises no error.
            DbContext.Execute(sql, new { Empresa = empresa, Revenda = revenda, Codigo = codigo, TipoPedido = tipoPedido.ToString() }, transaction);
        }
    }
}
