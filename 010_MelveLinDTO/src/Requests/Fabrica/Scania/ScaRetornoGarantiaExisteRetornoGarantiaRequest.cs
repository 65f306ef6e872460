/*
 * Five integer fields naming one service order and its two RR numbers within an Empresa and
 * Revenda.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaRetornoGarantiaExisteRetornoGarantiaRequest
    {
        public int NroOs { get; set; }
        public int NroRrMatriz { get; set; }
        public int NroRrRevenda { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
