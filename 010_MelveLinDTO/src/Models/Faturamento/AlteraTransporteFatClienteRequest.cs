/*
 * Requests a change to a client's transport settings for one Empresa and Revenda: carrier name and
 * number, pickup time, and air, road and sea values.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class AlteraTransporteFatClienteRequest
    {
        public int Cliente { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Transportadora { get; set; }
        /// <summary>
        /// HorarioColeta is a plain string, so this type enforces no time format.
        /// </summary>
        public string HorarioColeta { get; set; }
        public string TranspAereo { get; set; }
        public string TranspRodoviario { get; set; }
        public string TranspMaritimo { get; set; }
        public int NumeroTransportadora { get; set; }
    }
}
