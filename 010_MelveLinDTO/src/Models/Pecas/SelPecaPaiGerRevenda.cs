/*
 * Holds PIS and Cofins percentages, and the Tribut subclass adds CodTributBCRED and the revenda
 * UF.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiGerRevenda
    {
        public double PctPis { get; set; }
        public double PctCofins { get; set; }
    }

    public class SelPecaPaiGerRevendaTribut : SelPecaPaiGerRevenda
    {
        public double CodTributBCRED { get; set; }
        public string UfRevenda {get; set;}
    }
}
