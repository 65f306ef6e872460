/*
 * Names a service by Empresa, Revenda and Contato and adds a Selecionados string.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class SelRegistroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; } = 0;
        public long Contato { get; set; }
        public string Selecionados { get; set; }
    }
}
