/*
 * Describes a record keyed by Empresa, Revenda, ScaPedido and SequenciaItem, with the models used
 * to update it. ScaRecompraPecaBaseModel holds only the four key fields and their validation
 * limits; ScaRecompraPecaModel adds the remaining columns, almost all stored as strings with a
 * maximum length. ScaRecompraPecaUpdateModel combines the new values with the previous key, kept
 * in Original properties so the row can be located even when its key changes.
 * ScaRecompraPecaEstruturaUpdateModel carries the same two records as a pair.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaRecompraPecaBaseModel
    {
        /// <summary>
        /// Range bounds are inclusive: 999999 passes, while 1000000 or any negative value fails
        /// with the six-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// In this model ScaPedido is an int limited to seven digits, so 9999999 passes and
        /// 10000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("SCA_PEDIDO")]
        public int ScaPedido { get; set; }

        /// <summary>
        /// SequenciaItem is the only string key field; MaxLength(4) accepts a value such as "0001"
        /// and rejects five characters.
        /// </summary>
        [Required]
        [MaxLength(4)]
        [Column("SEQUENCIA_ITEM")]
        public string SequenciaItem { get; set; }
    }

    public class ScaRecompraPecaModel : ScaRecompraPecaBaseModel
    {
        /// <summary>
        /// Date, time, quantity and amount columns here are strings bounded only by MaxLength, so
        /// these attributes apply no format or numeric check to them.
        /// </summary>
        [MaxLength(67)]
        [Column("CAB_RECOMPRA_PECAS")]
        public string CabRecompraPecas { get; set; }

        [MaxLength(10)]
        [Column("DATA_REC")]
        public string DataRec { get; set; }

        [MaxLength(8)]
        [Column("HORA_REC")]
        public string HoraRec { get; set; }

        [MaxLength(20)]
        [Column("MUNICIPIO")]
        public string Municipio { get; set; }

        [MaxLength(2)]
        [Column("UF")]
        public string Uf { get; set; }

        [MaxLength(7)]
        [Column("MES_ANO_REF")]
        public string MesAnoRef { get; set; }

        [MaxLength(16)]
        [Column("CAB_ESP_01")]
        public string CabEsp01 { get; set; }

        [MaxLength(56)]
        [Column("CAB_ESP_02")]
        public string CabEsp02 { get; set; }

        [MaxLength(16)]
        [Column("CAB_ESP_03")]
        public string CabEsp03 { get; set; }

        [MaxLength(56)]
        [Column("CAB_ESP_04")]
        public string CabEsp04 { get; set; }

        /// <summary>
        /// ItemEstoque is the only numeric non-key column in this model and is nullable, so it may
        /// be absent.
        /// </summary>
        [Column("ITEM_ESTOQUE")]
        public int? ItemEstoque { get; set; }

        [MaxLength(15)]
        [Column("DES_ITEM_ESTOQUE")]
        public string DesItemEstoque { get; set; }

        [MaxLength(7)]
        [Column("PESO_ITEM")]
        public string PesoItem { get; set; }

        [MaxLength(7)]
        [Column("CAB_ESP_05")]
        public string CabEsp05 { get; set; }

        [MaxLength(5)]
        [Column("QUANTIDADE")]
        public string Quantidade { get; set; }

        [MaxLength(11)]
        [Column("VAL_UNITARIO")]
        public string ValUnitario { get; set; }

        [MaxLength(12)]
        [Column("ALIQUOTA_ICMS")]
        public string AliquotaIcms { get; set; }

        [MaxLength(13)]
        [Column("VAL_PECA")]
        public string ValPeca { get; set; }

        [MaxLength(6)]
        [Column("VAL_ICMS")]
        public string ValIcms { get; set; }
    }

    /// <summary>
    /// No parameterless constructor exists, so instances come only from the two-record constructor
    /// below.
    /// </summary>
    public class ScaRecompraPecaUpdateModel : ScaRecompraPecaModel
    {
        public int OriginalEmpresa { get; set; }

        public int OriginalRevenda { get; set; }

        public int OriginalScaPedido { get; set; }

        public string OriginalSequenciaItem { get; set; }

        /// <summary>
        /// Each key field gets its new value from registroBase and its previous value from
        /// registroOriginal; every other column is copied from registroBase. A null argument throws
        /// a NullReferenceException.
        /// </summary>
        public ScaRecompraPecaUpdateModel(ScaRecompraPecaModel registroBase, ScaRecompraPecaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            // Key and non-key assignments are interleaved in this list, so check the whole list
            // when adding or removing a column.
            CabRecompraPecas = registroBase.CabRecompraPecas;
            DataRec = registroBase.DataRec;
            HoraRec = registroBase.HoraRec;
            Municipio = registroBase.Municipio;
            Uf = registroBase.Uf;
            MesAnoRef = registroBase.MesAnoRef;

            OriginalScaPedido = registroOriginal.ScaPedido;
            ScaPedido = registroBase.ScaPedido;
            CabEsp01 = registroBase.CabEsp01;
            CabEsp02 = registroBase.CabEsp02;
            CabEsp03 = registroBase.CabEsp03;
            CabEsp04 = registroBase.CabEsp04;

            OriginalSequenciaItem = registroOriginal.SequenciaItem;
            SequenciaItem = registroBase.SequenciaItem;
            ItemEstoque = registroBase.ItemEstoque;
            DesItemEstoque = registroBase.DesItemEstoque;
            PesoItem = registroBase.PesoItem;
            CabEsp05 = registroBase.CabEsp05;
            Quantidade = registroBase.Quantidade;
            ValUnitario = registroBase.ValUnitario;
            AliquotaIcms = registroBase.AliquotaIcms;
            ValPeca = registroBase.ValPeca;
            ValIcms = registroBase.ValIcms;
        }
    }

    /// <summary>
    /// The property types match the UpdateModel constructor arguments: new data first, identifying
    /// key second.
    /// </summary>
    public class ScaRecompraPecaEstruturaUpdateModel
    {
        public ScaRecompraPecaModel NovosDadosRegistro { get; set; }

        public ScaRecompraPecaBaseModel IdentificadorRegistro { get; set; }
    }
}
