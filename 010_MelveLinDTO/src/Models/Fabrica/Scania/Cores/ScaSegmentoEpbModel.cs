/*
 * Maps an EPB line onto properties. Most fields, including the date and time fields, are copied as
 * raw text, while CodConc and ScaPedido are parsed to integers. The last field ends at offset 92,
 * which is the minimum line length.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEpbModel
    {
        public string Fixo { get; set; } = "EPB";

        public ScaSegmentoEpbModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            // DataRec and HoraRec are neither parsed nor checked, so their format is whatever the
            // file carries in those 10 and 8 characters.
            DataRec = linhaArq.Substring(3, 10);
            HoraRec = linhaArq.Substring(13, 8);
            CodConc = int.Parse(linhaArq.Substring(21, 5));
            Nome = linhaArq.Substring(26, 30);
            Municipio = linhaArq.Substring(56, 20);
            Uf = linhaArq.Substring(76, 2);
            MesAnoRef = linhaArq.Substring(78, 7);
            ScaPedido = int.Parse(linhaArq.Substring(85, 7));
        }

        [MaxLength(10)]
        public string DataRec { get; set; }
        [MaxLength(8)]
        public string HoraRec { get; set; }
        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int CodConc { get; set; }
        [MaxLength(30)]
        public string Nome { get; set; }
        [MaxLength(20)]
        public string Municipio { get; set; }
        [MaxLength(2)]
        public string Uf { get; set; }
        [MaxLength(7)]
        public string MesAnoRef { get; set; }
        [Range(0, 9999999, ErrorMessage = ("Campo pode ter no máximo de 7 digitos"))]
        public int ScaPedido { get; set; }
    }
}
