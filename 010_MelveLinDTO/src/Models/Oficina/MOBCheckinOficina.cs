/*
 * Describes a workshop check-in: one model per photo evidence with its category, checklist item,
 * file path and problem text, and one linking a check-in number to a service order number.
 * DtaInclusao is stored as text.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class MobCheckinOficinaModel
    {
        public int NroEvidencia { get; set; }
        public int IdFoto { get; set; }
        public string Observacao { get; set; }
        public string DescCategoria { get; set; }
        public string DescItemCheck { get; set; }
        public string CaminhoArquivo { get; set; }
        public string DescProblema { get; set; }
        public string DtaInclusao { get; set; }
    }

    public class MobCheckinOrdemServico
    {
        public int NroCheckin { get; set; }
        public int NroOs { get; set; }
    }
}
