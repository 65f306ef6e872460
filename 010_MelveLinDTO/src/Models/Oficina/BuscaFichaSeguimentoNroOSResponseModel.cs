/*
 * Describes one vehicle record as a flat set of auto-properties with no behavior of its own. Its
 * only rules are the DataAnnotations attributes, applied by a validator such as
 * Validator.TryValidateObject or MVC model validation. Required strings reject null, empty and
 * whitespace text. MaxLength caps a string's length but lets null through. Range bounds the
 * integer codes inclusively and reports the Portuguese messages shown. The many nullable
 * properties carry no attributes, so any value or null passes, and nothing ties one property to
 * another.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class BuscaFichaSeguimentoNroOSResponseModel
    {
        /// <summary>
        /// Required and MaxLength combine here: null or blank text fails Required, a 17-character
        /// value passes, and an 18-character value fails MaxLength.
        /// </summary>
        [Required]
        [MaxLength(17)]
        public string Chassi { get; set; }

        /// <summary>
        /// Without Required, null and empty text both pass; only a value longer than 7 characters
        /// fails.
        /// </summary>
        [MaxLength(7)]
        public string Placa { get; set; }

        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }

        /// <summary>
        /// Range is inclusive, so 0 and 9999 pass and 10000 fails with the message shown. Required
        /// on an int never fails because an int can't be null, so an omitted year arrives as 0 and
        /// still passes.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoFabricacao { get; set; }

        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int AnoModelo { get; set; }

        [Required]
        [MaxLength(10)]
        public string Cor { get; set; }

        /// <summary>
        /// Required on a non-nullable char is always met, since the default '\0' is not null, and
        /// the character itself is not checked against any allowed set.
        /// </summary>
        [Required]
        public char TipoVeiculo { get; set; }

        [Required]
        public char Combustivel { get; set; }

        /// <summary>
        /// Nullable and unattributed: null means no value, and any integer, negative ones included,
        /// passes.
        /// </summary>
        public int? KmMedia { get; set; }

        /// <summary>
        /// The lower bound of 0 also rejects negatives, so -5 fails with the digits message even
        /// though it has one digit.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Categoria { get; set; }

        /// <summary>
        /// Accepts 0 through 999999 inclusive; 1000000 fails with the 6-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Accepts 0 through 99 inclusive; 100 fails.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        public int? CepPlaca { get; set; }

        [MaxLength(20)]
        public string Versao { get; set; }

        [MaxLength(21)]
        public string Motor { get; set; }

        [MaxLength(35)]
        public string Identificacao { get; set; }

        [MaxLength(20)]
        public string CodFrota { get; set; }

        [MaxLength(10)]
        public string Certificado { get; set; }

        [MaxLength(10)]
        public string CorCarreta { get; set; }

        /// <summary>
        /// The DateTime? properties carry no attributes, so null stands for an unset date and no
        /// order between the dates is enforced.
        /// </summary>
        public DateTime? DtaFaturaFab { get; set; }

        public DateTime? DtaVenda { get; set; }

        public DateTime? DtaEntrega { get; set; }

        [MaxLength(30)]
        public string Pneus { get; set; }

        [MaxLength(40)]
        public string Observacao { get; set; }

        [MaxLength(11)]
        public string Renavam { get; set; }

        [MaxLength(4)]
        public string Acabamento { get; set; }

        [MaxLength(18)]
        public string GuiaImportacao { get; set; }

        public DateTime? DtaGuiaImportacao { get; set; }

        [MaxLength(15)]
        public string DocImportacao { get; set; }

        public DateTime? DtaImportacao { get; set; }

        [MaxLength(20)]
        public string PaisOrigem { get; set; }

        [MaxLength(17)]
        public string ChassiPaisOrigem { get; set; }

        [MaxLength(3)]
        public string Motorizacao { get; set; }

        public int? Portas { get; set; }

        /// <summary>
        /// Single-character flags such as this one are nullable chars with no allowed-value check,
        /// so any character or null passes.
        /// </summary>
        public char? ListaNegra { get; set; }

        [MaxLength(10)]
        public string Pacote { get; set; }

        [MaxLength(20)]
        public string Cabina { get; set; }

        [MaxLength(30)]
        public string Diferencial { get; set; }

        [MaxLength(20)]
        public string Cambio { get; set; }

        [MaxLength(20)]
        public string CodChave { get; set; }

        [MaxLength(10)]
        public string Cilindrada { get; set; }

        public char? TipoPintura { get; set; }

        [MaxLength(10)]
        public string Molicar { get; set; }

        public int? KmMediaAnterior { get; set; }

        public long? NroCrv { get; set; }

        public DateTime? DtaPrimeiraVenda { get; set; }

        public int? Seguimento { get; set; }

        public double? ValorAbrirazodo { get; set; }

        public char? Onus { get; set; }

        public long? TipoFrota { get; set; }

        public long? CaminhoesModelo { get; set; }

        public long? CaminhoesCarga { get; set; }

        public long? CaminhoesPbt { get; set; }

        public long? CaminhoesConfiguracao { get; set; }

        public long? CaminhoesCarroceria { get; set; }

        public long? CaminhoesTipoCarroceria { get; set; }

        /// <summary>
        /// PesoLiquido and PesoBruto are decimal? without Range, so neither their sign nor how one
        /// relates to the other is checked.
        /// </summary>
        public decimal? PesoLiquido { get; set; }

        public decimal? PesoBruto { get; set; }

        [MaxLength(9)]
        public string NumeroSerie { get; set; }

        [MaxLength(4)]
        public string DistEixo { get; set; }

        public char? CondVin { get; set; }

        [MaxLength(4)]
        public string Cm3 { get; set; }

        public char? Excluido { get; set; }

        [MaxLength(20)]
        public string NumeroDut { get; set; }

        public char? VeiculoTestDrive { get; set; }

        public int? DuracaoTestDrive { get; set; }

        [MaxLength(8)]
        public string PotenciaMotor { get; set; }

        [MaxLength(20)]
        public string RodadoTraseiro { get; set; }

        [MaxLength(240)]
        public string RodadoDianteiro { get; set; }

        [MaxLength(20)]
        public string SerieEixoDianteiro { get; set; }

        [MaxLength(20)]
        public string SerieEixoTraseiro { get; set; }

        [MaxLength(20)]
        public string SerieEixoTransmissao { get; set; }

        [MaxLength(20)]
        public string TipoTracao { get; set; }

        [MaxLength(60)]
        public string MinucipioDesembaraco { get; set; }

        [MaxLength(2)]
        public string UfFDesembaraco { get; set; }

        public int? CodExportador { get; set; }

        public char? Edicao { get; set; }

        public DateTime? DtaProducao { get; set; }

        [MaxLength(20)]
        public string Alarme { get; set; }

        [MaxLength(20)]
        public string Imobilizador { get; set; }

        [MaxLength(20)]
        public string Radio { get; set; }

        [MaxLength(3)]
        public string DetalhamentoEngenharia { get; set; }

        public DateTime? DtaAtualizacaoKm { get; set; }

        public int? KmAtual { get; set; }

        public char? TipoPeriodico { get; set; }

        public int? GrupoManutencao { get; set; }

        public int? NfeNumeroAdicao { get; set; }

        public int? NfeSeqAdicao { get; set; }

        public int? TipoRenavam { get; set; }

        public int? EspecieRenavam { get; set; }

        public int? ModeloRenavam { get; set; }

        public int? TipoUso { get; set; }

        public DateTime? DtaUltAgendaPeriodoTroca { get; set; }

        [MaxLength(30)]
        public string EqControlador { get; set; }

        [MaxLength(30)]
        public string EqTransferencia { get; set; }

        [MaxLength(30)]
        public string EqTurbo { get; set; }

        [MaxLength(30)]
        public string EqPotenciaRpm { get; set; }

        [MaxLength(30)]
        public string EqBombaInjetora { get; set; }

        [MaxLength(30)]
        public string EqSoCpl { get; set; }

        [MaxLength(30)]
        public string EqSerieGerador { get; set; }

        [MaxLength(30)]
        public string EqPotenciaTensao { get; set; }

        [MaxLength(30)]
        public string EqRegimeOperacao { get; set; }

        [MaxLength(30)]
        public string EqGarantia { get; set; }

        [MaxLength(30)]
        public string EqStartup { get; set; }

        [MaxLength(30)]
        public string EqFiltroAr { get; set; }

        [MaxLength(30)]
        public string EqFiltroLubrificante { get; set; }

        [MaxLength(30)]
        public string EqFiltroCombustivel { get; set; }

        [MaxLength(30)]
        public string EqFiltroDagua { get; set; }

        [MaxLength(30)]
        public string EqEntregaStartup { get; set; }

        [MaxLength(30)]
        public string EqSerieModelo { get; set; }

        [MaxLength(30)]
        public string EqMotor { get; set; }

        public decimal? Cmkg { get; set; }

        public DateTime? DtaFimGarantia { get; set; }

        public DateTime? DtaGarantiaUsado { get; set; }

        public int? TipoTransmissao { get; set; }

        public int? DifKmRevisao { get; set; }

        public DateTime? DtaUltimaRevisao { get; set; }

        public int? QtdMesesUltimaRevisao { get; set; }

        public int? IdCambioIcarros { get; set; }

        public char? RevisaoAntecipada { get; set; }

        /// <summary>
        /// At 500 characters this is the largest string cap in the class; null passes.
        /// </summary>
        [MaxLength(500)]
        public string ObsRevisaoAntecipada { get; set; }

        public char? EnviadoDatalake { get; set; }

        public DateTime? DtaEnviadoDatalake { get; set; }

        [MaxLength(25)]
        public string RenaultMotor { get; set; }

        [MaxLength(20)]
        public string RenaultOpcionalRel { get; set; }

        [MaxLength(7)]
        public string PlacaAnterior { get; set; }

        public char? Spmc { get; set; }

        [MaxLength(10)]
        public string NumeroOprPsa { get; set; }

        public char? VeiculoBlindado { get; set; }

        public char? VeiculoModificado { get; set; }

        public DateTime? DtaEmplacamento { get; set; }

        [MaxLength(22)]
        public string BinVeiculoEletrico { get; set; }

        [MaxLength(10)]
        public string CorInterna { get; set; }

        [MaxLength(20)]
        public string CodigoSemiClaro { get; set; }

        /// <summary>
        /// Only the length is checked; the text is not validated as a URL.
        /// </summary>
        [MaxLength(100)]
        public string LinkUrlCapa { get; set; }

        public char? RalretorProfessional { get; set; }

        [MaxLength(10)]
        public string TipoLogLocPr { get; set; }

        [MaxLength(60)]
        public string LogLocPrest { get; set; }

        /// <summary>
        /// Held as long? rather than text, so only a whole number can be stored here.
        /// </summary>
        public long? NumEndLocPrest { get; set; }

        [MaxLength(60)]
        public string ComplEndLocPrest { get; set; }

        [MaxLength(60)]
        public string BairroLocPresta { get; set; }

        [MaxLength(60)]
        public string MunLocPrest { get; set; }

        [MaxLength(2)]
        public string SiglaUfLocPrest { get; set; }

        public int? CepEndLocPrest { get; set; }

        [MaxLength(20)]
        public string TipoCrv { get; set; }

        [MaxLength(20)]
        public string CodSegCrv { get; set; }

        public long? IdRenave { get; set; }

        [MaxLength(2)]
        public string UfEmplacamento { get; set; }

        public double? ValDocumentacao { get; set; }

        public char? VeiInacabado { get; set; }

        /// <summary>
        /// MaxLength 15 bounds the length only; the characters and any check digit are not
        /// validated.
        /// </summary>
        [MaxLength(15)]
        public string CodEanGtin { get; set; }

        [MaxLength(15)]
        public string CodEanTribGtin { get; set; }

        public DateTime? DtaEnvioScania { get; set; }

        public int? ScaTipoProduto { get; set; }

        /// <summary>
        /// Like the other optional strings, this passes when null and fails only past 30
        /// characters.
        /// </summary>
        [MaxLength(30)]
        public string ScaDesSerie { get; set; }
    }
}
