/*
 * Carries Empresa, Revenda and a date range with no validation; unset dates stay
 * DateTime.MinValue.
 */
using System;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaFalhasAtualizacaoDadosRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
    }
}
