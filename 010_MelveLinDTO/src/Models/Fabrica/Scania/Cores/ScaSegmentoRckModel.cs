/*
 * Holds an RCK record as annotated string fields, each with a MaxLength and a format "n" or "s".
 * The three dates are held as NotMapped DateTime properties, and each is exposed through a
 * read-only string property that formats it as ddMMyyyy. Only Fixo and CodigoConc have
 * initializers. Every other settable string stays null until a caller fills it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRckModel
    {
        public string Fixo { get; set; } = "RCK";
        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string Reclamacao { get; set; }
        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "n")]
        public string Ano { get; set; }
        [MaxLength(6)]
        [DisplayFormat(DataFormatString = "n")]
        public string OServ { get; set; }
        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "n")]
        public string CodigoConc { get; set; } = "";
        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "s")]
        public string TpNatureza { get; set; }
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "n")]
        public string TipoProduto { get; set; }
        [MaxLength(9)]
        [DisplayFormat(DataFormatString = "n")]
        public string Chassi { get; set; }
        [MaxLength(9)]
        [DisplayFormat(DataFormatString = "n")]
        public string Motor { get; set; }
        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "n")]
        public string Natureza { get; set; }
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "s")]
        public string VeicExp { get; set; }
        /// <summary>
        /// The DateTime itself is NotMapped; only the formatted DataReparo string below carries the
        /// length and format annotations.
        /// </summary>
        [NotMapped]
        public DateTime DtaReparo { get; set; }
        [MaxLength(8)]
        [DisplayFormat(DataFormatString = "s")]
        public string DataReparo { get { return DtaReparo.ToString("ddMMyyyy"); } }
        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string KmHs { get; set; }
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "s")]
        public string IdentKmHs { get; set; }
        [NotMapped]
        public DateTime DtaReparoAnt { get; set; }
        [MaxLength(8)]
        [DisplayFormat(DataFormatString = "s")]
        public string DataReparoAnt { get { return DtaReparoAnt.ToString("ddMMyyyy"); } }
        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string LmHsAnt { get; set; }
        [NotMapped]
        public DateTime DtaEntrega { get; set; }
        [MaxLength(8)]
        [DisplayFormat(DataFormatString = "s")]
        public string DataEntrega { get { return DtaEntrega.ToString("ddMMyyyy"); } }
        [MaxLength(6)]
        [DisplayFormat(DataFormatString = "n")]
        public string TesteC { get; set; }
        [MaxLength(8)]
        [DisplayFormat(DataFormatString = "n")]
        public string Campanha { get; set; }
        [MaxLength(20)]
        [DisplayFormat(DataFormatString = "s")]
        public string NumConj { get; set; }
        [MaxLength(10)]
        [DisplayFormat(DataFormatString = "s")]
        public string Tipo { get; set; }
        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "n")]
        public string Grupo { get; set; }
        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string PecaCaus { get; set; }
        [MaxLength(4)]
        [DisplayFormat(DataFormatString = "s")]
        public string Falha { get; set; }
        [MaxLength(6)]
        [DisplayFormat(DataFormatString = "n")]
        public string PickUp { get; set; }
        [MaxLength(6)]
        [DisplayFormat(DataFormatString = "n")]
        public string Guincho { get; set; }
        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "s")]
        public string Reconsideracao { get; set; }
        [MaxLength(35)]
        [DisplayFormat(DataFormatString = "s")]
        public string Nome { get; set; }
        [MaxLength(3)]
        [DisplayFormat(DataFormatString = "n")]
        public string Ddd { get; set; }
        [MaxLength(8)]
        [DisplayFormat(DataFormatString = "n")]
        public string Telefone { get; set; }
        [MaxLength(8)]
        [DisplayFormat(DataFormatString = "n")]
        public string Codplus24 { get; set; }
        /// <summary>
        /// At 2000 characters this is by far the widest field in the record; the other fields here
        /// are at most 35.
        /// </summary>
        [MaxLength(2000)]
        [DisplayFormat(DataFormatString = "s")]
        public string MotivoRr { get; set; }
        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string Goodwill { get; set; }
        /// <summary>
        /// Empresa and Revenda are NotMapped and have no length or format annotation, so they fall
        /// outside the annotated record layout.
        /// </summary>
        [NotMapped]
        public string Empresa { get; set; }
        [NotMapped]
        public string Revenda { get; set; }
    }
}
