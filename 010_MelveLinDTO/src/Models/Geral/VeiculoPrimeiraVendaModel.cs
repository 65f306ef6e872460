/*
 * Holds Chassi and Placa strings, optional sale and first-sale dates, an optional contact id and
 * an optional CategoriaOs.
 */
using System;

namespace MelveLin.DTO.Models.Geral
{
    public class VeiculoPrimeiraVendaModel
    {
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public DateTime? DtaVenda { get; set; }
        public DateTime? DtaPrimeiraVenda { get; set; }
        public long? Contato { get; set; }
        public int? CategoriaOs { get; set; }
    }
}
