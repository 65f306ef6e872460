using MelveLin.DTO.Requests.BeltaroAutoIntegrador;

namespace MelveLin.DTO.Models.Geral
{
    public class PecAgendaInventarioItensModel
    {
        public int? Contador { get; set; }
        public RelInventarioItensModel ParametrosFiltro { get; set; }
        public string TextoParaCorpoDaMensagem { get; set; }
    }
}
