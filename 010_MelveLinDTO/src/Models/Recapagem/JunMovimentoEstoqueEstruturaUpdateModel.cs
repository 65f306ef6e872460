/*
 * The update envelope that JunMovimentoEstoqueUpdateModel's constructor turns into one flat
 * object.
 */
namespace MelveLin.DTO.Models.Recapagem
{
    public class JunMovimentoEstoqueEstruturaUpdateModel
    {
        public JunMovimentoEstoqueModel NovosDadosRegistro { get; set; }
        public JunMovimentoEstoqueBaseModel IdentificadorRegistro { get; set; }
    }
}
