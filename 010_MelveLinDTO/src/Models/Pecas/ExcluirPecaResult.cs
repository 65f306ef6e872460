/*
 * Result of a part removal: lost-sale data and whether that flow runs.
 */
using MelveLin.DTO.Results.Oficina.Atendimento;

namespace MelveLin.DTO.Models.Pecas
{
    public class ExcluirPecaResult
    {
        public VendaPerdidaModel InfoVendaPerdida { get; set; }
        public bool RealizaFluxoVendaPerdida { get; set; }
    }
}
