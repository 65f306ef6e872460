/*
 * Reads an ETA line into CodConc and three two-digit integers, Dia, Mes and Ano, from offsets 8,
 * 10 and 12. The parse drops leading zeros, so "05" becomes 5, and the line needs 14 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEtaModel
    {
        public string Fixo { get; set; } = "ETA";

        public ScaSegmentoEtaModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            CodConc = int.Parse(linhaArq.Substring(3, 5));
            Dia = int.Parse(linhaArq.Substring(8, 2));
            Mes = int.Parse(linhaArq.Substring(10, 2));
            Ano = int.Parse(linhaArq.Substring(12, 2));
        }

        public int CodConc { get; set; }
        public int Dia { get; set; }
        public int Mes { get; set; }
        public int Ano { get; set; }
    }
}
