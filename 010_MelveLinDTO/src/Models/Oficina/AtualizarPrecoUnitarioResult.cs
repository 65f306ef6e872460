/*
 * Result holding a success message and two visibility flags, both false unless set.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class AtualizarPrecoUnitarioResult
    {
        public string MensagemSucesso { get; set; }
        public bool RentabilidadeVisible { get; set; }
        public bool RentabilidadeRevisaoVisible { get; set; }
    }
}
