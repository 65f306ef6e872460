/*
 * Groups an item's stock quantity with its discount group, classification and cost-type flags. The
 * one-letter values are strings capped at one character, so null or empty also passes MaxLength.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaDadosGrupoDesconto
    {        
        public double QuantidadeEstoque { get; set; }

        [MaxLength(3)]
        public string GrupoDesconto { get; set; }

        [MaxLength(1)]
        public string ClassificacaoABC { get; set; }

        [MaxLength(1)]
        public string Classificacao123 { get; set; }

        [MaxLength(1)]
        public string TipoCusto { get; set; }

        [MaxLength(1)]
        public string ConsiderarReposicaoQtdeZero { get; set; }

    }
}
