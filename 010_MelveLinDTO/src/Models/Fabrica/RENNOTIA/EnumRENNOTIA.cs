/*
 * Defines fixed option sets for records exchanged as JSON. Most of them are typed to a Json.NET
 * StringEnumConverter, so each value travels as the text in its EnumMember attribute instead of
 * its number. Member names drop accented letters while those attribute values keep them, so the
 * other side sees the attribute text, not the C# name. Every converted set starts at 1, leaving 0
 * unnamed. Canonico, SituacaoLead and the report and message sets carry no converter, so they
 * serialize as plain numbers unless the serializer settings add one.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// With the converter on the type, every property of this type is written as a string wherever
    /// Json.NET serializes it, with no per-property attribute. Members after the first take the
    /// next integer, so Concessionria is 2.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BusinessTypeCode
    {
        /// <summary>
        /// StringEnumConverter uses this Value both when writing and when reading, so incoming JSON
        /// must carry the text given here. Renaming the C# member leaves the wire text unchanged,
        /// but editing the Value breaks compatibility with stored or received JSON.
        /// </summary>
        [EnumMember(Value = "Cliente")]
        Cliente = 1,

        [EnumMember(Value = "Concessionária")]
        Concessionria
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum CustomerTypeCodeAccount
    {
        [EnumMember(Value = "Concorrente")]
        Concorrente = 1,

        [EnumMember(Value = "Consultor")]
        Consultor,

        [EnumMember(Value = "Cliente")]
        Cliente,

        [EnumMember(Value = "Investidor")]
        Investidor,

        [EnumMember(Value = "Parceiro")]
        Parceiro,

        [EnumMember(Value = "Influenciador")]
        Influenciador,

        [EnumMember(Value = "Imprensa")]
        Imprensa,

        [EnumMember(Value = "ColaboradorPotencial")]
        ColaboradorPotencial,

        [EnumMember(Value = "Revendedor")]
        Revendedor,

        [EnumMember(Value = "Fornecedor1")]
        Fornecedor1,

        [EnumMember(Value = "Fornecedor2")]
        Fornecedor2,

        [EnumMember(Value = "Outros")]
        Outros,

        [EnumMember(Value = "Seguradora")]
        Seguradora
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum CustomerTypeCodeContact
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum CustomerSizeCodeAccount
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum CustomerSizeCodeContact
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SmtOpTipo
    {
        [EnumMember(Value = "Pessoa_Física")]
        Fsica = 1,

        [EnumMember(Value = "Pessoa_Jurídica")]
        Jurdica
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address1AddressTypeCodeAccount
    {
        [EnumMember(Value = "Fatura")]
        Fatura = 1,

        [EnumMember(Value = "Remessa")]
        Remessa,

        [EnumMember(Value = "Primário")]
        Primrio,

        [EnumMember(Value = "Outro")]
        Outro
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address1AddressTypeCodeContact
    {
        [EnumMember(Value = "Fatura")]
        Fatura = 1,

        [EnumMember(Value = "Remessa")]
        Remessa,

        [EnumMember(Value = "Primário")]
        Primrio,

        [EnumMember(Value = "Outro")]
        Outro
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address1FreightTermsCodeAccount
    {
        [EnumMember(Value = "FOB")]
        FOB = 1,

        [EnumMember(Value = "Frete_Gratuito")]
        FreteGratuito
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address1FreightTermsCodeContact
    {
        [EnumMember(Value = "FOB")]
        FOB = 1,

        [EnumMember(Value = "Frete_Gratuito")]
        FreteGratuito
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address1ShippingMethodCodeAccount
    {
        [EnumMember(Value = "DHL")]
        DHL = 1,

        [EnumMember(Value = "FedEx")]
        FedEx,

        [EnumMember(Value = "UPS")]
        UPS,

        [EnumMember(Value = "Correio_Comum")]
        CorreioComum,

        [EnumMember(Value = "Cliente_Retira_no_Local")]
        ClienteRetiranoLocal,

        [EnumMember(Value = "Transportadora")]
        Transportadora,

        [EnumMember(Value = "SEDEX")]
        SEDEX
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address1ShippingMethodCodeContact
    {
        [EnumMember(Value = "FOB")]
        FOB = 1,

        [EnumMember(Value = "Frete_Gratuito")]
        FreteGratuito
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address2AddressTypeCodeAccount
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address2AddressTypeCodeContact
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address2FreightTermsCodeAccount
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address2FreightTermsCodeContact
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address2ShippingMethodCodeAccount
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address2ShippingMethodCodeContact
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address3AddressTypeCode
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address3FreightTermsCode
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum Address3ShippingMethodCode
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum LeadSourceCodeContact
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum TerritoryCodeAccount
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum TerritoryCodeContact
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ShippingMethodCode
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PaymentTermsCodeContact
    {
        [EnumMember(Value = "Vencimento_em_30_dias")]
        Vencimentoem30dias = 1,

        [EnumMember(Value = "Vencimento_em_45_dias")]
        Vencimentoem45dias,

        [EnumMember(Value = "Vencimento_em_60_dias")]
        Vencimentoem60dias,

        [EnumMember(Value = "À_Vista")]
        Vista
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum AtpOpCargo
    {
        [EnumMember(Value = "Cliente")]
        Cliente = 1,

        [EnumMember(Value = "Concessionário")]
        Concessionrio,

        [EnumMember(Value = "Gerente")]
        Gerente,

        [EnumMember(Value = "Consultor")]
        Consultor,

        [EnumMember(Value = "Vendedor")]
        Vendedor,

        [EnumMember(Value = "Financeiro")]
        Financeiro,

        [EnumMember(Value = "Operacional")]
        Operacional,

        [EnumMember(Value = "Vendedor_Veículos")]
        VendedorVeculos,

        [EnumMember(Value = "Gerente_de_Vendas")]
        GerentedeVendas,

        [EnumMember(Value = "Consultor_Externo")]
        ConsultorExterno,

        [EnumMember(Value = "Gerente_Geral")]
        GerenteGeral,

        [EnumMember(Value = "Gerente_Serviço_Oficina")]
        GerenteServioOficina,

        [EnumMember(Value = "Gerente_Pós_Venda")]
        GerentePsVenda,

        [EnumMember(Value = "Vendedor_Telepeças")]
        VendedorTelepeas,

        [EnumMember(Value = "Gerente_Regional")]
        GerenteRegional,

        [EnumMember(Value = "Gerente_Peças")]
        GerentePeas,

        [EnumMember(Value = "Consultor_Pós_Venda")]
        ConsultorPsVenda
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum GenderCode
    {
        [EnumMember(Value = "Masculino")]
        Masculino = 1,

        [EnumMember(Value = "Feminino")]
        Feminino
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SoccerTeamId
    {
        [EnumMember(Value = "Atlético_Paranaense")]
        AtlticoParanaense = 1,

        [EnumMember(Value = "Atlético_MG")]
        AtlticoMG,

        [EnumMember(Value = "Bahia")]
        Bahia,

        [EnumMember(Value = "Botafogo")]
        Botafogo,

        [EnumMember(Value = "Chapecoense")]
        Chapecoense,

        [EnumMember(Value = "Corinthians")]
        Corinthians,

        [EnumMember(Value = "Coritiba")]
        Coritiba,

        [EnumMember(Value = "Cruzeiro")]
        Cruzeiro,

        [EnumMember(Value = "Figueirense")]
        Figueirense,

        [EnumMember(Value = "Flamengo")]
        Flamengo,

        [EnumMember(Value = "Fluminense")]
        Fluminense,

        [EnumMember(Value = "Grêmio")]
        Grmio,

        [EnumMember(Value = "Internacional")]
        Internacional,

        [EnumMember(Value = "Joinville")]
        Joinville,

        [EnumMember(Value = "Palmeiras")]
        Palmeiras,

        [EnumMember(Value = "Ponte_Preta")]
        PontePreta,

        [EnumMember(Value = "Santos")]
        Santos,

        [EnumMember(Value = "São_Paulo")]
        SoPaulo,

        [EnumMember(Value = "Sport_Recife")]
        SportRecife,

        [EnumMember(Value = "Vasco_da_Evtanix")]
        VascodaEvtanix
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum FamilyStatusCode
    {
        [EnumMember(Value = "Solteiro")]
        Solteiro = 1,

        [EnumMember(Value = "Casado")]
        Casado,

        [EnumMember(Value = "Divorciado")]
        Divorciado,

        [EnumMember(Value = "Viúvo")]
        Vivo
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum HasChildrenCode
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum StatusCode
    {
        [EnumMember(Value = "Ativo")]
        Ativo = 1,

        [EnumMember(Value = "Inativo")]
        Inativo = 2
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum StateCode
    {
        [EnumMember(Value = "Ativo")]
        Ativo = 1,

        [EnumMember(Value = "Inativo")]
        Inativo = 2
    }

    /// <summary>
    /// Having no converter, this set serializes as a number. Its only member is 0, the same value
    /// an unset field holds, so OrdemServico cannot be told apart from a missing value.
    /// </summary>
    public enum Canonico
    {
        OrdemServico = 0,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ServiceResponseCode
    {
        [EnumMember(Value = "OK")]
        OK = 1,

        [EnumMember(Value = "Error")]
        Error = 2,

        [EnumMember(Value = "RecordNotRetrieved")]
        RecordNotRetrieved = 3,

        [EnumMember(Value = "UpdateError")]
        UpdateError = 4,

        [EnumMember(Value = "RecordAlreadyExists")]
        RecordAlreadyExists = 5,

        [EnumMember(Value = "DeleteError")]
        DeleteError = 6,

        [EnumMember(Value = "UndefinedIdError")]
        UndefinedIdError = 7,

        [EnumMember(Value = "ServiceStatusError")]
        ServiceStatusError = 8,

        [EnumMember(Value = "CreateError")]
        CreateError = 9,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DecisionInfluenceTag
    {
        [EnumMember(Value = "Tomador_de_decisão")]
        Tomadordedeciso = 1,

        [EnumMember(Value = "Influenciador")]
        Influenciador,

        [EnumMember(Value = "Bloqueador")]
        Bloqueador,

        [EnumMember(Value = "Desconhecido")]
        Desconhecido
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum UserPreferredLcid
    {
        [EnumMember(Value = "Árabe")]
        Rabe = 1,

        [EnumMember(Value = "Búlgaro_Bulgária")]
        BlgaroBulgria,

        [EnumMember(Value = "Catalão_Catalão")]
        CataloCatalo,

        [EnumMember(Value = "Chinês_Tradicional")]
        ChinsTradicional,

        [EnumMember(Value = "Tcheco_República_Tcheca")]
        TchecoRepblicaTcheca,

        [EnumMember(Value = "Dinamarquês_Dinamarca")]
        DinamarqusDinamarca,

        [EnumMember(Value = "Alemão_Alemanha")]
        AlemoAlemanha,

        [EnumMember(Value = "Grego_Grécia")]
        GregoGrcia,

        [EnumMember(Value = "Inglês")]
        Ingls,

        [EnumMember(Value = "Finlandês_Finlândia")]
        FinlandsFinlndia,

        [EnumMember(Value = "Francês_França")]
        FrancsFrana,

        [EnumMember(Value = "Hebraico")]
        Hebraico,

        [EnumMember(Value = "Húngaro_Hungria")]
        HngaroHungria,

        [EnumMember(Value = "Italiano_Itália")]
        ItalianoItlia,

        [EnumMember(Value = "Japonês_Japão")]
        JaponsJapo,

        [EnumMember(Value = "Coreano_Coreia_do_Sul")]
        CoreanoCoreiadoSul,

        [EnumMember(Value = "Holandês_Países_Baixos")]
        HolandsPasesBaixos,

        [EnumMember(Value = "Norueguês_Bokmål_Noruega")]
        NoruegusBokmlNoruega,

        [EnumMember(Value = "Polonês_Polônia")]
        PolonsPolnia,

        [EnumMember(Value = "Português_Brasil")]
        PortugusBrasil,

        [EnumMember(Value = "Romeno_Romênia")]
        RomenoRomnia,

        [EnumMember(Value = "Russo_Rússia")]
        RussoRssia,

        [EnumMember(Value = "Croata_Croácia")]
        CroataCrocia,

        [EnumMember(Value = "Eslovaco_Eslováquia")]
        EslovacoEslovquia,

        [EnumMember(Value = "Sueco_Suécia")]
        SuecoSucia,

        [EnumMember(Value = "Tailandês_Tailândia")]
        TailandsTailndia,

        [EnumMember(Value = "Turco_Turquia")]
        TurcoTurquia,

        [EnumMember(Value = "Indonésio_Indonésia")]
        IndonsioIndonsia,

        [EnumMember(Value = "Ucraniano_Ucrânia")]
        UcranianoUcrnia,

        [EnumMember(Value = "Esloveno_Eslovênia")]
        EslovenoEslovnia,

        [EnumMember(Value = "Estoniano_Estônia")]
        EstonianoEstnia,

        [EnumMember(Value = "Letão_Letônia")]
        LetoLetnia,

        [EnumMember(Value = "Lituano_Lituânia")]
        LituanoLitunia,

        [EnumMember(Value = "Vietnamita_Vietnã")]
        VietnamitaVietn,

        [EnumMember(Value = "Basco_Basco")]
        BascoBasco,

        [EnumMember(Value = "Híndi_Índia")]
        Hndindia,

        [EnumMember(Value = "Malaio_Malásia")]
        MalaioMalsia,

        [EnumMember(Value = "Cazaque_Cazaquistão")]
        CazaqueCazaquisto,

        [EnumMember(Value = "Galego_Espanha")]
        GalegoEspanha,

        [EnumMember(Value = "Chinês_China")]
        ChinsChina,

        [EnumMember(Value = "Português_Portugal")]
        PortugusPortugal,

        [EnumMember(Value = "Sérvio_Latino_Sérvia")]
        SrvioLatinoSrvia,

        [EnumMember(Value = "Chinês_RAE_de_Hong_Kong")]
        ChinsRAEdeHongKong,

        [EnumMember(Value = "Espanhol_Tradicional_Espanha")]
        EspanholTradicionalEspanha,

        [EnumMember(Value = "Sérvio_Cirílico_Sérvia")]
        SrvioCirlicoSrvia
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum EducationCode
    {
        [EnumMember(Value = "Valor_Padrão")]
        ValorPadro = 1,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum HobbyId
    {
        [EnumMember(Value = "Tocar_instrumento_musical")]
        Tocarinstrumentomusical = 1,

        [EnumMember(Value = "Correr")]
        Correr,

        [EnumMember(Value = "Meditar")]
        Meditar,

        [EnumMember(Value = "Cozinhar")]
        Cozinhar,

        [EnumMember(Value = "Praticar_artes_marciais")]
        Praticarartesmarciais,

        [EnumMember(Value = "Colecionar_algo")]
        Colecionaralgo,

        [EnumMember(Value = "Dançar")]
        Danar,

        [EnumMember(Value = "Escalada")]
        Escalada,

        [EnumMember(Value = "Praticar_esporte")]
        Praticaresporte,

        [EnumMember(Value = "Jardinagem")]
        Jardinagem,

        [EnumMember(Value = "Voluntariado")]
        Voluntariado,

        [EnumMember(Value = "Pescaria")]
        Pescaria,

        [EnumMember(Value = "Viajar")]
        Viajar,

        [EnumMember(Value = "Ler")]
        Ler
    }
    
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PreferredContactMethodCodeAccount
    {
        [EnumMember(Value = "Qualquer_uma")]
        Qualqueruma = 1,

        [EnumMember(Value = "Email")]
        Email,

        [EnumMember(Value = "Telefone")]
        Telefone,

        [EnumMember(Value = "Fax")]
        Fax,

        [EnumMember(Value = "Correio")]
        Correio
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PreferredContactMethodCodeContact
    {
        [EnumMember(Value = "Qualquer_uma")]
        Qualqueruma = 1,

        [EnumMember(Value = "Email")]
        Email,

        [EnumMember(Value = "Telefone")]
        Telefone,

        [EnumMember(Value = "Fax")]
        Fax,

        [EnumMember(Value = "Correio")]
        Correio
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PreferredAppointmentDayCodeContact
    {
        [EnumMember(Value = "Domingo")]
        Domingo = 1,

        [EnumMember(Value = "Segunda_feira")]
        Segundafeira,

        [EnumMember(Value = "Terça_feira")]
        Terafeira,

        [EnumMember(Value = "Quarta_feira")]
        Quartafeira,

        [EnumMember(Value = "Quinta_feira")]
        Quintafeira,

        [EnumMember(Value = "Sexta_feira")]
        Sextafeira,

        [EnumMember(Value = "Sábado")]
        Sbado
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum PreferredAppointmentTimeCodeContact
    {
        [EnumMember(Value = "Manhã")]
        Manh = 1,

        [EnumMember(Value = "Tarde")]
        Tarde,

        [EnumMember(Value = "Noite")]
        Noite
    }

    /// <summary>
    /// Each value is a character code held in the default int underlying type: 'A' is 65, 'M' 77,
    /// 'V' 86 and 'E' 69, so (char)SituacaoLead.Aberto gives back 'A' as a one-letter code. The
    /// byte cast on Aberto and the plain char constants on the others both yield such integers.
    /// With no converter, JSON carries these numbers, not the letters.
    /// </summary>
    public enum SituacaoLead
    {
        Aberto = (byte)'A',
        EmAndamento = 'M',
        AtribuidoVendedor = 'V',
        EncerradoSemEnviar = 'E'
    }

    /// <summary>
    /// No explicit values are given, so Resumo is 0 and Analitico 1, and a field left unset reads
    /// as Resumo.
    /// </summary>
    public enum EnumTipoRelatorio
    {
        Resumo,
        Analitico
    }

    /// <summary>
    /// The six kinds run 0 to 5, so Gravacao is the value any unset field holds.
    /// </summary>
    public enum MensagemTipo
    {
        Gravacao,
        Mensagem,
        Retorno,
        Envio,
        Recebimento,
        PossivelSolucao
    }

    /// <summary>
    /// Out and In are separate values, 4 and 5, not aliases of Saida 2 and Entrada 1, so a check
    /// for Saida does not match Out.
    /// </summary>
    public enum MensagemDirecao
    {
        Controle,
        Entrada,
        Saida,
        Solicitacao,
        Out,
        In
    }

    /// <summary>
    /// Numbered 0 to 6 in listing order, so Criado is the default an unset field holds. Inserting a
    /// status before Recebimento renumbers the ones after it.
    /// </summary>
    public enum MensagemStatus
    {
        Criado,
        Entregando,
        Entregue,
        Erro,
        TentativaEntrega,
        Solicitacao,
        Recebimento
    }
}
