/*
 * ToyDataSemanaModel maps a date key to a semana number of at most three digits. PeriodoSemanas
 * carries a date range, start and end week numbers, a second pair of week numbers (semanaIni12 and
 * semanaFim12), and an error flag with its message.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyDataSemanaModel
    {
        [Key]
        public DateTime data { get; set; }

        [Range(0, 999, ErrorMessage = @"Valor inválido, informar no maximo 999")]
        public int semana { get; set; }
    }
    public class PeriodoSemanas
    {
        public DateTime dataIni { get; set; }
        public DateTime dataFim { get; set; }
        public int semanaIni { get; set; }
        public int semanaFim { get; set; }
        public bool temErro { get; set; }
        public string msgErro { get; set; }
        public int semanaIni12 { get; set; }
        public int semanaFim12 { get; set; }
    }

}
