/*
 * Models the UNT trailer segment. The parsing constructor takes a 14-character line and reads a
 * six-character line count and a three-character code from it.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.ExceptionManager;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoUntModel
    {
        private string _totalLinhas;

        public ScaSegmentoUntModel()
        {

        }

        /// <summary>
        /// Any other length throws BeltaroException. Characters 3–8 become TotalLinhas, and
        /// characters 10–12 replace the default "S000N" with three bare characters, without the S/N
        /// wrapping.
        /// </summary>
        public ScaSegmentoUntModel(string linha)
        {
            if (linha.Length != 14)
            {
                throw new BeltaroException("Formato da seção UNT inválido, verificar arquivo");
            }

            this.TotalLinhas = linha.Substring(3, 6);
            this.Concessionaria = linha.Substring(10, 3);

        }

        public string TotalLinhas
        {
            get { return _totalLinhas; }
            // Pads on the left with zeros to six characters, so "42" becomes "000042"; longer
            // values are kept whole, and null throws.
            set { _totalLinhas = value.PadLeft(6, '0'); }
        }

        public string Fixo { get; set; } = "UNT";

        [MaxLength(5)]
        public string Concessionaria { get; set; } = "S000N";
    }
}
