/*
 * Adds a position and a description to the fields of GerRevendaBaseModel.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class EmpresaRevendaRazaoModel : GerRevendaBaseModel
    {
        public int Posicao { get; set; }
        public string Descricao { get; set; }
    }
}
