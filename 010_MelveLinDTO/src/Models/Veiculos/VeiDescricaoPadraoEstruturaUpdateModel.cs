/*
 * Pairs new VeiDescricaoPadraoModel values with the VeiDescricaoPadraoBaseModel key of the record
 * to replace.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiDescricaoPadraoEstruturaUpdateModel
    {
        public VeiDescricaoPadraoModel NovosDadosRegistro { get; set; }
        public VeiDescricaoPadraoBaseModel IdentificadorRegistro { get; set; }
    }
}
