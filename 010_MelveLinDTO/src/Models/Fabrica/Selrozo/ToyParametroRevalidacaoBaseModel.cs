/*
 * Revalidation parameter key: Empresa, Revenda and CodigoSerie text.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyParametroRevalidacaoBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string CodigoSerie { get; set; }
    }
}
