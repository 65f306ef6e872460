/*
 * Schedule screen kinds 0 to 4; Ambas (0) is also the default value.
 */
namespace MelveLin.DTO.Requests.FluxoOficina.Agendamento
{
    public enum EnumTipoTelaAgenda
    {
        Ambas = 0,
        Consultor = 1,
        Mecanico = 2,
        MecCons = 3,
        Painel = 4,
    }
}
