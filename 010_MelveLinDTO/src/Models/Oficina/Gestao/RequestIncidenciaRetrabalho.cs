using System;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// Empresa, Revenda and a text Revendas, plus DtaInicio and DtaFim; the dates are not nullable,
    /// so unset ones are DateTime.MinValue.
    /// </summary>
    public class RequestIncidenciaRetrabalho
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Revendas { get; set; }
        public DateTime DtaInicio { get; set; }
        public DateTime DtaFim { get; set; }
    }
}
