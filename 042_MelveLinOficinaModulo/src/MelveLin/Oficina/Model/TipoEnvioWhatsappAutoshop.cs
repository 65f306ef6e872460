/*
 * Names five send categories, pinned to integer values one through five.
 */
namespace MelveLin.Oficina.Model
{
    public enum TipoEnvioWhatsappAutoshop
    {
        Atendimento = 1,
        Orcamento = 2,
        OrdemServico = 3,
        SomenteMensagem = 4,
        Televendas = 5
    }
}
