using MelveLin.Utils;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    /// <summary>
    /// Per-dealership Lorneren settings; ItensPorPagina is a string here but an int in LornerenRequest.
    /// </summary>
    public class HonParametroDealer
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int NumeroDealer { get; set; }

        public string ItensPorPagina { get; set; }
    }
}
