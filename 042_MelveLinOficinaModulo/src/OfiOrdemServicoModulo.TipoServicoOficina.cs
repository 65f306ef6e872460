namespace MelveLin.Oficina.Modulo
{
    public partial class OfiOrdemServicoModulo
    {
        /// <summary>
        /// TIPO_SERVICO_OS of a customer workshop service order ('E', external, the code
        /// TipoServicoOficinaEnum.Externa describes and RetornarTipoServicoOS falls back to).
        /// </summary>
        public const char TIPO_SERVICO_OFICINA = 'E';
    }
}
