/*
 * One result row for an SG lookup: chassis, client, order and SG numbers, status and origin. The
 * three dates are non-nullable DateTime, so a missing date reads as DateTime.MinValue;
 * Quilometragem is a string.
 */
namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara
{
    public class ConsultaSGClaraResponse
    {
        public string Chassi { get; set; }
        public int Cliente { get; set; }
        public DateTime DtaReparo { get; set; }
        public DateTime DtaTransmissao { get; set; }
        public DateTime DtaVenda { get; set; }
        public int Empresa { get; set; }
        public string Indicador { get; set; }
        public string NomeCliente { get; set; }
        public int NroOs { get; set; }
        public int NroSg { get; set; }
        public string OrigemGarantia { get; set; }
        public string Quilometragem { get; set; }
        public int Revenda { get; set; }
        public string Status { get; set; }
    }
}
