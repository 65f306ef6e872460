/*
 * Reads and writes one stock item's Drabetix settings row in NIS_ITEM_ESTOQUE, keyed by company
 * and stock item. SalvarDrabetixItemEstoque is the upsert path: it looks the row up with
 * BuscarDrabetixItemEstoque, stamps the change date on the model, then calls
 * UpdateDrabetixItemEstoque or InsertDrabetixItemEstoque. Every statement binds its named
 * parameters from the passed object's properties, so the model's property names must match the
 * placeholders. RetornaQtPedidoMinimo reads a single column for callers that need only the minimum
 * order quantity.
 */
using System;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Fabrica.Drabetix.Modulo
{
    public class NisItemEstoqueModulo : BaseModulo
    {
        #region [ Variáveis ]

        public const int CodigoStatusErro = 500;

        public const int CodigoStatusWarning = 412;

        #endregion

        #region [ Buscar ]

        public NisItemEstoqueModel BuscarDrabetixItemEstoque(PecItemEstoqueBaseModel filtro,
                                                            IDbTransaction transaction = null)
        {
            #region [ SQL ]

            // Each column is aliased to the model property it fills. QT_PEDIDO_MINIMO maps to
            // QtPedidoMinino, the same name Update and Insert bind. Renaming it in only one place
            // would stop that column being read or written.
            var SQL = @"select EMPRESA Empresa, ITEM_ESTOQUE ItemEstoque, ORIGEM_DRABETIX OrigemDrabetix,VOLUME Volume, VOLUME_UNIDADE VolumeUnidade, 
                                    ITEM_CODE_RIM_DRABETIX ItemCodeRimDrabetix, QT_PEDIDO_MINIMO QtPedidoMinino, NR_UNIDADE_ENTREGA NrUnidadeEntrega
                                from NIS_ITEM_ESTOQUE
                                    WHERE EMPRESA = :Empresa
	                                    AND ITEM_ESTOQUE = :ItemEstoque";

            #endregion

            // Returns null when no row matches the company and item, and SalvarDrabetixItemEstoque
            // relies on that to choose between update and insert.
            return DbContext.Obter<NisItemEstoqueModel>(SQL, filtro,
                                                        transaction);
        }

        #endregion

        #region [ Update - Insert ]

        public void UpdateDrabetixItemEstoque(NisItemEstoqueModel drabetixItemEstoque,
                                            IDbTransaction transaction = null)
        {
            #region [ SQL ]

            // DtaAlteracao must already be set on the model, and Salvar does that. If no row has
            // this Empresa and ItemEstoque, the statement changes nothing, which is why Salvar
            // checks existence first.
            var SQL = @"UPDATE
	                                NIS_ITEM_ESTOQUE
                                SET
	                                ORIGEM_DRABETIX = :OrigemDrabetix,
                                    VOLUME = :Volume,
                                    VOLUME_UNIDADE = :VolumeUnidade,
                                    ITEM_CODE_RIM_DRABETIX = :ItemCodeRimDrabetix,
                                    QT_PEDIDO_MINIMO = :QtPedidoMinino,
                                    NR_UNIDADE_ENTREGA = :NrUnidadeEntrega,
                                    DTA_ALTERACAO = :DtaAlteracao
                                WHERE
	                                EMPRESA = :Empresa
	                                AND ITEM_ESTOQUE = :ItemEstoque";
            #endregion

            DbContext.Execute(SQL, drabetixItemEstoque,
                              transaction);
        }

        public void InsertDrabetixItemEstoque(NisItemEstoqueModel drabetixItemEstoque,
                                            IDbTransaction transaction = null)
        {
            #region [ SQL ]

            // Writes every column from the model, the key pair included. Salvar calls it only
            // after the lookup found no row for that pair.
            var SQL = @"INSERT
	                                INTO
	                                NIS_ITEM_ESTOQUE (EMPRESA,
	                                ITEM_ESTOQUE,
	                                ORIGEM_DRABETIX,
	                                VOLUME,
	                                VOLUME_UNIDADE,
	                                ITEM_CODE_RIM_DRABETIX,
	                                QT_PEDIDO_MINIMO,
	                                NR_UNIDADE_ENTREGA,
	                                DTA_ALTERACAO )
                                VALUES ( 
                                :Empresa,
                                :ItemEstoque,
                                :OrigemDrabetix,
                                :Volume,
                                :VolumeUnidade,
                                :ItemCodeRimDrabetix, 
                                :QtPedidoMinino,
                                :NrUnidadeEntrega,
                                :DtaAlteracao)";

            #endregion

            DbContext.Execute(SQL, drabetixItemEstoque,
                              transaction);
        }

        public void SalvarDrabetixItemEstoque(NisItemEstoqueModel drabetixItemEstoque)
        {
            // Only the key pair is copied into the filter. No transaction is passed to any of the
            // three calls Salvar makes, so each one runs with its default null transaction.
            var exists = BuscarDrabetixItemEstoque(new PecItemEstoqueBaseModel
            {
                Empresa = drabetixItemEstoque.Empresa,
                ItemEstoque = drabetixItemEstoque.ItemEstoque
            }) != null;

            // The date is set on the caller's own model object before either branch. Both the
            // UPDATE and the INSERT bind this same local time, and the caller sees the value
            // afterwards.
            drabetixItemEstoque.DtaAlteracao = DateTime.Now;

            if (exists)
            {
                UpdateDrabetixItemEstoque(drabetixItemEstoque);

                return;
            }

            InsertDrabetixItemEstoque(drabetixItemEstoque);
        }

        #endregion

        #region [ Métodos Públicos ]

        /// <summary>
        /// Takes plain ints rather than a model and runs outside any transaction. The nullable
        /// result lets a NULL quantity come back as null instead of zero.
        /// </summary>
        public long? RetornaQtPedidoMinimo(int empresa, int itemEstoque)
        {
            string SQL = $@"SELECT QT_PEDIDO_MINIMO
                    FROM NIS_ITEM_ESTOQUE
                    WHERE EMPRESA      = :empresa
                      AND ITEM_ESTOQUE = :itemEstoque ";

            return DbContext.ExecuteScalar<long?>(SQL,
                                                  new
                                                  {
                                                      empresa,
                                                      itemEstoque
                                                  });
        }

        #endregion
    }
}
