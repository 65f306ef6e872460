/*
 * Models the UNH header segment of a fixed-width record. The parsing constructor cuts its fields
 * out of a 20-character line, and the fixed texts always keep their defaults.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.ExceptionManager;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoUnhModel
    {
        private string concessionaria;

        public ScaSegmentoUnhModel()
        {

        }

        /// <summary>
        /// A line of any length other than 20 throws BeltaroException, and a null line throws
        /// NullReferenceException. Characters 4–6 feed both Concessionaria and NumeroDn, characters
        /// 8–10 become TipoDocumento, and characters 7 and 11–19 are not read.
        /// </summary>
        public ScaSegmentoUnhModel(string linha)
        {
            if (linha.Length != 20)
            {
                throw new BeltaroException("Formato da seção UNH inválido, verificar arquivo");
            }

            this.Concessionaria = linha.Substring(4, 3);
            this.TipoDocumento = linha.Substring(8, 3);
            this.NumeroDn = linha.Substring(4, 3);

        }

        [MaxLength(5)]
        public string Concessionaria
        {
            // The getter wraps the stored raw value on each read, so "123" reads as "S123N" (five
            // characters, matching MaxLength) and null reads as "SN"; assigning a value already
            // read back wraps it twice.
            get { return "S" + concessionaria + "N"; }
            set { concessionaria = value; }
        }

        public string Fixo { get; set; } = "UNH";

        [MaxLength(1)]
        public string Fixo4 { get; set; } = "1";

        public string Fixo5 { get; set; } = "005";

        public string Fixo6 { get; set; } = "SC";

        [MaxLength(6)]
        public string TipoDocumento { get; set; }
        public string NumeroDn { get; set; }
    }
}
