/*
 * Holds an RCN record: the "RCN" prefix, part, quantity and item sequence. NroOs, Empresa and
 * Revenda are NotMapped extras.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRcnModel
    {
        public string Fixo { get; set; } = "RCN";
        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string Peca { get; set; }

        [NotMapped]
        public string Quantidade { get; set; }
        [MaxLength(3)]
        [DisplayFormat(DataFormatString = "n")]
        public string Qtd { get { return Quantidade?.Replace(",", "."); } }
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
