/*
 * Holds the parameter row for each Empresa and Revenda pair, a key inherited from
 * OfiIndustrializacaoParametrosModel, along with the models for changing it.
 * OfiParametroIndEstruturaUpdateModel carries the new values and the identifier of the existing
 * row. OfiParametroIndUpdateModel's constructor merges them, keeping the old key in
 * OriginalEmpresa and OriginalRevenda next to the new one. Every parameter is nullable, so an
 * unset setting is null rather than zero or empty.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Column names group the settings by prefix: GER, PRD, TRF, DEV_VEI and DEV_PEC. MaxLength
    /// bounds only the strings; for example, TrfMarca allows 4 characters and GerVeiculoPadrao 17.
    /// </summary>
    public class OfiParametroIndModel : OfiIndustrializacaoParametrosModel
    {
        [Column("GER_CLIENTE_PADRAO")]
        public int? GerClientePadrao { get; set; }
        /// <summary>
        /// Column and MaxLength share one bracket here, which has the same effect as two separate
        /// attribute lines.
        /// </summary>
        [Column("GER_VEICULO_PADRAO"), MaxLength(17)]
        public string? GerVeiculoPadrao { get; set; }
        [Column("GER_SERVICO_PADRAO")]
        public int? GerServicoPadrao { get; set; }
        [Column("GER_USUARIO_MSG"), MaxLength(50)]
        public string? GerUsuarioMsg { get; set; }
        [Column("GER_TRIBUTACAO_MP"), MaxLength(100)]
        public string? GerTributacaoMp { get; set; }
        [Column("GER_TOT_HORAS_MECANICO")]
        public int? GerTotHorasMecanico { get; set; }
        [Column("GER_PER_CUSTO")]
        public int? GerPerCusto { get; set; }
        [Column("PRD_FORMULA_CUSTEIO"), MaxLength(10)]
        public string? PrdFormulaCusteio { get; set; }
        /// <summary>
        /// A char? holds exactly one character or null, not a string.
        /// </summary>
        [Column("PRD_TIPO_COMERCIALIZACAO")]
        public char? PrdTipoComercializacao { get; set; }
        [Column("PRD_CATEGORIA_VEI")]
        public int? PrdCategoriaVei { get; set; }
        [Column("PRD_SITUACAO_VEI"), MaxLength(2)]
        public string? PrdSituacaoVei { get; set; }
        /// <summary>
        /// Rates use double?, so a value such as 0.1 is stored in binary floating point and may not
        /// come back as that exact decimal.
        /// </summary>
        [Column("PRD_ALIQUOTA_IPI")]
        public double? PrdAliquotaIpi { get; set; }
        [Column("PRD_TRIBUTACAO_FRETE")]
        public int? PrdTributacaoFrete { get; set; }
        [Column("PRD_TRIBUTACAO_SEGURO")]
        public int? PrdTributacaoSeguro { get; set; }
        [Column("PRD_TRIBUTACAO_VEICULO")]
        public int? PrdTributacaoVeiculo { get; set; }
        [Column("PRD_TRIBUTACAO_OPCIONAIS")]
        public int? PrdTributacaoOpcionais { get; set; }
        [Column("TRF_MARCA"), MaxLength(4)]
        public string? TrfMarca { get; set; }
        [Column("TRF_GRUPO")]
        public int? TrfGrupo { get; set; }
        [Column("TRF_GRUPO_DESCONTO"), MaxLength(3)]
        public string? TrfGrupoDesconto { get; set; }
        [Column("TRF_ALIQUOTA_IPI")]
        public double? TrfAliquotaIpi { get; set; }
        /// <summary>
        /// The E and S codes are separate ints, and either may be null without the other.
        /// </summary>
        [Column("TRF_CODIGO_TRIBUTACAO_E")]
        public int? TrfCodigoTributacaoE { get; set; }
        [Column("TRF_CODIGO_TRIBUTACAO_S")]
        public int? TrfCodigoTributacaoS { get; set; }
        [Column("TRF_UNIDADE_MEDIDA"), MaxLength(2)]
        public string? TrfUnidadeMedida { get; set; }
        [Column("TRF_CATEGORIA_PECA")]
        public int? TrfCategoriaPeca { get; set; }
        [Column("TRF_SITUACAO_VEI"), MaxLength(2)]
        public string? TrfSituacaoVei { get; set; }
        /// <summary>
        /// The DevVei and DevPec blocks mirror each other property for property. Each has MaxLength
        /// 3 on Transacao and ModeloNf and 5 on Serie, and nullable ints for Condicao and
        /// ViaTransporte.
        /// </summary>
        [Column("DEV_VEI_TRANSACAO"), MaxLength(3)]
        public string? DevVeiTransacao { get; set; }
        [Column("DEV_VEI_CONDICAO")]
        public int? DevVeiCondicao { get; set; }
        [Column("DEV_VEI_VIA_TRANSPORTE")]
        public int? DevVeiViaTransporte { get; set; }
        [Column("DEV_VEI_MODELO_NF"), MaxLength(3)]
        public string? DevVeiModeloNf { get; set; }
        [Column("DEV_VEI_SERIE"), MaxLength(5)]
        public string? DevVeiSerie { get; set; }
        [Column("DEV_PEC_TRANSACAO"), MaxLength(3)]
        public string? DevPecTransacao { get; set; }
        [Column("DEV_PEC_CONDICAO")]
        public int? DevPecCondicao { get; set; }
        [Column("DEV_PEC_VIA_TRANSPORTE")]
        public int? DevPecViaTransporte { get; set; }
        [Column("DEV_PEC_MODELO_NF"), MaxLength(3)]
        public string? DevPecModeloNf { get; set; }
        [Column("DEV_PEC_SERIE"), MaxLength(5)]
        public string? DevPecSerie { get; set; }
        /// <summary>
        /// This property sits after the DEV blocks despite its GER prefix. Binding goes by the
        /// Column name, so its position has no effect.
        /// </summary>
        [Column("GER_TIPO_APONTAMENTO")]
        public int? GerTipoApontamento { get; set; }
    }

    public class OfiParametroIndUpdateModel : OfiParametroIndModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }

        /// <summary>
        /// Copies all 36 parameter properties declared above, plus Empresa and Revenda, from
        /// registroBase, and takes the old key from registroOriginal. A property added above is not
        /// carried over until it is added here too, and a null argument throws
        /// NullReferenceException.
        /// </summary>
        public OfiParametroIndUpdateModel(OfiParametroIndModel registroBase, OfiIndustrializacaoParametrosModel registroOriginal)
        {
            // For example, moving a row from Empresa 1, Revenda 2 to Revenda 3 gives
            // OriginalEmpresa 1, OriginalRevenda 2, Empresa 1 and Revenda 3. When both keys match,
            // the key stays unchanged.
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            GerClientePadrao = registroBase.GerClientePadrao;
            GerVeiculoPadrao = registroBase.GerVeiculoPadrao;
            GerServicoPadrao = registroBase.GerServicoPadrao;
            GerUsuarioMsg = registroBase.GerUsuarioMsg;
            GerTributacaoMp = registroBase.GerTributacaoMp;
            GerTotHorasMecanico = registroBase.GerTotHorasMecanico;
            GerPerCusto = registroBase.GerPerCusto;
            PrdFormulaCusteio = registroBase.PrdFormulaCusteio;
            PrdTipoComercializacao = registroBase.PrdTipoComercializacao;
            PrdCategoriaVei = registroBase.PrdCategoriaVei;
            PrdSituacaoVei = registroBase.PrdSituacaoVei;
            PrdAliquotaIpi = registroBase.PrdAliquotaIpi;
            PrdTributacaoFrete = registroBase.PrdTributacaoFrete;
            PrdTributacaoSeguro = registroBase.PrdTributacaoSeguro;
            PrdTributacaoVeiculo = registroBase.PrdTributacaoVeiculo;
            PrdTributacaoOpcionais = registroBase.PrdTributacaoOpcionais;
            TrfMarca = registroBase.TrfMarca;
            TrfGrupo = registroBase.TrfGrupo;
            TrfGrupoDesconto = registroBase.TrfGrupoDesconto;
            TrfAliquotaIpi = registroBase.TrfAliquotaIpi;
            TrfCodigoTributacaoE = registroBase.TrfCodigoTributacaoE;
            TrfCodigoTributacaoS = registroBase.TrfCodigoTributacaoS;
            TrfUnidadeMedida = registroBase.TrfUnidadeMedida;
            TrfCategoriaPeca = registroBase.TrfCategoriaPeca;
            TrfSituacaoVei = registroBase.TrfSituacaoVei;
            DevVeiTransacao = registroBase.DevVeiTransacao;
            DevVeiCondicao = registroBase.DevVeiCondicao;
            DevVeiViaTransporte = registroBase.DevVeiViaTransporte;
            DevVeiModeloNf = registroBase.DevVeiModeloNf;
            DevVeiSerie = registroBase.DevVeiSerie;
            DevPecTransacao = registroBase.DevPecTransacao;
            DevPecCondicao = registroBase.DevPecCondicao;
            DevPecViaTransporte = registroBase.DevPecViaTransporte;
            DevPecModeloNf = registroBase.DevPecModeloNf;
            DevPecSerie = registroBase.DevPecSerie;
            GerTipoApontamento = registroBase.GerTipoApontamento;
        }
    }

    /// <summary>
    /// This class has no constructor, so both properties stay null until set. Both must be non-null
    /// before they are passed to the OfiParametroIndUpdateModel constructor.
    /// </summary>
    public class OfiParametroIndEstruturaUpdateModel
    {
        public OfiParametroIndModel NovosDadosRegistro { get; set; }
        public OfiIndustrializacaoParametrosModel IdentificadorRegistro { get; set; }
    }
}
