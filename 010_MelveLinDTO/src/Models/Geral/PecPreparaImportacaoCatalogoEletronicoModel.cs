/*
 * Adds an Arquivo string to the base attendance identifier.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PecPreparaImportacaoCatalogoEletronicoModel : IdentificadorBaseAtendimentoModel
    {
        public string Arquivo { get; set; }
    }
}
