/*
 * Labour record: descriptions of product group, work object, work type, adopted activity, variant,
 * product and series, an invoice text and a one-character skill code.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaMaodeobraModel : ScaMaodeobraBaseModel
    {
        public string ScaDesGrupoProd { get; set; }
        public string ScaDesWorkobject { get; set; }
        public string ScaDesWorktype { get; set; }
        public string ScaDesAtivAdotada { get; set; }
        public string ScaDesVariant { get; set; }
        public string ScaInvoice { get; set; }
        /// <summary>
        /// Non-nullable char, so it reads '\0' when unset.
        /// </summary>
        public char ScaCodSkill { get; set; }
        public int Empresa { get; set; }
        public string Maodeobra { get; set; }
        public string ScaDesProd { get; set; }
        public string ScaDesSerie { get; set; }
    }
}
