using System;

namespace MelveLin.Utils.Model
{
    /// <summary>
    /// Gate (GER_PORTARIA) situation of a proposal's invoice, with the expected delivery date.
    /// </summary>
    public class PortariaLiberada
    {
        public string Situacao { get; set; }
        public DateTime? DtaEntregaPrevista { get; set; }
    }
}
