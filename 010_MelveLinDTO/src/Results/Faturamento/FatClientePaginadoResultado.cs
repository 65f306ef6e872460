/*
 * Adds a read-only Chave that is Cliente formatted as text; for example, Cliente 42 gives "42".
 */
namespace MelveLin.DTO.Results.Faturamento
{
    public class FatClientePaginadoResultado : FatClientePaginadoFiltro
    {
        public string Chave { get { return $"{this.Cliente}"; } }
    }
}
