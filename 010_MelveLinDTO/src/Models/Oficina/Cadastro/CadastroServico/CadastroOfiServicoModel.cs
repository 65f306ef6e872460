/*
 * Describes one workshop service record field by field, against the database columns named in each
 * Column attribute. Range and MaxLength cap how many digits or characters a value may have, and
 * Required marks the fields a valid record needs. Many flags are single characters, nullable where
 * the column may be empty.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina.Cadastro.CadastroServico
{
    public class CadastroOfiServicoModel
    {

        /// <summary>
        /// Parameterless and empty, so every property starts at its type's default: 0, null or the
        /// null character.
        /// </summary>
        public CadastroOfiServicoModel()
        {
        }

        /// <summary>
        /// The range bounds the digit count that the message names: 999999 passes, while 1000000
        /// and any negative value fail.
        /// </summary>
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        
        /// <summary>
        /// Nullable, and a null value passes the range check. When set, the value must lie between
        /// 0 and 9999999.
        /// </summary>
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("SERVICO")]
        public int? Servico { get; set; }

        /// <summary>
        /// Required rejects null and, by default, empty or whitespace-only strings. MaxLength then
        /// caps the length at 15 characters.
        /// </summary>
        [Required]
        [MaxLength(15)]
        [Column("MAODEOBRA")]
        public String Maodeobra { get; set; }

        [Required]
        [MaxLength(7)]
        [Column("MODELO_SERVICO")]
        public String ModeloServico { get; set; }

        /// <summary>
        /// Optional text: MaxLength accepts null, so only a non-null value longer than 8 characters
        /// fails.
        /// </summary>
        [MaxLength(8)]
        [Column("ADICIONAL_SERVICO")]
        public String? AdicionalServico { get; set; }

        [MaxLength(3)]
        [Column("DETALHAMENTO_ENGENHARIA")]
        public String? DetalhamentoEngenharia { get; set; }

        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Required]
        [Column("CATEGORIA_SERVICO")]
        public int CategoriaServico { get; set; }

        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Required]
        [Column("CODIGO_TRIBUTACAO")]
        public int CodigoTributacao { get; set; }

        [Required]
        [Column("UNIDADE_TEMPO")]
        public Double UnidadeTempo { get; set; }

        [MaxLength(15)]
        [Column("COD_MUNICIPAL")]
        public String? CodMunicipal { get; set; }

        [Required]
        [Column("ACRESCIMO_DESCONTO")]
        public Char AcrescimoDesconto { get; set; }

        [Column("MONTADORA")]
        public Char? Montadora { get; set; }

        /// <summary>
        /// A single digit: 0 to 9 pass, and 10 fails.
        /// </summary>
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        [Required]
        [Column("TIPO_REQUISICAO")]
        public int TipoRequisicao { get; set; }

        /// <summary>
        /// The price is a nullable double, while the cost fields further down use decimal?, so the
        /// two kinds of amount differ in type.
        /// </summary>
        [Column("VAL_SERVICO_UNITARIO")]
        public double? ValServicoUnitario { get; set; }

        [Column("ANO_MODELO")]
        public int? AnoModelo { get; set; }

        [Column("ARREDONDA_TRUNCA")]
        public Char? ArredondaTrunca { get; set; }

        [Column("ATIVO")]
        public Char? Ativo { get; set; }

        [MaxLength(15)]
        [Column("PREF_COD_MUNICIPAL")]
        public String? PrefCodMunicipal { get; set; }

        [Column("RETER_INSS")]
        public Char? ReterInss { get; set; }

        [Column("EXIGE_MOTOR")]
        public Char? ExigeMotor { get; set; }

        [Column("EXIGE_CAMBIO")]
        public Char? ExigeCambio { get; set; }

        [MaxLength(4)]
        [Column("CAMPANHA")]
        public String? Campanha { get; set; }

        [Column("LETRA_CAMPANHA")]
        public Char? LetraCampanha { get; set; }

        //S - Serviço 
        //D - Mao de Obra de Desconto
        //A - Mao de Obra Auxiliar
        //G - Mao de Obra de Garantia
        //B - Mao de Obra Auxiliar Borracharia
        //P - Mao de Obra Interna (Oficina Mecanica)
        //L - Mao de Obra Interna (Lanternagem)
        //N - Mao de Obra Interna (Borracharia)
        //O - Mao de Obra Auxiliar/Interna
        //E - Mao de Obra de Cortesia
        //K - Mao de Obra para CTC(Ticket)
        //C - Mao de Obra para Cliente de Contrato
        //F - Mao de Obra Service Prepay 
        //R - Mao de Obra Revisão Tordavik
        [Column("TIPO_OPERACAO")]
        public Char? TipoOperacao { get; set; }

        /// <summary>
        /// The codes and descriptions below are optional text with their own caps, for example 6
        /// characters for CodServGm and 150 for DesCodigoCnae.
        /// </summary>
        [MaxLength(6)]
        [Column("COD_SERV_GM")]
        public String? CodServGm { get; set; }

        [MaxLength(40)]
        [Column("SERVICO_FABRICA")]
        public String? ServicoFabrica { get; set; }

        [Column("TIPO_SERVICO_REINF")]
        public int? TipoServicoReinf { get; set; }

        [Column("SERV_15_20_25_REINF")]
        public int? Serv152025Reinf { get; set; }

        [Column("TRIBUTA_SERVICO_DE_PCC")]
        public Char? TributaServicoDePcc { get; set; }

        [MaxLength(20)]
        [Column("CODIGO_CNAE")]
        public String? CodigoCnae { get; set; }

        [MaxLength(150)]
        [Column("DES_CODIGO_CNAE")]
        public String? DesCodigoCnae { get; set; }

        [Column("INTEGRA_API_PARCERIAS")]
        public Char? IntegraApiParcerias { get; set; }

        /// <summary>
        /// Unlike most of the tax flags around it, this one is required and non-nullable.
        /// </summary>
        [Required]
        [Column("TRIBUTA_SERVICO_DE_IR")]
        public Char TributaServicoDeIr { get; set; }

        [Column("FORNECEDOR_SERVTERC")]
        public int? FornecedorServterc { get; set; }

        /// <summary>
        /// Costs use decimal, which keeps base-10 values such as 0.10 exact where double does not.
        /// </summary>
        [Column("VALOR_CUSTO_SERVTERC")]
        public decimal? ValorCustoServterc { get; set; }

        [Column("VALOR_CUSTO_SERVICO")]
        public decimal? ValorCustoServico { get; set; }

        [Column("PENDENTE_APROVACAO")]
        public Char? PendenteAprovacao { get; set; }

        [Column("PERMITE_ALT_PRECO_OS")]
        public Char? PermiteAltPrecoOs { get; set; }

        [Column("TRIBUTA_SERVICO_DE_ISSQN")]
        public Char? TributaServicoDeIssqn { get; set; }

        [Column("SOLICITACAO_OBRIG_SERVTERC")]
        public Char? SolicitacaoObrigServterc { get; set; }

        /// <summary>
        /// The two SCA text fields are optional and capped at 30 characters each.
        /// </summary>
        [MaxLength(30)]
        [Column("SCA_DES_PRODUTO")]
        public String? ScaDesProduto { get; set; }

        [MaxLength(30)]
        [Column("SCA_DES_SERIE")]
        public String? ScaDesSerie { get; set; }
    }
}
