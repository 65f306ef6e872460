/*
 * Holds one record of additional invoice data, such as transport, freight, insurance, volume,
 * delivery and note texts, with each stored property tied to a named column and text fields capped
 * by MaxLength. FatDadoAdicionalUpdateModel builds an update from two inputs: the new values and
 * the record that identifies the stored row. It keeps the old values of the four identifying
 * fields next to the new ones. A small wrapper pairs those same two inputs, and a last class
 * carries four monetary totals as plain doubles.
 */
using System;
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatDadoAdicionalModel : FatDadoAdicionalBaseModel
    {
        /// <summary>
        /// These three properties have no Column attribute, unlike every other property in the
        /// class, and the update constructor below does not copy them.
        /// </summary>
        public int? TipoAtoConcessorio { get; set; }

        public int? IndicadorOrigemProcesso { get; set; }

        public string NumProc { get; set; }

        /// <summary>
        /// The Column name differs in spelling from the property name, so any mapping by name
        /// depends on this attribute and not on the property name.
        /// </summary>
        [Column("VIA_TRANSPORTE")]
        public int? ViaTransporte { get; set; }

        [Column("OBSERVACAO_PADRAO")]
        public int? ObservacaoPadrao { get; set; }

        [Column("TRANSPORTADOR")]
        public int? Transportador { get; set; }

        /// <summary>
        /// MaxLength only limits the value for validators that read DataAnnotations; nothing in
        /// this class trims or rejects a longer string on its own.
        /// </summary>
        [Column("PLACA_TRANSPORTADOR")]
        [MaxLength(7)]
        public string PlacaTransportador { get; set; }

        /// <summary>
        /// The single-character flags (this one, ConsumidorFinal, JaGerouPreNota, Checked,
        /// DescontarIcmsDesonerado) are nullable, so an unset flag stays null rather than becoming
        /// a default character.
        /// </summary>
        [Column("FRETE_POR_CONTA")]
        public char? FretePorConta { get; set; }

        /// <summary>
        /// Money here is decimal?, while ValDadosAdicionais holds the same amounts as double, so
        /// moving values between them needs an explicit cast and a rule for null.
        /// </summary>
        [Column("VAL_FRETE")]
        public decimal? ValFrete { get; set; }

        [Column("OBSERVACAO_ALTERADA")]
        [MaxLength(2000)]
        public string ObservacaoAlterada { get; set; }

        [Column("VAL_SEGURO")]
        public decimal? ValSeguro { get; set; }

        [Column("VAL_ENCARGOS_FINANCEIROS")]
        public decimal? ValEncargosFinanceiros { get; set; }

        [Column("OBSERVACAO_CAPA_NOTA")]
        [MaxLength(4000)]
        public string ObservacaoCapaNota { get; set; }

        [Column("SINISTRO")]
        [MaxLength(30)]
        public string Sinistro { get; set; }

        [Column("PLACA_SINISTRO")]
        [MaxLength(7)]
        public string PlacaSinistro { get; set; }

        /// <summary>
        /// Being decimal rather than int, the volume count can hold fractions.
        /// </summary>
        [Column("QTD_VOLUMES")]
        public decimal? QtdVolumes { get; set; }

        /// <summary>
        /// Weights use double, unlike the decimal money fields, so arithmetic on them can show
        /// binary rounding.
        /// </summary>
        [Column("PESO_BRUTO")]
        public double? PesoBruto { get; set; }

        [Column("PESO_LIQUIDO")]
        public double? PesoLiquido { get; set; }


        [Column("ESPECIE_VOLUME")]
        [MaxLength(20)]
        public string EspecieVolume { get; set; }


        [Column("MARCA")]
        [MaxLength(20)]
        public string Marca { get; set; }


        [Column("DTA_VEN_SEGURO")]
        public DateTime? DtaVenSeguro { get; set; }


        [Column("DTA_VEN_LICENCIAMENT")]
        public DateTime? DtaVenLicenciament { get; set; }


        [Column("PERIODICIDADE_TROCA")]
        public int? PeriodicidadeTroca { get; set; }


        [Column("PRAZO_FINANCIAMENTO")]
        public int? PrazoFinanciamento { get; set; }


        [Column("DTA_DESPACHO")]
        public DateTime? DtaDespacho { get; set; }


        [Column("VAL_EMBALAGEM")]
        public decimal? ValEmbalagem { get; set; }


        [Column("LOCALIZACAO")]
        [MaxLength(20)]
        public string Localizacao { get; set; }


        /// <summary>
        /// UfEmbarque is capped at 2 characters, while UfEntrega further down has no MaxLength and
        /// is not checked for length by annotation-based validation.
        /// </summary>
        [Column("UF_EMBARQUE")]
        [MaxLength(2)]
        public string UfEmbarque { get; set; }


        [Column("LOCAL_EMBARQUE")]
        [MaxLength(50)]
        public string LocalEmbarque { get; set; }


        [Column("DTA_B2B_PREVISAO_ENTREGA")]
        public DateTime? DtaB2bPrevisaoEntrega { get; set; }


        [Column("OBSERVACAO_DANFE")]
        [MaxLength(4000)]
        public string ObservacaoDanfe { get; set; }


        [Column("INDICADOR_PRESENCA")]
        public int? IndicadorPresenca { get; set; }


        [Column("CONSUMIDOR_FINAL")]
        public char? ConsumidorFinal { get; set; }


        [Column("MOTIVO_DESONERACAO")]
        public int? MotivoDesoneracao { get; set; }


        [Column("NOTA_EMPENHO")]
        [MaxLength(22)]
        public string NotaEmpenho { get; set; }


        [Column("CODIGO_DRG")]
        [MaxLength(20)]
        public string CodigoDrg { get; set; }


        [Column("VAL_TOTAL_TAXA_ADICIONAL")]
        public double? ValTotalTaxaAdicional { get; set; }


        [Column("PESO_TOTAL_EMBALAGEM")]
        public double? PesoTotalEmbalagem { get; set; }


        [Column("JA_GEROU_PRE_NOTA")]
        public char? JaGerouPreNota { get; set; }


        [Column("SOLICITACAO_SERVICO")]
        [MaxLength(9)]
        public string SolicitacaoServico { get; set; }


        [Column("COD_LOCAL_ENTREGA")]
        public int? CodLocalEntrega { get; set; }


        [Column("COD_LOCAL_RETIRADA")]
        public int? CodLocalRetirada { get; set; }


        [Column("TRACKING_CODE")]
        [MaxLength(30)]
        public string TrackingCode { get; set; }


        [Column("COD_DA")]
        public int? CodDa { get; set; }


        [Column("NUM_DA")]
        [MaxLength(20)]
        public string NumDa { get; set; }


        [Column("GALRAREN_CONTRATO")]
        [MaxLength(150)]
        public string GalrarenContrato { get; set; }


        [Column("CHECKED")]
        public char? Checked { get; set; }


        [Column("CODIGO_INTERMEDIADOR_WB")]
        public int? CodigoIntermediadorWb { get; set; }


        [Column("CODIGO_VENDEDOR_WB")]
        public int? CodigoVendedorWb { get; set; }


        [Column("CODIGO_INTERMEDIADOR_WEB")]
        public int? CodigoIntermediadorWeb { get; set; }


        [Column("CODIGO_VENDEDOR_WEB")]
        public int? CodigoVendedorWeb { get; set; }


        [Column("DESCONTAR_ICMS_DESONERADO")]
        public char? DescontarIcmsDesonerado { get; set; }


        [Column("OBSERVACAO_CAPA_NOTA_SERVICO")]
        [MaxLength(4000)]
        public string ObservacaoCapaNotaServico { get; set; }

        [Column("NUMERO")]
        [MaxLength(60)]
        public string Numero { get; set; }

        [Column("UF_ENTREGA")]
        public string UfEntrega { get; set; }

        [Column("OBS_CHMORADIA_CAMPO")]
        public string ObsChmoradiaCampo { get; set; }

        [Column("OBS_CHMORADIA_DESC")]
        public string ObsChmoradiaDesc { get; set; }
    }

    /// <summary>
    /// Carries a full FatDadoAdicionalModel plus the old values of Empresa, Revenda, Contato and
    /// Origem, so a row keeps both its current and its new identifying values.
    /// </summary>
    public class FatDadoAdicionalUpdateModel : FatDadoAdicionalModel
    {
        /// <summary>
        /// These four properties are non-nullable. When there is no original record they hold 0 or
        /// '\0', and they are only set in the constructor.
        /// </summary>
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalContato { get; set; }
        public char OriginalOrigem { get; set; }

        /// <summary>
        /// Throws NullReferenceException if either argument is null, because both are read without
        /// a check. Each identifying field takes its old value from registroOriginal and its new
        /// one from registroBase. For example, with registroOriginal.Revenda = 1 and
        /// registroBase.Revenda = 2, OriginalRevenda becomes 1 and Revenda becomes 2.
        /// </summary>
        public FatDadoAdicionalUpdateModel(FatDadoAdicionalModel registroBase, FatDadoAdicionalBaseModel registroOriginal) : base()
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;
            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;
            this.OriginalContato = registroOriginal.Contato;
            this.Contato = registroBase.Contato;
            this.OriginalOrigem = registroOriginal.Origem;
            this.Origem = registroBase.Origem;
            // From here on only registroBase is read. Any property not assigned below stays null,
            // including NumProc, TipoAtoConcessorio, IndicadorOrigemProcesso, GalrarenContrato,
            // Checked, the WB and WEB codes, DescontarIcmsDesonerado, ObservacaoCapaNotaServico
            // and the two ObsChmoradia fields. A property added to FatDadoAdicionalModel does not
            // reach this model unless it is assigned here.
            this.ViaTransporte = registroBase.ViaTransporte;
            this.ObservacaoPadrao = registroBase.ObservacaoPadrao;
            this.Transportador = registroBase.Transportador;
            this.PlacaTransportador = registroBase.PlacaTransportador;
            this.FretePorConta = registroBase.FretePorConta;
            this.ValFrete = registroBase.ValFrete;
            this.ObservacaoAlterada = registroBase.ObservacaoAlterada;
            this.ValSeguro = registroBase.ValSeguro;
            this.ValEncargosFinanceiros = registroBase.ValEncargosFinanceiros;
            this.ObservacaoCapaNota = registroBase.ObservacaoCapaNota;
            this.Sinistro = registroBase.Sinistro;
            this.PlacaSinistro = registroBase.PlacaSinistro;
            this.QtdVolumes = registroBase.QtdVolumes;
            this.Numero = registroBase.Numero;
            this.PesoBruto = registroBase.PesoBruto;
            this.PesoLiquido = registroBase.PesoLiquido;
            this.EspecieVolume = registroBase.EspecieVolume;
            this.Marca = registroBase.Marca;
            this.DtaVenSeguro = registroBase.DtaVenSeguro;
            this.DtaVenLicenciament = registroBase.DtaVenLicenciament;
            this.PeriodicidadeTroca = registroBase.PeriodicidadeTroca;
            this.PrazoFinanciamento = registroBase.PrazoFinanciamento;
            this.DtaDespacho = registroBase.DtaDespacho;
            this.ValEmbalagem = registroBase.ValEmbalagem;
            this.Localizacao = registroBase.Localizacao;
            this.UfEmbarque = registroBase.UfEmbarque;
            this.LocalEmbarque = registroBase.LocalEmbarque;
            this.DtaB2bPrevisaoEntrega = registroBase.DtaB2bPrevisaoEntrega;
            this.ObservacaoDanfe = registroBase.ObservacaoDanfe;
            this.IndicadorPresenca = registroBase.IndicadorPresenca;
            this.ConsumidorFinal = registroBase.ConsumidorFinal;
            this.MotivoDesoneracao = registroBase.MotivoDesoneracao;
            this.NotaEmpenho = registroBase.NotaEmpenho;
            this.CodigoDrg = registroBase.CodigoDrg;
            this.ValTotalTaxaAdicional = registroBase.ValTotalTaxaAdicional;
            this.PesoTotalEmbalagem = registroBase.PesoTotalEmbalagem;
            this.JaGerouPreNota = registroBase.JaGerouPreNota;
            this.SolicitacaoServico = registroBase.SolicitacaoServico;
            this.CodLocalEntrega = registroBase.CodLocalEntrega;
            this.CodLocalRetirada = registroBase.CodLocalRetirada;
            this.TrackingCode = registroBase.TrackingCode;
            this.CodDa = registroBase.CodDa;
            this.NumDa = registroBase.NumDa;
            this.UfEntrega = registroBase.UfEntrega;
        }
    }

    /// <summary>
    /// Its two properties have the same types as the two constructor arguments of
    /// FatDadoAdicionalUpdateModel: new data and the identifying record. Neither property is
    /// initialized, so both are null until set.
    /// </summary>
    public class FatDadoAdicionalEstruturaUpdateModel
    {
        public FatDadoAdicionalModel NovosDadosRegistro { get; set; }
        public FatDadoAdicionalBaseModel IdentificadorRegistro { get; set; }
    }

    /// <summary>
    /// Unlike the nullable decimal fields of the same names above, these doubles cannot be null and
    /// default to 0. A missing amount and a zero amount therefore look the same.
    /// </summary>
    public class ValDadosAdicionais
    {
        public double ValFrete { get; set; }

        public double ValEmbalagem { get; set; }

        public double ValSeguro { get; set; }

        public double ValEncargosFinanceiros { get; set; }
    }
}
