using MelveLin.DTO.Models.Pecas;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Consulta do histórico de demanda do item nas revendas para a informação gerencial da seleção de peças.
    /// </summary>
    public partial class PecItemRevendaModulo
    {
        /// <summary>
        /// Demanda média, quantidade pedida, classificações ABC/123, disponível e quantidade alocada ou em negociação
        /// do item em cada revenda da empresa (só na revenda informada quando ela não é null). O disponível segue a
        /// fórmula da oficina ou a do balcão, conforme a origem.
        /// </summary>
        public List<PecItemRevendaInfoHistoricoDemandaModel> ObtemInfoHistoricoDemandaItem(int empresa, int? revenda, int itemEstoque, int usuario,
                                                                                           bool calculaDisponivelComFormulaOficina, IDbTransaction transaction = null)
        {
            string formulaDisponivel = calculaDisponivelComFormulaOficina ? FormulasGerais.FormulaDisponivelOficina : FormulasGerais.FormulaDisponivelBalcao;

            string sql = $@"SELECT PIR.REVENDA Revenda,
                                   PIR.ITEM_ESTOQUE CodigoEstoque,
                                   COALESCE(PIR.DEMANDA_MEDIA, 0) DemandaMedia,
                                   COALESCE(PIR.QTD_PEDIDA, 0) QuantidadePedida,
                                   PIR.CLASS_ABC ClassificacaoABC,
                                   PIR.CLASS_XYZ Classificacao123,
                                   COALESCE({formulaDisponivel}, 0) QuantidadeDisponivel,
                                   COALESCE(PIR.QTD_ALOCADA, 0) + COALESCE(PIR.QTD_NEGOCIACAO, 0) QtdeAlocadaOuEmNegociacao
                              FROM PEC_ITEM_REVENDA PIR
                             WHERE PIR.EMPRESA = :Empresa
                               AND PIR.ITEM_ESTOQUE = :ItemEstoque" +
                         (revenda.HasValue ? " AND PIR.REVENDA = :Revenda" : "") + @"
                             ORDER BY PIR.REVENDA";

            return DbContext.ObterLista<PecItemRevendaInfoHistoricoDemandaModel>(sql, new { Empresa = empresa, Revenda = revenda, ItemEstoque = itemEstoque }, transaction);
        }
    }
}
