/*
 * Defines the request and response shapes for vehicle model maintenance: saving, deleting and
 * updating a model's minimum price, looking up WebMotors brand families, setting up the
 * maintenance screen, the FichaEvtanixDrabetix data, and several search and pre-evaluation inputs.
 * None of the classes holds logic. Their behaviour comes from data-annotation attributes:
 * Required, MaxLength and Range are checked by whatever validator runs over the object, and Column
 * names the database column that a mapper binds each property to. Three classes extend
 * VeiModeloBaseModel and three extend BuscaSelRegistro, so they also carry whatever their base
 * class declares.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Holds the columns written when a vehicle model is saved, on top of the members of
    /// VeiModeloBaseModel. Only six properties are Required: ModeloServico, Familia, Formula,
    /// DesModelo, CotaAtribuicao and PercentualLucro. Every other property is nullable or an
    /// unconstrained string, so leaving it out passes validation and it stays null.
    /// </summary>
    public class SalvarVeiModeloRequestModel : VeiModeloBaseModel
    {

        // CHAVE 
        [Required]
        [MaxLength(7)]
        [Column("MODELO_SERVICO")]
        public string ModeloServico { get; set; }

        /// <summary>
        /// Required on a non-nullable int never fails, because an unset value is 0 rather than
        /// null. Range(0, 999) is what limits the field: 999 passes, while 1000 and -1 both fail
        /// with the three-digit message.
        /// </summary>
        [Required]
        [Column("FAMILIA")]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Familia { get; set; }

        [Required]
        [MaxLength(10)]
        [Column("FORMULA")]
        public string Formula { get; set; }

        [Required]
        [MaxLength(100)]
        [Column("DES_MODELO")]
        public string DesModelo { get; set; }

        /// <summary>
        /// CotaAtribuicao follows the same rule as Familia: Required cannot reject 0, and Range
        /// keeps the value within 0 to 999.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("COTA_ATRIBUICAO")]
        public int CotaAtribuicao { get; set; }

        /// <summary>
        /// PercentualLucro has Required but no Range, so any double passes, including 0 and
        /// negative values.
        /// </summary>
        [Required]
        [Column("PERCENTUAL_LUCRO")]
        public double PercentualLucro { get; set; }

        /// <summary>
        /// The price and cost values from here on are nullable and mix double and decimal.
        /// PrecoPublico, Custo and similar fields use double?, while ValWeb, the paint values and
        /// PrecoMinimoComercializacao use decimal?, so arithmetic between the two needs an explicit
        /// conversion in C#.
        /// </summary>
        [Column("PRECO_PUBLICO")]
        public double? PrecoPublico { get; set; }

        [Column("PRECO_REPOSICAO")]
        public double? PrecoReposicao { get; set; }

        [Column("VAL_SEGURO")]
        public double? ValSeguro { get; set; }

        [Column("CUSTO")]
        public double? Custo { get; set; }

        [Column("FRETE_VENDA")]
        public double? FreteVenda { get; set; }

        [Column("PRECO_INDEXADO")]
        public double? PrecoIndexado { get; set; }

        [Column("MODELO_SIGA")]
        public int? ModeloSiga { get; set; }

        [Column("VALOR_REVISAO")]
        public double? ValorRevisao { get; set; }

        [Column("VAL_WEB")]
        public decimal? ValWeb { get; set; }

        [Column("CATEGORIA_VEICULO")]
        public int? CategoriaVeiculo { get; set; }

        [Column("TRIBUTA_VEICULO")]
        public int? TributaVeiculo { get; set; }

        [Column("TRIBUTA_OPCIONAIS")]
        public int? TributaOpcionais { get; set; }

        [Column("TRIBUTA_FRETE")]
        public int? TributaFrete { get; set; }

        [Column("TRIBUTA_SEGURO")]
        public int? TributaSeguro { get; set; }

        /// <summary>
        /// OcultarRegistro, like GeraDetalheNfe, Inativo, CondVin and InativoVendasSelrozo, is a
        /// nullable char with no validation attribute, so any character or null passes.
        /// </summary>
        [Column("OCULTAR_REGISTRO")]
        public char? OcultarRegistro { get; set; }

        [Column("DESCONTO_MAXIMO")]
        public double? DescontoMaximo { get; set; }

        /// <summary>
        /// String fields like this one have MaxLength without Required. Null passes, and so does an
        /// empty string, because MaxLength only compares the length of a non-null value against the
        /// limit.
        /// </summary>
        [MaxLength(10)]
        [Column("SUBSIDIO")]
        public string Subsidio { get; set; }

        [Column("PRAZO_GARANTIA")]
        public int? PrazoGarantia { get; set; }

        [Column("MODELO_WEBMOTORS")]
        public int? ModeloWebmotors { get; set; }

        [MaxLength(10)]
        [Column("MOLICAR")]
        public string Molicar { get; set; }

        /// <summary>
        /// PosicaoFiscal, like LineCode, CnpjBilling, Power and EngineDisplacement, is a long?
        /// rather than an int?, and no Range bounds it.
        /// </summary>
        [Column("POSICAO_FISCAL")]
        public long? PosicaoFiscal { get; set; }

        [Column("VERSAO_WEBMOTORS")]
        public int? VersaoWebmotors { get; set; }

        [Column("TIPO_RENAVAM")]
        public int? TipoRenavam { get; set; }

        [Column("ESPECIE_RENAVAM")]
        public int? EspecieRenavam { get; set; }

        [Column("MODELO_RENAVAM")]
        public int? ModeloRenavam { get; set; }

        /// <summary>
        /// Renavam is a string of up to 11 characters. TipoRenavam, EspecieRenavam, ModeloRenavam
        /// and their _IMPORT counterparts are separate nullable ints.
        /// </summary>
        [MaxLength(11)]
        [Column("RENAVAM")]
        public string Renavam { get; set; }

        [MaxLength(10)]
        [Column("DESCRICAO_PADRAO")]
        public string DescricaoPadrao { get; set; }

        [MaxLength(30)]
        [Column("CODIGO_ENGENHARIA_H3S")]
        public string CodigoEngenhariaH3s { get; set; }

        [Column("CODIGO_ESTOQUEVEIC_MMC")]
        public int? CodigoEstoqueveicMmc { get; set; }

        [MaxLength(30)]
        [Column("ID_VERSAO_H3S")]
        public string IdVersaoH3s { get; set; }

        [Column("VAL_PINTURA_M")]
        public decimal? ValPinturaM { get; set; }

        [Column("VAL_PINTURA_P")]
        public decimal? ValPinturaP { get; set; }

        [Column("VAL_PINTURA_E")]
        public decimal? ValPinturaE { get; set; }

        [Column("ESPECIE_RENAVAM_IMPORT")]
        public int? EspecieRenavamImport { get; set; }

        [Column("TIPO_RENAVAM_IMPORT")]
        public int? TipoRenavamImport { get; set; }

        [Column("MODELO_RENAVAM_IMPORT")]
        public int? ModeloRenavamImport { get; set; }

        [Column("GERA_DETALHE_NFE")]
        public char? GeraDetalheNfe { get; set; }

        [Column("MARCA_VEICULO")]
        public int? MarcaVeiculo { get; set; }

        [Column("MODELO_VEICULO")]
        public int? ModeloVeiculo { get; set; }

        [Column("VERSAO_VEICULO")]
        public int? VersaoVeiculo { get; set; }

        [Column("VAL_PREVISTO_MANUTENCAO")]
        public decimal? ValPrevistoManutencao { get; set; }

        [Column("MODELO_FVA_VW")]
        public int? ModeloFvaVw { get; set; }

        [Column("INATIVO")]
        public char? Inativo { get; set; }

        [Column("LOTACAO")]
        public int? Lotacao { get; set; }

        /// <summary>
        /// Here PrecoMinimoComercializacao is nullable, whereas AtualizaPrecoMinimoRequestModel
        /// maps the same column to a non-nullable decimal.
        /// </summary>
        [Column("PRECO_MINIMO_COMERCIALIZACAO")]
        public decimal? PrecoMinimoComercializacao { get; set; }

        [MaxLength(20)]
        [Column("CODIGO_GSA")]
        public string CodigoGsa { get; set; }

        [Column("PRECO_DEFICIENTE")]
        public double? PrecoDeficiente { get; set; }

        [Column("PESO_LIQUIDO")]
        public int? PesoLiquido { get; set; }

        [Column("PESO_BRUTO")]
        public int? PesoBruto { get; set; }

        [MaxLength(9)]
        [Column("CMKG")]
        public string Cmkg { get; set; }

        [MaxLength(4)]
        [Column("DIST_EIXO")]
        public string DistEixo { get; set; }

        [Column("COND_VIN")]
        public char? CondVin { get; set; }

        [MaxLength(4)]
        [Column("CM3")]
        public string Cm3 { get; set; }

        [MaxLength(15)]
        [Column("MODELO_MONTADORA")]
        public string ModeloMontadora { get; set; }

        [MaxLength(10)]
        [Column("CODIGO_FINAME")]
        public string CodigoFiname { get; set; }

        [MaxLength(15)]
        [Column("VERSAO_MONTADORA")]
        public string VersaoMontadora { get; set; }

        [Column("PER_PRECO_MINIMO")]
        public double? PerPrecoMinimo { get; set; }

        /// <summary>
        /// DtaVigenciaPrecos has no validation attribute, so any DateTime or null is accepted.
        /// </summary>
        [Column("DTA_VIGENCIA_PRECOS")]
        public DateTime? DtaVigenciaPrecos { get; set; }

        [MaxLength(150)]
        [Column("MODELO_RENNOTIA")]
        public string ModeloRennotia { get; set; }

        [MaxLength(30)]
        [Column("CODIGO_MODELO_MYHONDA")]
        public string CodigoModeloMyhonda { get; set; }

        [MaxLength(30)]
        [Column("CODIGO_VERSAO_MYHONDA")]
        public string CodigoVersaoMyhonda { get; set; }

        [Column("ID_ICARROS")]
        public int? IdIcarros { get; set; }

        [MaxLength(20)]
        [Column("ID_PRODUTO_LANRERIA")]
        public string IdProdutoLanreria { get; set; }

        [MaxLength(3)]
        [Column("MODELO_SEMI_CLARO")]
        public string ModeloSemiClaro { get; set; }

        [Column("ID_TIPO_VEICULO_DRARORO")]
        public long? IdTipoVeiculoDraroro { get; set; }

        [MaxLength(10)]
        [Column("COD_FIPE")]
        public string CodFipe { get; set; }

        [MaxLength(3)]
        [Column("COD_MODELO_DRABETIX")]
        public string CodModeloDrabetix { get; set; }

        [MaxLength(2)]
        [Column("COD_MOTOR")]
        public string CodMotor { get; set; }

        [MaxLength(40)]
        [Column("DES_MOTOR")]
        public string DesMotor { get; set; }

        [Column("COMBUSTIVEL")]
        public int? Combustivel { get; set; }

        [MaxLength(21)]
        [Column("MODELO_KATASHIKI")]
        public string ModeloKatashiki { get; set; }

        [MaxLength(20)]
        [Column("MODELO_SUFIXO")]
        public string ModeloSufixo { get; set; }

        [MaxLength(2)]
        [Column("SERIE_CODE")]
        public string SerieCode { get; set; }

        [MaxLength(255)]
        [Column("SERIE_NAME")]
        public string SerieName { get; set; }

        [Column("LINE_CODE")]
        public long? LineCode { get; set; }

        [MaxLength(40)]
        [Column("LINE_NAME")]
        public string LineName { get; set; }

        [MaxLength(20)]
        [Column("LEGACY_COMMERCIAL_SUFFIX")]
        public string LegacyCommercialSuffix { get; set; }

        [MaxLength(40)]
        [Column("ALIAS")]
        public string Alias { get; set; }

        /// <summary>
        /// BuildYear and ModelYear are nullable ints with no Range, so this model checks no year
        /// bounds.
        /// </summary>
        [Column("BUILD_YEAR")]
        public int? BuildYear { get; set; }

        [Column("MODEL_YEAR")]
        public int? ModelYear { get; set; }

        [MaxLength(3)]
        [Column("VEHICLE_TYPE")]
        public string VehicleType { get; set; }

        [Column("DOORS_NUMBER")]
        public int? DoorsNumber { get; set; }

        [Column("CYLINDERS")]
        public int? Cylinders { get; set; }

        [Column("PASSENGERS_NUMBER")]
        public int? PassengersNumber { get; set; }

        [Column("CNPJ_BILLING")]
        public long? CnpjBilling { get; set; }

        [Column("IPI_RATE")]
        public double? IpiRate { get; set; }

        [Column("POWER")]
        public long? Power { get; set; }

        [Column("ENGINE_DISPLACEMENT")]
        public long? EngineDisplacement { get; set; }

        [Column("ORIGIN")]
        public int? Origin { get; set; }

        [Column("FIRST_REVIEW_TERM")]
        public int? FirstReviewTerm { get; set; }

        /// <summary>
        /// The column names are kept exactly as written, so FIRSTREVIEWKM has no underscore while
        /// FIRST_REVIEW_TERM does. A mapper that matches by column name needs these exact
        /// spellings.
        /// </summary>
        [Column("FIRSTREVIEWKM")]
        public int? Firstreviewkm { get; set; }

        [MaxLength(40)]
        [Column("MODELO_SELROZO")]
        public string ModeloSelrozo { get; set; }

        [Column("INATIVO_VENDAS_SELROZO")]
        public char? InativoVendasSelrozo { get; set; }

        [Column("CHECKLISTID")]
        public int? Checklistid { get; set; }

        [MaxLength(30)]
        [Column("MODELO_PSA")]
        public string ModeloPsa { get; set; }

        /// <summary>
        /// The Scania and Drabetix rim fields below carry no MaxLength, so their length is not
        /// checked here and any limit is left to the storage layer.
        /// </summary>
        [Column("DES_MARCA_SCANIA")]
        public string DesMarcaScania { get; set; }

        [Column("MOD_RESUMIDO_SCANIA")]
        public string ModResumidoScania { get; set; }

        [Column("POT_SCANIA")]
        public string PotScania { get; set; }

        [Column("TRACAO_SCANIA")]
        public string TracaoScania { get; set; }

        [Column("DES_CHASSI_SCANIA")]
        public string DesChassiScania { get; set; }

        [Column("CLAS_MODELO_SCANIA")]
        public string ClasModeloScania { get; set; }

        [Column("CD_FIPE_RIM_DRABETIX")]
        public string CdFipeRimDrabetix { get; set; }

        [Column("ANO_MODELO_RIM_DRABETIX")]
        public string AnoModeloRimDrabetix { get; set; }

        /// <summary>
        /// PrecoMedioRimDrabetix is the only rim field typed as decimal?; the rest of this group
        /// are strings.
        /// </summary>
        [Column("PRECO_MEDIO_RIM_DRABETIX")]
        public decimal? PrecoMedioRimDrabetix { get; set; }

        /// <summary>
        /// The constructor is empty, so a new instance starts with every string and nullable
        /// property null and every non-nullable value at 0. Serializers and binders that need a
        /// public parameterless constructor can use it.
        /// </summary>
        public SalvarVeiModeloRequestModel()
        { }
    }
    
    /// <summary>
    /// Adds no properties, so a delete request carries only what VeiModeloBaseModel declares and is
    /// validated only by that class's attributes.
    /// </summary>
    public class ExcluirModeloRequestModel : VeiModeloBaseModel
    {
        public ExcluirModeloRequestModel()
        { }
    }

    /// <summary>
    /// Adds one price to the base model's members. Because the property is a non-nullable decimal,
    /// an unset price is 0 rather than null, and no attribute rejects 0.
    /// </summary>
    public class AtualizaPrecoMinimoRequestModel : VeiModeloBaseModel
    {
        [Column("PRECO_MINIMO_COMERCIALIZACAO")]
        public decimal PrecoMinimoComercializacao { get; set; }

        public AtualizaPrecoMinimoRequestModel()
        { }
    }
    /// <summary>
    /// Empresa and Revenda are Required ints, a check that cannot fail because an unset value is 0.
    /// Familia here is an unconstrained string, unlike the int Familia in the save model.
    /// </summary>
    public class ObterFamiliaMarcaWebMotorsRequestModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public string Familia { get; set; }

        public ObterFamiliaMarcaWebMotorsRequestModel() { }
    }

    /// <summary>
    /// Maps the NOME_MARCA, MARCA_WEBMOTORS and MARCA columns. Required on the int MarcaWebMotors
    /// cannot fail, for the same reason as on the request ints.
    /// </summary>
    public class ObterFamiliaMarcaWebMotorsResponseModel
    {
        [Column("NOME_MARCA")]
        public string NomeMarca { get; set; }

        [Required]
        [Column("MARCA_WEBMOTORS")]
        public int MarcaWebMotors { get; set; }

        [Column("MARCA")]
        public string Marca { get; set; }

        public ObterFamiliaMarcaWebMotorsResponseModel() { }
    }

    /// <summary>
    /// Flags for setting up the model maintenance screen. None is initialized in the constructor,
    /// so every flag, including each FuncaoNNN one, reads as false unless the producer sets it.
    /// </summary>
    public class InicializaTelaManutencaoModeloResponse
    {
        public bool HabilitaSimova { get; set; }
        public bool HabilitaSelrozo { get; set; }
        public bool HabilitaSelrozoFichaEvtanix { get; set; }
        public bool HabilitaMits { get; set; }
        public bool HabilitaGM { get; set; }
        public bool HabilitaRENNOTIA { get; set; }
        public bool HabilitaMyLorneren { get; set; }
        public bool HabilitaLorneren { get; set; }
        public bool HabilitaScania { get; set; }
        public bool HabilitaVW { get; set; }
        public bool HabilitaCRMFCA { get; set; }
        public bool HabilitaRenault { get; set; }
        public bool HabilitaColunaEdicao { get; set; }
        public bool HabilitaDrabetix { get; set; }
        public bool HabilitaCampoMolicar { get; set; }
        public bool HabilitaBotaoPeriodicos { get; set; }
        public bool HabilitaIndiana { get; set; }
        public bool Funcao163 { get; set; }
        public bool Funcao550 { get; set; }
        public bool Funcao758 { get; set; }
        public bool Funcao759 { get; set; }
        public bool Funcao760 { get; set; }
        public bool Funcao764 { get; set; }
        public bool Funcao761 { get; set; }
        public bool Funcao762 { get; set; }
        public bool Funcao763 { get; set; }

        public InicializaTelaManutencaoModeloResponse()
        {
            
        }
    
    }

    /// <summary>
    /// AnoFabricacao and AnoModelo are non-nullable ints, so an unset year reads as 0. Combustivel
    /// is a string here, while the save model holds COMBUSTIVEL as int? and DadosPreAvaliacao uses
    /// char?.
    /// </summary>
    public class DetalhesFichaEvtanixDrabetixPorModeloModel
    {
        public string CodModeloDrabetix { get; set; }
        public string Combustivel { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string CodMotor { get; set; }
        public string DesMotor { get; set; }
    }

    /// <summary>
    /// Groups the per-model details with the SemiClaro and colour lists. None of the three
    /// properties is initialized, so each stays null until assigned, and iterating a list left
    /// unassigned throws NullReferenceException.
    /// </summary>
    public class FichaEvtanixDrabetixModel
    {
        public DetalhesFichaEvtanixDrabetixPorModeloModel DetalhesFichaEvtanixDrabetix { get; set; }
        public List<VeiModeloSemiClaroBaseModel> ListaSemiClaro { get; set; }
        public List<VeiCorFichaEvtanixDrabetixModel> ListaCores { get; set; }
    }

    /// <summary>
    /// IdTipoVeiculo and IdMontadora are nullable and stay null when no id is present. Empresa is a
    /// non-nullable int that defaults to 0.
    /// </summary>
    public class VeiModeloTipoVeiculoModel
    {
        public int Empresa { get; set; }
        public string Modelo { get; set; }
        public string DescricaoModelo { get; set; }
        public int? IdTipoVeiculo { get; set; }
        public int? IdMontadora { get; set; }
    }

    /// <summary>
    /// Adds company, brand and family filters to the members of BuscaSelRegistro. Only Empresa is
    /// Required, and as a non-nullable int that check always passes; Marca and Familia may be null.
    /// </summary>
    public class SelRegistroModeloFamiliaMarcaModel : BuscaSelRegistro
    {
        [Required]
        public int Empresa { get; set; }
        public string Marca { get; set; }
        public string Familia { get; set; }

    }

    /// <summary>
    /// Range alone bounds Empresa to 0..999999 and Revenda to 0..99. With no Required, an unset 0
    /// passes, while 1000000 or 100 fail with the digit-count message.
    /// </summary>
    public class VeiModeloSelRegistroModel:BuscaSelRegistro
    {
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
    }

    /// <summary>
    /// All four fields are Required and bounded. Marca allows up to 4 characters and DesFamilia up
    /// to 30, and both reject null or empty text. Familia must be within 0..999.
    /// </summary>
    public class VeiModeloPesquisaChassi 
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Familia { get; set; }
        [Required]
        [MaxLength(4)]
        public string Marca { get; set; }
        [Required]
        [MaxLength(30)]
        public string DesFamilia { get; set; }
    }

    /// <summary>
    /// Applies the same two string limits as VeiModeloPesquisaChassi, DesFamilia up to 30
    /// characters and Marca up to 4, without the company or family number.
    /// </summary>
    public class ModelVeiFamiliaVerifica 
    {
        [Required]
        [MaxLength(30)]
        public string DesFamilia { get; set; }
        [Required]
        [MaxLength(4)]
        public string Marca { get; set; }
    }

    /// <summary>
    /// The ModeloServico, Familia and Formula limits match those in SalvarVeiModeloRequestModel, so
    /// a key that passes here also fits the save model's lengths and range.
    /// </summary>
    public class RetornaModeloPorModelo
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [MaxLength(7)]
        public string ModeloServico { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int Familia { get; set; }
        [Required]
        [MaxLength(10)]
        public string Formula { get; set; }
    }

    /// <summary>
    /// Marcas is a single unconstrained string, and MultiplaEscolha is a bool that defaults to
    /// false. Empresa is limited only by Range, so an unset 0 passes.
    /// </summary>
    public class VeiModeloSelRegistroPorMarca : BuscaSelRegistro
    {
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        public string Marcas { get; set; }      
        public bool MultiplaEscolha { get; set; }

    }


    /// <summary>
    /// Interesse and Contato use Range(0, 9999999999). That bound exceeds int, so C# picks the
    /// double overload of Range and compares each Int64 as a double, which rejects 10000000000 and
    /// negative values.
    /// </summary>
    public class DadosPreAvaliacao
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public Int64 Interesse { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public Int64 Contato { get; set; }
        [Required]
        [MaxLength(20)]
        public string Modelo { get; set; }
        /// <summary>
        /// Cliente and Ano are nullable ints with no bounds, so null and any int value pass.
        /// </summary>
        public int? Cliente { get; set; }
        public int? Ano { get; set; }
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        public int PossibilidadeFechar { get; set; }
        /// <summary>
        /// Combustivel is an optional char?. PretendidoNu below is a non-nullable char, so its
        /// Required check cannot fail, and an unset value is '\0'.
        /// </summary>
        public char? Combustivel { get; set; }
        [Required]
        public char PretendidoNu { get; set; }
        /// <summary>
        /// DesModelo, Marca and DesFamilia are limited in length but not Required, so null passes.
        /// The Marca and DesFamilia limits of 4 and 30 match VeiModeloPesquisaChassi.
        /// </summary>
        [MaxLength(100)]
        public string DesModelo { get; set; }
        [MaxLength(4)]
        public string Marca { get; set; }
        [MaxLength(30)]
        public string DesFamilia { get; set; }
    }
}
