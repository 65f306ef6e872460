/*
 * Reports, per revenda and stock code, average demand, ordered and available quantities, and the
 * ABC/123 classes. The classes are strings of at most one character.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaInfoHistoricoDemandaModel
    {
        public int Revenda { get; set; }
        public int CodigoEstoque { get; set; }
        public double DemandaMedia { get; set; }
        public double QuantidadePedida { get; set; }

        [MaxLength(1)]
        public string ClassificacaoABC { get; set; }

        [MaxLength(1)]
        public string Classificacao123 { get; set; }

        public double QuantidadeDisponivel { get; set; }
        public double QtdeAlocadaOuEmNegociacao { get; set; }
    }
}
