/*
 * Holds an RCL record: the "RCL" prefix, a 40-character description, time, code and a three-digit
 * item sequence, all without defaults. NroOs, Empresa and Revenda are NotMapped fields that the
 * caller sets.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRclModel
    {
        public string Fixo { get; set; } = "RCL";
        [MaxLength(40)]
        [DisplayFormat(DataFormatString = "s")]
        public string Descricao { get; set; }
        [MaxLength(6)]
        [DisplayFormat(DataFormatString = "n")]
        public string Tempo { get; set; }
        [MaxLength(8)]
        [DisplayFormat(DataFormatString = "n")]
        public string Codigo { get; set; }
        [MaxLength(3)]
        [DisplayFormat(DataFormatString = "n")]
        public string ItemSeq { get; set; }
        [NotMapped]
        public string NroOs { get; set; }
        [NotMapped]
        public string Empresa { get; set; }
        [NotMapped]
        public string Revenda { get; set; }
    }
}
