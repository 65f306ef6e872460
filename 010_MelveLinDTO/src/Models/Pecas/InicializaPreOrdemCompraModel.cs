/*
 * Carries five independent yes/no flags for starting a pre purchase order, with no logic or
 * validation.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class InicializaPreOrdemCompraModel
    {
        public bool BotaoCotar { get; set; }
        public bool Draroro { get; set; }
        public bool MostrarStatusDemanda { get; set; }
        public bool FornecedorDsh { get; set; }
        public bool ClasseFabrica { get; set; }
    }
}
