/*
 * Result row linking a bonus to an optional item; Modelos is held as one string rather than as a
 * collection.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class ReturnBonusOpcionaisModel
    {
        public int Empresa { get; set; }
        public int Bonus { get; set; }
        public string Modelos { get; set; }
        public int Opcional { get; set; }
        public string DesOpcional { get; set; }
    }
}
