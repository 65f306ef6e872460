/*
 * Holds the answers recorded for checklist items on a service order or check-in: the key, optional
 * order and check-in numbers, an ok flag, a value and a note. A full variant adds the step and
 * item descriptions and the item's action code.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Mobile
{
    public class MobChecklistMecOSModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }

        public int Passo { get; set; }
        public int Item { get; set; }

        public int? NroOs { get; set; }
        public int? NroCheckin { get; set; }
        public char? Ok { get; set; }
        public string Valor { get; set; }
        public string Observacao { get; set; }
    }
    public class MobChecklistMecOSCompletoModel: MobChecklistMecOSModel
    {
        public string DescricaoPasso { get; set; }
        public string DescricaoItem { get; set; }
        public char AcaoItem { get; set; }
    }
}
