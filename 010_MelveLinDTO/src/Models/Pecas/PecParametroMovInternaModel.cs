/*
 * Carries a parameter record keyed by Empresa and Revenda, with data annotations for validation
 * and column names for mapping. PecParametroMovInternaBaseModel holds only the key pair, and
 * PecParametroMovInternaModel adds nullable settings, so an unset setting stays null. For an edit,
 * PecParametroMovInternaEstruturaUpdateModel pairs the new data with the key that identified the
 * record. PecParametroMovInternaUpdateModel flattens both into one object whose Original fields
 * keep the old key.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecParametroMovInternaBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda must lie from 0 to 99: 99 passes, while 100 fails with the two-digit message.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    public class PecParametroMovInternaModel : PecParametroMovInternaBaseModel
    {
        [Column("USA_MOV_INTERNA")]
        public char? UsaMovInterna { get; set; }
        /// <summary>
        /// At most three characters are allowed; null passes MaxLength, so the field may be left
        /// unset.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao    { get; set; }
        [Column("DEPARTAMENTO")]
        public int? Departamento { get; set; }
        [Column("VIA_TRANSPORTE")]
        public int? ViaTransporte { get; set; }
        [Column("INTEGRA_SPED_PIS_COFINS")]
        public char? IntegraSpedPisCofins { get; set; }
        [Column("TIPO_CONTATO")]
        public long? TipoContato { get; set; }
        [Column("SUB_TIPO_CONTATO")]
        public long? SubTipoContato { get; set; }
        [Column("FORMA_CONTATO")]
        public int? FormaContato { get; set; }
        [MaxLength(250)]
        [Column("USUARIOS_ALERTA")]
        public string UsuariosAlerta { get; set; }
        [Column("ULTIMA_DATA_ALERTA")]
        public DateTime? UltimaDataAlerta { get; set; }

    }

    public class PecParametroMovInternaUpdateModel : PecParametroMovInternaModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        /// <summary>
        /// Copies every setting from registroBase and only the key from registroOriginal, with no
        /// null checks. With original key 1/2 and new key 1/5, OriginalRevenda is 2 and Revenda is
        /// 5.
        /// </summary>
        public PecParametroMovInternaUpdateModel(PecParametroMovInternaModel registroBase, PecParametroMovInternaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            UsaMovInterna = registroBase.UsaMovInterna;
            TipoTransacao = registroBase.TipoTransacao;
            Departamento = registroBase.Departamento;
            ViaTransporte = registroBase.ViaTransporte;
            IntegraSpedPisCofins = registroBase.IntegraSpedPisCofins;
            TipoContato = registroBase.TipoContato;
            SubTipoContato = registroBase.SubTipoContato;
            FormaContato = registroBase.FormaContato;
            UsuariosAlerta = registroBase.UsuariosAlerta;
            UltimaDataAlerta = registroBase.UltimaDataAlerta;

        }

    }

    public class PecParametroMovInternaEstruturaUpdateModel
    {
        public PecParametroMovInternaModel NovosDadosRegistro { get; set; }
        public PecParametroMovInternaBaseModel IdentificadorRegistro { get; set; }
    }
}
