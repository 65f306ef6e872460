/*
 * Lists the items associated with a stock item, both directly and through one intermediate
 * association. MontaSQLAssociados builds the SQL text for one level, and ListaAssociados joins the
 * two levels with UNION, so an item reached at both levels appears once.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    public class PecItemAssociadoModulo
    {
        /// <summary>
        /// With primeiroNivel the item's associations are read directly. Otherwise a second
        /// PEC_ITEM_ASSOCIADO alias PIS follows each association one step further and drops the
        /// starting item. origemPreco is inserted as the expression for the Preco column.
        /// </summary>
        private static string MontaSQLAssociados(SelPecaFiltroOutrasInformacoesModel filtro, string origemPreco, bool primeiroNivel)
        {
            string SQLCidadeFilial = @"SELECT 
                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePublico,
                        PIE.ITEM_ESTOQUE CodigoEstoque,
                        PIE.DES_ITEM_ESTOQUE DescricaoItem,
                        " + origemPreco + @" Preco
                    FROM PEC_ITEM_ASSOCIADO PIA, ";

            if (!primeiroNivel)
            {
                SQLCidadeFilial += "PEC_ITEM_ASSOCIADO PIS, ";
            }

            SQLCidadeFilial += "PEC_ITEM_ESTOQUE PIE ";

            // Valorizacao U adds the revenda item row as PIR through an outer join, so items
            // without one still appear.
            if (filtro.Valorizacao == "U")
            {
                SQLCidadeFilial += @" LEFT OUTER JOIN PEC_ITEM_REVENDA PIR ON 
                        (PIE.EMPRESA = PIR.EMPRESA AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE AND PIR.REVENDA = " + filtro.Revenda + ") ";
            }

            SQLCidadeFilial += @" WHERE PIA.EMPRESA = PIE.EMPRESA
                        AND PIA.EMPRESA = " + filtro.Empresa + @"
                        AND PIA.ITEM_ESTOQUE = " + filtro.CodigoEstoque + " ";

            if (primeiroNivel)
            {
                SQLCidadeFilial += " AND PIA.ITEM_ESTOQUE_ASSOCIADO = PIE.ITEM_ESTOQUE ";
            }
            else
            {
                SQLCidadeFilial += @" AND PIA.EMPRESA = PIS.EMPRESA 
                        AND PIE.ITEM_ESTOQUE <> " + filtro.CodigoEstoque + @"
                        AND PIA.ITEM_ESTOQUE_ASSOCIADO = PIS.ITEM_ESTOQUE 
                        AND PIS.ITEM_ESTOQUE_ASSOCIADO = PIE.ITEM_ESTOQUE ";
                // Because it sits on the second part, this ordering applies to the whole union and
                // sorts by the public item code.
                SQLCidadeFilial += " order by 1 ";
            }

            return SQLCidadeFilial;
        }

        public static List<PecItemAssociadoModel> ListaAssociados(SelPecaFiltroOutrasInformacoesModel filtro, string origemPreco)
        {
            string SqlAssociados = MontaSQLAssociados(filtro, origemPreco, true) + " union " + MontaSQLAssociados(filtro, origemPreco, false);
            return Conexao.GetInstance().ObterLista<PecItemAssociadoModel>(SqlAssociados, true);
        }
    }
}
