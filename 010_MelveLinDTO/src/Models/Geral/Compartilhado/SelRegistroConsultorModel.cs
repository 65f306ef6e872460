/*
 * An agenda date with Empresa/Revenda and the selected entries packed into one Selecionados
 * string.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class SelRegistroConsultorModel
    {
        public DateTime DataAgenda { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
    }
}
