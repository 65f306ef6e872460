/*
 * Describes an OS category for a company and Revenda, with validation attributes on its text
 * fields. Optional flags and codes use StringLength with a minimum of 0, which accepts null or
 * empty and only bounds the length. For example, ContratoRecDes takes "S" but not "SN".
 * DesCategoria alone is both required and non-empty.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCategoriaOSModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int CategoriaOS { get; set; }

        /// <summary>
        /// Required already rejects empty text; MinimumLength = 1 repeats that, and the value must
        /// be 1 to 40 characters.
        /// </summary>
        [Required]
        [StringLength(40, MinimumLength = 1)]
        public string DesCategoria { get; set; }
        /// <summary>
        /// Optional authorisation value, stored as a float here, whereas the maintenance model uses
        /// decimal for the same value.
        /// </summary>
        public float? VlrAutorizacao { get; set; }
        [StringLength(1, MinimumLength = 0)]
        public string ContratoRecDes { get; set; }
        public int? CodigoH3s { get; set; }
        [StringLength(1, MinimumLength = 0)]
        public string InativoConsultas { get; set; }
        [StringLength(1000, MinimumLength = 0)]
        public string MarcasValidas { get; set; }
        [StringLength(3, MinimumLength = 0)]
        public string TransacaoCategoriaOSInt { get; set; }
        [StringLength(1, MinimumLength = 0)]
        public string UtilizacaoCategoria { get; set; }
        [StringLength(1, MinimumLength = 0)]
        public string TipoIndustrializacao { get; set; }
        public int? CodigoMyhonda { get; set; }
        public int? RevendaIntegracao { get; set; }
        [StringLength(15, MinimumLength = 0)]
        public string ContaTransitoriaFilial { get; set; }
        [StringLength(1, MinimumLength = 0)]
        public string ServicoFeitoForaRevenda { get; set; }
        [StringLength(1, MinimumLength = 0)]
        public string BloqVendaVeicOSInt { get; set; }
        [StringLength(15, MinimumLength = 0)]
        public string ContaTransitoriaFilialPeca { get; set; }
    }
}
