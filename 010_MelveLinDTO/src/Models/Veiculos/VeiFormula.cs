/*
 * Holds request and row shapes for formula lines and their reference data. RequestFormula is one
 * formula line keyed by Empresa, Formula and LinhaFormula, the same three fields that
 * ObjetoDeleteLinha carries, with flags stored as single characters next to optional numbers and
 * codes. The smaller classes carry selection strings, a description-and-values pair, and rows
 * shaped as RetoraVeiTipoRetorno, RetornaRevendasOrigens and RetornaFinIndiceFinanceiro. Those
 * last three have validation attributes but no column names.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculos
{
    /// <summary>
    /// Limits are checked only when DataAnnotations validation runs on the object, and each Column
    /// attribute names the column its property maps to.
    /// </summary>
    public class RequestFormula
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(10)]
        [Column("FORMULA")]
        public string Formula { get; set; }

        /// <summary>
        /// Range is inclusive, so 99999 passes and 100000 fails. This is the same range used by
        /// ObjetoDeleteLinha and VeiFormulaLinhaPer.
        /// </summary>
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("LINHA_FORMULA")]
        public int LinhaFormula { get; set; }

        [Required]
        [MaxLength(40)]
        [Column("DES_LINHA_FORMULA")]
        public string DesLinhaFormula { get; set; }

        /// <summary>
        /// Required never fails on a non-nullable char, because an unset char is '\0' and not null;
        /// this holds for every Required char in this file.
        /// </summary>
        [Required]
        [Column("REFERENCIA")]
        public char Referencia { get; set; }

        [MaxLength(3)]
        [Column("INCIDENCIA")]
        public string Incidencia { get; set; }

        [Required]
        [Column("STATUS")]
        public char Status { get; set; }

        [Required]
        [Column("CUSTO_CONTABIL")]
        public char CustoContabil { get; set; }

        [Required]
        [Column("BASE_FINANCEIRO")]
        public char BaseFinanceiro { get; set; }

        [Required]
        [Column("PRECO_VISTA")]
        public char PrecoVista { get; set; }

        [Required]
        [Column("CUSTO_TOTAL")]
        public char CustoTotal { get; set; }

        [Required]
        [Column("MARGEM_CONTRIBUICAO")]
        public char MargemContribuicao { get; set; }

        [Required]
        [Column("LUCRO_BRUTO")]
        public char LucroBruto { get; set; }

        [Required]
        [Column("COMISSAO")]
        public char Comissao { get; set; }

        /// <summary>
        /// Nullable fields such as this one may be left null to mean unset, which the required char
        /// fields cannot express.
        /// </summary>
        [Column("DIA")]
        public int? Dia { get; set; }

        /// <summary>
        /// Percentual is a double while ValorFixo is a decimal, so the fixed amount keeps exact
        /// decimal digits and the percentage may not.
        /// </summary>
        [Column("PERCENTUAL")]
        public double? Percentual { get; set; }

        [Column("VALOR_FIXO")]
        public decimal? ValorFixo { get; set; }

        [Column("INDICE")]
        public int? Indice { get; set; }

        [Required]
        [Column("TIPO")]
        public char Tipo { get; set; }

        [Column("TIPO_VALOR")]
        public char? TipoValor { get; set; }

        [Column("GERAR_TITULO")]
        public char? GerarTitulo { get; set; }

        [Column("PREVISAO")]
        public char? Previsao { get; set; }

        [Column("DIAS_VECTO")]
        public int? DiasVecto { get; set; }

        [Column("REVENDA_ORIGEM")]
        public int? RevendaOrigem { get; set; }

        [Column("ORIGEM")]
        public int? Origem { get; set; }

        [Column("CLIENTE")]
        public int? Cliente { get; set; }

        [Column("TIPO_RETORNO")]
        public char? TipoRetorno { get; set; }

        [Column("DIAS_ADICIONAIS_VENDA")]
        public int? DiasAdicionaisVenda { get; set; }

        [Column("TIPO_VECTO")]
        public char? TipoVecto { get; set; }

        [MaxLength(40)]
        [Column("TRANS_VENDA_INTERNA")]
        public string TransVendaInterna { get; set; }

        [Required]
        [Column("EXCLUI_TITULO_NA_DEVOLUCAO")]
        public char ExcluiTituloNaDevolucao { get; set; }

        [Column("GERAR_TITULO_PARA_FI")]
        public char? GerarTituloParaFi { get; set; }

        [Column("SOMA_SERVICOS_VENDA_INTERNA")]
        public char? SomaServicosVendaInterna { get; set; }

        /// <summary>
        /// Here TipoTransacao is a single nullable char, whereas VeiFichaIndividualVeiculoModel
        /// uses a string of up to 3 characters under the same column name.
        /// </summary>
        [Column("TIPO_TRANSACAO")]
        public char? TipoTransacao { get; set; }

        [MaxLength(10)]
        [Column("GRUPO_BONUS")]
        public string GrupoBonus { get; set; }

        [Column("TITULO_INDIVIDUAL_BONUS")]
        public char? TituloIndividualBonus { get; set; }

        [Column("GERAR_TITULO_VALOR_NEGATIVO")]
        public char? GerarTituloValorNegativo { get; set; }

        [Column("CONSIDERAR_DEFLACAO")]
        public char? ConsiderarDeflacao { get; set; }

        [Column("CALCULA_ISSQN")]
        public char? CalculaIssqn { get; set; }

        [Column("SOMA_ICMS_PARTILHA")]
        public char? SomaIcmsPartilha { get; set; }

        [Column("SOMA_OUTRAS_DESPESAS")]
        public char? SomaOutrasDespesas { get; set; }

        [Column("NAO_CONSIDERAR_ICMS_SEG_CONT")]
        public char? NaoConsiderarIcmsSegCont { get; set; }

        /// <summary>
        /// Same column name and 20-character limit as TabelaBonus.CodBonus.
        /// </summary>
        [MaxLength(20)]
        [Column("COD_BONUS")]
        public string CodBonus { get; set; }
    }

    public class SelRegistroTransVendaInterna
    {
        /// <summary>
        /// There are no attributes, so a null or empty Selecionados passes validation.
        /// </summary>
        public string Selecionados { get; set; }
    }

    /// <summary>
    /// Inherits Selecionados and adds Empresa, so an instance can be used wherever a
    /// SelRegistroTransVendaInterna is expected.
    /// </summary>
    public class SelRegistroGrupoBonus : SelRegistroTransVendaInterna
    {
        public int Empresa { get; set; }
    }

    public class RetornaDescricaoEValores
    {
        /// <summary>
        /// The parameter names equal the property names, so the this. prefix is needed. Without it,
        /// each line would assign a parameter to itself and both properties would stay null.
        /// </summary>
        public RetornaDescricaoEValores(string Descricao, string Valores)
        {
            this.Descricao = Descricao;
            this.Valores = Valores;
        }

        public string Descricao { get; set; }
        public string Valores { get; set; }
    }

    /// <summary>
    /// Has the same kinds of limits as the mapped rows but no Column names.
    /// </summary>
    public class RetoraVeiTipoRetorno
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        public char TipoRetorno { get; set; }

        [Required]
        [MaxLength(30)]
        public string DesTipoRetorno { get; set; }

        [Required]
        public char Obrigatorio { get; set; }

        /// <summary>
        /// InativoConsultas and ControlaEmpenho may be null, unlike the required chars above.
        /// </summary>
        public char? InativoConsultas { get; set; }

        public char? ControlaEmpenho { get; set; }
    }

    public class RetornaRevendasOrigens
    {
        /// <summary>
        /// The range 0 to 99 matches VeiTaxaRevendaBaseModel.Revenda.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int IdRevenda { get; set; }

        [MaxLength(40)]
        public string NomeFantasiaRevenda { get; set; }
    }

    public class RetornaFinIndiceFinanceiro
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        /// <summary>
        /// Indice is limited to 0..99 here, while RequestFormula.Indice is an int? with no range.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Indice { get; set; }

        [Required]
        [MaxLength(40)]
        public string DesIndice { get; set; }

        [Required]
        public char Periodo { get; set; }

        [MaxLength(3)]
        public string IndexadorFord { get; set; }

        public char? SimulacaoPecas { get; set; }
    }
}
