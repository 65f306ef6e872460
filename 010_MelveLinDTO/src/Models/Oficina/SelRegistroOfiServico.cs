/*
 * Carries Empresa plus the selected order and the selected items, both kept as strings.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroOfiServico
    {
        public int Empresa { get; set; }

        public string NroOsSelecionada { get; set; }

        public string Selecionados { get; set; }
    }
}
