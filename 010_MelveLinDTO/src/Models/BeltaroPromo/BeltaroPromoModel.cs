/*
 * Holds five lists of label/value pairs, one per part or service attribute, for a caller to fill
 * and read.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.BeltaroPromo
{
    public class BeltaroPromoModel
    {
        /// <summary>
        /// Starting each list empty lets readers enumerate it without a null check, unless a setter
        /// later assigns null.
        /// </summary>
        public BeltaroPromoModel()
        {
            CodigoPecaLista = new List<EnumValue>();
            DescricaoPecaLista = new List<EnumValue>();
            MarcaPecaLista = new List<EnumValue>();
            FamiliaPecaLista = new List<EnumValue>();
            DescricaoServicoLista = new List<EnumValue>();
        }

        public IEnumerable<EnumValue> CodigoPecaLista { get; set; }
        public IEnumerable<EnumValue> DescricaoPecaLista { get; set; }
        public IEnumerable<EnumValue> MarcaPecaLista { get; set; }
        public IEnumerable<EnumValue> FamiliaPecaLista { get; set; }
        public IEnumerable<EnumValue> DescricaoServicoLista { get; set; }
    }

    public class EnumValue
    {
        public string Label { get; set; }
        public string Value { get; set; }
    }
}
