/*
 * A message string plus per-brand FraVinculaItemEstoqueCatalogo rows, which stay null until
 * assigned.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraVinculaItemEstoqueCatalogoResponse
    {
        public string MensagemVinculoItem { get; set; }
        public List<FraVinculaItemEstoqueCatalogo> DadosItens { get; set; }
    }
}
