/*
 * Maps one record to database columns through Column attributes and builds the payload for
 * changing such a record. ScaRecebimentoNfPecaModel adds date, code, amount, tax and order columns
 * to the key fields it inherits from ScaRecebimentoNfPecaBaseModel (Empresa, Revenda,
 * SerieNotaFiscal, NumeroNotaFiscal, ItemEstoque). ScaRecebimentoNfPecaUpdateModel merges two
 * records: the new values, including possibly changed key fields, and the key as it stood before,
 * kept in Original properties so the row can still be found after its key changes.
 * ScaRecebimentoNfPecaEstruturaUpdateModel holds those same two records as properties.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaRecebimentoNfPecaModel : ScaRecebimentoNfPecaBaseModel
    {
        /// <summary>
        /// Each Column attribute gives the database column name the property maps to, which differs
        /// from the property name.
        /// </summary>
        [Column("DATA_EMISSAO")]
        public DateTime? DataEmissao { get; set; }

        [Column("SCA_CFOP")]
        public int? ScaCfop { get; set; }

        [Column("COD_TRANSPORTADORA")]
        public int? CodTransportadora { get; set; }

        [Column("SCA_VIA_TRANSPORTE")]
        public char? ScaViaTransporte { get; set; }

        [Column("SCA_RES_FRETE")]
        public char? ScaResFrete { get; set; }

        [Column("CONDICAO")]
        public int? Condicao { get; set; }

        [Column("VAL_TOTAL_MERC")]
        public long? ValTotalMerc { get; set; }

        [Column("VAL_TOTAL_NF")]
        public long? ValTotalNf { get; set; }

        [Column("BASE_ICMS_SUBST")]
        public long? BaseIcmsSubst { get; set; }

        [Column("VAL_ICMS_SUBST")]
        public long? ValIcmsSubst { get; set; }

        /// <summary>
        /// MaxLength is checked by data-annotation validation, so a 15-character value fails
        /// validation instead of being cut to 14.
        /// </summary>
        [Column("CNPJ_EMPRESA"), MaxLength(14)]
        public string CnpjEmpresa { get; set; }

        [Column("SCA_PESO")]
        public int? ScaPeso { get; set; }

        [Column("QTD_VOLUME")]
        public int? QtdVolume { get; set; }

        [Column("SCA_PEDIDO"), MaxLength(11)]
        public string ScaPedido { get; set; }

        [Column("QUANTIDADE")]
        public int? Quantidade { get; set; }

        [Column("VAL_UNITARIO")]
        public long? ValUnitario { get; set; }

        [Column("BASE_CALC_ICMS")]
        public long? BaseCalcIcms { get; set; }

        [Column("ALIQUOTA_ICMS")]
        public int? AliquotaIcms { get; set; }

        [Column("VAL_ICMS")]
        public long? ValIcms { get; set; }

        [Column("ALIQUOTA_IPI")]
        public int? AliquotaIpi { get; set; }

        [Column("VAL_IPI")]
        public long? ValIpi { get; set; }

        [Column("PEDIDO_ORIGINAL"), MaxLength(11)]
        public string PedidoOriginal { get; set; }

        [Column("SCA_CST"), MaxLength(3)]
        public string ScaCst { get; set; }

        [Column("PACKING"), MaxLength(50)]
        public string Packing { get; set; }
    }

    /// <summary>
    /// Declaring a constructor removes the implicit parameterless one, so instances can only be
    /// built from the two records below.
    /// </summary>
    public class ScaRecebimentoNfPecaUpdateModel : ScaRecebimentoNfPecaModel
    {
        /// <summary>
        /// The Original properties keep the key fields of the row before the edit, while the
        /// inherited key properties receive the new values; both are needed when the key itself
        /// changes.
        /// </summary>
        public int OriginalEmpresa { get; set; }

        public int OriginalRevenda { get; set; }

        public string OriginalSerieNotaFiscal { get; set; }

        public long OriginalNumeroNotaFiscal { get; set; }

        public int OriginalItemEstoque { get; set; }

        /// <summary>
        /// Only the five key fields are read from registroOriginal; every other column comes from
        /// registroBase, so a null in registroBase stays null here. Both arguments are
        /// dereferenced, so passing null for either throws a NullReferenceException.
        /// </summary>
        public ScaRecebimentoNfPecaUpdateModel(ScaRecebimentoNfPecaModel registroBase, ScaRecebimentoNfPecaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalSerieNotaFiscal = registroOriginal.SerieNotaFiscal;
            SerieNotaFiscal = registroBase.SerieNotaFiscal;

            OriginalNumeroNotaFiscal = registroOriginal.NumeroNotaFiscal;
            NumeroNotaFiscal = registroBase.NumeroNotaFiscal;

            OriginalItemEstoque = registroOriginal.ItemEstoque;
            ItemEstoque = registroBase.ItemEstoque;

            // Non-key columns are copied one by one, so a column added to
            // ScaRecebimentoNfPecaModel must also be added to this list or the update payload
            // carries its default value.
            DataEmissao = registroBase.DataEmissao;
            ScaCfop = registroBase.ScaCfop;
            CodTransportadora = registroBase.CodTransportadora;
            ScaViaTransporte = registroBase.ScaViaTransporte;
            ScaResFrete = registroBase.ScaResFrete;
            Condicao = registroBase.Condicao;
            ValTotalMerc = registroBase.ValTotalMerc;
            ValTotalNf = registroBase.ValTotalNf;
            BaseIcmsSubst = registroBase.BaseIcmsSubst;
            ValIcmsSubst = registroBase.ValIcmsSubst;
            CnpjEmpresa = registroBase.CnpjEmpresa;
            ScaPeso = registroBase.ScaPeso;
            QtdVolume = registroBase.QtdVolume;
            ScaPedido = registroBase.ScaPedido;
            Quantidade = registroBase.Quantidade;
            ValUnitario = registroBase.ValUnitario;
            BaseCalcIcms = registroBase.BaseCalcIcms;
            AliquotaIcms = registroBase.AliquotaIcms;
            ValIcms = registroBase.ValIcms;
            AliquotaIpi = registroBase.AliquotaIpi;
            ValIpi = registroBase.ValIpi;
            PedidoOriginal = registroBase.PedidoOriginal;
            ScaCst = registroBase.ScaCst;
            Packing = registroBase.Packing;
        }
    }

    /// <summary>
    /// Its two properties have the same types as the UpdateModel constructor's two arguments: the
    /// new data and the identifying key.
    /// </summary>
    public class ScaRecebimentoNfPecaEstruturaUpdateModel
    {
        public ScaRecebimentoNfPecaModel NovosDadosRegistro { get; set; }

        public ScaRecebimentoNfPecaBaseModel IdentificadorRegistro { get; set; }
    }
}
