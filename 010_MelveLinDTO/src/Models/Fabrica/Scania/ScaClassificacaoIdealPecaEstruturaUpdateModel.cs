/*
 * Pairs new values with the IdClassificacaoIdeal, Empresa and Revenda key that locates the record.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaClassificacaoIdealPecaEstruturaUpdateModel
    {
        public ScaClassificacaoIdealPecaModel NovosDadosRegistro { get; set; }

        public ScaClassificacaoIdealPecaBaseModel IdentificadorRegistro { get; set; }
    }
}
