/*
 * Shapes a certificate report: ObterDadosRelCigRennotiaRequestModel carries the filters and
 * ObterDadosRelCigRennotiaResponseModel one result row. Column attributes from
 * DataAnnotations.Schema give each property a column name, which matters where the two differ, as
 * with DtaVenda and DTA_ENTRADA_SAIDA. In the request, System.Text.Json ignores InRevendas and
 * InSituacao, so any value they hold is set in code. Four non-nullable booleans carry the
 * transmission-state filters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    // Request
    public class ObterDadosRelCigRennotiaRequestModel
    {      
        /// <summary>
        /// Neither Required nor Range applies here; Empresa is the only required numeric filter.
        /// </summary>
        [Column("REVENDA")]
        public int Revenda { get; set; }

		[Required]
		[Column("EMPRESA")]
		public int Empresa { get; set; }

		/// <summary>
		/// Free text with no length or format rule.
		/// </summary>
		[Column("REVENDAS")]
		public string? Revendas { get; set; }

		[JsonIgnore]
		public List<int>? InRevendas { get; set; }

		[JsonIgnore]
		public List<int>? InSituacao { get; set; }

        [Column("CHASSI")]
        public string? Chassi { get; set; }

        /// <summary>
        /// Each Inicial/Final pair is two optional bounds with no Range or ordering rule; either
        /// end may be null on its own.
        /// </summary>
        [Column("NRO_CIG_INICIAL")]
        public int? NroCigInicial { get; set; }

        [Column("NRO_CIG_FINAL")]
        public int? NroCigFinal { get; set; }

        [Column("NF_VENDA_INICIAL")]
        public int? NFVendaInicial { get; set; }

        [Column("NF_VENDA_FINAL")]
        public int? NFVendaFinal { get; set; }

        [Column("DTA_VENDA_INICIAL")]
        public DateTime? DtaVendaInicial { get; set; }

        [Column("DTA_VENDA_FINAL")]
        public DateTime? DtaVendaFinal { get; set; }

        [Column("DTA_ENTREGA_INI")]
        public DateTime? DtaEntregaIni { get; set; }

        [Column("DTA_ENTREGA_FIM")]
        public DateTime? DtaEntregaFim { get; set; }

        [Column("DTA_TX")]
        public DateTime? DtaTx { get; set; }
       
		[Column("CLIENTE")]
		public int? Cliente { get; set; }

        /// <summary>
        /// Non-nullable, so a JSON body lacking one of these flags leaves it false.
        /// </summary>
        [Required]
        [Column("NAO_TRANSMITIDO")]
        public bool NaoTransmitido { get; set; }

        [Required]
        [Column("TRANSMITIDO")]
        public bool Transmitido { get; set; }

        [Required]
        [Column("RETORNO_OK")]
        public bool RetornoOk { get; set; }

        [Required]
        [Column("RETORNO_COM_ERRO")]
        public bool RetornoComErro { get; set; }
    }


    //Response
	public class ObterDadosRelCigRennotiaResponseModel
	{
		[Column("NUMERO_NOTA_FISCAL")]
		public long NumeroNotaFiscal { get; set; }

		/// <summary>
		/// Filled from DTA_ENTRADA_SAIDA and typed as text, so no date parsing or formatting
		/// happens in this model.
		/// </summary>
		[Column("DTA_ENTRADA_SAIDA")]
		public string DtaVenda { get; set; }

		[MaxLength(20)]
		[Column("VEICULO")]
		public string Veiculo { get; set; }

		[MaxLength(20)]
		[Column("MODELO")]
		public string Modelo { get; set; }

		[MaxLength(17)]
		[Column("CHASSI")]
		public string Chassi { get; set; }
		
		/// <summary>
		/// CodUtilizacao reads column UTILIZACAO and NomeCliente below reads NOME; renaming either
		/// property keeps its Column name in force.
		/// </summary>
		[MaxLength(4)]
		[Column("UTILIZACAO")]
		public string? CodUtilizacao { get; set; }

		[MaxLength(40)]
		[Column("DES_UTILIZACAO")]
		public string? DesUtilizacao { get; set; }

		/// <summary>
		/// Range allows 0 to 99999999, eight digits; negative numbers fail.
		/// </summary>
		[Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
		[Column("CLIENTE")]
		public int Cliente { get; set; }

		[MaxLength(70)]
		[Column("NOME")]
		public string NomeCliente { get; set; }

		[Column("FISJUR")]
		public char Fisjur { get; set; }

		[Column("AREA")]
		public char? Area { get; set; }

		[MaxLength(20)]
		[Column("DES_AREA")]
		public string? DesArea { get; set; }

		[MaxLength(20)]
		[Column("COD_RECURSO_1")]
		public string? CodRecurso1 { get; set; }

		[MaxLength(20)]
		[Column("DES_RECURSO_1")]
		public string? DesRecurso1 { get; set; }

		[MaxLength(20)]
		[Column("COD_RECURSO_2")]
		public string? CodRecurso2 { get; set; }

		[MaxLength(20)]
		[Column("DES_RECURSO_2")]
		public string? DesRecurso2 { get; set; }

		[MaxLength(20)]
		[Column("COD_RECURSO_3")]
		public string? CodRecurso3 { get; set; }

		[MaxLength(20)]
		[Column("DES_RECURSO_3")]
		public string? DesRecurso3 { get; set; }

		[MaxLength(20)]
		[Column("GRUPO_MANUTENCAO")]
		public char? GrupoManutencao { get; set; }

		[Column("DES_GRUPO_MANUTENCAO")]
		public string? DesGrupoManutencao { get; set; }

		[MaxLength(14)]
		[Column("CPF_CNPJ")]
		public string CpfCnpj { get; set; }

		[MaxLength(14)]
		[Column("SITUACAO")]
		public int? Situacao { get; set; }

		[MaxLength(14)]
		[Column("DES_SITUACAO")]
		public string? DesSituacao { get; set; }

		[Column("ENDERECO")]
		public string Endereco { get; set; }

		[Column("CEP")]
		public string Cep { get; set; }

		[Column("DTA_ENTREGA")]
		public string? DtaEntrega { get; set; }

		/// <summary>
		/// Same six-digit limit of 0–999999 as NumeroCig in the other certificate models.
		/// </summary>
		[Column("NUMERO_CIG")]
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int NumeroCig { get; set; }

		[Column("NUM_PRODUTO_RENNOTIA")]
		public int NumProdutoRennotia { get; set; }

		[Column("NOME_DECISOR")]
		[MaxLength(44)]
		public string NomeDecisor { get; set; }

		/// <summary>
		/// Non-nullable here, unlike the nullable pair in RennotiaCigModel; Telefone is a long, so
		/// numbers above int's 2147483647 fit.
		/// </summary>
		[Column("DDD_TELEFONE")]
		public int DddTelefone { get; set; }

		[Column("TELEFONE")]
		public long Telefone { get; set; }

    }
}
