/*
 * Carries an Empresa, the ModeloServico and Maodeobra values, and the Selecionados text.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroServicosSelecionadosModel
    {
        public int Empresa { get; set; }
        public string ModeloServico { get; set; }
        public string Maodeobra { get; set; }
        public string Selecionados { get; set; }
    }
}
