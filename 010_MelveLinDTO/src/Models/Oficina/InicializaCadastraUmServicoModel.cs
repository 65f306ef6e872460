/*
 * Carries a single DetalhamentoEngenharia flag used when starting a service registration.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class InicializaCadastraUmServicoModel
    {
        public bool DetalhamentoEngenharia { get; set; }
    }
}
