/*
 * Every value-type member here is nullable, so an unset Empresa or date reads null rather than 0
 * or DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class SisLogDetalhadoModel
    {
        public long? Sequencia { get; set; }
        public int? Empresa { get; set; }
        public int? Revenda { get; set; }
        public string Usuario { get; set; }
        public string Interface { get; set; }
        public DateTime? DataTransmissao { get; set; }
        public DateTime? DataFinal { get; set; }
        public string Mensagem { get; set; }
        public string Situacao { get; set; }
        public long? SequenciaSisLog { get; set; }
    }
}
