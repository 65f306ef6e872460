/*
 * Three result kinds with implicit values: SUCESSO 0, ERRO 1, ALERTA 2.
 */
namespace MelveLin.DTO.Enums
{
    public enum TipoRetornoValidaApplicationIds
    {
        SUCESSO,
        ERRO,
        ALERTA
    }
}
