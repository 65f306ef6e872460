/*
 * Holds one row of a campaign search result: validity window, destination code, client, contact,
 * attendance and sale counts, and two rates.
 */
using System;

namespace MelveLin.DTO.Models.CRM
{
    public class BuscarCampanhaResult
    {
        public int Campanha { get; set; }
        public string DesCampanha { get; set; }
        public DateTime? DtaValidadeIni { get; set; }
        public DateTime? DtaValidadeFim { get; set; }
        public char Destino { get; set; }
        public string Finalizado { get; set; }
        public int Clientes { get; set; }
        public int ContatoEfetuado { get; set; }
        public int Comparecidos { get; set; }
        public int Vendas { get; set; }
        public int TelefoneValido { get; set; }
        /// <summary>
        /// The rates arrive already computed, and this type does not derive them from the counts.
        /// </summary>
        public double TaxaAproveitamento { get; set; }
        public double TaxaConversao { get; set; }
    }
}
