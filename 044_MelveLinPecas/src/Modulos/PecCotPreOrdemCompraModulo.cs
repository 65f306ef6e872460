/*
 * Reads and writes rows of the PEC_COT_PRE_ORDEM_COMPRA table through the shared DbContext
 * inherited from BaseModulo, with SQL written inline and bound by name to object properties. Every
 * query uses colon-prefixed bind parameters whose names must match the properties of the object
 * passed alongside it. A row is identified by EMPRESA, ITEM_ESTOQUE and REVENDA together. Each
 * method accepts an optional transaction, so callers can group several of these operations into
 * one unit. Writes return a Portuguese status message rather than a count, and update and delete
 * failures are rewrapped as BeltaroException.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.DTO;
using System.Data;
using MelveLin.ExceptionManager;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Keeps no state of its own; every method relies on the DbContext that the constructors hand
    /// to BaseModulo.
    /// </summary>
    public class PecCotPreOrdemCompraModulo : BaseModulo
    {
        #region #CONSTRUTOR

        /// <summary>
        /// Chains to the other constructor with a null context, leaving the choice of connection to
        /// BaseModulo.
        /// </summary>
        public PecCotPreOrdemCompraModulo()
            : this(null)
        {
        }

        /// <summary>
        /// Lets a caller supply the context, for example one already holding an open transaction or
        /// a test double.
        /// </summary>
        public PecCotPreOrdemCompraModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }
        #endregion

        #region #MÉTODOS

        /// <summary>
        /// Returns every row for one empresa and revenda pair, across all ITEM_ESTOQUE values.
        /// </summary>
        public List<PecCotPreOrdemCompraModel> ObterListaPecCotPreOrdemCompra(int empresa,int revenda, IDbTransaction transaction = null)
        {
            // Each column is aliased to the exact property name on PecCotPreOrdemCompraModel, such
            // as PRECO_PUBLICO_ATUAL to PrecoPublicoAtual, so the mapper can fill the model.
            // Adding a column means changing this list, the single-row SELECT, the INSERT and the
            // UPDATE together.
            string query = @"SELECT 
						EMPRESA Empresa,
						ITEM_ESTOQUE ItemEstoque,
						MARCA Marca,
						GRUPO Grupo,
						GRUPO_DESCONTO GrupoDesconto,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DES_ITEM_ESTOQUE DesItemEstoque,
						PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
						PRECO_GARANTIA PrecoGarantia,
						ALIQUOTA_IPI AliquotaIpi,
						QTD_EMBALAGEM QtdEmbalagem,
						PESO_ITEM PesoItem,
						PRECO_CUSTO PrecoCusto,
						UNIDADE_MEDIDA UnidadeMedida,
						CATEGORIA Categoria,
						UTILIZACAO_ITEM UtilizacaoItem,
						DTA_PRECO_ATUAL DtaPrecoAtual,
						PRECO_ALTERNATIVO PrecoAlternativo,
						INDICE_DE_PRECO IndiceDePreco,
						PRECO_A_VISTA PrecoAVista,
						PRECO_PUBLICO_ANTER PrecoPublicoAnter,
						POSICAO_FISCAL PosicaoFiscal,
						PESO_EMBALAGEM PesoEmbalagem,
						SAZONAL Sazonal,
						DTA_DO_CADASTRO DtaDoCadastro,
						SITUACAO Situacao,
						CANCELADO_FABRICA CanceladoFabrica,
						ITEM_EDICAO ItemEdicao,
						ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
						DISPONIVEL Disponivel,
						TAXA_ESGOTAMENTO TaxaEsgotamento,
						QTD_RESERVA QtdReserva,
						QTD_PENDENTE QtdPendente,
						DEMANDA_ENTREGA DemandaEntrega,
						PONTO_REPOSICAO PontoReposicao,
						ESTOQUE_MEDIO EstoqueMedio,
						ESTOQUE_MAXIMO EstoqueMaximo,
						QTD_SUGERIDA QtdSugerida,
						QTD_MODIFICADA QtdModificada,
						STATUS Status,
						DEMANDA_MES01 DemandaMes01,
						DEMANDA_MES02 DemandaMes02,
						DEMANDA_MES03 DemandaMes03,
						DEMANDA_MES04 DemandaMes04,
						DEMANDA_MES05 DemandaMes05,
						DEMANDA_MES06 DemandaMes06,
						QTD_CONTABIL QtdContabil,
						QTD_ALOCADA QtdAlocada,
						PEDIDO Pedido,
						QTD_PENDENTE_PEDIDO QtdPendentePedido,
						CODIGO_INVERTIDO CodigoInvertido,
						REVENDA Revenda,
						DEMANDA_MESATUAL DemandaMesatual,
						QTD_CONFERENCIA QtdConferencia,
						QTD_PERDIDA QtdPerdida,
						ITEM_RAIZ_AGRUPADO ItemRaizAgrupado
					FROM PEC_COT_PRE_ORDEM_COMPRA
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // The anonymous object's property names supply the :empresa and :revenda bind values.
            return DbContext.ObterLista<PecCotPreOrdemCompraModel>(query, new
            {
                empresa = empresa, revenda = revenda,
            }, transaction);
        }

        /// <summary>
        /// Fetches the single row matching the three key fields carried by identificadorRegistro.
        /// </summary>
        public PecCotPreOrdemCompraModel ObterRegistroPecCotPreOrdemCompra(PecCotPreOrdemCompraBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Same column list and aliases as the list query, so both methods fill the model
            // identically.
            string query = @"SELECT 
						EMPRESA Empresa,
						ITEM_ESTOQUE ItemEstoque,
						MARCA Marca,
						GRUPO Grupo,
						GRUPO_DESCONTO GrupoDesconto,
						ITEM_ESTOQUE_PUB ItemEstoquePub,
						DES_ITEM_ESTOQUE DesItemEstoque,
						PRECO_PUBLICO_ATUAL PrecoPublicoAtual,
						PRECO_GARANTIA PrecoGarantia,
						ALIQUOTA_IPI AliquotaIpi,
						QTD_EMBALAGEM QtdEmbalagem,
						PESO_ITEM PesoItem,
						PRECO_CUSTO PrecoCusto,
						UNIDADE_MEDIDA UnidadeMedida,
						CATEGORIA Categoria,
						UTILIZACAO_ITEM UtilizacaoItem,
						DTA_PRECO_ATUAL DtaPrecoAtual,
						PRECO_ALTERNATIVO PrecoAlternativo,
						INDICE_DE_PRECO IndiceDePreco,
						PRECO_A_VISTA PrecoAVista,
						PRECO_PUBLICO_ANTER PrecoPublicoAnter,
						POSICAO_FISCAL PosicaoFiscal,
						PESO_EMBALAGEM PesoEmbalagem,
						SAZONAL Sazonal,
						DTA_DO_CADASTRO DtaDoCadastro,
						SITUACAO Situacao,
						CANCELADO_FABRICA CanceladoFabrica,
						ITEM_EDICAO ItemEdicao,
						ITEM_ESTOQUE_ANTERIOR ItemEstoqueAnterior,
						DISPONIVEL Disponivel,
						TAXA_ESGOTAMENTO TaxaEsgotamento,
						QTD_RESERVA QtdReserva,
						QTD_PENDENTE QtdPendente,
						DEMANDA_ENTREGA DemandaEntrega,
						PONTO_REPOSICAO PontoReposicao,
						ESTOQUE_MEDIO EstoqueMedio,
						ESTOQUE_MAXIMO EstoqueMaximo,
						QTD_SUGERIDA QtdSugerida,
						QTD_MODIFICADA QtdModificada,
						STATUS Status,
						DEMANDA_MES01 DemandaMes01,
						DEMANDA_MES02 DemandaMes02,
						DEMANDA_MES03 DemandaMes03,
						DEMANDA_MES04 DemandaMes04,
						DEMANDA_MES05 DemandaMes05,
						DEMANDA_MES06 DemandaMes06,
						QTD_CONTABIL QtdContabil,
						QTD_ALOCADA QtdAlocada,
						PEDIDO Pedido,
						QTD_PENDENTE_PEDIDO QtdPendentePedido,
						CODIGO_INVERTIDO CodigoInvertido,
						REVENDA Revenda,
						DEMANDA_MESATUAL DemandaMesatual,
						QTD_CONFERENCIA QtdConferencia,
						QTD_PERDIDA QtdPerdida,
						ITEM_RAIZ_AGRUPADO ItemRaizAgrupado
					FROM PEC_COT_PRE_ORDEM_COMPRA 
					WHERE 
						EMPRESA = :Empresa
					AND ITEM_ESTOQUE = :ItemEstoque
					AND REVENDA = :Revenda";


            // The identifier object itself is the parameter source, so it must expose Empresa,
            // ItemEstoque and Revenda for the three key binds.
            return DbContext.Obter<PecCotPreOrdemCompraModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts one row built from every property of registro, including the three key fields.
        /// </summary>
        public string CriaRegistroPecCotPreOrdemCompra(PecCotPreOrdemCompraModel registro, IDbTransaction transaction = null)
        {
            // Columns and VALUES placeholders are paired by position, so any addition must go into
            // both lists at the same index.
            string query = @"INSERT INTO PEC_COT_PRE_ORDEM_COMPRA (
					EMPRESA,
					ITEM_ESTOQUE,
					MARCA,
					GRUPO,
					GRUPO_DESCONTO,
					ITEM_ESTOQUE_PUB,
					DES_ITEM_ESTOQUE,
					PRECO_PUBLICO_ATUAL,
					PRECO_GARANTIA,
					ALIQUOTA_IPI,
					QTD_EMBALAGEM,
					PESO_ITEM,
					PRECO_CUSTO,
					UNIDADE_MEDIDA,
					CATEGORIA,
					UTILIZACAO_ITEM,
					DTA_PRECO_ATUAL,
					PRECO_ALTERNATIVO,
					INDICE_DE_PRECO,
					PRECO_A_VISTA,
					PRECO_PUBLICO_ANTER,
					POSICAO_FISCAL,
					PESO_EMBALAGEM,
					SAZONAL,
					DTA_DO_CADASTRO,
					SITUACAO,
					CANCELADO_FABRICA,
					ITEM_EDICAO,
					ITEM_ESTOQUE_ANTERIOR,
					DISPONIVEL,
					TAXA_ESGOTAMENTO,
					QTD_RESERVA,
					QTD_PENDENTE,
					DEMANDA_ENTREGA,
					PONTO_REPOSICAO,
					ESTOQUE_MEDIO,
					ESTOQUE_MAXIMO,
					QTD_SUGERIDA,
					QTD_MODIFICADA,
					STATUS,
					DEMANDA_MES01,
					DEMANDA_MES02,
					DEMANDA_MES03,
					DEMANDA_MES04,
					DEMANDA_MES05,
					DEMANDA_MES06,
					QTD_CONTABIL,
					QTD_ALOCADA,
					PEDIDO,
					QTD_PENDENTE_PEDIDO,
					CODIGO_INVERTIDO,
					REVENDA,
					DEMANDA_MESATUAL,
					QTD_CONFERENCIA,
					QTD_PERDIDA,
					ITEM_RAIZ_AGRUPADO)
					VALUES (
					:Empresa,
					:ItemEstoque,
					:Marca,
					:Grupo,
					:GrupoDesconto,
					:ItemEstoquePub,
					:DesItemEstoque,
					:PrecoPublicoAtual,
					:PrecoGarantia,
					:AliquotaIpi,
					:QtdEmbalagem,
					:PesoItem,
					:PrecoCusto,
					:UnidadeMedida,
					:Categoria,
					:UtilizacaoItem,
					:DtaPrecoAtual,
					:PrecoAlternativo,
					:IndiceDePreco,
					:PrecoAVista,
					:PrecoPublicoAnter,
					:PosicaoFiscal,
					:PesoEmbalagem,
					:Sazonal,
					:DtaDoCadastro,
					:Situacao,
					:CanceladoFabrica,
					:ItemEdicao,
					:ItemEstoqueAnterior,
					:Disponivel,
					:TaxaEsgotamento,
					:QtdReserva,
					:QtdPendente,
					:DemandaEntrega,
					:PontoReposicao,
					:EstoqueMedio,
					:EstoqueMaximo,
					:QtdSugerida,
					:QtdModificada,
					:Status,
					:DemandaMes01,
					:DemandaMes02,
					:DemandaMes03,
					:DemandaMes04,
					:DemandaMes05,
					:DemandaMes06,
					:QtdContabil,
					:QtdAlocada,
					:Pedido,
					:QtdPendentePedido,
					:CodigoInvertido,
					:Revenda,
					:DemandaMesatual,
					:QtdConferencia,
					:QtdPerdida,
					:ItemRaizAgrupado)";

            // Unlike the update and delete methods, this call has no try/catch, so a duplicate key
            // or other provider error reaches the caller unwrapped.
            int resultado = DbContext.Execute(query, registro, transaction, true);

            // The affected-row count is turned into a message; a count of 1 yields "Registro
            // gravado com sucesso" and 0 yields "Nenhum registro foi gravado".
            return resultado > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Overwrites the row found by identificadorRegistro with every value in registro.
        /// </summary>
        public string AlteraRegistroPecCotPreOrdemCompra(PecCotPreOrdemCompraModel registro, PecCotPreOrdemCompraBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key columns are also in the SET list while the WHERE uses the Original* binds,
            // so a row can be re-keyed. For example, identifier (1, 500, 2) and registro
            // ItemEstoque 501 moves that row to item 501.
            string query = @"UPDATE PEC_COT_PRE_ORDEM_COMPRA SET 
						EMPRESA = :Empresa,
						ITEM_ESTOQUE = :ItemEstoque,
						MARCA = :Marca,
						GRUPO = :Grupo,
						GRUPO_DESCONTO = :GrupoDesconto,
						ITEM_ESTOQUE_PUB = :ItemEstoquePub,
						DES_ITEM_ESTOQUE = :DesItemEstoque,
						PRECO_PUBLICO_ATUAL = :PrecoPublicoAtual,
						PRECO_GARANTIA = :PrecoGarantia,
						ALIQUOTA_IPI = :AliquotaIpi,
						QTD_EMBALAGEM = :QtdEmbalagem,
						PESO_ITEM = :PesoItem,
						PRECO_CUSTO = :PrecoCusto,
						UNIDADE_MEDIDA = :UnidadeMedida,
						CATEGORIA = :Categoria,
						UTILIZACAO_ITEM = :UtilizacaoItem,
						DTA_PRECO_ATUAL = :DtaPrecoAtual,
						PRECO_ALTERNATIVO = :PrecoAlternativo,
						INDICE_DE_PRECO = :IndiceDePreco,
						PRECO_A_VISTA = :PrecoAVista,
						PRECO_PUBLICO_ANTER = :PrecoPublicoAnter,
						POSICAO_FISCAL = :PosicaoFiscal,
						PESO_EMBALAGEM = :PesoEmbalagem,
						SAZONAL = :Sazonal,
						DTA_DO_CADASTRO = :DtaDoCadastro,
						SITUACAO = :Situacao,
						CANCELADO_FABRICA = :CanceladoFabrica,
						ITEM_EDICAO = :ItemEdicao,
						ITEM_ESTOQUE_ANTERIOR = :ItemEstoqueAnterior,
						DISPONIVEL = :Disponivel,
						TAXA_ESGOTAMENTO = :TaxaEsgotamento,
						QTD_RESERVA = :QtdReserva,
						QTD_PENDENTE = :QtdPendente,
						DEMANDA_ENTREGA = :DemandaEntrega,
						PONTO_REPOSICAO = :PontoReposicao,
						ESTOQUE_MEDIO = :EstoqueMedio,
						ESTOQUE_MAXIMO = :EstoqueMaximo,
						QTD_SUGERIDA = :QtdSugerida,
						QTD_MODIFICADA = :QtdModificada,
						STATUS = :Status,
						DEMANDA_MES01 = :DemandaMes01,
						DEMANDA_MES02 = :DemandaMes02,
						DEMANDA_MES03 = :DemandaMes03,
						DEMANDA_MES04 = :DemandaMes04,
						DEMANDA_MES05 = :DemandaMes05,
						DEMANDA_MES06 = :DemandaMes06,
						QTD_CONTABIL = :QtdContabil,
						QTD_ALOCADA = :QtdAlocada,
						PEDIDO = :Pedido,
						QTD_PENDENTE_PEDIDO = :QtdPendentePedido,
						CODIGO_INVERTIDO = :CodigoInvertido,
						REVENDA = :Revenda,
						DEMANDA_MESATUAL = :DemandaMesatual,
						QTD_CONFERENCIA = :QtdConferencia,
						QTD_PERDIDA = :QtdPerdida,
						ITEM_RAIZ_AGRUPADO = :ItemRaizAgrupado
					WHERE
						EMPRESA = :OriginalEmpresa
					AND ITEM_ESTOQUE = :OriginalItemEstoque
					AND REVENDA = :OriginalRevenda";

            try
            {
                // The query binds both the new values and OriginalEmpresa, OriginalItemEstoque and
                // OriginalRevenda, so the object built from both arguments must expose all of
                // them.
                int resultado = DbContext.Execute(query, new PecCotPreOrdemCompraUpdateModel(registro, identificadorRegistro), transaction, true);

                // A zero count means no row matched the original key; it returns a message rather
                // than throwing.
                return resultado > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown as BeltaroException with status 412 and the inner
                // exception text appended. Callers catching a provider exception type will not see
                // one here.
                throw new BeltaroException($"Erro ao atualizar registro na tabela 'PEC_COT_PRE_ORDEM_COMPRA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex.ToString()}", "", null, 412);
            }
        }

        /// <summary>
        /// Deletes the single row matching all three key values.
        /// </summary>
        public string ExcluiItemPecCotPreOrdemCompra(int Empresa,int ItemEstoque,int Revenda, IDbTransaction transaction = null)
        {
            // All three conditions must match, so at most the row with that exact key is removed.
            string query = @"DELETE FROM PEC_COT_PRE_ORDEM_COMPRA WHERE EMPRESA = :Empresa
					AND ITEM_ESTOQUE = :ItemEstoque
					AND REVENDA = :Revenda";
            try
            {
                // A fresh model is used only as a bind-parameter holder; only the three key
                // properties are set, and the query reads no others.
                int resultado = DbContext.Execute(query, new PecCotPreOrdemCompraModel() { Empresa = Empresa, ItemEstoque = ItemEstoque, Revenda = Revenda}, transaction, true);

                // The count is embedded in the message, so 1 deleted row gives "1 registro(s)
                // excluído(s) com sucesso".
                return resultado > 0 ? resultado.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                // Wraps any failure as BeltaroException with 412 and the inner exception text,
                // like the update path but through the three-argument constructor and without the
                // table-in-use hint.
                throw new BeltaroException($"Erro ao excluir registro na tabela 'PEC_COT_PRE_ORDEM_COMPRA'.{ex.ToString()}", null, 412);
            }
        }
        /// <summary>
        /// Removes every row for an empresa and revenda pair, whatever its ITEM_ESTOQUE, the set
        /// that ObterListaPecCotPreOrdemCompra would return.
        /// </summary>
        public string ExcluiPecCotPreOrdemCompra(int Empresa,int Revenda, IDbTransaction transaction = null)
        {
            // ITEM_ESTOQUE is deliberately absent from the filter, which is what makes this a bulk
            // delete.
            string query = @"DELETE FROM PEC_COT_PRE_ORDEM_COMPRA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda";
            try
            {
                // Only Empresa and Revenda are set on the holder model because the query binds
                // nothing else.
                int resultado = DbContext.Execute(query, new PecCotPreOrdemCompraModel() { Empresa = Empresa, Revenda = Revenda}, transaction, true);

                // With, say, 12 matching rows, the message reads "12 registro(s) excluído(s) com
                // sucesso".
                return resultado > 0 ? resultado.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
            }
            catch (System.Exception ex)
            {
                // Failures are rewrapped the same way as the single-item delete, so callers see
                // BeltaroException rather than a provider exception.
                throw new BeltaroException($"Erro ao excluir registro na tabela 'PEC_COT_PRE_ORDEM_COMPRA'.{ex.ToString()}", null, 412);
            }
        }
        #endregion
    }
}
