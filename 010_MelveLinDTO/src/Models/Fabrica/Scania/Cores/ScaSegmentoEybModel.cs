/*
 * Parses one fixed-width text line into typed fields, all in the constructor, by reading each
 * field at a fixed character offset and width. Text fields are copied as they are (only
 * ItemEstoquePub is trimmed). The two dates are rebuilt with slashes. Numeric fields go through
 * int.Parse or long.Parse, and char fields through char.Parse. The constructor does not check the
 * MaxLength and Range annotations, and a short or malformed line throws during parsing instead of
 * giving a partly filled object.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEybModel
    {
        public string Fixo { get; set; }
        [MaxLength(10)]
        public string ItemEstoquePub { get; set; }
        [MaxLength(10)]
        public string DataIniValidade { get; set; }
        [MaxLength(10)]
        public string DataFimValidade { get; set; }
        [MaxLength(5)]
        public string Percentual { get; set; }
        public char IndPrecoCliente { get; set; }
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public decimal AliqIpi { get; set; }
        [Range(0, 999999999999999, ErrorMessage = "Campo pode ter no máximo de 15 digitos")]
        public decimal PrecoPublico { get; set; }
        [MaxLength(10)]
        public string NbmNcm { get; set; }
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public decimal AliqPis { get; set; }
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public decimal AliqCofins { get; set; }
        [Range(0, 999999999999999, ErrorMessage = "Campo pode ter no máximo de 15 digitos")]
        public decimal PrecoBalcao { get; set; }
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int TipoMargemContr { get; set; }
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int CodMargemContr { get; set; }
        [Range(0, 999999999999999, ErrorMessage = "Campo pode ter no máximo de 15 digitos")]
        public long MargemContr { get; set; }
        [MaxLength(30)]
        public string DesMargemContr { get; set; }
        public char Monofasico { get; set; }

        /// <summary>
        /// The line must hold at least 140 characters, because the last field is read at index 139;
        /// a shorter line makes Substring throw ArgumentOutOfRangeException, and a null line throws
        /// before any field is set.
        /// </summary>
        public ScaSegmentoEybModel(string linhaArq) 
        {
            this.Fixo = linhaArq.Substring(0, 3);
            this.ItemEstoquePub = linhaArq.Substring(3, 10).Trim();
            // The eight characters at 13 become "dd/mm/yyyy" from the pattern ddmmyyyy. If the two
            // day characters are blank, the date is the empty string and the month and year are
            // not read.
            this.DataIniValidade = !string.IsNullOrWhiteSpace(linhaArq.Substring(13, 2)) ? linhaArq.Substring(13, 2) + '/' + linhaArq.Substring(15, 2) + '/' + linhaArq.Substring(17, 4) : "";
            this.DataFimValidade = !string.IsNullOrWhiteSpace(linhaArq.Substring(21, 2)) ? linhaArq.Substring(21, 2) + '/' + linhaArq.Substring(23, 2) + '/' + linhaArq.Substring(25, 4) : "";
            this.Percentual = linhaArq.Substring(29, 5);
            // char.Parse needs exactly one character, so Substring(34, 1) always meets that; a
            // space there is kept as a space.
            this.IndPrecoCliente = char.Parse(linhaArq.Substring(34, 1));
            // The five characters are parsed as a whole integer and widened to decimal with no
            // decimal point inserted, so "00150" gives 150; an all-blank field throws
            // FormatException.
            this.AliqIpi = int.Parse(linhaArq.Substring(35, 5));
            // long.Parse is used because 15 digits can exceed int's range; the value is stored as
            // a whole number in the decimal property.
            this.PrecoPublico = long.Parse(linhaArq.Substring(40, 15));
            this.NbmNcm = linhaArq.Substring(55, 10);
            this.AliqPis = int.Parse(linhaArq.Substring(65,5));
            this.AliqCofins = int.Parse(linhaArq.Substring(70,5));
            this.PrecoBalcao = long.Parse(linhaArq.Substring(75, 15));
            this.TipoMargemContr = int.Parse(linhaArq.Substring(90, 2));
            this.CodMargemContr = int.Parse(linhaArq.Substring(92, 2));
            this.MargemContr = long.Parse(linhaArq.Substring(94, 15));
            // Unlike ItemEstoquePub, this 30-character description is not trimmed, so its padding
            // spaces are kept.
            this.DesMargemContr = linhaArq.Substring(109, 30);
            this.Monofasico = char.Parse(linhaArq.Substring(139, 1));
        }
    }
}
