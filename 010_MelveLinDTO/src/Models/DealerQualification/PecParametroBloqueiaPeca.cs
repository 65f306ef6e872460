using System;

namespace MelveLin.DTO.Models.DealerQualification
{
    /// <summary>
    /// Closing date of the parts classification of one dealership.
    /// </summary>
    public class PecParametroBloqueiaPeca
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DtaEncerramento { get; set; }
    }
}
