/*
 * One promotion applied to a part promotion record, keyed by the inherited Id and linked through
 * IdNorvinoPromoPeca; the discount value is nullable while the discount percentage always has a
 * value, and the selected option may be unset.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class NorvinoPromoPecPromocaoModel : NorvinoPromoPecPromocaoBaseModel
    {
        public long IdNorvinoPromoPeca { get; set; }
        public double? ValDesconto { get; set; }
        public double PerDesconto { get; set; }
        public string Beneficio { get; set; }
        public string TipoBeneficio { get; set; }
        public string Promocao { get; set; }
        public int? OpcaoSelecionada { get; set; }
        public string MapVersion { get; set; }
        public string Mensagem { get; set; }
    }
}
