/*
 * Parses an ESI line of at least 51 characters into CodConc, a two-character Uf, a six-digit
 * CodIbge and a 35-character Municipio. Empresa and Revenda are excluded from Entity Framework
 * mapping and left at 0 by the constructor, so a caller sets them.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEsiModel
    {
        public string Fixo { get; set; } = "ESI";

        public ScaSegmentoEsiModel(string linhaArq)
        {
            Fixo = linhaArq.Substring(0, 3);
            CodConc = int.Parse(linhaArq.Substring(3, 5));
            Uf = linhaArq.Substring(8, 2);
            CodIbge = int.Parse(linhaArq.Substring(10, 6));
            Municipio = linhaArq.Substring(16, 35);
        }

        [Range(0, 99999, ErrorMessage = ("Campo pode ter no máximo de 5 digitos"))]
        public int CodConc { get; set; }
        [MaxLength(2)]
        public string Uf { get; set; }
        [Range(0, 999999, ErrorMessage = ("Campo pode ter no máximo de 6 digitos"))]
        public int CodIbge { get; set; }
        [MaxLength(35)]
        public string Municipio { get; set; }

        [NotMapped]
        public int Empresa { get; set; }
        [NotMapped]
        public int Revenda { get; set; }
    }
}
