/*
 * Defines vehicle and follow-up-record data shapes. DataAnnotations attributes carry their
 * validation limits, and Column attributes name the database columns. ManterDadosVeiculoModel
 * carries an ObterVeiculoModel as its Veiculo, and ObterVeiculoResult inherits every field of
 * ObterVeiculoRequest. The control setup shape is built by a constructor chain:
 * InicializaFichaSeguimentoModel creates FichaSeguimentoControles, which creates its Edits and
 * Variaveis holders, and each FichaSeguimentoEdits starts visible and enabled. Everything else is
 * plain property storage with no shared state.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;

namespace MelveLin.DTO.Models.Oficina
{
    public class ManterDadosVeiculoModel
    {
        /// <summary>
        /// Range is inclusive, so 0 fails, 999999 passes and 1000000 fails with the six-digit
        /// message.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }

        /// <summary>
        /// Accepts 1 through 99, so a three-digit value such as 100 fails.
        /// </summary>
        [Required]
        [Range(1, 99, ErrorMessage = "Identificador de revenda deve ter um máximo de 2 digitos e ser maior que 0.")]
        public int Revenda { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole string, so only "I" or "A" pass, while
        /// "IA" or lowercase "i" fail; an empty or null value passes the pattern, so Required is
        /// what rejects it.
        /// </summary>
        [Required]
        [RegularExpression(@"[IA]", ErrorMessage = "I -> Incluir  A -> Alterar")]
        public string Modo { get; set; }

        /// <summary>
        /// Required only checks that a Veiculo object is present, not the values inside it.
        /// </summary>
        [Required]
        public ObterVeiculoModel Veiculo { get; set; }

        [Required]
        public string CodigoUsuario { get; set; }
    }

    /// <summary>
    /// Used as the Veiculo of ManterDadosVeiculoModel; its attributes bound years to four digits,
    /// kilometres and client codes to eight, and the fuel code to one letter of a fixed set.
    /// </summary>
    public class ObterVeiculoModel
    {

        [MaxLength(70)]
        public string NomeCliente { get; set; }

        /// <summary>
        /// 0 is allowed, so an unset CodigoCliente passes, while 100000000 fails the eight-digit
        /// bound.
        /// </summary>
        [Range(0, 99999999)]
        public int CodigoCliente { get; set; }

        [Required]
        [Column(name: "CHASSI")]
        public string Chassi { get; set; }

        [Required]
        [Range(0, 9999)]
        [Column(name: "ANO_FABRICACAO")]
        public int AnoFabricacao { get; set; }

        [Required]
        [Range(0, 9999)]
        [Column(name: "ANO_MODELO")]
        public int AnoModelo { get; set; }

        /// <summary>
        /// Non-nullable, so an absent sale date reads as DateTime.MinValue.
        /// </summary>
        [Column(name: "DTA_VENDA")]
        public DateTime DataVenda { get; set; }

        [Column(name: "DTA_PRIMEIRA_VENDA")]
        public DateTime DataPrimeiraVenda
        {
            get { return DataVenda; }
            set { }
        }

        /// <summary>
        /// Kept as text rather than DateTime, so no date parsing or validation happens on this
        /// value.
        /// </summary>
        public string DataUltServico { get; set; }

        public string TipoRevisao { get; set; }

        public string DescricaoUltServico { get; set; }

        [Required]
        [MaxLength(20)]
        [Column(name: "MODELO")]
        public string CodigoModelo { get; set; }

        public string DescricaoModelo { get; set; }

        /// <summary>
        /// Maps to KM_ATUAL; any value from 0 through 99999999 passes, so 0 is accepted.
        /// </summary>
        [Range(0, 99999999)]
        [Column(name: "KM_ATUAL")]
        public int Quilometragem { get; set; }

        [Required]
        [MaxLength(7)]
        [Column(name: "PLACA")]
        public string Placa { get; set; }

        [MaxLength(10)]
        [Column(name: "COR")]
        public string CorExterna { get; set; }

        /// <summary>
        /// The pattern must match the whole value, so exactly one of A, B, D, G, O, S or T is
        /// accepted; "GA" or lowercase "g" fail.
        /// </summary>
        [Required]
        [Column(name: "COMBUSTIVEL")]
        [RegularExpression(@"[ABDGOST]", ErrorMessage = "A -> Alcool  B -> Bi-Combustível  D -> Diesel  G -> Gasolina  O -> Outros  S -> Gás  T -> Tri-Combustível")]
        public string TipoCombustivel { get; set; }
    }

    public class KmDataVendaModel
    {
        public int KmAtual { get; set; }
        public DateTime DtaVenda { get; set; }
    }

    /// <summary>
    /// Dates and TipoPeriodico are nullable, so missing values stay null, while Combustivel and
    /// TipoVeiculo are plain chars that default to '\0' when unset.
    /// </summary>
    public class VeiculoCliente
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Modelo { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string Cor { get; set; }
        public string DesCor { get; set; }
        public char? TipoPeriodico { get; set;}
        public DateTime DtaAtualizacao { get; set;}
        /// <summary>
        /// Ano is text while AnoModelo and AnoFabricacao below are ints; nothing here converts
        /// between them.
        /// </summary>
        public string Ano { get; set; }
        public char Combustivel { get; set; }
        public char TipoVeiculo { get; set; }
        public DateTime? DtaVenda { get; set; }
        public DateTime? DtaEntrega { get; set; }
        public DateTime? DtaPrimeiraVenda { get; set; }
        public int AnoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public string DesFamilia { get; set; }
        public double? ValDocumentacao { get; set; }
        public string UfEmplacamento { get; set; }
    }

    /// <summary>
    /// Carries the same vehicle fields as VeiculoCliente except DesCor, TipoPeriodico, Ano and
    /// DesFamilia, and makes DtaAtualizacao nullable.
    /// </summary>
    public class AtualizarDadosVeiculo
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }
        public string Modelo { get; set; }
        public string Placa { get; set; }
        public string Cor { get; set; }
        public DateTime? DtaAtualizacao { get; set; }
        public char Combustivel { get; set; }
        public char TipoVeiculo { get; set; }
        public DateTime? DtaVenda { get; set; }
        public DateTime? DtaEntrega { get; set; }
        public DateTime? DtaPrimeiraVenda { get; set; }
        public int AnoModelo { get; set; }
        public int AnoFabricacao { get; set; }
        public double? ValDocumentacao { get; set; }
        public string UfEmplacamento { get; set; }
    }

    /// <summary>
    /// Years arrive as a single string in AnoFabricacaoAnoModelo, and fuel comes both as a char
    /// code and as DesCombustivel text; KmAtual is a nullable long, wider than the int kilometres
    /// used elsewhere.
    /// </summary>
    public class VeiculoGestaoPosVendasModel
    {
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public char Combustivel { get; set; }
        public DateTime? DtaVenda { get; set; }
        public DateTime? DtaPrimeiraVenda { get; set; }
        public string DesCor { get; set; }
        public char? TipoPeriodico { get; set; }
        public DateTime? DtaAtualizacaoKM { get; set; }
        public long? KmAtual { get; set; }
        public string AnoFabricacaoAnoModelo { get; set; }
        public string DesFamilia { get; set; }
        public string DesCombustivel { get; set; }
    }

    /// <summary>
    /// Both members are nullable, so a missing value stays null instead of becoming 0.
    /// </summary>
    public class KmUltimaOS
    {
        public int? NroVirada { get; set; }
        public int? Km { get; set; }
    }

    public class OfiFichaSeguimentoSimplesModel
    {
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string Modelo { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string Cor { get; set; }
        public string Combustivel { get; set; }
        /// <summary>
        /// KmMedia is int? here but decimal? in DadosVeiculoClienteResponse, so values moving
        /// between the two need a conversion.
        /// </summary>
        public int? KmMedia { get; set; }
        public int Categoria { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        /// <summary>
        /// Newtonsoft's JsonIgnore keeps this raw flag out of the JSON, so serialized output
        /// carries only Excluido.
        /// </summary>
        [JsonIgnore]
        public char? ExcluidoBD { get; set; }
        /// <summary>
        /// Null counts as 'N', so only 'S' yields true: null gives false, 'S' gives true, and 'N'
        /// or any other char gives false.
        /// </summary>
        public bool Excluido => ExcluidoBD.GetValueOrDefault('N') == 'S';
    }

    public class OfiFichaSeguimentoModeloModel
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
    }

    public class BuscaVeiculosClienteRequest
    {
        public long Cliente { get; set; }
        public string Frota { get; set; }
        public string Chassi { get; set; }
        public bool PesquisarVeiculoEmAtendimento { get; set; }
        public DateTime? DataProcessamento { get; set; }
    }

    public class BuscaVeiculosClienteResult
    {
        public string Modelo { get; set; }
        public DateTime? DtaVenda { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string CodFrota { get; set; }
        public string Vendedor { get; set; }
        public int AnoModelo { get; set; }
        public int AnoFabricao { get; set; }
        public char? ListaNegra { get; set; }
        public char? RevisaoAntecipada { get; set; }
        public string DesModelo { get; set; }
        /// <summary>
        /// Contrato is nullable while Contato is not, so a missing Contato comes through as 0.
        /// </summary>
        public long? Contrato { get; set; }
        public long Contato { get; set; }
    }

    public class FichaSeguimentoControles
    {
        /// <summary>
        /// Creating Edits and Variaveis here lets callers set nested flags on a new instance
        /// without null checks; every Tab flag starts false.
        /// </summary>
        public FichaSeguimentoControles()
        {
            Edits = new FichaSeguimentoControlesEdits();
            Variaveis = new FichaSeguimentoControlesVariaveis();
        }
        public bool TabImportacao { get; set; }
        public bool TabProprietarios { get; set; }
        public bool TabOpcionais { get; set; }
        public bool TabDadosVeiculo { get; set; }
        public bool TabHistoricoSeguros { get; set; }
        public bool TabMultas { get; set; }
        public bool TabObservacoes { get; set; }
        public bool TabInfAdicCaminhoes { get; set; }
        public bool TabInfAdicVeiculo { get; set; }
        public bool TabInfAdicEquipamento { get; set; }
        public bool TabRevisoesVW { get; set; }
        public bool TabRevisoesAntecipadas { get; set; }
        public bool TabInfoCar { get; set; }
        public bool TabCiclodeVida { get; set; }
        public bool TabIntegracoesRennotia { get; set; }
        public FichaSeguimentoControlesEdits Edits { get; set; }
        public FichaSeguimentoControlesVariaveis Variaveis { get; set; }
    }

    public class FichaSeguimentoControlesEdits
    {
        /// <summary>
        /// Creates a FichaSeguimentoEdits for each of the 25 members, so every entry starts visible
        /// and enabled with a null Caption; a member added later needs the same line here or it
        /// stays null.
        /// </summary>
        public FichaSeguimentoControlesEdits()
        {
            LblCodigoSemiClaro = new FichaSeguimentoEdits();
            GbxCodigoSemiClaro = new FichaSeguimentoEdits();
            DtaPrimeiraVenda = new FichaSeguimentoEdits();
            DbKmMedia = new FichaSeguimentoEdits();
            DbKmAtual = new FichaSeguimentoEdits();
            EdtNumeroOpr = new FichaSeguimentoEdits();
            RgGrupoManutencao = new FichaSeguimentoEdits();
            RgInfConcessionariaVendedora = new FichaSeguimentoEdits();
            RdgGrupoMontadoraAuto = new FichaSeguimentoEdits();
            DbchkRalretorProfessional = new FichaSeguimentoEdits();
            GbxContratoMVP = new FichaSeguimentoEdits();
            LblChassiNroSerie = new FichaSeguimentoEdits();
            LblKmHora = new FichaSeguimentoEdits();
            GrdResultadoColuna0 = new FichaSeguimentoEdits();
            DtaAtualizacaoKmHora = new FichaSeguimentoEdits();
            LblKmHoraAtual = new FichaSeguimentoEdits();
            LblTipoTransmissao = new FichaSeguimentoEdits();
            CbbTipoTransmissao = new FichaSeguimentoEdits();
            LblMyLorneren = new FichaSeguimentoEdits();
            CbbCodigoMyLorneren = new FichaSeguimentoEdits();
            RgCondicaoUso = new FichaSeguimentoEdits();
            BtnWHIScania = new FichaSeguimentoEdits();
            LblScaTipoProduto = new FichaSeguimentoEdits();
            EdtScaTipoProduto = new FichaSeguimentoEdits();
            LblMolicar = new FichaSeguimentoEdits();
        }
        public FichaSeguimentoEdits LblCodigoSemiClaro { get; set; }
        public FichaSeguimentoEdits GbxCodigoSemiClaro { get; set; }
        public FichaSeguimentoEdits DtaPrimeiraVenda { get; set; }
        public FichaSeguimentoEdits DbKmMedia { get; set; }
        public FichaSeguimentoEdits DbKmAtual { get; set; }
        public FichaSeguimentoEdits EdtNumeroOpr { get; set; }
        public FichaSeguimentoEdits RgGrupoManutencao { get; set; }
        public FichaSeguimentoEdits RgInfConcessionariaVendedora { get; set; }
        public FichaSeguimentoEdits RdgGrupoMontadoraAuto { get; set; }
        public FichaSeguimentoEdits DbchkRalretorProfessional { get; set; }
        public FichaSeguimentoEdits GbxContratoMVP { get; set; }
        public FichaSeguimentoEdits LblChassiNroSerie { get; set; }
        public FichaSeguimentoEdits LblKmHora { get; set; }
        public FichaSeguimentoEdits GrdResultadoColuna0 { get; set; }
        public FichaSeguimentoEdits DtaAtualizacaoKmHora { get; set; }
        public FichaSeguimentoEdits LblKmHoraAtual { get; set; }
        public FichaSeguimentoEdits LblTipoTransmissao { get; set; }
        public FichaSeguimentoEdits CbbTipoTransmissao { get; set; }
        public FichaSeguimentoEdits LblMyLorneren { get; set; }
        public FichaSeguimentoEdits CbbCodigoMyLorneren { get; set; }
        public FichaSeguimentoEdits RgCondicaoUso { get; set; }
        public FichaSeguimentoEdits BtnWHIScania { get; set; }
        public FichaSeguimentoEdits LblScaTipoProduto { get; set; }
        public FichaSeguimentoEdits EdtScaTipoProduto { get; set; }
        public FichaSeguimentoEdits LblMolicar { get; set; }
    }

    /// <summary>
    /// No constructor, so each flag starts false until it is set.
    /// </summary>
    public class FichaSeguimentoControlesVariaveis
    {
        public bool ObrigaDataVenda { get; set; }
        public bool BloquearAlteracaoKmOsAberta { get; set; }
        public bool UtilizaECommerceDrabetix { get; set; }
    }

    public class FichaSeguimentoEdits
    {
        /// <summary>
        /// Visible and Enabled default to true, so an entry changes state only when a caller sets
        /// one of them to false; Caption stays null until assigned.
        /// </summary>
        public FichaSeguimentoEdits()
        {
            Visible = true;
            Enabled = true;
        }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public string Caption { get; set; }
    }

    public class InicializaFichaSeguimentoModel
    {
        /// <summary>
        /// Builds the Controles tree eagerly, so Controles.Edits and Controles.Variaveis are
        /// non-null on a new instance, while every list property below stays null until assigned.
        /// </summary>
        public InicializaFichaSeguimentoModel()
        {
            Controles = new FichaSeguimentoControles();
        }
        public FichaSeguimentoControles Controles { get; set; }
        public List<Geral.TipoGenericoModel> ListaOnus { get; set; }
        public List<OfiSeguimentoModel> ListaSeguimento { get; set; }
        public List<Geral.TipoGenericoModel> ListaTipoTransmissao { get; set; }
        public List<Geral.TipoGenericoModel> ListaTipoCRV { get; set; }
        public List<OfiCaminhoesModeloModel> ListaModeloCaminhoes { get; set; }
        public List<OfiCaminhoesCargaModel> ListaCargaTransportadaCaminhoes { get; set; }
        public List<OfiCaminhoesPbtModel> ListaCaminhoesPbt { get; set; }
        public List<OfiCaminhoesConfiguracaoModel> ListaCaminhoesConfiguracao { get; set; }
        public List<OfiCaminhoesCarroceriaModel> ListaCaminhoesCarroceria { get; set; }
        public List<OfiCaminhoesTipoCarroceriaModel> ListaCaminhoesTipoCarroceria { get; set; }
        public List<Geral.TipoGenericoModel> ListaFamiliaVeiculoRennotia { get; set; }
        public List<SerieVeiculoRennotiaModel> ListaSerieVeiculoRennotia { get; set; }
        public List<Geral.TipoGenericoModel> ListaModeloVeiculoRennotia { get; set; }
        public List<Geral.TipoGenericoModel> ListaCorVeiculoRennotia { get; set; }
    }

    /// <summary>
    /// Inherits Empresa, RevendaOrigem, Veiculo, Chassi and Situacao from ObterVeiculoRequest and
    /// adds descriptive text capped by MaxLength, so a 41-character DescricaoCor fails.
    /// </summary>
    public class ObterVeiculoResult : ObterVeiculoRequest
    {
        [MaxLength(100)]
        public string DescricaoModelo { get; set; }

        [MaxLength(40)]
        public string DescricaoCor { get; set; }

        [MaxLength(36)]
        public string CodigoFci { get; set; }
    }

    public class ObterVeiculoRequest
    {
        /// <summary>
        /// Empresa is nullable while RevendaOrigem is not, so an omitted RevendaOrigem arrives as
        /// 0.
        /// </summary>
        public int? Empresa { get; set; }
        public int RevendaOrigem { get; set; }
        [MaxLength(20)]
        public string Veiculo { get; set; }
        [MaxLength(17)]
        public string Chassi { get; set; }
        /// <summary>
        /// At most two characters; a null value passes MaxLength.
        /// </summary>
        [MaxLength(2)]
        public string Situacao { get; set; }
    }

    /// <summary>
    /// Adds Selecionados to OfiFichaSeguimentoBaseModel as plain text, with no format checked by
    /// this class.
    /// </summary>
    public class SelRegistroDependentesProprietario : OfiFichaSeguimentoBaseModel
    {
        public string Selecionados { get; set; }
    }

    public class DadosVeiculoClienteResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Chassi { get; set; }
        public string Placa { get; set; }
        public string Modelo { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string Cor { get; set; }
        public string TipoVeiculo { get; set; }
        public string Combustivel { get; set; }
        public decimal? KmMedia { get; set; }
        public int Categoria { get; set; }
        public int? CepPlaca { get; set; }
        public string Versao { get; set; }
        public string Motor { get; set; }
        public string Identificacao { get; set; }
        public string CodFrota { get; set; }
        public string Certificado { get; set; }
        public string ProprietarioAtual { get; set; }
        /// <summary>
        /// Nullable char, so an absent flag is null rather than '\0'.
        /// </summary>
        public char? Spmc { get; set; }
    }

    public class CondicoesUsoRequest
    {
        /// <summary>
        /// Empresa and Revenda use the same inclusive ranges as ManterDadosVeiculoModel, so 0 fails
        /// for both.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "Identificador de empresa deve ter um máximo de 6 digitos e ser maior que 0.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "Identificador de revenda deve ter um máximo de 2 digitos e ser maior que 0.")]
        public int Revenda { get; set; }

        /// <summary>
        /// An 18-character chassis fails with the message shown; Required also rejects an empty
        /// string.
        /// </summary>
        [Required]
        [MaxLength(17, ErrorMessage = "O chassi deve ter um máximo de 17 caracteres.")]
        public string Chassi { get; set; }

        [Required]
        [DefaultValue(0)]
        public int KmAtual { get; set; }

        /// <summary>
        /// Each of the four checks is false both in its metadata and as the bool default, so an
        /// omitted flag reads false.
        /// </summary>
        [DefaultValue(false)]
        public bool Check1 { get; set; }

        [DefaultValue(false)]
        public bool Check2 { get; set; }

        [DefaultValue(false)]
        public bool Check3 { get; set; }

        [DefaultValue(false)]
        public bool Check4 { get; set; }
    }
}
