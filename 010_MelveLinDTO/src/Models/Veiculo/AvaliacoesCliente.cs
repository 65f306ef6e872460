/*
 * Flat record for one evaluation: company, evaluation number, plate, evaluation and validity
 * dates, an optional one-character status and the evaluator. MaxLength caps the plate at 7
 * characters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AvaliacoesCliente
    {
        public Int32 Empresa { get; set; }
        public Int32 Avaliacao { get; set; }
        [MaxLength(7)]
        public String Placa { get; set; }
        public DateTime DtaAvaliacao { get; set; }
        public DateTime DtaValidade { get; set; }
        public char? Situacao { get; set; }
        public string Avaliador { get; set; }
    }
}
