/*
 * Describes a third-party service requisition keyed by Empresa, Revenda and NroRequisicaoServ. The
 * base model holds the range-checked key. The full model adds nullable columns. The update model
 * copies a full record and keeps the key it had before, so a changed key can still locate the
 * stored row. The structure model carries the same pairing as two separate objects.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Ranges are inclusive and reject negatives, so Empresa 999999 passes and 1000000 fails;
    /// Required never fails on these ints, since an int cannot be null and 0 is accepted.
    /// </summary>
    public class OfiRequisicaoServtercBaseModel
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
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("NRO_REQUISICAO_SERV")]
        public int NroRequisicaoServ { get; set; }
    }

    /// <summary>
    /// Every added column is nullable, so a caller can tell an unset value from 0 or an empty
    /// string.
    /// </summary>
    public class OfiRequisicaoServtercModel : OfiRequisicaoServtercBaseModel
    {
        [Column("FORNECEDOR")]
        public int? Fornecedor { get; set; }

        [Column("NRO_OS")]
        public int? NroOs { get; set; }

        [Column("NRO_LANCAMENTO")]
        public int? NroLancamento { get; set; }

        [Column("SERVICO_SOLICITADO")]
        [MaxLength(50)]
        public string? ServicoSolicitado { get; set; }

        [Column("VALOR")]
        public decimal? Valor { get; set; }

        [Column("SITUACAO")]
        public char? Situacao { get; set; }

        [Column("USUARIO_SOLICITANTE")]
        public int? UsuarioSolicitante { get; set; }

        [Column("DATA_SOLICITACAO")]
        public DateTime? DataSolicitacao { get; set; }

        [Column("OBS_SOLICITANTE")]
        [MaxLength(400)]
        public string? ObsSolicitante { get; set; }

        [Column("USUARIO_APROVADOR")]
        public int? UsuarioAprovador { get; set; }

        [Column("DATA_RESPOTA_APROVADOR")]
        public DateTime? DataRespotaAprovador { get; set; }

        [Column("OBS_APROVADOR")]
        [MaxLength(400)]
        public string? ObsAprovador { get; set; }

        [Column("CONTATO_NF")]
        public long? ContatoNf { get; set; }

        [Column("DATA_NOTA_SERVICO")]
        public DateTime? DataNotaServico { get; set; }

        [Column("VALOR_CUSTO")]
        public decimal? ValorCusto { get; set; }

        [Column("USUARIO_REABRIU_REQAPR")]
        public int? UsuarioReabriuReqapr { get; set; }

        [Column("DATA_REABRIU_REQAPR")]
        public DateTime? DataReabriuReqapr { get; set; }
    }

    public class OfiRequisicaoServtercUpdateModel : OfiRequisicaoServtercModel
    {
        /// <summary>
        /// The Original fields hold the key before the change, while the inherited key properties
        /// hold the new key. For a requisition renumbered from 10 to 11 in Empresa 1, Revenda 2,
        /// the Original fields read 1, 2, 10 and the inherited ones 1, 2, 11.
        /// </summary>
        public int OriginalEmpresa { get; set; }

        public int OriginalRevenda { get; set; }

        public int OriginalNroRequisicaoServ { get; set; }

        /// <summary>
        /// This is the only constructor, so every instance is built from a full record plus a key.
        /// Both arguments must be non-null, or the first dereference throws NullReferenceException.
        /// Columns are copied one by one, so a property added to OfiRequisicaoServtercModel stays
        /// at its default here until a line is added below.
        /// </summary>
        public OfiRequisicaoServtercUpdateModel(OfiRequisicaoServtercModel registroBase, OfiRequisicaoServtercBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;

            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;

            OriginalNroRequisicaoServ = registroOriginal.NroRequisicaoServ;
            NroRequisicaoServ = registroBase.NroRequisicaoServ;

            Fornecedor = registroBase.Fornecedor;
            NroOs = registroBase.NroOs;
            NroLancamento = registroBase.NroLancamento;
            ServicoSolicitado = registroBase.ServicoSolicitado;
            Valor = registroBase.Valor;
            Situacao = registroBase.Situacao;
            UsuarioSolicitante = registroBase.UsuarioSolicitante;
            DataSolicitacao = registroBase.DataSolicitacao;
            ObsSolicitante = registroBase.ObsSolicitante;
            UsuarioAprovador = registroBase.UsuarioAprovador;
            DataRespotaAprovador = registroBase.DataRespotaAprovador;
            ObsAprovador = registroBase.ObsAprovador;
            ContatoNf = registroBase.ContatoNf;
            DataNotaServico = registroBase.DataNotaServico;
            ValorCusto = registroBase.ValorCusto;
            UsuarioReabriuReqapr = registroBase.UsuarioReabriuReqapr;
            DataReabriuReqapr = registroBase.DataReabriuReqapr;
        }
    }

    /// <summary>
    /// Pairs the new data with the identifier of the row to change; both are nullable, so a
    /// consumer must check them before use.
    /// </summary>
    public class OfiRequisicaoServtercEstruturaUpdateModel
    {
        public OfiRequisicaoServtercModel? NovosDadosRegistro { get; set; }
        public OfiRequisicaoServtercBaseModel? IdentificadorRegistro { get; set; }
    }
}
