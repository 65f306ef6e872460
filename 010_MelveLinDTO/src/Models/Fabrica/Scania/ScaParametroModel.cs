/*
 * Holds one record of integration settings as a flat set of settable properties, each mapped by
 * ColumnAttribute to a database column name and limited by DataAnnotations validators. There is no
 * logic here: values are assigned by whatever loads or binds the object, and the limits are
 * checked only when a caller runs validation. For Validator.TryValidateObject, that means passing
 * validateAllProperties as true, since otherwise only Required is checked. The properties are
 * grouped by region, one region per integration. Many groups combine an S/N usage flag, an H/P
 * active-environment flag, production and homologation (Prod/Homo) link pairs, credentials and
 * directories.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    /// <summary>
    /// Declares no constructor or methods, so each property starts at its type default (null, 0,
    /// '\0' or DateTime.MinValue) until assigned; inherited members come from
    /// ScaParametroBaseModel.
    /// </summary>
    public class ScaParametroModel : ScaParametroBaseModel
    {
        #region DN
        /// <summary>
        /// StringLength checks only the upper bound, so null and empty pass. A 21-character value
        /// fails with "O campo NumeroDn não pode exceder 20 caracteres.", because {0} takes the
        /// display name (the property name when no Display attribute is present) and {1} takes the
        /// maximum.
        /// </summary>
        [Column("NUMERO_DN")]
        [StringLength(20, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NumeroDn { get; set; }
        #endregion

        #region DECISÃO DRIVER

        /// <summary>
        /// RegularExpressionAttribute turns the char into a one-character string and requires the
        /// whole string to match, so only 'S' or 'N' pass; lowercase 's' fails. An unassigned char
        /// holds '\0', which does not match, so the flag must be set explicitly before validation
        /// succeeds. The other [SN] flags below behave the same way.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        [Required(ErrorMessage = "A Utiliza Integração DD é obrigatória. ")]
        [Column("UTILIZA_INTEGRACAO_DD")]
        public char UtilizaIntegracaoDd { get; set; }

        /// <summary>
        /// Capped at 36 characters; only the length is validated, not the content.
        /// </summary>
        [Column("ORGANIZACAO_ID_DD")]
        [StringLength(36, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? OrganizacaoIdDd { get; set; }

        /// <summary>
        /// Allows up to 500 characters, the widest string limit in the model; no URL format is
        /// enforced.
        /// </summary>
        [Column("URL_TOKEN_DD")]
        [StringLength(500, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? UrlTokenDd { get; set; }

        /// <summary>
        /// Validated independently of SenhaTokenDd, so one of the pair may be filled while the
        /// other stays null.
        /// </summary>
        [Column("USUARIO_TOKEN_DD")]
        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? UsuarioTokenDd { get; set; }

        /// <summary>
        /// Capped at 36 characters; the model applies no masking or transformation to the value it
        /// holds.
        /// </summary>
        [Column("SENHA_TOKEN_DD")]
        [StringLength(36, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? SenhaTokenDd { get; set; }

        /// <summary>
        /// Length is capped at 100; the content itself is not checked.
        /// </summary>
        [Column("CERTIFICADO_DD")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CertificadoDd { get; set; }

        /// <summary>
        /// Up to 100 characters of free text; nothing here checks that it is a reachable address.
        /// </summary>
        [Column("LINK_KAFKA_DD")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? LinkKafkaDd { get; set; }

        /// <summary>
        /// Same 100-character cap as the link above, and validated separately from it.
        /// </summary>
        [Column("URL_API_DD")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? UrlApiDd { get; set; }

        /// <summary>
        /// Range is inclusive at both ends, so 0 and 99 pass while -1 and 100 fail. As a
        /// non-nullable int it always has a value, and an unassigned property holds 0, which lies
        /// inside the range and passes.
        /// </summary>
        [Required(ErrorMessage = "O Número de Vezes Reprocesso Entrada DD é obrigatório. ")]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("NVEZES_REPROCESSO_ENTRADA_DD")]
        public int NvezesReprocessoEntradaDd { get; set; }

        /// <summary>
        /// Same bounds as the input counter; the two counters are validated independently, so
        /// neither limits the other.
        /// </summary>
        [Required(ErrorMessage = "O Número de Vezes Reprocesso Saída DD é obrigatório. ")]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("NVEZES_REPROCESSO_SAIDA_DD")]
        public int NvezesReprocessoSaidaDd { get; set; }

        /// <summary>
        /// Accepts 0 through 99999 inclusive; the model fixes no unit, and 0 is an accepted value.
        /// </summary>
        [Required(ErrorMessage = "A Frequência Leitura Kafka DD é obrigatória. ")]
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("FREQUENCIA_LEITURA_KAFKA_DD")]
        public int FrequenciaLeituraKafkaDd { get; set; }

        /// <summary>
        /// Like the read frequency, 0 passes validation and is also the value of an unassigned
        /// property.
        /// </summary>
        [Required(ErrorMessage = "A Frequência Envio DD é obrigatória. ")]
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("FREQUENCIA_ENVIO_DD")]
        public int FrequenciaEnvioDd { get; set; }

        /// <summary>
        /// The Column attribute, not the property name, fixes the mapped column, so renaming the
        /// property leaves the column name INTERVALO_REPROCESSO_ENTRAD_DD unchanged.
        /// </summary>
        [Required(ErrorMessage = "O Intervalo Reprocesso Entrada DD é obrigatório. ")]
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("INTERVALO_REPROCESSO_ENTRAD_DD")]
        public int IntervaloReprocessoEntradDd { get; set; }

        /// <summary>
        /// Inclusive 0 to 99999; an unset value of 0 passes.
        /// </summary>
        [Required(ErrorMessage = "O Intervalo Reprocesso Saída DD é obrigatório. ")]
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("INTERVALO_REPROCESSO_SAIDA_DD")]
        public int IntervaloReprocessoSaidaDd { get; set; }

        /// <summary>
        /// This and the following four service-type codes share a six-character cap; each may be
        /// null, and none is checked against the others.
        /// </summary>
        [Column("TIPO_SERVICO_MANUTENCAO")]
        [StringLength(6, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? TipoServicoManutencao { get; set; }

        [Column("TIPO_SERVICO_MANUTENCAO_CORRE")]
        [StringLength(6, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? TipoServicoManutencaoCorre { get; set; }

        [Column("TIPO_SERVICO_REPARO")]
        [StringLength(6, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? TipoServicoReparo { get; set; }

        [Column("TIPO_SERVICO_VHC")]
        [StringLength(6, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? TipoServicoVhc { get; set; }

        /// <summary>
        /// Last of the six-character service-type codes; an empty string passes just as null does.
        /// </summary>
        [Column("TIPO_SERVICO_OUTROS")]
        [StringLength(6, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? TipoServicoOutros { get; set; }

        /// <summary>
        /// Nullable with Range(1, 9999999): null passes because RangeAttribute treats null as
        /// valid, 0 fails, and 9999999 is the largest accepted value. Every nullable number in the
        /// model that has a Range but no Required follows the same null-passes rule.
        /// </summary>
        [Column("VENDEDOR_PADRAO_DD")]
        [Range(1, 9999999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? VendedorPadraoDd { get; set; }

        /// <summary>
        /// Accepts 1 to 999 or null; an explicit 0 is rejected.
        /// </summary>
        [Column("DEPARTAMENTO_PADRAO_DD")]
        [Range(1, 999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? DepartamentoPadraoDd { get; set; }

        /// <summary>
        /// Accepts 1 to 9999 or null; 10000 fails.
        /// </summary>
        [Column("CATEGORIA_OS_PADRAO_DD")]
        [Range(1, 9999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? CategoriaOsPadraoDd { get; set; }

        /// <summary>
        /// A lower bound of 1 means an explicit 0 fails, so an absent value has to be left null.
        /// </summary>
        [Column("MOTIVO_CANCELAMENTO")]
        [Range(1, 999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? MotivoCancelamento { get; set; }

        #endregion


        #region WHI

        /// <summary>
        /// The read and write service addresses are separate properties with the same 100-character
        /// cap.
        /// </summary>
        [Column("WEBSERVICE_LEITURA_WHI")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? WebserviceLeituraWhi { get; set; }

        [Column("WEBSERVICE_GRAVACAO_WHI")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? WebserviceGravacaoWhi { get; set; }

        /// <summary>
        /// Only 'S' or 'N' pass, and the default '\0' fails the pattern, so this flag must be
        /// assigned.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        [Required(ErrorMessage = "A Utiliza Integração WHI é obrigatória. ")]
        [Column("UTILIZA_INTEGRACAO_WHI")]
        public char UtilizaIntegracaoWhi { get; set; }

        #endregion

        #region CORES

        /// <summary>
        /// Same S/N rule; the settings that follow in this region are validated whatever this flag
        /// holds.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        [Required(ErrorMessage = "A Utiliza Integração CORES é obrigatória. ")]
        [Column("UTILIZA_INTEGRACAO_CORES")]
        public char UtilizaIntegracaoCores { get; set; }

        /// <summary>
        /// Up to 100 characters; the port is kept separately in PortaComunicacaoSftp and is not
        /// combined with this value during validation.
        /// </summary>
        [Column("CAMINHO_SFTP")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CaminhoSftp { get; set; }

        /// <summary>
        /// Range 1 to 99999 with null allowed; 0 fails here, unlike PortaComunicacaoSftpWhi, whose
        /// range starts at 0.
        /// </summary>
        [Column("PORTA_COMUNICACAO_SFTP")]
        [Range(1, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? PortaComunicacaoSftp { get; set; }

        /// <summary>
        /// User and password for this group are each capped at 30 characters.
        /// </summary>
        [Column("USUARIO_SFTP")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? UsuarioSftp { get; set; }

        [Column("SENHA_SFTP")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? SenhaSftp { get; set; }

        /// <summary>
        /// The outgoing directory and its sent-files directory are separate strings; validation
        /// does not compare them, so both may hold the same path.
        /// </summary>
        [Column("DIR_SAIDA_SFTP")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DiretorioSaidaSftp { get; set; }

        [Column("DIR_SAIDA_SFTP_ENVIADOS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DiretorioSaidaSftpEnviados { get; set; }

        /// <summary>
        /// The incoming directory and its read-files directory follow the same pattern: each is
        /// capped at 100 characters and unchecked against the other.
        /// </summary>
        [Column("DIR_ENTRADA_SFTP")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DiretorioEntradaSftp { get; set; }

        [Column("DIR_ENTRADA_SFTP_LIDOS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DiretorioEntradaSftpLidos { get; set; }

        /// <summary>
        /// Unlike the other nullable numbers, this one also carries Required, so null fails along
        /// with anything outside 1 to 99; 0 fails as well.
        /// </summary>
        [Required(ErrorMessage = "O Intervalo Reprocesso Saída DD é obrigatório. ")]
        [Range(1, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        [Column("INT_SVC_ENTRADA_ARQUIVOS_H")]
        public int? InterServicosEntradaArquivos { get; set; }

        /// <summary>
        /// Ten characters of free text; no list of allowed protocol names is enforced.
        /// </summary>
        [Column("PROTOCOLO")]
        [StringLength(10, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? Protocolo { get; set; }

        /// <summary>
        /// The input and output directories for this group are independent 100-character strings.
        /// </summary>
        [Column("DIR_CORES_ENTRADA")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DiretorioCoresEntrada { get; set; }

        [Column("DIR_CORES_SAIDA")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DiretorioCoresSaida { get; set; }
        #endregion

        #region PMS

        /// <summary>
        /// Same S/N rule; the default '\0' fails.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        [Required(ErrorMessage = "A Utiliza Integração PMS é obrigatória. ")]
        [Column("UTILIZA_INTEGRACAO_PMS")]
        public char UtilizaIntegracaoPms { get; set; }

        /// <summary>
        /// Only 'H' or 'P' pass, matched against the whole one-character string, and the default
        /// '\0' fails. The model stores both the production and homologation links below, and
        /// nothing here picks one of them by this flag.
        /// </summary>
        [RegularExpression("[HP]", ErrorMessage = "O campo {0} aceita: H -> Homologação ou P -> Produção. ")]
        [Required(ErrorMessage = "O Ambiente Ativo PMS é obrigatório. ")]
        [Column("AMBIENTE_ATIVO_PMS")]
        public char AmbienteAtivoPms { get; set; }

        /// <summary>
        /// LinkWsConsultaProdPms and LinkWsConsultaHomoPms form a Prod/Homo pair under the same
        /// cap; validation never requires the link matching AmbienteAtivoPms to be filled.
        /// </summary>
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("LINK_WS_CONSULTA_PROD_PMS")]
        public string? LinkWsConsultaProdPms { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("LINK_WS_CONSULTA_HOMO_PMS")]
        public string? LinkWsConsultaHomoPms { get; set; }

        /// <summary>
        /// Stored as text of up to 100 characters; nothing here checks it against the linked
        /// service.
        /// </summary>
        [Column("METODO_CONSULTA_PMS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? MetodoConsultaPms { get; set; }

        /// <summary>
        /// The write links form a second Prod/Homo pair, separate from the consult pair above and
        /// validated the same way.
        /// </summary>
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("LINK_WS_GRAVA_PROD_PMS")]
        public string? LinkWsGravaProdPms { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("LINK_WS_GRAVA_HOMO_PMS")]
        public string? LinkWsGravaHomoPms { get; set; }

        /// <summary>
        /// Paired by name with MetodoConsultaPms; both allow 100 characters.
        /// </summary>
        [Column("METODO_GRAVA_PMS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? MetodoGravaPms { get; set; }

        /// <summary>
        /// UsuarioWhi and SenhaWhi allow 100 characters each, more than the 30 allowed for
        /// UsuarioSftpWhi and SenhaSftpWhi below.
        /// </summary>
        [Column("USUARIO_WHI")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? UsuarioWhi { get; set; }

        [Column("SENHA_WHI")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? SenhaWhi { get; set; }

        /// <summary>
        /// Ten characters of free text, matching the limit of Protocolo.
        /// </summary>
        [Column("PROTOCOLO_WHI")]
        [StringLength(10, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? ProtocoloWhi { get; set; }

        /// <summary>
        /// Accepts 0 through 99999 or null, so unlike PortaComunicacaoSftp an explicit 0 passes.
        /// </summary>
        [Column("PORTA_COMUNICACAO_SFTP_WHI")]
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? PortaComunicacaoSftpWhi { get; set; }

        [Column("CAMINHO_SFTP_WHI")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CaminhoSftpWhi { get; set; }

        /// <summary>
        /// SFTP user and password for this group are each capped at 30 characters.
        /// </summary>
        [Column("USUARIO_SFTP_WHI")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? UsuarioSftpWhi { get; set; }

        [Column("SENHA_SFTP_WHI")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? SenhaSftpWhi { get; set; }

        /// <summary>
        /// This directory, the failure directory and the sent directory are three independent
        /// 100-character paths.
        /// </summary>
        [Column("DIR_SAIDA_SFTP_WHI")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DirSaidaSftpWhi { get; set; }

        [Column("DIR_FALHA_SFTP_WHI")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DirFalhaSftpWhi { get; set; }

        [Column("DIR_SAIDA_SFTP_ENVIADOS_WHI")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DirSaidaSftpEnviadosWhi { get; set; }

        /// <summary>
        /// Nullable, 1 to 99. CodTipoOrdemServico below is a separate three-character text, and no
        /// rule ties the two together.
        /// </summary>
        [Column("ID_TIPO_ORDEM_SERVICO")]
        [Range(1, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? IdTipoOrdemServico { get; set; }

        [Column("COD_TIPO_ORDEM_SERVICO")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CodTipoOrdemServico { get; set; }

        /// <summary>
        /// Kept as a string of at most four characters, so a value such as "0007" keeps its leading
        /// zeros; no numeric check is applied.
        /// </summary>
        [Column("SEQUENCIAL_RR")]
        [StringLength(4, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? SequencialRr { get; set; }


        #endregion

        #region SAINT


        /// <summary>
        /// Same S/N rule as the other integration flags.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        [Required(ErrorMessage = "A Utiliza Integração SAINT é obrigatória. ")]
        [Column("UTILIZA_INTEGRACAO_SAINT")]
        public char UtilizaIntegracaoSaint { get; set; }

        /// <summary>
        /// H or P only; the production and homologation links below are both stored whatever this
        /// holds.
        /// </summary>
        [RegularExpression("[HP]", ErrorMessage = "O campo {0} aceita: H -> Homologação ou P -> Produção. ")]
        [Required(ErrorMessage = "O Ambiente Ativo SAINT é obrigatório. ")]
        [Column("AMBIENTE_ATIVO_SAINT")]
        public char AmbienteAtivoSaint { get; set; }

        /// <summary>
        /// Production and homologation links share a 100-character cap and may both be null.
        /// </summary>
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("LINK_WS_PROD_SAINT")]
        public string? LinkWsProdSaint { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("LINK_WS_HOMO_SAINT")]
        public string? LinkWsHomoSaint { get; set; }

        /// <summary>
        /// User and password are each capped at 30 characters.
        /// </summary>
        [Column("USUARIO_SAINT")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? UsuarioSaint { get; set; }

        [Column("SENHA_SAINT")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? SenhaSaint { get; set; }

        /// <summary>
        /// The bounds 1 and 9999999999 select the RangeAttribute(double, double) constructor,
        /// because the upper literal does not fit an int; both ends are inclusive. An unset double
        /// holds 0, which falls below 1 and fails, so a value must be assigned. For example, 0.99
        /// fails and 1.0 passes.
        /// </summary>
        [Required(ErrorMessage = "O Valor pré-autorizado do SAINT é obrigatório. ")]
        [Range(1, 9999999999, ErrorMessage = "O campo {0} pode ter um entre {1} e {2}. ")]
        [Column("VALOR_SAINT")]
        public double ValorSaint { get; set; }

        /// <summary>
        /// A non-nullable DateTime always holds a value, so Required is met even when the property
        /// is never assigned and holds DateTime.MinValue; no range limits the date.
        /// </summary>
        [Required(ErrorMessage = "O Data e hora de atualização do valor do SAINT é obrigatório. ")]
        [Column("DTA_ATUALIZACAO_VALOR")]
        public DateTime DtaAtualizacaoValor { get; set; }
        #endregion

        #region APIVEC

        /// <summary>
        /// Same S/N rule; the default '\0' fails.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        [Required(ErrorMessage = "O parâmetro Utiliza Integração APIVEC é obrigatório. ")]
        [Column("UTILIZA_INTEGRACAO_APIVEC")]
        public char UtilizaIntegracaoApivec { get; set; }

        /// <summary>
        /// H or P only; this group keeps two Prod/Homo pairs, one for token links and one for
        /// service links.
        /// </summary>
        [RegularExpression("[HP]", ErrorMessage = "O campo {0} aceita: H -> Homologação ou P -> Produção. ")]
        [Required(ErrorMessage = "O parâmetro Ambiente Ativo APIVEC é obrigatório. ")]
        [Column("AMBIENTE_ATIVO_APIVEC")]
        public char AmbienteAtivoApivec { get; set; }

        /// <summary>
        /// Token links: production here and homologation next, each up to 100 characters.
        /// </summary>
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("LINK_TOKEN_PROD_APIVEC")]
        public string? LinkTokenProdApivec { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("LINK_TOKEN_HOMO_APIVEC")]
        public string? LinkTokenHomoApivec { get; set; }

        /// <summary>
        /// Service links: a second Prod/Homo pair, independent of the token pair.
        /// </summary>
        [Column("LINK_WS_PROD_APIVEC")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? LinkWsProdApivec { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("LINK_WS_HOMO_APIVEC")]
        public string? LinkWsHomoApivec { get; set; }

        /// <summary>
        /// Allows 30 characters, a smaller cap than the 100 allowed for the PMS method fields.
        /// </summary>
        [Column("METODO_APIVEC ")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? MetodoApivec { get; set; }

        /// <summary>
        /// The user is capped at 30 characters while SenhaApivec below allows 100.
        /// </summary>
        [Column("USUARIO_APIVEC")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? UsuarioApivec { get; set; }

        [Column("SENHA_APIVEC")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? SenhaApivec { get; set; }
        #endregion

        #region CRM

        /// <summary>
        /// Same S/N rule as the other integration flags.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        [Required(ErrorMessage = "O parâmetro Utiliza Integração CRM é obrigatório. ")]
        [Column("CRM_UTILIZA_INTEGRACAO")]
        public char CrmUtilizaIntegracao { get; set; }

        /// <summary>
        /// H or P only; the Cliente and Veiculo links below each come as a Prod/Homo pair.
        /// </summary>
        [RegularExpression("[HP]", ErrorMessage = "O campo {0} aceita: H -> Homologação ou P -> Produção. ")]
        [Required(ErrorMessage = "O parâmetro Ambiente Ativo CRM é obrigatório. ")]
        [Column("CRM_AMBIENTE_ATIVO")]
        public char CrmAmbienteAtivo { get; set; }

        /// <summary>
        /// Cliente links: production here, homologation next.
        /// </summary>
        [Column("CRM_LINK_WS_CLIENTE_PROD")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CrmLinkWsClienteProd { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("CRM_LINK_WS_CLIENTE_HOMO")]
        public string? CrmLinkWsClienteHomo { get; set; }

        /// <summary>
        /// Veiculo links: a separate Prod/Homo pair with the same 100-character cap.
        /// </summary>
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("CRM_LINK_WS_VEICULO_PROD")]
        public string? CrmLinkWsVeiculoProd { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("CRM_LINK_WS_VEICULO_HOMO")]
        public string? CrmLinkWsVeiculoHomo { get; set; }

        /// <summary>
        /// User and password are each capped at 30 characters.
        /// </summary>
        [Column("CRM_USUARIO")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CrmUsuario { get; set; }

        [Column("CRM_SENHA")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CrmSenha { get; set; }

        /// <summary>
        /// The directory of files to send and the directory of sent files are unrelated strings as
        /// far as validation goes.
        /// </summary>
        [Column("CRM_DIR_ARQUIVOS_ENVIAR")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CrmDirArquivosEnviar { get; set; }

        [Column("CRM_DIR_ARQUIVOS_ENVIADOS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CrmDirArquivosEnviados { get; set; }
        #endregion

        #region FTP

        /// <summary>
        /// The DSM properties sit under the FTP region label; they follow the same S/N rule as the
        /// other flags.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        [Required(ErrorMessage = "O parâmetro Utiliza Integração DSM é obrigatório. ")]
        [Column("DSM_UTILIZA_INTEGRACAO")]
        public char DsmUtilizaIntegracao { get; set; }

        /// <summary>
        /// H or P only; selects nothing by itself, since both DSM links are stored.
        /// </summary>
        [RegularExpression("[HP]", ErrorMessage = "O campo {0} aceita: H -> Homologação ou P -> Produção. ")]
        [Required(ErrorMessage = "O parâmetro Ambiente Ativo DSM é obrigatório. ")]
        [Column("DSM_AMBIENTE_ATIVO")]
        public char DsmAmbienteAtivo { get; set; }

        /// <summary>
        /// Production and homologation links for DSM, each capped at 100 characters.
        /// </summary>
        [Column("DSM_LINK_WS_PROD")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DsmLinkWsProd { get; set; }

        [Column("DSM_LINK_WS_HOMO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DsmLinkWsHomo { get; set; }

        /// <summary>
        /// User and password are each capped at 30 characters.
        /// </summary>
        [Column("DSM_USUARIO")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DsmUsuario { get; set; }

        [Column("DSM_SENHA")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DsmSenha { get; set; }

        /// <summary>
        /// The send and sent directories are validated independently.
        /// </summary>
        [Column("DSM_DIRETORIO_ENVIAR")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DsmDiretorioEnviar { get; set; }

        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("DSM_DIRETORIO_ENVIADO")]
        public string? DsmDiretorioEnviado { get; set; }

        /// <summary>
        /// DsmAop, DsmWarehouse and DsmDeliverCustomer are capped at five characters each; only
        /// length is checked.
        /// </summary>
        [Column("DSM_AOP")]
        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DsmAop { get; set; }

        [Column("DSM_WAREHOUSE")]
        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DsmWarehouse { get; set; }

        [Column("DSM_DELIVER_CUSTOMER")]
        [StringLength(5, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DsmDeliverCustomer { get; set; }

        /// <summary>
        /// Up to 100 characters of free text.
        /// </summary>
        [Column("DSM_CATEGORIA_PECA")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DsmCategoriaPeca { get; set; }

        /// <summary>
        /// A PMS directory kept in this region; it is validated like any other 100-character path.
        /// </summary>
        [Column("PMS_DIRETORIO_ARQUIVOS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? PmsDiretorioArquivos { get; set; }

        /// <summary>
        /// The BI FTP settings here run through the directory fields below.
        /// </summary>
        [Column("BI_FTP_HOST")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? BiFtpHost { get; set; }

        /// <summary>
        /// Non-nullable, unlike the NPS ports, so it always holds a number; an unset 0 lies within
        /// 0 to 99999 and passes.
        /// </summary>
        [Column("BI_FTP_PORTA")]
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int BiFtpPorta { get; set; }

        /// <summary>
        /// User and password are each capped at 50 characters.
        /// </summary>
        [Column("BI_FTP_USUARIO")]
        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? BiFtpUsuario { get; set; }

        [Column("BI_FTP_SENHA")]
        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? BiFtpSenha { get; set; }

        /// <summary>
        /// The files directory and the send directory are separate 100-character paths.
        /// </summary>
        [Column("BI_FTP_DIRETORIO_ARQUIVOS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? BiFtpDiretorioArquivos { get; set; }

        [Column("BI_FTP_DIRETORIO_ENVIO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? BiFtpDiretorioEnvio { get; set; }

        /// <summary>
        /// The DSM received and read input directories are independent of the DSM send directories
        /// above.
        /// </summary>
        [Column("DSM_DIR_ENTRADA_RECEBIDOS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DsmDiretorioEntradaRecebidos { get; set; }

        [Column("DSM_DIR_ENTRADA_LIDOS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? DsmDiretorioEntradaLidos { get; set; }
        #endregion

        #region CLAW

        /// <summary>
        /// The user allows 100 characters while ClawSenha allows only 30.
        /// </summary>
        [Column("CLAW_USUARIO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? ClawUsuario { get; set; }

        [Column("CLAW_SENHA")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? ClawSenha { get; set; }

        /// <summary>
        /// A nullable char with no Required. Null passes because RegularExpressionAttribute treats
        /// a null or empty string as valid; otherwise only 'H' or 'P' pass. The other environment
        /// flags are non-nullable and so must hold H or P.
        /// </summary>
        [RegularExpression("[HP]", ErrorMessage = "O campo {0} aceita: H -> Homologação ou P -> Produção. ")]
        [Column("CLAW_AMBIENTE_ATIVO")]
        public char? ClawAmbienteAtivo { get; set; }

        /// <summary>
        /// Homologation and production links, each capped at 100 characters.
        /// </summary>
        [Column("CLAW_LINK_WS_HOMO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? ClawLinkWsHomo { get; set; }

        [Column("CLAW_LINK_WS_PROD")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? ClawLinkWsProd { get; set; }

        /// <summary>
        /// The generated, sent and received directories are three independent 100-character paths.
        /// </summary>
        [Column("CLAW_DIR_GERADOS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? ClawDirGerados { get; set; }

        [Column("CLAW_DIR_ENVIADOS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? ClawDirEnviados { get; set;  }

        [Column("CLAW_DIR_RECEBIDOS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? ClawDirRecebidos { get; set; }
        #endregion

        #region AUTENTICA

        /// <summary>
        /// Non-nullable S/N flag, so unlike ClawAmbienteAtivo it must be assigned for validation to
        /// pass.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        [Required(ErrorMessage = "O parâmetro Utiliza Integração CLAW é obrigatório. ")]
        [Column("CLAW_UTILIZA_INTEGRACAO")]
        public char ClawUtilizaIntegracao { get; set; }

        /// <summary>
        /// Same S/N rule as the other integration flags.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "O campo {0} aceita: S-> Sim ou N-> Não. ")]
        [Required(ErrorMessage = "O parâmetro CT Utiliza Integração é obrigatório. ")]
        [Column("CT_UTILIZA_INTEGRACAO")]
        public char CtUtilizaIntegracao { get; set; }

        /// <summary>
        /// H or P only; the Contrato and Manut groups below each keep both token and service links
        /// for production and homologation.
        /// </summary>
        [RegularExpression("[HP]", ErrorMessage = "O campo {0} aceita: H -> Homologação ou P -> Produção. ")]
        [Required(ErrorMessage = "O parâmetro CT Ambiente Ativo é obrigatório. ")]
        [Column("CT_AMBIENTE_ATIVO")]
        public char CtAmbienteAtivo { get; set; }

        /// <summary>
        /// The Contrato settings are a client id, a secret, a scope and a grant type, plus token
        /// and service Prod/Homo pairs.
        /// </summary>
        [Column("CT_API_CONTRATO_CLIENT_ID")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiContratoClientId { get; set; }

        [Column("CT_API_CONTRATO_CLIENT_SEC")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiContratoClientSec { get; set; }

        /// <summary>
        /// The scope is capped at 30 characters; the Manut group has no scope and carries a user
        /// and password instead.
        /// </summary>
        [Column("CT_API_CONTRATO_CLIENT_SCOPE")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiContratoClientScope { get; set; }

        /// <summary>
        /// Allows 100 characters, whereas CtApiManutGrantType allows only 30.
        /// </summary>
        [Column("CT_API_CONTRATO_GRANT_TYPE")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiContratoGrantType { get; set; }

        /// <summary>
        /// Token links for homologation and production, followed by the matching service links.
        /// </summary>
        [Column("CT_API_CONTRATO_TOKEN_HOMO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiContratoTokenHomo { get; set; }

        [Column("CT_API_CONTRATO_TOKEN_PROD")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiContratoTokenProd { get; set; }

        [Column("CT_API_CONTRATO_WS_HOMO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiContratoWsHomo { get; set; }

        [Column("CT_API_CONTRATO_WS_PROD")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiContratoWsProd { get; set; }

        /// <summary>
        /// The Manut settings are a client id, a secret, a user, a password and a grant type, plus
        /// their own token and service pairs.
        /// </summary>
        [Column("CT_API_MANUT_CLIENT_ID")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiManutClientId { get; set; }

        [Column("CT_API_MANUT_CLIENT_SEC")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiManutClientSec { get; set; }

        /// <summary>
        /// User and password here allow 100 characters each.
        /// </summary>
        [Column("CT_API_MANUT_USUARIO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiManutUsuario { get; set; }

        [Column("CT_API_MANUT_SENHA")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiManutSenha { get; set; }

        /// <summary>
        /// The grant type is capped at 30 characters.
        /// </summary>
        [Column("CT_API_MANUT_GRANT_TYPE")]
        [StringLength(30, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiManutGrantType { get; set; }

        /// <summary>
        /// Token links: homologation, then production.
        /// </summary>
        [Column("CT_API_MANUT_TOKEN_HOMO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiManutTokenHomo { get; set; }

        [Column("CT_API_MANUT_TOKEN_PROD")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiManutTokenProd { get; set; }

        /// <summary>
        /// Service links: homologation, then production, each capped at 100 characters.
        /// </summary>
        [Column("CT_API_MANUT_WS_HOMO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiManutWsHomo { get; set; }

        [Column("CT_API_MANUT_WS_PROD")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CtApiManutWsProd { get; set; }
        #endregion

        #region [CAMINHOWS]

        /// <summary>
        /// CwsCaixa and the three ints after it carry neither a Column nor a validation attribute,
        /// so no column name is declared for them and validation accepts null or any int, including
        /// 0 and negatives.
        /// </summary>
        public int? CwsCaixa { get; set; }
        public int? CwsBanco { get; set; }
        public int? CwsCondPagtoRemessa { get; set; }
        public int? CwsCondPagtoNfEntrada { get; set; }

        /// <summary>
        /// Unlike the four ints above, this directory has an explicit column name and a
        /// 100-character cap.
        /// </summary>
        [Column("CWS_DIR_GERADOS")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CwsDirGerados { get; set; }


        #endregion

        #region NPS
        /// <summary>
        /// Three NPS groups (OfVendas, OfServicos and Df) repeat the same shape: a host, a nullable
        /// port from 0 to 99999, a user and password of up to 50 characters, and a directory and an
        /// SFTP directory of up to 100.
        /// </summary>
        [Column("NPS_OF_VENDAS_HOST")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsOfVendasHost { get; set; }

        /// <summary>
        /// Null passes, and so does 0, because the range starts at 0.
        /// </summary>
        [Column("NPS_OF_VENDAS_PORTA")]
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? NpsOfVendasPorta { get; set; }

        [Column("NPS_OF_VENDAS_USUARIO")]
        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsOfVendasUsuario { get; set; }

        [Column("NPS_OF_VENDAS_SENHA")]
        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsOfVendasSenha { get; set; }

        /// <summary>
        /// A plain directory and an SFTP directory are stored as separate strings; neither is
        /// derived from the other.
        /// </summary>
        [Column("NPS_OF_VENDAS_DIRETORIO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsOfVendasDiretorio { get; set; }

        [Column("NPS_OF_VENDAS_DIRETORIO_SFTP")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsOfVendasDiretorioSftp { get; set; }

        /// <summary>
        /// Start of the OfServicos group, shaped exactly like OfVendas.
        /// </summary>
        [Column("NPS_OF_SERVICOS_HOST")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsOfServicosHost { get; set; }

        /// <summary>
        /// Nullable port from 0 to 99999; null passes.
        /// </summary>
        [Column("NPS_OF_SERVICOS_PORTA")]
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? NpsOfServicosPorta { get; set; }

        [Column("NPS_OF_SERVICOS_USUARIO")]
        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsOfServicosUsuario { get; set; }

        [Column("NPS_OF_SERVICOS_SENHA")]
        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsOfServicosSenha { get; set; }

        [Column("NPS_OF_SERVICOS_DIRETORIO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsOfServicosDiretorio { get; set; }

        [Column("NPS_OF_SERVICOS_DIRETORIO_SFTP")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsOfServicosDiretorioSftp { get; set; }

        /// <summary>
        /// Start of the Df group, shaped like the two above.
        /// </summary>
        [Column("NPS_DF_HOST")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsDfHost { get; set; }

        /// <summary>
        /// Nullable port from 0 to 99999; null passes.
        /// </summary>
        [Column("NPS_DF_PORTA")]
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? NpsDfPorta { get; set; }

        [Column("NPS_DF_USUARIO")]
        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsDfUsuario { get; set; }

        [Column("NPS_DF_SENHA")]
        [StringLength(50, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsDfSenha { get; set; }

        [Column("NPS_DF_DIRETORIO")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsDfDiretorio { get; set; }

        [Column("NPS_DF_DIRETORIO_SFTP")]
        [StringLength(100, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? NpsDfDiretorioSftp { get; set; }
        #endregion

        #region CORES

        /// <summary>
        /// Accepts one of A, D, N or S, or null. The + joins literals into a single constant
        /// string, which an attribute argument must be.
        /// </summary>
        [RegularExpression("[ADNS]", ErrorMessage = "O campo {0} aceita: A -> Acrescimo, " +
            " D -> Desconto, " +
            " N -> Nenhum ou S -> Ambos.")]
        [Column("CORES_ACRESCIMO_DESCONTO")]
        public char? CoresAcrescimoDesconto { get; set; }

        /// <summary>
        /// Accepts 0 to 99 or null; 0 is valid here.
        /// </summary>
        [Column("CORES_CATEGORIA_SERVICO")]
        [Range(0, 99, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? CoresCategoriaServico { get; set; }

        /// <summary>
        /// Stored as text of up to 15 characters, so any leading zeros are kept.
        /// </summary>
        [Column("CORES_COD_MUNICIPAL")]
        [StringLength(15, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        public string? CoresCodMunicipal { get; set; }

        /// <summary>
        /// Nullable int from 0 to 99999.
        /// </summary>
        [Column("CORES_CODIGO_TRIBUTACAO")]
        [Range(0, 99999, ErrorMessage = "O campo {0} pode ter valores entre {1} e {2}. ")]
        public int? CoresCodigoTributacao { get; set; }

        /// <summary>
        /// This and the next two char? flags have no pattern, so validation accepts null or any
        /// character, unlike the [SN] flags above.
        /// </summary>
        [Column("RESERVA_AUTOMATICA_PECA")]
        public char? ReservaAutomaticaPeca { get; set; }

        [Column("DESFAZ_RESERVA_PECA")]
        public char? DesfazReservaPeca { get; set; }

        [Column("PERMITE_FECHAR_OS")]
        public char? PermiteFecharOs { get; set; }
        #endregion

        #region REGRAS APROVAÇÃO
        /// <summary>
        /// No Range is set on the day counts, so validation accepts null or any int, negatives
        /// included.
        /// </summary>
        [Column("DIAS_ANALISE_SOLICITACAO_PECA")]
        public int? DiasAnaliseSolicitacaoPeca { get; set; }

        [Column("DIAS_TOLERANCIA_POSTERGACAO")]
        public int? DiasToleranciaPostergacao { get; set; }

        /// <summary>
        /// A char? with no pattern, so any character or null passes.
        /// </summary>
        [Column("ANALISE_CREDITO_AUTOMATICO")]
        public char? AnaliseCreditoAutomatico { get; set; }

        [Column("DESFAZ_RESERVA_CREDITO")]
        public char? DesfazReservaCredito { get; set; }

        /// <summary>
        /// Like the other day counts, this has no bounds and may be null.
        /// </summary>
        [Column("DIAS_ANALISE_CREDITO_PREVIA")]
        public int? DiasAnaliseCreditoPrevia { get; set; }

        [Column("DIAS_TOLERANCIA_CREDITO")]
        public int? DiasToleranciaCredito { get; set; }
        #endregion

    }
}
