/*
 * Pairs new engineering-detail values with the company-and-code key of the record they replace.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDetalhamentoEngenhariaEstruturaUpdateModel
    {
        public OfiDetalhamentoEngenhariaModel NovosDadosRegistro { get; set; }
        public OfiDetalhamentoEngenhariaBaseModel IdentificadorRegistro { get; set; }
    }
}
