/*
 * Holds one evaluation row offered to a proposal. AP is a nullable char, so null stays distinct
 * from every flag character, unlike the non-nullable AP in VeiAvaliacaoSimplificadoModel.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class PropostaAvaliacaoModel
    {
        public long Avaliacao { get; set; }
        public string Veiculo { get; set; }
        public string Placa { get; set; }
        public DateTime DataValidade { get; set; }
        public DateTime DataAvaliacao { get; set; }
        public string Avaliador { get; set; }
        public double ValAvaliacao { get; set; }
        public char? AP {get;set;}
    }
}
