/*
 * Lists the parts booked on one service order, one row per stock item with quantities summed, for
 * a single-choice selection. The filter's company, branch and order number are written into the
 * SQL text. The SQL then goes into a SelRegistro along with the key, column, separator and
 * description settings and the caller's earlier selections. The SelRegistro is executed and
 * returned.
 */
using Dapper;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

namespace MelveLin.Pecas.Modulos
{
    public partial class PecItemEstoqueModulo : BaseModulo, IPecItemEstoqueModulo
    {
        #region Métodos Públicos

        /// <summary>
        /// Método para listar as peças da OS de acordo com o número da OS, código da Empresa e da Revenda
        /// </summary>
        /// <param name="filtro">Filtro com Empresa, Revenda, número da OS e itens selecionados</param>
        /// <returns>Objeto SelRegistro com item_estoque para concatenar com "," como separador</returns>
        public SelRegistro ObterPecasItemPorNroOs(PecItemEstoquePorOsFiltroModel filtro)
        {
            //Criando um objeto para retorno SelRegistro
            var pecasItemPorNroOsSelRegistro = new SelRegistro();

        // Nulls count as zero and rows are grouped per item, so order lines of 2 and null for one
        // item give a single row with 2.
        var sql = @$"SELECT OPO.ITEM_ESTOQUE                   AS ItemEstoque,
                                     PIE.ITEM_ESTOQUE_PUB               AS ItemEstoquePub,
		                             PIE.DES_ITEM_ESTOQUE               AS Descricao,
		                             sum(coalesce(OPO.QUANTIDADE,0))    AS Quantidade                                         
                            FROM OFI_PECA_OS OPO
	                            INNER JOIN PEC_ITEM_ESTOQUE PIE ON OPO.EMPRESA = PIE.EMPRESA AND OPO.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
                            WHERE OPO.EMPRESA = {filtro.CodEmpresa}    
	                            AND OPO.REVENDA = {filtro.CodRevenda} 
	                            AND OPO.NRO_OS = {filtro.NroOs}
                            GROUP BY OPO.ITEM_ESTOQUE, PIE.DES_ITEM_ESTOQUE,PIE.ITEM_ESTOQUE_PUB"                                     
;

            // The key is numeric, not a string. Fields are separated by "." and records by ",",
            // which matches the documented comma-joined result.
            pecasItemPorNroOsSelRegistro.fCampoChave = "Codigo";
            pecasItemPorNroOsSelRegistro.fChaveTipoString = false;
            pecasItemPorNroOsSelRegistro.fSeparadorCampo = ".";
            pecasItemPorNroOsSelRegistro.fSeparadorRegistro = ",";
            pecasItemPorNroOsSelRegistro.Colunas = new[] { "Codigo", "ItemEstoquePub", "Descricao", "Quantidade" };
            pecasItemPorNroOsSelRegistro.fCommandText = sql;
            pecasItemPorNroOsSelRegistro.fMultiplaEscolha = false;
            pecasItemPorNroOsSelRegistro.fCampoDescricao = "Descricao";
            // The filter is cast to BuscaSelRegistro to read the earlier selections; this throws
            // at run time if the filter cannot be converted.
            pecasItemPorNroOsSelRegistro.fSelecionados = ((BuscaSelRegistro)filtro).Selecionados;
            // Runs after every setting above has been assigned.
            pecasItemPorNroOsSelRegistro.execute();

            return pecasItemPorNroOsSelRegistro;
        }

        #endregion Métodos Públicos
    }
}
