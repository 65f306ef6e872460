/*
 * Holds one RJD record, mostly settable strings that default to empty and carry MaxLength and
 * DisplayFormat annotations. Four getter-only properties are computed from NotMapped inputs: Data
 * from DataNota, and Qtd, Estoque and ValorUnitario from Quantidade, SaldoEstoque and
 * ValorUnitarioFinal with commas turned into dots. Those three text sources start null, so they
 * must be set before their getters are read.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRjdModel
    {
        public string Fixo { get; set; } = "RJD";

        [MaxLength(5)]
        [DisplayFormat(DataFormatString = "n")]
        public string CodConc { get; set; } = "";

        [MaxLength(19)]
		[DisplayFormat(DataFormatString = "n")]
		public string Data 
		{
			get
			{
                // A null DataNota yields an empty string instead of throwing, so records without a
                // date can still be read.
                if (DataNota == null) return "";

                // Fourteen digits of day, month, four-digit year, hours, minutes and seconds plus
                // five literal zeros give exactly the 19 characters MaxLength allows.
                return this.DataNota.Value.ToString("ddMMyyyyHHmmss") + "00000";
            }
        }


        [MaxLength(22)]
        [DisplayFormat(DataFormatString = "s")]
        public string CodItem { get; set; } = "";

        [MaxLength(255)]
        [DisplayFormat(DataFormatString = "s")]
        public string DescItem { get; set; } = "";

        [MaxLength(6)]
		[DisplayFormat(DataFormatString = "n")]
		public string Qtd
		{
			get
			{
				// Reads Quantidade, so "3,00" becomes "3.00"; throws NullReferenceException while
				// Quantidade is still null.
				return this.Quantidade.Replace(",", ".");
			}
		}

		[NotMapped]
        public string Quantidade { get; set; }

        [MaxLength(8)]
		[DisplayFormat(DataFormatString = "n")]
		public string Estoque
		{
			get
			{
				// Same comma-to-dot swap over SaldoEstoque, with the same behaviour when it is
				// null.
				return this.SaldoEstoque.Replace(",", ".");
			}
		}

		[NotMapped]
        public string SaldoEstoque { get; set; }

        [MaxLength(15)]
		[DisplayFormat(DataFormatString = "n")]
		public string ValorUnitario { 
			get 
			{
				// Same swap over ValorUnitarioFinal, which also starts null and throws here until
				// set.
				return this.ValorUnitarioFinal.Replace(",", ".");
			} 
		}

		[NotMapped]
		public string ValorUnitarioFinal {set;get;}

        [MaxLength(3)]
        [DisplayFormat(DataFormatString = "s")]
        public string Linha { get; set; } = "";

        [MaxLength(255)]
        [DisplayFormat(DataFormatString = "s")]
        public string DescLinha { get; set; } = "";

        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "s")]
        public string Abc { get; set; } = "";

        [MaxLength(10)]
        [DisplayFormat(DataFormatString = "s")]
        public string Transacao { get; set; } = "";

        [MaxLength(255)]
        [DisplayFormat(DataFormatString = "s")]
        public string DescTransacao { get; set; } = "";

        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "s")]
        public string TipoMovimento { get; set; } = "";

        [MaxLength(10)]
        [DisplayFormat(DataFormatString = "s")]
        public string Departamento { get; set; } = "";

        [MaxLength(255)]
        [DisplayFormat(DataFormatString = "s")]
        public string DescDepartamento { get; set; } = "";

        [MaxLength(20)]
        [DisplayFormat(DataFormatString = "s")]
        public string Documento { get; set; } = "";

        /// <summary>
        /// Nullable so that Data can tell a missing date apart from a set one.
        /// </summary>
        [NotMapped]
        public DateTime? DataNota{get; set;}

        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "s")]
        public string GeraDemanda { get; set; } = "";

        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "s")]
        public string TipoDemanda { get; set; } = "";

        [MaxLength(1)]
        [DisplayFormat(DataFormatString = "s")]
        public string TipoExpurgo { get; set; } = "";

        [MaxLength(37)]
        [DisplayFormat(DataFormatString = "s")]
        public string NomeCliente { get; set; } = "";

        /// <summary>
        /// Kept as a string despite the numeric format, so leading zeros survive exactly as
        /// assigned.
        /// </summary>
        [MaxLength(20)]
        [DisplayFormat(DataFormatString = "n")]
        public string CnpjCpf { get; set; } = "";

        [MaxLength(7)]
        [DisplayFormat(DataFormatString = "n")]
        public string Municipio { get; set; } = "";

        [MaxLength(2)]
        [DisplayFormat(DataFormatString = "s")]
        public string Uf { get; set; } = "";

        [MaxLength(17)]
        [DisplayFormat(DataFormatString = "s")]
        public string ChassiMotor { get; set; } = "";

        [MaxLength(6)]
        [DisplayFormat(DataFormatString = "n")]
        public string Modelo { get; set; } = "";

        [MaxLength(20)]
        [DisplayFormat(DataFormatString = "n")]
        public string Km { get; set; } = "";
    }
}
