/*
 * Describes one record keyed by IdRetornoGarantia in three shapes: the bare key, the full set of
 * columns, and an update form. ScaRetornoGarantiaBaseModel carries only the key.
 * ScaRetornoGarantiaModel extends it with the remaining columns and their DataAnnotations checks.
 * ScaRetornoGarantiaUpdateModel is built from a full model plus a key model, keeping the old key
 * in OriginalIdRetornoGarantia beside the new values, and ScaRetornoGarantiaEstruturaUpdateModel
 * holds one of each input, matching that constructor's parameters.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.DTO.Models.Fabrica.Scania;
    
// BASE -----------------------------------------------

public class ScaRetornoGarantiaBaseModel
{
        /// <summary>
        /// The key alone, the identifier half of an update. The literal 9999999999 exceeds int, so
        /// the Range(double, double) overload applies; for example 10000000000 fails with the
        /// ten-digit message, and -1 fails too.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID_RETORNO_GARANTIA")]
        public long IdRetornoGarantia { get; set; }
}

/// <summary>
/// Full column set. Only IdRetornoGarantia, Empresa, Revenda and NroOs are non-nullable and checked
/// by Required and Range; every other property is nullable, and Range and MaxLength treat a null
/// value as valid.
/// </summary>
public class ScaRetornoGarantiaModel : ScaRetornoGarantiaBaseModel
{
        /// <summary>
        /// Empresa accepts 0 to 999999 and Revenda 0 to 99, so 1000000 or 100 fails with the
        /// digit-count message. As value types they default to 0, which is inside both ranges, so
        /// Required alone does not catch an omitted value. Situacao and Reconsideracao hold a
        /// single char when set, and text columns are capped by MaxLength: 5 for TipoNota and 2000
        /// each for MotivoReclamacao, ObsFormulario and ObsTecnica.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        /////////////////////////////////////////////////////////////////
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("NRO_RR_MATRIZ")]
        public int? NroRrMatriz { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("ANO_MATRIZ")]
        public int? AnoMatriz { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("EMPRESA_FILIAL")]
        public int? EmpresaFilial { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("REVENDA_FILIAL")]
        public int? RevendaFilial { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("NRO_RR_REVENDA")]
        public int? NroRrRevenda { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("ANO_REVENDA")]
        public int? AnoRevenda { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("TIPO_PRODUTO")]
        public int? TipoProduto { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("CHASSI")]
        public int? Chassi { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("MOTOR")]
        public int? Motor { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("COD_NATUREZA_GARANTIA")]
        public int? CodNaturezaGarantia { get; set; }
        /////////////////////////////////////////////////////////////////
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("DTA_ENCERRAMENTO")]
        public DateTime? DtaEncerramento { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("DTA_RECEBIMENTO")]
        public DateTime? DtaRecebimento { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("SITUACAO")]
        public char? Situacao { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("COD_RETORNO")]
        public int? CodRetorno { get; set; }
        /////////////////////////////////////////////////////////////////
        [MaxLength(5)]
        [Column("TIPO_NOTA")]
        public string? TipoNota { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("DTA_NOTA")]
        public DateTime? DtaNota { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("NUMERO_NOTA_FISCAL")]
        public long? NumeroNotaFiscal { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("ADICIONAL")]
        public int? Adicional { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("RECONSIDERACAO")]
        public char? Reconsideracao { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("QTD_GUINCHO_RECLAMADA")]
        public int? QtdGuinchoReclamada { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("QTD_GUINCHO_APROVADA")]
        public int? QtdGuinchoAprovada { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("QTD_PICKUP_RECLAMADA")]
        public int? QtdPickupReclamada { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("QTD_PICKUP_APROVADA")]
        public int? QtdPickupAprovada { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_GUINCHO_RECLAMADA")]
        public decimal? VlrGuinchoReclamada { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_GUINCHO_APROVADA")]
        public decimal? VlrGuinchoAprovada { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_PICKUP_RECLAMADA")]
        public decimal? VlrPickupReclamada { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_PICKUP_APROVADA")]
        public decimal? VlrPickupAprovada { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_ICMS_RECLAMADA")]
        public decimal? VlrIcmsReclamada { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_ICMS_APROVADA")]
        public decimal? VlrIcmsAprovada { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_TOTAL_RECLAMADA")]
        public decimal? VlrTotalReclamada { get; set; }
        /////////////////////////////////////////////////////////////////
        [Column("VLR_TOTAL_APROVADA")]
        public decimal? VlrTotalAprovada { get; set; }
        /////////////////////////////////////////////////////////////////
        [MaxLength(2000)]
        [Column("MOTIVO_RECLAMACAO")]
        public string? MotivoReclamacao { get; set; }
        /////////////////////////////////////////////////////////////////
        [MaxLength(2000)]
        [Column("OBS_FORMULARIO")]
        public string? ObsFormulario { get; set; }
        /////////////////////////////////////////////////////////////////
        [MaxLength(2000)]
        [Column("OBS_TECNICA")]
        public string? ObsTecnica { get; set; }
}

// UPDATE -----------------------------------------------

public class ScaRetornoGarantiaUpdateModel : ScaRetornoGarantiaModel
{
    /// <summary>
    /// Key before the update, read from registroOriginal; IdRetornoGarantia then holds
    /// registroBase's value, which may equal or differ from it.
    /// </summary>
    public long OriginalIdRetornoGarantia { get; set; }

    /// <summary>
    /// Copies the full model into this instance property by property, so reassigning a property of
    /// registroBase afterwards does not reach it. Null for either argument throws
    /// NullReferenceException. Since ScaRetornoGarantiaModel derives from
    /// ScaRetornoGarantiaBaseModel, the same object can serve as both arguments, giving equal old
    /// and new keys.
    /// </summary>
    public ScaRetornoGarantiaUpdateModel(
            ScaRetornoGarantiaModel registroBase,
            ScaRetornoGarantiaBaseModel registroOriginal
        )
    {
          // The only read of registroOriginal; everything after it reads registroBase, so any
          // other values registroOriginal carries are ignored.
          OriginalIdRetornoGarantia = registroOriginal.IdRetornoGarantia;
          // The assignments below cover every property of ScaRetornoGarantiaModel and its base. A
          // property added to the model must also be copied here, or the update model carries its
          // default (null, or 0 for the value types) instead.
          IdRetornoGarantia = registroBase.IdRetornoGarantia;
          Empresa = registroBase.Empresa;
          Revenda = registroBase.Revenda;
          NroRrMatriz = registroBase.NroRrMatriz;
          AnoMatriz = registroBase.AnoMatriz;
          EmpresaFilial = registroBase.EmpresaFilial;
          RevendaFilial = registroBase.RevendaFilial;
          NroRrRevenda = registroBase.NroRrRevenda;
          AnoRevenda = registroBase.AnoRevenda;
          TipoProduto = registroBase.TipoProduto;
          Chassi = registroBase.Chassi;
          Motor = registroBase.Motor;
          CodNaturezaGarantia = registroBase.CodNaturezaGarantia;
          // NroOs is copied without its Range check running; validation attributes act only when
          // something validates this instance.
          NroOs = registroBase.NroOs;
          DtaEncerramento = registroBase.DtaEncerramento;
          DtaRecebimento = registroBase.DtaRecebimento;
          // A null Situacao stays null here rather than turning into a default char.
          Situacao = registroBase.Situacao;
          CodRetorno = registroBase.CodRetorno;
          TipoNota = registroBase.TipoNota;
          DtaNota = registroBase.DtaNota;
          NumeroNotaFiscal = registroBase.NumeroNotaFiscal;
          Adicional = registroBase.Adicional;
          Reconsideracao = registroBase.Reconsideracao;
          QtdGuinchoReclamada = registroBase.QtdGuinchoReclamada;
          QtdGuinchoAprovada = registroBase.QtdGuinchoAprovada;
          QtdPickupReclamada = registroBase.QtdPickupReclamada;
          QtdPickupAprovada = registroBase.QtdPickupAprovada;
          VlrGuinchoReclamada = registroBase.VlrGuinchoReclamada;
          VlrGuinchoAprovada = registroBase.VlrGuinchoAprovada;
          VlrPickupReclamada = registroBase.VlrPickupReclamada;
          VlrPickupAprovada = registroBase.VlrPickupAprovada;
          VlrIcmsReclamada = registroBase.VlrIcmsReclamada;
          VlrIcmsAprovada = registroBase.VlrIcmsAprovada;
          VlrTotalReclamada = registroBase.VlrTotalReclamada;
          VlrTotalAprovada = registroBase.VlrTotalAprovada;
          // Strings are copied as references; since strings are immutable, the two objects cannot
          // change each other's text through them.
          MotivoReclamacao = registroBase.MotivoReclamacao;
          ObsFormulario = registroBase.ObsFormulario;
          ObsTecnica = registroBase.ObsTecnica;
    }
}

/// <summary>
/// Update request shape: NovosDadosRegistro carries the new values and IdentificadorRegistro the
/// current key, matching the two parameters of the ScaRetornoGarantiaUpdateModel constructor in
/// order.
/// </summary>
public class ScaRetornoGarantiaEstruturaUpdateModel
{
    /// <summary>
    /// Both halves are nullable, so either may be missing; check for null before building the
    /// update model, whose constructor would throw.
    /// </summary>
    public ScaRetornoGarantiaModel? NovosDadosRegistro { get; set; }
    public ScaRetornoGarantiaBaseModel? IdentificadorRegistro { get; set; }
}
