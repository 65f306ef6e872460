/*
 * Pairs a retorno row's new values with the three-part key it is currently stored under.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaRetornoEstruturaUpdateModel
    {
        public VeiTaxaRetornoModel NovosDadosRegistro { get; set; }
        public VeiTaxaRetornoBaseModel IdentificadorRegistro { get; set; }
    }
}
