/*
 * Holds one complete service-order record: key fields, dates, odometer, franchise values,
 * per-service-type settings, closing data and many single-letter status codes. Data annotations
 * limit numeric fields to a digit count through Range and limit strings through MaxLength. Several
 * groups repeat once per service type, with suffixes EXT, INT, GAR and REV matching the Externo,
 * Interno, Garantia and Revisao fields. A PmsScania set at the end follows the same pattern. The
 * class has no logic, so keeping related fields consistent is left to whoever fills it.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoModel
    {
        /// <summary>
        /// Range encodes the digit limit: 0 to 999999 is six digits. An int always holds a value,
        /// so Required never fails on it. An omitted field arrives as 0 and passes, because the
        /// lower bound here is 0.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// Seven digits at most: 0 to 9999999.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOS { get; set; }
        /// <summary>
        /// This is long because 9999999999 is above int.MaxValue, 2147483647. With one long bound,
        /// RangeAttribute uses its double overload, and doubles represent this range exactly.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }
        public int? SituacaoOS { get; set; }
        /// <summary>
        /// The nullable char fields here and below hold one status letter or null. Nothing in the
        /// model limits which letters are allowed.
        /// </summary>
        public char? SituacaoLancamento { get; set; }
        /// <summary>
        /// DateTime is a value type, so an omitted DtaEmissao becomes DateTime.MinValue and still
        /// passes Required.
        /// </summary>
        [Required]
        public DateTime DtaEmissao { get; set; }
        public DateTime? DtaEncerramento { get; set; }
        public DateTime? DtaConclusao { get; set; }
        public DateTime? DtaPrometida { get; set; }
        /// <summary>
        /// Four digits at most, 0 to 9999; Required adds nothing for an int.
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int CategoriaOS { get; set; }
        public int? NroPrisma { get; set; }
        /// <summary>
        /// MaxLength counts characters and lets null through, so CorPrisma may be absent or up to 8
        /// characters long.
        /// </summary>
        [MaxLength(8)]
        public string CorPrisma { get; set; }
        public int? NroVirada { get; set; }
        /// <summary>
        /// Eight digits at most, 0 to 99999999; an omitted value arrives as 0.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Kilometragem { get; set; }
        /// <summary>
        /// ValFranquia and DescontoFranquia are double, while ValFranquiaPecas and
        /// ValFranquiaServicos are decimal. C# needs an explicit cast to combine the two kinds.
        /// </summary>
        public double? ValFranquia { get; set; }
        public double? DescontoFranquia { get; set; }
        public int? ObservacaoPadrao { get; set; }
        public int? FontePagadora { get; set; }
        [MaxLength(4)]
        public string TipoServicoRalretor { get; set; }
        /// <summary>
        /// This and the next three fields are one digit each, 0 to 9, one per service type. Each
        /// pairs with a DtaFim date below and with the suffixed FontePagadora, UsuarioAutorizante,
        /// UsuFechamento, DtaFechamento, Transacao and IDPayhub fields further down.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int ServicoExterno { get; set; }
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int ServicoInterno { get; set; }
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int ServicoGarantia { get; set; }
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int ServicoRevisao { get; set; }
        public DateTime? DtaFimExterno { get; set; }
        public DateTime? DtaFimInterno { get; set; }
        public DateTime? DtaFimGarantia { get; set; }
        public DateTime? DtaFimRevisao { get; set; }
        public DateTime? DtaFimFranquia { get; set; }
        /// <summary>
        /// Uses the same single-digit 0 to 9 rule as the service-type fields. DtaFimFranquia,
        /// UsuFechamentoFranquia and DtaFechamentoFranquia complete this group.
        /// </summary>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int SituacaoFranquia { get; set; }
        public int? NivelCombustivel { get; set; }
        public int? BrirazoPeca { get; set; }
        public int? ProximoServico { get; set; }
        public int? DepartamentoDebito { get; set; }
        public char? SitGarantia { get; set; }
        /// <summary>
        /// Text limits differ from field to field: 400, 250, 100, 70, 30, 22, 10, 8, 4 and 3. Check
        /// the field's own attribute before sending longer text.
        /// </summary>
        [MaxLength(400)]
        public string Observacao { get; set; }
        public char? CupomRevisaoLorneren { get; set; }
        public DateTime? DtaNFRevisaoLorneren { get; set; }
        public long? ContatoNFRevisaoLorneren { get; set; }
        [MaxLength(250)]
        public string MotivoCancelamento { get; set; }
        public long? NroNFENTSERV { get; set; }
        public char? GerouNFDESCLIVRGarantia { get; set; }
        public decimal? ValPrevistoServico { get; set; }
        public char? OSJaEnviadaGM { get; set; }
        [MaxLength(22)]
        public string RGGarantia { get; set; }
        public char? TemContrato { get; set; }
        public char? TipoManutencao { get; set; }
        public char? OSReceita { get; set; }
        public int? PrioridadeVeiculo { get; set; }
        [MaxLength(100)]
        public string ObservacaoOficina { get; set; }
        public DateTime? DtaInicioTeste { get; set; }
        public DateTime? DtaFinalTeste { get; set; }
        public int? UsuResponsavelTeste { get; set; }
        public char? CertifUsadosVW { get; set; }
        /// <summary>
        /// One payer per service type, alongside the unsuffixed FontePagadora above.
        /// </summary>
        public int? FontePagadoraEXT { get; set; }
        public int? FontePagadoraREV { get; set; }
        public int? FontePagadoraINT { get; set; }
        public int? FontePagadoraGAR { get; set; }
        public decimal? ValorVeiculoNFVeic { get; set; }
        public char? TipoOsFordCam { get; set; }
        public int? NumeroboFordcam { get; set; }
        [MaxLength(3)]
        public string MotivoosFordcam { get; set; }
        public char? EmiteCupomEcancela { get; set; }
        public char? VeiculoEntregue { get; set; }
        public DateTime? DtaEntregaVeiculo { get; set; }
        [MaxLength(10)]
        public string AreaAtuacao { get; set; }
        [MaxLength(100)]
        public string ResponsavelVeiculo { get; set; }
        [MaxLength(100)]
        public string NumeroCotec { get; set; }
        [MaxLength(100)]
        public string NumeroCTS { get; set; }
        public int? KmSaida { get; set; }
        [MaxLength(400)]
        public string RetiradoEntregue { get; set; }
        public int? MotivoOS { get; set; }
        public int? RevendaDebito { get; set; }
        public char? NFVeiculoOSINT { get; set; }
        /// <summary>
        /// One authorizing user per service type, using the same suffix set as the payers.
        /// </summary>
        public int? UsuarioAutorizanteOSE { get; set; }
        public int? UsuarioAutorizanteOSI { get; set; }
        public int? UsuarioAutorizanteOSG { get; set; }
        public int? UsuarioAutorizanteOSR { get; set; }
        public char? OSRetrabalho { get; set; }
        public char? OSServExpresso { get; set; }
        public DateTime? DtaAlteracaoDBM { get; set; }
        public char? EnviadoDBM { get; set; }
        public char? CondicaoPagDiferente { get; set; }
        public decimal? ValFranquiaPecas { get; set; }
        public decimal? ValFranquiaServicos { get; set; }
        public DateTime? DtaUltimaAlteracao { get; set; }
        public int? PecaCausadora { get; set; }
        public long? CDGrupoISSLorneren { get; set; }
        public long? CDSubgrupoISSLorneren { get; set; }
        public long? CDSintomaISSLorneren { get; set; }
        /// <summary>
        /// Closing user and closing date come in matched pairs, one pair for each suffix and one
        /// for the franchise.
        /// </summary>
        public int? UsuFechamentoEXT { get; set; }
        public int? UsuFechamentoGAR { get; set; }
        public int? UsuFechamentoREV { get; set; }
        public int? UsuFechamentoINT { get; set; }
        public int? UsuFechamentoFranquia { get; set; }
        public DateTime? DtaFechamentoEXT { get; set; }
        public DateTime? DtaFechamentoGAR { get; set; }
        public DateTime? DtaFechamentoREV { get; set; }
        public DateTime? DtaFechamentoINT { get; set; }
        public DateTime? DtaFechamentoFranquia { get; set; }
        public int? UsuCancelamentoOS { get; set; }
        public DateTime? DtaCancelamentoOS { get; set; }
        public char? WarrantyStatus { get; set; }
        public char? IndicadorBreakDown { get; set; }
        public char? CortesiaILS { get; set; }
        public int? ClaimNOILS { get; set; }
        public char? AtualizadoSagaILS { get; set; }
        public char? GarantiaBalcaoILS { get; set; }
        public char? TrabalhoFoiFeito { get; set; }
        public char? PrimeiroTesteRodagem { get; set; }
        public DateTime? DtaPrimeiroTeste { get; set; }
        [MaxLength(70)]
        public string ResponsavelPrimeiroTeste { get; set; }
        public char? SegundoTesteRodagem { get; set; }
        public DateTime? DtaSegundoTeste { get; set; }
        [MaxLength(70)]
        public string ResponsavelSegundoTeste { get; set; }
        public char? VeiculoLimpo { get; set; }
        public int? TecnicoResp { get; set; }
        public DateTime? DtaTecnicoResp { get; set; }
        public char? WarrantyStatusRevisao { get; set; }
        public int? UltimoEnvioILS { get; set; }
        public DateTime? DtaPrevistaIniServico { get; set; }
        public DateTime? DtaEfetivaIniServico { get; set; }
        public DateTime? DtaAutorizacaoRenault { get; set; }
        public char? ClienteAprovaOrcamento { get; set; }
        public int? MecanicoCotech { get; set; }
        public char? ServicoMobilidade { get; set; }
        /// <summary>
        /// A transaction code of up to three characters per service type.
        /// </summary>
        [MaxLength(3)]
        public string TransacaoExterna { get; set; }
        [MaxLength(3)]
        public string TransacaoRevisao { get; set; }
        [MaxLength(3)]
        public string TransacaoGarantia { get; set; }
        [MaxLength(3)]
        public string TransacaoInterna { get; set; }
        public int? MotivoRetrabalho { get; set; }
        public char? AguardaAutorizMontadora { get; set; }
        public char? AguardaAutorizCliente { get; set; }
        public char? EnviadoSagaILS { get; set; }
        public int? NumeroRevisaoYamaha { get; set; }
        [MaxLength(10)]
        public string ContratoMVP { get; set; }
        public double? PerRentabilidadePecas { get; set; }
        [MaxLength(30)]
        public string CodigoSiebel { get; set; }
        [MaxLength(30)]
        public string NroTicket { get; set; }
        public int? OSOrigem { get; set; }
        public int? ServicoOrigem { get; set; }
        public char? SituacaoXentry { get; set; }
        public DateTime? DtaHoraEncerramento { get; set; }
        public int? UsuaReabteruraOS { get; set; }
        public DateTime? DtaReaberturaOS { get; set; }
        public int? DepartamentoFranquiaPecas { get; set; }
        public int? DepartamentoFranquiaOficina { get; set; }
        public char? CtrlEmissaoTipo { get; set; }
        /// <summary>
        /// An identifier of up to 100 characters per service type.
        /// </summary>
        [MaxLength(100)]
        public string IDPayhubExterno { get; set; }
        [MaxLength(100)]
        public string IDPayhubInterno { get; set; }
        [MaxLength(100)]
        public string IDPayhubGarantia { get; set; }
        [MaxLength(100)]
        public string IDPayhubRevisao { get; set; }
        /// <summary>
        /// These two sit beside DtaPrometida, but the model does not update them when DtaPrometida
        /// changes.
        /// </summary>
        public DateTime? DtaPrometidaOriginal { get; set; }
        public int? QtdAlteracaoDtaPrometida { get; set; }
        public char? OrdemProducao { get; set; }
        public long? NroCheckin { get; set; }
        public char? VeiculoImobilizado { get; set; }
        public char? OsRecapagemAlvodor { get; set; }
        public char? Acompanhamento { get; set; }
        /// <summary>
        /// A further service-type set with its own end date, authorizing user, closing user and
        /// closing date. Unlike the four above, it is a nullable int with no Range check.
        /// </summary>
        public int? ServicoPmsScania { get; set; }
        public DateTime? DtaFimPmsScania { get; set; }
        public int? UsuarioAutorizanteOSPmsSca { get; set; }
        public int? UsuFechamentoPmsScania { get; set; }
        public DateTime? DtaFechamentoPmsScania { get; set; }
        public char? AgregaDesagrega { get; set; }
    }
}
