/*
 * Pairs a chassis with a non-nullable sale date, which is DateTime.MinValue if never set.
 */
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesAuditoria
    {
        public string Chassi { get; set; }
        public DateTime DataVenda { get; set; }
    }
}
