/*
 * Pairs new warranty update data, using the code variant, with the base model identifying the
 * record to change.
 */
namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaDadosGarantiaAtualizacaoEstruturaUpdateModel
    {
        public ScaDadosGarantiaAtualizacaoCodModel NovosDadosRegistro { get; set; }
        public ScaDadosGarantiaAtualizacaoBaseModel IdentificadorRegistro { get; set; }
        public ScaDadosGarantiaAtualizacaoEstruturaUpdateModel()
        {
        }
    }
}
