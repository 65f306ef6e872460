/*
 * Pairs a prazo row's new values with the four-part key it is currently stored under.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaPrazoEstruturaUpdateModel
    {
        public VeiTaxaPrazoModel NovosDadosRegistro { get; set; }
        public VeiTaxaPrazoBaseModel IdentificadorRegistro { get; set; }
    }
}
