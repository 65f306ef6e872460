/*
 * Groups the integration inputs for one contact: Empresa, Revenda and Contato identify it, Metodo
 * and MotivoGm are integer codes, and three booleans default to false.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class DadosintegracaoCrmGmModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Metodo { get; set; }
        public int MotivoGm { get; set; }
        public bool Opcao { get; set; }
        public bool Fechar { get; set; }
        public bool VeiculoNovo { get; set; }
    }
}
