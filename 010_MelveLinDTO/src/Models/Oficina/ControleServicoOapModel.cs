using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Result of confirming time entries. BotaoConfirmar is carried both here and inside
    /// DadosAtualizaRennotia, so the two can differ.
    /// </summary>
    public class RetornaConfirmaApontamentos
    {
        public RetornaAtualizaRennotiaFinal DadosAtualizaRennotia { get; set; }
        public bool BotaoConfirmar { get; set; }
    }

    /// <summary>
    /// Identifies one order. The Range checks limit Empresa to 6 digits, Revenda to 2 and NroOs to
    /// 7; negative values fail even though an example shows -34.
    /// </summary>
    public class ControleServicoOapRequest
    {
        /// <summary>
        /// Código da empresa no DMS Beltaro
        /// </summary>
        /// <example>2</example>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        /// <summary>
        /// Código da Revenda no DMS Beltaro
        /// </summary>
        /// <example>2</example>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        /// <summary>
        /// Código da Ordem de Serviço no DMS Beltaro
        /// </summary>
        /// <example>-34</example>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int NroOs { get; set; }
    }
    /// <summary>
    /// Basic order, customer and vehicle data. Column names map each property to its database
    /// column. NomeVendedor also maps to NOME, and the seller phone fields reuse TELEFONE and
    /// DDD_TELEFONE, so those columns have to be resolved by query context.
    /// </summary>
    public class ControleServicoOapDadosBasicos
    {
        /// <summary>
        /// Codigo da Ordem de Serviço no DMS Beltaro
        /// </summary>
        /// <example>-26</example> 
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }
        /// <summary>
        /// Codigo do Cliente Pagador
        /// </summary>
        /// <example>null</example>
        [Column("CLIENTE_FATURAMENTO")]
        public int ClientePagador { get; set; }
        /// <summary>
        /// Codigo do Contato
        /// </summary>
        /// <example>null</example>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }
        /// <summary>
        /// Data de Emissão da Ordem de Serviço
        /// </summary>
        /// <example>null</example>
        [Required]
        [Column("DTA_EMISSAO")]
        public DateTime DtaEmissao { get; set; }
        /// <summary>
        /// Data Prometimda para Entrega da Ordem de Serviço
        /// </summary>
        /// <example>null</example>
        [Column("DTA_PROMETIDA")]
        public DateTime? DtaPrometida { get; set; }
        /// <summary>
        /// Codigo Referente ao Tipo de Ordem de Serviço Externo
        /// </summary>
        /// <example>null</example>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("SERVICO_EXTERNO")]
        public int ServicoExterno { get; set; }
        /// <summary>
        /// Codigo Referente ao Tipo de Ordem de Serviço Interno
        /// </summary>
        /// <example>null</example>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("SERVICO_INTERNO")]
        public int ServicoInterno { get; set; }
        /// <summary>
        /// Codigo Referente ao Tipo de Ordem de Serviço Garantia
        /// </summary>
        /// <example>null</example>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("SERVICO_GARANTIA")]
        public int ServicoGarantia { get; set; }
        /// <summary>
        /// Codigo Referente ao Tipo de Ordem de Serviço Revisão
        /// </summary>
        /// <example>null</example>
        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Column("SERVICO_REVISAO")]
        public int ServicoRevisao { get; set; }
        /// <summary>
        /// Nivel do combustivel no momento de criação da Ordem de Serviço
        /// </summary>
        /// <returns>CheckBoxResult</returns>
        /// <example>null</example>
        [Column("NIVEL_COMBUSTIVEL")]
        public int? NivelCombustivel { get; set; }
        /// <summary>
        /// Codigo do Cliente da Ordem de Serviço
        /// </summary>
        /// <example>null</example>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CLIENTE")]
        public int Cliente { get; set; }
        /// <returns>F, J</returns>
        [Required]
        [Column("FISJUR")]
        public char Fisjur { get; set; }
        /// <summary>
        /// Número de telefone do cliente comum da Ordem de Serviço
        /// </summary>
        [Column("TELEFONE")]
        public long? Telefone { get; set; }
        /// <summary>
        /// Código do DDD do telefone comum do cliente na Ordem de Serviço
        /// </summary>
        /// <example>31</example>
        [Column("DDD_TELEFONE")]
        public int? DddTelefone { get; set; }
        /// <summary>
        /// Número do celular do cliente da Ordem de Serviço
        /// </summary>
        [Column("CELULAR")]
        public long? Celular { get; set; }
        /// <summary>
        /// Número referente ao DDD do celular do cliente da Ordem de Serviço
        /// </summary>
        /// <example>31</example>
        [Column("DDD_CELULAR")]
        public int? DddCelular { get; set; }
        /// <summary>
        /// Nome do Cliente Dono do Veículo da Ordem de Serviço
        /// </summary>
        /// <example>FAMÍLIA BELTARO</example>
        [Required]
        [MaxLength(70)]
        [Column("NOME")]
        public string Nome { get; set; }
        /// <summary>
        /// Texto que descreve o tipo de via do endereço de entrega ou cobrança da Ordem de Serviço
        /// </summary>
        ///<example>RUA</example>
        [MaxLength(10)]
        [Column("TIPOVIA_ENTREGA/COBRANCA")]
        public string? Tipovia { get; set; }
        /// <summary>
        /// Texto que descreve o logradouro do endereço de entrega ou cobrança da Ordem de Serviço
        /// </summary>
        /// <example>OURO VERDE</example>
        [MaxLength(70)]
        [Column("LOGRADOURO_ENTREGA/COBRANCA")]
        public string? Logradouro { get; set; }
        /// <summary>
        /// Texto que descreve o complemento do endereço de entrega ou cobrança da Ordem de Serviço
        /// </summary>
        /// <example>CASA</example>
        [MaxLength(60)]
        [Column("COMPLEMENTO_ENTREGA/COBRANCA")]
        public string? Complemento { get; set; }
        /// <summary>
        /// Texto que descreve o bairro do endereço de entrega ou cobrança da Ordem de Serviço
        /// </summary>
        /// <example>CORAÇÃO EUCARÍSTICO</example>
        [MaxLength(50)]
        [Column("BAIRRO_ENTREGA/COBRANCA")]
        public string? Bairro { get; set; }
        /// <summary>
        /// Texto que descreve o municipio do endereço de entrega ou cobrança da Ordem de Serviço
        /// </summary>
        /// <example>BELO HORIZONTE</example>
        [MaxLength(50)]
        [Column("MUNICIPIO_ENTREGA/COBRANCA")]
        public string? Municipio { get; set; }
        /// <summary>
        /// Código identificador da UF do endereço de entrega ou cobrança da Ordem de Serviço
        /// </summary>
        [MaxLength(2)]
        [Column("UF_ENTREGA/COBRANCA")]
        public string? Uf { get; set; }
        /// <summary>
        /// Código identificador do CEP do endereço de entrega ou cobrança da Ordem de Serviço
        /// </summary>
        [Column("CEP_ENTREGA/COBRANCA")]
        public int? Cep { get; set; }
        /// <summary>
        /// Endereço de email do cliente comum da Ordem de Serviço
        /// </summary>
        [MaxLength(150)]
        [Column("E_MAIL_CASA")]
        public string? EMail { get; set; }
        /// <summary>
        /// Número do motor do veículo
        /// </summary>
        /// <example>TESTEMOTOR</example>
        [MaxLength(21)]
        [Column("MOTOR")]
        public string? Motor { get; set; }
        /// <summary>
        /// Ano de fabricação do veículo
        /// </summary>
        /// <example>2017</example>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        [Column("ANO_FABRICACAO")]
        public int AnoFabricacao { get; set; }
        /// <summary>
        /// Número de registro realizado para o veículo junto ao Departamento tadual de Trânsito
        /// </summary>
        [MaxLength(11)]
        [Column("RENAVAM")]
        public string? Renavam { get; set; }
        /// <summary>
        /// Código do DDD do telefone comum do cliente vendedor da Ordem de Serviço
        /// </summary>
        /// <example>31</example>
        [Column("DDD_TELEFONE")]
        public int? DddTelefoneVendedor { get; set; }
        /// <summary>
        /// Número de telefone do cliente vendedor da Ordem de Serviço
        /// </summary>
        [Column("TELEFONE")]
        public long? TelefoneVendedor { get; set; }
        /// <summary>
        /// Número do modelo do veículo
        /// </summary>
        /// <example>2</example>
        [Required]
        [MaxLength(100)]
        [Column("DES_MODELO")]
        public string? DesModelo { get; set; }
        /// <summary>
        /// Ramal do telefone da equipe que realizou o serviço
        /// </summary>
        /// <example>85</example>
        [Column("RAMAL_EQUIPE")]
        public int? RamalEquipe { get; set; }
        /// <summary>
        /// Nome da equipe que realizou o serviço 
        /// </summary>
        /// <example>Equipe 24 - AGREGA</example>
        [Required]
        [MaxLength(20)]
        [Column("NOME_EQUIPE")]
        public string? NomeEquipe { get; set; }
        /// <summary>
        /// Descrição da marca do veículo
        /// </summary>
        /// <example>RALRETOR</example>
        [Required]
        [MaxLength(40)]
        [Column("NOME_MARCA")]
        public string? NomeMarca { get; set; }
        /// <summary>
        /// Descrição da cor do veículo
        /// </summary>
        /// <example>AMARELO ITABA</example>
        [Required]
        [MaxLength(40)]
        [Column("DES_COR")]
        public string? DesCor { get; set; }
        /// <summary>
        /// Concessionária de venda mais recente
        /// do veículo, em caso de veículo de terceiros
        /// </summary>
        /// <returns>VALOR DE COM.VENDEDORA</returns>
        [MaxLength(50)]
        [Column("NOME_FANTASIA/OUTRAS")]
        public string? ConcVendedora { get; set; }
        /// <summary>
        /// Data de venda mais recente do veículo
        /// </summary>
        /// <example>00-00-00</example>
        [Column("DTA_VENDA")]
        public DateTime? DtaVenda { get; set; }
        /// <summary>
        /// Data mais antiga registrada de venda do veículo
        /// </summary>
        /// <example>2008-07-03</example>
        [Column("DTA_PRIMEIRA_VENDA")]
        public DateTime? DtaPrimeiraVenda { get; set; }
        /// <summary>
        /// Chassi do veículo
        /// </summary>
        [Required]
        [MaxLength(17)]
        [Column("CHASSI")]
        public string? Chassi { get; set; }
        /// <summary>
        /// Numero do certificado de garantia, no caso de veículo de terceiros
        /// </summary>
        /// <returns>VALOR DE CERTIFICADO</returns>
        [MaxLength(10)]
        [Column("CERTIFICADO")]
        public string? CertificadoGarantia { get; set; }
        /// <summary>
        /// Placa do veículo
        /// </summary>
        [MaxLength(7)]
        [Column("PLACA")]
        public string? Placa { get; set; }
        /// <summary>
        /// Nome do vendedor do veículo, em caso de veículo de terceiros
        /// </summary>
        /// <example>SEM VENDEDOR</example>
        [Required]
        [MaxLength(50)]
        [Column("NOME")]
        public string? NomeVendedor { get; set; }
    }
    /// <summary>
    /// Both codes are limited by Range: UsuarioAbriu up to 5 digits and FormaContato up to 4.
    /// </summary>
    public class UsuarioAbriuAux
    {
        /// <summary>
        /// Codigo do usuario que criou a ordem de serviço
        /// </summary>
        /// <example>9429</example>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int UsuarioAbriu { get; set; }
        /// <summary>
        /// Codigo da forma de contato que o cliente solicitou o serviço
        /// </summary>
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int FormaContato { get; set; }
    }
    /// <summary>
    /// Due dates and authorizers per order type: external, warranty, internal, review and PMS.
    /// Every field may be null.
    /// </summary>
    public class VencimentoOSModel
    {
        /// <returns>DTA_VENCIMENTO_OS_EXTERNA</returns>
        public DateTime? VencimentoOSExt { get; set; }
        /// <returns>DTA_VENCIMENTO_OS_GARANTIA</returns>
        public DateTime? VencimentoOSGar { get; set; }
        /// <returns>DTA_VENCIMENTO_OS_INTERNA</returns>
        public DateTime? VencimentoOSInt { get; set; }
        /// <returns>DTA_VENCIMENTO_OS_REVISAO</returns>
        public DateTime? VencimentoOSRev { get; set; }
        /// <returns>DTA_VENCIMENTO_OS_PEDIDO_MIS_SERV</returns>
        public DateTime? VencimentoOSPms { get; set; }
        /// <returns>AUTORIZANTE_OS_EXTERNA</returns>
        public string? AutorizanteOSExt { get; set; }
        /// <returns>AUTORIZANTE_OS_GARANTIA</returns>
        public string? AutorizanteOSGar { get; set; }
        /// <returns>AUTORIZANTE_OS_INTERNA</returns>
        public string? AutorizanteOSInt { get; set; }
        /// <returns>AUTORIZANTE_OS_REVISAO</returns>
        public string? AutorizanteOSRev { get; set; }
        /// <returns>AUTORIZANTE_OS_PEDIDO_MIS_SERV</returns>
        public string? AutorizanteOSPms { get; set; }
    }
    /// <summary>
    /// Carries a delete request. Nothing here validates ConfirmaExclusao, so null, empty or any
    /// other text passes.
    /// </summary>
    public class OfiOrdemServicoExclusaoModel
    {
        /// <returns>Codigo da Empresa</returns>
        public int Empresa { get; set; }
        /// <returns>Codigo da Revenda</returns>
        public int Revenda { get; set; }
        /// <returns>Codigo da Ordem de Serviço</returns>
        public int NroOS { get; set; }
        /// <returns>Codigo do Usuario</returns>
        public int Usuario { get; set; }
        /// <returns>Sim ou Não</returns>
        public string? ConfirmaExclusao { get; set; }
    }
}
