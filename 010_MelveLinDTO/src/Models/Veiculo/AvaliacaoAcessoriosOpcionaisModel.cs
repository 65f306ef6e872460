/*
 * Carries one optional item of an evaluation: company, evaluation and model keys, plus a published
 * code, a description and a numeric code.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class AvaliacaoAcessoriosOpcionaisModel
    {
        public int Empresa { get; set; }
        public int Avaliacao { get; set; }
        public string Modelo { get; set; }
        public string OpcionalPub { get; set; }
        public string DesOpcional { get; set; }
        public long Opcional { get; set; }
    }
}
