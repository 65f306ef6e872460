/*
 * Summarises one event with Empresa, Revenda, Codigo and Ficha, a one-character Status, Evento, a
 * nullable generation date, nullable first and last send dates, the Envios count and Chassi.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyEventoBriefModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public char Status { get; set; }
        public int Codigo { get; set; }
        public long Ficha { get; set; }
        public DateTime? DataGeracao { get; set; }
        public string Evento { get; set; }
        public DateTime? DataPrimeiroEnvio { get; set; }
        public DateTime? DataUltimoEnvio { get; set; }
        /// <summary>
        /// Quantidade de transmissões
        /// </summary>
        public int Envios { get; set; }
        public string Chassi { get; set; }
    }
}
