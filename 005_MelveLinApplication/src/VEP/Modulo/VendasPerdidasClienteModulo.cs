/*
 * Fetches a client's most recent lost sales, newest first, capped at a count the caller gives. The
 * cap is written per database: TOP on SQL Server, or otherwise a wrapping subquery filtered by
 * ROWNUM. Rows are mapped to VendasPerdidasClienteModel.
 */
using MelveLin.DTO.Models.VEP;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Application.VEP.Modulo
{
    public class VendasPerdidasClienteModulo : BaseModulo
    {
        /// <summary>
        /// Busca as vendas perdidas de um cliente especifico.
        /// </summary>
        /// <param name="empresa"> Empresa do cliente.</param>
        /// <param name="revenda"> Revenda do cliente.</param>
        /// <param name="cliente"> Codigo cliente.</param>
        public List<VendasPerdidasClienteModel> ObterVendasPerdidasCliente(int empresa, int revenda, int cliente, int numeroVendasPerdidas)
        {
            // This one flag picks both the prefix here and the closing suffix below, so the two
            // stay paired.
            var isSqlServer = DbContext.IsSqlServer();

            var sql = @" SELECT ";

           if (isSqlServer)
           {
                // The count goes into the SQL text, not as a parameter; 5 gives "SELECT TOP 5".
                sql += $" TOP {numeroVendasPerdidas}";
           }
           else
           {
                // Opens a subquery that is closed by the ROWNUM suffix.
                sql +=  @" * from ( SELECT";
           }

           // Inner joins drop any lost sale that has no matching seller, contact, item or reason
           // row.
           sql += @"  PVP.CONTATO Contato,
                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                        PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                        PVP.PRECO_PUBLICO PrecoPublico,
                        FV.NOME Nome,
                        PVP.DTA_VENDA_PERDIDA DataVendaPerdida,
                        GM.DES_MOTIVO DesMotivo,
                        PVP.QUANTIDADE Quantidade
                        FROM PEC_VENDA_PERDIDA PVP
                        INNER JOIN FAT_VENDEDOR FV ON (PVP.EMPRESA = FV.EMPRESA AND PVP.REVENDA = FV.REVENDA AND PVP.VENDEDOR = FV.VENDEDOR)
                        INNER JOIN CAC_CONTATO CC ON (PVP.EMPRESA = CC.EMPRESA AND PVP.REVENDA = CC.REVENDA AND PVP.CONTATO = CC.CONTATO)
                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PVP.EMPRESA AND PIE.ITEM_ESTOQUE = PVP.ITEM_ESTOQUE)
                        INNER JOIN GER_MOTIVO GM ON ( GM.EMPRESA = PVP.EMPRESA AND GM.REVENDA = PVP.REVENDA AND GM.MOTIVO = PVP.MOTIVO)
                        WHERE PVP.EMPRESA =  :empresa AND PVP.REVENDA = :revenda AND CC.CLIENTE = :cliente AND CC.ORIGEM = 'P' 
                        order by PVP.DTA_VENDA_PERDIDA DESC";

            if (!isSqlServer)
            {
                // ROWNUM is applied outside the sorted subquery, so with 5 the five latest dates
                // are kept rather than five unsorted rows.
                sql += @" ) WHERE ROWNUM <= "+ numeroVendasPerdidas;
            }

            // The anonymous object's property names must match the :empresa, :revenda and :cliente
            // placeholders.
            return DbContext.ObterLista<VendasPerdidasClienteModel>(sql, new { empresa, revenda, cliente });
        }
    }
}
