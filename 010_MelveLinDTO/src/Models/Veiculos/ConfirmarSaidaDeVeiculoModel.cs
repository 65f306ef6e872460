/*
 * Gathers the data for confirming a vehicle's exit into flat properties covering identification,
 * tax amounts, note options, transport and referenced-note fields. Prompt answers travel both as
 * top-level strings and inside the nested Perguntas object. ControlePatrimonial's type comes from
 * the AtivoFixo namespace imported above. With nullable annotations disabled, any string or nested
 * object may be null without warnings.
 */
using MelveLin.DTO.Models.Contabilidade.AtivoFixo;

#nullable disable
namespace MelveLin.DTO.Models.Veiculos
{
    public class ConfirmarSaidaDeVeiculoModel
    {
        /// <summary>
        /// These two are non-nullable, so an omitted value arrives as 0. They also make up
        /// DadosAdicionaisParaFinalizarSaidaDeVeiculo.
        /// </summary>
        public long Contato { get; set; }
        public int TributaVeiculoSaidaVeic { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// Gerente and Cliente can be left unset, unlike Usuario, which defaults to 0.
        /// </summary>
        public int? Gerente { get; set; }
        public int? Cliente { get; set; }
        public string Veiculo { get; set; }
        /// <summary>
        /// The same property also exists in Perguntas, and nothing in this class keeps the two
        /// copies equal.
        /// </summary>
        public string PerguntaConfirmarSituacaoVeiculo { get; set; }
        public string TipoTransacao { get; set; }
        /// <summary>
        /// These flags are bools here, but ImportarNotaFiscalModel carries AjusteEstorno and
        /// NFRefNotaCancelada as chars, so moving values between them needs an explicit conversion.
        /// </summary>
        public bool NfComplementar { get; set; }
        public bool AjusteEstorno { get; set; }
        public string SubTipoTransacao { get; set; }
        public string ChaveAcessoNfe { get; set; }
        public string CodModeloNfUsofiscal { get; set; }

        public int? ComboBoxObservacaoAlterada { get; set; }
        /// <summary>
        /// The amount defaults to 0 while its reason is nullable, so a zero amount with a null
        /// reason is a valid state here.
        /// </summary>
        public decimal ValIcmsDesonerado { get; set; }
        public int? MotivoIcmsDesonerado { get; set; }
        public int? TributaVeiculo { get; set; }
        public decimal ValorVeiculo { get; set; }
        public string DispOutraSaida { get; set; }
        public string Situacao { get; set; }
        public string DesSituacao { get; set; }
        public string NovoUsado { get; set; }
        /// <summary>
        /// A char that is never set holds '\0', not a space or a letter.
        /// </summary>
        public char Armazenagem { get; set; }
        public string SubtipoEntrada { get; set; }
        public int ClienteEntrada { get; set; }
        public string SitLocalizacao { get; set; }
        public string DesTipoTransacao { get; set; }
        public int VendedorDevol { get; set; }
        /// <summary>
        /// All of these amounts are non-nullable decimals, so an omitted value arrives as 0 rather
        /// than null.
        /// </summary>
        public decimal ValFrete { get; set; }
        public bool CheckboxSomaIpiBIcms { get; set; }
        public decimal ValSeguro { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal ValEncargosFinanceiros { get; set; }
        public decimal ValIpi { get; set; }
        public decimal ValBaseICMSRetido { get; set; }
        public decimal ValorICMSRetido { get; set; }
        public decimal BaseOperPropria { get; set; }
        public decimal ValBaseIpi { get; set; }
        public decimal BasepisRetido { get; set; }
        public decimal BaseCofinsRetido { get; set; }
        public decimal ValpisRetido { get; set; }
        public decimal ValCofinsRetido { get; set; }
        public decimal DescIR { get; set; }
        public decimal ValBasePCC { get; set; }
        public decimal ValCsll { get; set; }

        public decimal BaseIcms { get; set; }
        public decimal ValorIcms { get; set; }

        public bool SomaICMSRetidoNota { get; set; }
        public bool SomaPISCOFINS { get; set; }
        /// <summary>
        /// The same option is a bool in ImportarNotaFiscalResult but a string named
        /// IcmsdesoneradoDescontadonota in ValoresVeiculosParaTransacaoModel.
        /// </summary>
        public bool DescontarValorICMSDesoneradoNota { get; set; }
        public int? FreteConta { get; set; }
        public int? IndicadorPresenca { get; set; }
        public int? OrigemProcesso { get; set; }
        public int? AtoConcessorio { get; set; }
        public bool CheckBoxConsumidorFinal { get; set; }

        public int? Transportador { get; set; }
        public string PlacaTransportador { get; set; }
        public string ObservacaoCorpoNota { get; set; }
        public string ObservacaoAlterada { get; set; }
        /// <summary>
        /// The volume count is a decimal? and the weights are double?, so arithmetic that mixes
        /// them needs a cast.
        /// </summary>
        public decimal? QtdVolumes { get; set; }
        public double? PesoLiquido { get; set; }
        public string Numero { get; set; }
        public string Especie { get; set; }
        public double? PesoBruto { get; set; }
        public string Marca { get; set; }
        public string Localizacao { get; set; }
        public string LocalEmbarque { get; set; }
        public string Uf { get; set; }
        public string NumProcesso { get; set; }
        public long? NumeroReferenciada { get; set; }
        public string SerieReferenciada { get; set; }
        public string TransReferenciada { get; set; }
        public int? ContadorReferenciada { get; set; }
        public string Chassi { get; set; }
        public bool NFRefNotaCancelada { get; set; }
        public long? ContatoCancelIndevida { get; set; }
        public string PerguntaSeDesejaEnviarParaFrenteCaixa { get; set; }

        /// <summary>
        /// Nothing in this class derives ValorTotal from the component amounts; it holds whatever
        /// the caller sets.
        /// </summary>
        public decimal ValorTotal { get; set; }

        public string ObsChmoradiaCampo { get; set; }

        public string ObsChmoradiaDesc { get; set; }

        public decimal? ValorFcpST { get; set; }

        public decimal? ValorFcp { get; set; }

        public double? AliqIcmsCombPobre { get; set; }

        /// <summary>
        /// This may be null, in which case the top-level prompt strings are the only answers
        /// present.
        /// </summary>
        public RespostaPerguntaSaidaVeiculo Perguntas { get; set; }
        public AfxIntegracaoModel ControlePatrimonial { get; set; }
    }

    public class RespostaPerguntaSaidaVeiculo
    {
        public string PerguntaConfirmarSituacaoVeiculo { get; set; }
        public string PerguntaValidarIcmsDesonerado { get; set; }
        public string PerguntaSeDesejaEnviarParaFrenteCaixa { get; set; }
        public string PerguntaSolicitarAutorizacaoAtendimento { get; set; }
    }

    public class PerguntaSaidaVeiculo
    {
        public string CampoPergunta { get; set; }
    }
    /// <summary>
    /// Its names and types match the first two properties of ConfirmarSaidaDeVeiculoModel, so
    /// values copy across without conversion.
    /// </summary>
    public class DadosAdicionaisParaFinalizarSaidaDeVeiculo
    {
        public long Contato { get; set; }
        public int TributaVeiculoSaidaVeic { get; set; }
    }
}
