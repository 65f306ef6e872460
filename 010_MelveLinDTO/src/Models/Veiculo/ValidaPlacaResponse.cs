/*
 * Plate validation result holding follow-up sheet data and owner data, both typed from the Oficina
 * models.
 */
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ValidaPlacaResponse
    {
        public DadosFichaSeguimentoAvaliacao DadosPlaca { get; set; }
        public DadosFichaProprietarioAvaliacao DadosProprietario { get; set; }
    }
}
