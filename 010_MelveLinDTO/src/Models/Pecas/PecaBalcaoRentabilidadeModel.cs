using MelveLin.Utils;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Esse modelo representa cada item do tipo XX da Ordem
    /// </summary>
    public class PecaBalcaoRentabilidadeModel
    {
        /// <summary>
        /// Codigo em números da peça
        /// </summary>
        public int ItemEstoque { get; set; }

        /// <summary>
        /// Código da peça
        /// </summary>
        public string ItemEstoquePub { get; set; }

        /// <summary>
        /// Descrição da peça 
        /// </summary>
        public string DesItemEstoque { get; set; }

        /// <summary>
        /// Quantidade da peça na OS
        /// </summary>
        public decimal Quantidade { get; set; }

        /// <summary>
        /// Valor do Item
        /// </summary>
        public decimal Publico { get; set; }

        /// <summary>
        /// Sale value of the item, beside the list price in Publico.
        /// </summary>
        public decimal Venda { get; set; }

        /// <summary>
        /// Total taxes deducted in the profitability figures.
        /// </summary>
        public decimal Impostos { get; set; }

        /// <summary>
        /// Valor do custo
        /// </summary>
        public decimal CustoOper { get; set; }

        /// <summary>
        /// Somatório dos valores do frete
        /// </summary>
        public decimal FreteTaxa { get; set; }

        /// <summary>
        /// Valor da rentabilidade
        /// </summary>
        public decimal ValorRent { get; set; }

        /// <summary>
        /// Porcentagem da rentabilidade
        /// </summary>
        public decimal PercRent { get; set; }
    }

    /// <summary>
    /// User inputs that drive a recalculation. Frete, TaxaFinan, Desconto and RentDesejada are
    /// percentages, so 5 means 5%, not 0.05.
    /// </summary>
    public class PecaInputsRentabilidadeModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Holds the same value as the long AtendeBalcao key on a counter line.
        /// </summary>
        public long ContatoAtendeBalcao { get; set; }

        /// <summary>
        /// Tipo do custo
        /// </summary>
        public string TipoCusto { get; set; }

        /// <summary>
        /// Porcentagem do Frete
        /// </summary>
        public decimal Frete { get; set; }

        /// <summary>
        /// Porcentagem da Taxa Financeira
        /// </summary>
        public decimal TaxaFinan { get; set; }

        /// <summary>
        /// Porcentagem do Desconto
        /// </summary>
        public decimal Desconto { get; set; }

        /// <summary>
        /// Porcentagem da Rentabilidade Desejada
        /// </summary>
        public decimal RentDesejada { get; set; }

        /// <summary>
        /// Envio em branco apenas no fechamento da OS, pois nesse ponto não existe manipulação possivel
        /// </summary>
        public int? CodigoOrigem { get; set; }
        /// <summary>
        /// Nullable, so an absent department stays null rather than 0.
        /// </summary>
        public int? Departamento { get; set; }
    }

    /// <summary>
    /// Essa classe envolve duas variáveis para ter apenas 1 resultado no método atualiza rentabilidade
    /// </summary>
    public class RecalculaRentabilidadeRequest
    {
        /// <summary>
        /// Lista dos itens de peça da OS
        /// </summary>
        public List<PecaBalcaoRentabilidadeModel> RentabilidadeAtualItens { get; set; }

        /// <summary>
        /// Dados padrões de manipulação direta do usuário
        /// </summary>
        public PecaInputsRentabilidadeModel InputsRentabilidade { get; set; }
    }

    /// <summary>
    /// Profitability items grouped under one group code and its description.
    /// </summary>
    public class PecaBalcaoRentabGrupoModel
    {
        public int Grupo { get; set; }
        public string DesGrupo { get; set; }
        public List<PecaBalcaoRentabilidadeModel> ItensRentabilidade { get; set; }
    }

    /// <summary>
    /// Request to compute profitability by group for one counter service. It carries no Revenda.
    /// </summary>
    public class PecaBalcaoRentabGrupoRequest
    {
        public int Empresa { get; set; }
        public long ContatoAtendeBalcao { get; set; }
        /// <summary>
        /// The element type PecPecaBalcaoModel differs from PecaBalcaoModel in this namespace.
        /// </summary>
        public List<PecPecaBalcaoModel> ItensAtendimento { get; set; }
    }

    /// <summary>
    /// Groups and inputs sent together so one call recalculates the profitability of every group.
    /// </summary>
    public class RecalculaRentabilidadeGrupoRequest
    {
        /// <summary>
        /// Lista da rentabilidade da OS
        /// </summary>
        public List<PecaBalcaoRentabGrupoModel> RentabilidadeAtualItensGrupo { get; set; }

        /// <summary>
        /// Dados padrões de manipulação direta do usuário
        /// </summary>
        public PecaInputsRentabilidadeModel InputsRentabilidade { get; set; }
    }
}
