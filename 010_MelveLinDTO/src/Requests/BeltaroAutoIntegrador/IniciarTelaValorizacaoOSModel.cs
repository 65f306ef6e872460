/*
 * Holds an order number, a client name and five independent bool flags, any combination of which
 * may be set, including none.
 */
namespace MelveLin.DTO.Requests.BeltaroAutoIntegrador
{
    public class IniciarTelaValorizacaoOSModel
    {
        public int NroOS { get; set; }
        public string NomeCliente { get; set; }
        public bool Externa { get; set; }
        public bool Interna { get; set; }
        public bool Garantia { get; set; }
        public bool Revisao { get; set; }
        public bool ContratoPMS { get; set; }
    }
}
