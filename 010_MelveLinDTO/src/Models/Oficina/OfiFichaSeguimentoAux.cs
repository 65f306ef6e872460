/*
 * Four optional values, two numbers and two dates, each null when unknown. Nothing ties a number
 * to its date.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiFichaSeguimentoAux
    {
        public int? KmAtual { get; set; }
        public DateTime? DtaAtualizacaoKm { get; set; }
        public int? KmMedia { get; set; }
        public DateTime? DtaPrimeiraVenda { get; set; }
    }
}
