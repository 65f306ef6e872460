/*
 * Same shape as AvaliacoesCliente plus ValAvaliacao, but the plate has no length cap. ValAvaliacao
 * is an int here, so it cannot hold fractions, unlike the decimal in ReturnVeiAvaliacaoModel.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ReturnObterAvaliacaoClienteModel
    {
        public int Empresa { get; set; }
        public int Avaliacao { get; set; }
        public string Placa { get; set; }
        public DateTime DtaAvaliacao { get; set; }
        public DateTime DtaValidade { get; set; }
        public int ValAvaliacao { get; set; }
        public char? Situacao { get; set; }
        public string Avaliador { get; set; }
    }
}
