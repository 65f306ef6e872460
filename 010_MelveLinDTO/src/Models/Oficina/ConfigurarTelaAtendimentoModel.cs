/*
 * Carries Usuario, Empresa, Revenda, Contato and Modelo. Contato is an int here but a long in
 * AberturaOSModel.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ConfigurarTelaAtendimentoModel
    {
        public int Usuario { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Contato { get; set; }
        public string Modelo { get; set; }
    }
}
