/*
 * Reports whether the vehicle delivery modal opened, with an optional MensagemRetorno.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaMenuConfirmarEntregaClick
    {
        public bool AbriuModalEntregaVeiculo { get; set; }
        public string? MensagemRetorno { get; set; }
    }
}
