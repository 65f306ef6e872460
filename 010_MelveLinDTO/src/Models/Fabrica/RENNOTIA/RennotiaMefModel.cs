/*
 * Holds one MEF value. It has a code and an integer value for a reference year and month, plus
 * company and dealer. The transmission number and date tie it to a send.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaMefModel
    {
        public int Codigo { get; set; }
        public int Valor { get; set; }
        public int AnoRef { get; set; }
        public int MesRef { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumTransmissao { get; set; }
        /// <summary>
        /// DtaTransmissao is non-nullable, so an unsent record reads as DateTime.MinValue.
        /// </summary>
        public DateTime DtaTransmissao { get; set; }
    }
}
