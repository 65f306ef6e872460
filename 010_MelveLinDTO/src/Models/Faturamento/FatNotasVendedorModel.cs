/*
 * Defines three layers of a record that links a seller to an invoice. The base model holds the key
 * values with their Column names and bounds, the full model adds TipoVendedor, and the update
 * model adds an Original copy of each key value. FatNotasVendedorUpdateModel's constructor takes
 * the two properties of FatNotasVendedorEstruturaUpdateModel and fills both the new and the
 * Original values, so one object holds the old key and the new row.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatNotasVendedorBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        [Column("NUMERO_NOTA_FISCAL")]
        public long NumeroNotaFiscal { get; set; }
        [Required]
        [MaxLength(5)]
        [Column("SERIE_NOTA_FISCAL")]
        public string SerieNotaFiscal { get; set; }
        [Required]
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("CONTADOR")]
        public int Contador { get; set; }
        /// <summary>
        /// Vendedor sits in the base model, so it counts as part of the identifying key and gets an
        /// Original copy in the update model.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("VENDEDOR")]
        public int Vendedor { get; set; }
    }
    public class FatNotasVendedorModel : FatNotasVendedorBaseModel
    {
        /// <summary>
        /// Required cannot fail on a non-nullable char, because the default '\0' already counts as
        /// a value.
        /// </summary>
        [Required]
        [Column("TIPO_VENDEDOR")]
        public char TipoVendedor { get; set; }
    }
    public class FatNotasVendedorUpdateModel : FatNotasVendedorModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalNumeroNotaFiscal { get; set; }
        public string OriginalSerieNotaFiscal { get; set; }
        public string OriginalTipoTransacao { get; set; }
        public int OriginalContador { get; set; }
        public int OriginalVendedor { get; set; }

        /// <summary>
        /// It is the only constructor, so the update model is always built from two records; a null
        /// registroOriginal throws on the first line and a null registroBase on the second.
        /// </summary>
        public FatNotasVendedorUpdateModel(FatNotasVendedorModel registroBase, FatNotasVendedorBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalNumeroNotaFiscal = registroOriginal.NumeroNotaFiscal;
            this.NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
            this.OriginalSerieNotaFiscal = registroOriginal.SerieNotaFiscal;
            this.SerieNotaFiscal = registroBase.SerieNotaFiscal;
            this.OriginalTipoTransacao = registroOriginal.TipoTransacao;
            this.TipoTransacao = registroBase.TipoTransacao;
            this.OriginalContador = registroOriginal.Contador;
            this.Contador = registroBase.Contador;
            this.OriginalVendedor = registroOriginal.Vendedor;
            this.Vendedor = registroBase.Vendedor;
            // TipoVendedor is not a key value, so it comes only from registroBase and has no
            // Original copy.
            this.TipoVendedor = registroBase.TipoVendedor;
        }
    }
}
