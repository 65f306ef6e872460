/*
 * Adds the RazaoSocial text to the fields of GerRevendaBaseModel.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class RevendaAquisicaoModel : GerRevendaBaseModel
    {
        public string RazaoSocial { get; set; }
    }
}
