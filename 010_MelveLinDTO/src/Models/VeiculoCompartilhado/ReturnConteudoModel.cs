/*
 * Result row for one content item of a model's optional, keyed by company, model and optional
 * code.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ReturnConteudoModel
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public int Opcional { get; set; }
        public int Conteudo { get; set; }
        public string DesConteudo { get; set; }
    }
}
