/*
 * Holds search criteria: DN and the two adesão dates are nullable and the strings can be null, so
 * any of them can be left unset.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyContratoCicloFiltroModel
    {
        public int? DN { get; set; }
        public string Chassi { get; set; }
        public string NumeroDocumento { get; set; }
        public DateTime? DataAdesaoInicial { get; set; }
        public DateTime? DataAdesaoFinal { get; set; }
    }
}
