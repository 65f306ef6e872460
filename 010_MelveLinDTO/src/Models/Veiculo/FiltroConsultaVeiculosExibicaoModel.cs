/*
 * Filter for a vehicle lookup by chassis, fleet or client, with a flag for also searching vehicles
 * in service.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class FiltroConsultaVeiculosExibicaoModel
    {
        public string Chassi { get; set; }
        public string Frota { get; set; }
        public int Cliente { get; set; }
        public bool PesquisarVeiculoEmAtendimento { get; set; }
    }
}
