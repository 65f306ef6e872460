using MelveLin.DTO.Models.Pecas;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// The profitability tab of the counter service, by item and by parts group.
    /// </summary>
    public partial class AtendimentoBalcaoModulo
    {
        /// <summary>
        /// The profitability of each item as stored: sale value (net total), taxes on the sale (ICMS and ICMS of the
        /// poverty fund), operating cost (cost x quantity), freight and charges; profit = sale - taxes - cost - freight
        /// and charges, and its percentage of the sale.
        /// </summary>
        public List<PecaBalcaoRentabilidadeModel> OpenRentabilidadeItens(List<PecPecaBalcaoModel> dadosItemAtendimento)
        {
            var retorno = new List<PecaBalcaoRentabilidadeModel>();

            foreach (PecPecaBalcaoModel itemTela in dadosItemAtendimento ?? new List<PecPecaBalcaoModel>())
            {
                PecPecaBalcaoModel item = GetPecaSelecionada(itemTela.Empresa, itemTela.Revenda, itemTela.AtendeBalcao, itemTela.ItemEstoque, itemTela.Ordem) ?? itemTela;

                var rentabilidade = new PecaBalcaoRentabilidadeModel
                {
                    ItemEstoque = item.ItemEstoque,
                    ItemEstoquePub = item.ItemEstoquePub,
                    DesItemEstoque = item.DesItemEstoque,
                    Quantidade = item.Quantidade,
                    Publico = Math.Round(item.PrecoPublicoAtual * item.Quantidade, 2),
                    Venda = item.ValTotal,
                    Impostos = (item.ValorIcms ?? 0) + (item.ValIcmsCombPobreza ?? 0),
                    CustoOper = Math.Round((item.ValCusto ?? 0) * item.Quantidade, 2),
                    FreteTaxa = (item.ValorFrete ?? 0) + (item.ValorTaxa ?? 0)
                };
                CalculaRentabilidade(rentabilidade);
                retorno.Add(rentabilidade);
            }

            return retorno;
        }

        /// <summary>
        /// The profitability of the items again with the screen's inputs: the discount percentage off each sale value, the
        /// freight spread over the items in proportion to their sale values and the financial charge percentage over the
        /// sale value.
        /// </summary>
        public List<PecaBalcaoRentabilidadeModel> RecalculaRentabilidadeItens(List<PecaBalcaoRentabilidadeModel> rentabilidadeAtualItens, PecaInputsRentabilidadeModel inputsRentabilidade)
        {
            List<PecaBalcaoRentabilidadeModel> itens = rentabilidadeAtualItens ?? new List<PecaBalcaoRentabilidadeModel>();
            decimal vendaTotal = itens.Sum(x => x.Venda);

            foreach (PecaBalcaoRentabilidadeModel item in itens)
            {
                decimal parteFrete = vendaTotal > 0 ? inputsRentabilidade.Frete * item.Venda / vendaTotal : 0;
                item.Venda = Math.Round(item.Venda * (1 - inputsRentabilidade.Desconto / 100), 2);
                item.FreteTaxa = Math.Round(parteFrete + item.Venda * inputsRentabilidade.TaxaFinan / 100, 2);
                CalculaRentabilidade(item);
            }

            return itens;
        }

        /// <summary>
        /// The items' profitability (OpenRentabilidadeItens) grouped by their parts group (PEC_ITEM_ESTOQUE.GRUPO).
        /// </summary>
        public List<PecaBalcaoRentabGrupoModel> OpenRentabilidadeGrupoItens(PecaBalcaoRentabGrupoRequest request)
        {
            List<PecaBalcaoRentabilidadeModel> rentabilidades = OpenRentabilidadeItens(request.ItensAtendimento);

            const string sql = @"SELECT PIE.GRUPO Grupo,
                                        PG.DES_GRUPO DesGrupo
                                   FROM PEC_ITEM_ESTOQUE PIE
                                   LEFT JOIN PEC_GRUPO PG ON (PG.MARCA = PIE.MARCA AND PG.GRUPO = PIE.GRUPO)
                                  WHERE PIE.EMPRESA = :empresa
                                    AND PIE.ITEM_ESTOQUE = :itemEstoque";

            var grupos = new List<PecaBalcaoRentabGrupoModel>();
            foreach (PecaBalcaoRentabilidadeModel rentabilidade in rentabilidades)
            {
                PecaBalcaoRentabGrupoModel grupoItem = DbContext.Obter<PecaBalcaoRentabGrupoModel>(sql, new { empresa = request.Empresa, itemEstoque = rentabilidade.ItemEstoque })
                                                       ?? new PecaBalcaoRentabGrupoModel();
                PecaBalcaoRentabGrupoModel grupo = grupos.FirstOrDefault(x => x.Grupo == grupoItem.Grupo);
                if (grupo == null)
                {
                    grupo = new PecaBalcaoRentabGrupoModel { Grupo = grupoItem.Grupo, DesGrupo = grupoItem.DesGrupo, ItensRentabilidade = new List<PecaBalcaoRentabilidadeModel>() };
                    grupos.Add(grupo);
                }
                grupo.ItensRentabilidade.Add(rentabilidade);
            }

            return grupos;
        }

        /// <summary>
        /// RecalculaRentabilidadeItens over every group's items, the freight spread over all of them.
        /// </summary>
        public List<PecaBalcaoRentabGrupoModel> RecalculaRentabilidadeGrupoItens(List<PecaBalcaoRentabGrupoModel> rentabilidadeAtualItensGrupo, PecaInputsRentabilidadeModel inputsRentabilidade)
        {
            List<PecaBalcaoRentabGrupoModel> grupos = rentabilidadeAtualItensGrupo ?? new List<PecaBalcaoRentabGrupoModel>();
            RecalculaRentabilidadeItens(grupos.SelectMany(x => x.ItensRentabilidade ?? new List<PecaBalcaoRentabilidadeModel>()).ToList(), inputsRentabilidade);
            return grupos;
        }

        private static void CalculaRentabilidade(PecaBalcaoRentabilidadeModel item)
        {
            item.ValorRent = item.Venda - item.Impostos - item.CustoOper - item.FreteTaxa;
            item.PercRent = item.Venda > 0.009M ? Math.Round(item.ValorRent * 100 / item.Venda, 2) : 0;
        }
    }
}
