/*
 * Holds Empresa, Revenda, Usuario and Cliente numbers, the long Contato and Ficha numbers, two
 * dates and a time string; only HoraAgenda has a validation attribute.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class GravarAgendaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public int Cliente { get; set; }
        public long Contato { get; set; }
        public long Ficha { get; set; }
        public DateTime DataAgenda { get; set; }
        public DateTime DataProcessamento { get; set; }
        /// <summary>
        /// The whole value must match, so "09:30" and "09:30:15" pass while "9:30" fails; only
        /// digit counts are checked, and null or empty passes.
        /// </summary>
        [RegularExpression(@"^\d{2}\:\d{2}(\:\d{2})?", ErrorMessage = "Hora Agenda deve conter HH:MM")]
        public string HoraAgenda { get; set; }
        public string Chassi { get; set; }
        public string CarteiraHabilitacao { get; set; }
        public int? Vendedor { get; set; }
        public int Interesse { get; set; }
        public bool RegistrarInteresse { get; set; }


    }
}
