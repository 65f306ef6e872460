/*
 * Holds department data keyed by company, dealer and department number, with validation on each
 * column. The subclasses add a composite display key, an extended set of fiscal and service
 * columns, and a balcão flag. The other classes carry request, filter, combo and selection shapes
 * that reuse these keys.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Geral
{
    public class GerDepartamentoModel
    {
        /// <summary>
        /// Empresa, Revenda and Departamento each carry Key, so the three together identify one
        /// department.
        /// </summary>
        [Key]
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Key]
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        /// <summary>
        /// Only 1 to 999 pass, so 0 or 1000 fail with the range message.
        /// </summary>
        [Key]
        [Required]
        [Range(1,999 , ErrorMessage = "Código do Departamento deve estar entre 1 e 999.")]
        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }
        /// <summary>
        /// Not Required, so null passes, but an empty string fails the 1-character minimum.
        /// </summary>
        [StringLength(30, MinimumLength = 1)]
        [Column("NOME")]
        public string Nome { get; set; }
    }

    public class GerDepartamentoModelPaginado : GerDepartamentoModel
    {
        /// <summary>
        /// Builds the key text on each read by joining the three parts with dots, for example
        /// Empresa 1, Revenda 2, Departamento 15 gives "1.2.15".
        /// </summary>
        public string Chave { get => $"{Empresa}.{Revenda}.{Departamento}"; }
    }

    public class GerDepartamentoModelOfi : GerDepartamentoModel
    {
        /// <summary>
        /// RegularExpressionAttribute must match the whole value, so only one of the letters A, B,
        /// O, T or V passes, and the 1-character minimum rejects an empty string.
        /// </summary>
        [StringLength(1, MinimumLength = 1)]
        [Column("IDENTIFICACAO")]
        [RegularExpression("[ABOTV]", ErrorMessage = "A -> Administração B -> Balcão O -> Oficina T -> Telemarketing V -> Veiculos")]
        public string Identificacao { get; set; }
        /// <summary>
        /// Has no Column or pattern check; a given value must be exactly one character, and null
        /// passes.
        /// </summary>
        [StringLength(1, MinimumLength = 1)]
        public string CobraTaxa { get; set; }
        /// <summary>
        /// Minimum 0 and a pattern check that lets empty values through mean null, "", "S" and "N"
        /// are all accepted.
        /// </summary>
        [StringLength(1, MinimumLength = 0)]
        [Column("EXPEDICAO")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Usa expedição  N -> Não usa expedição")]
        public string Expedicao { get; set; }
        [StringLength(5, MinimumLength = 0)]
        [Column("NOME_ABREV")]
        public string NomeAbrev { get; set; }
        [StringLength(1, MinimumLength = 0)]
        [Column("MODALIDADE")]
        [RegularExpression("[AV]", ErrorMessage = "A -> Atacado V -> Varejo")]
        public string Modalidade { get; set; }
        [StringLength(1, MinimumLength = 0)]
        [Column("INATIVO_CONSULTAS")]
        public string InativoConsultas { get; set; }
        /// <summary>
        /// Accepts seven letters, adding C and S to the set used by Identificacao.
        /// </summary>
        [StringLength(1, MinimumLength = 0)]
        [Column("SETOR")]
        [RegularExpression("[ABCOSTV]", ErrorMessage = "A -> Administração B -> Balcão C -> Consórcio O -> Oficina S -> Seguro T -> Telemarketing V -> Veículo")]
        public string Setor { get; set; }
        [StringLength(15, MinimumLength = 0)]
        [Column("COD_ATIVIDADE_SERVICO")]
        public string CodAtividadeServico { get; set; }
        [StringLength(20, MinimumLength = 0)]
        [Column("CODIGO_CNAE")]
        public string CodigoCNAE { get; set; }
        [StringLength(150, MinimumLength = 0)]
        [Column("DES_COD_ATIVIDADE")]
        public string DesCodAtividade { get; set; }
        [StringLength(150, MinimumLength = 0)]
        [Column("DES_CODIGO_CNAE")]
        public string DesCodigoCNAE { get; set; }
        [StringLength(25, MinimumLength = 0)]
        [Column("NFS_COD_TRIBUTACAO_MUNICIPIO")]
        public string NFSCodTributacaoMunicipio { get; set; }
        [StringLength(1, MinimumLength = 0)]
        [Column("NFE_ENVIA_PDF")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim N -> Não")]
        public string NFEEnviaPDF { get; set; }
        [StringLength(1, MinimumLength = 0)]
        [Column("NAO_RETER_ISSQN")]
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim N -> Não")]
        public string NaoReterISSQN { get; set; }
        [StringLength(3, MinimumLength = 0)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }
        [StringLength(15, MinimumLength = 0)]
        [Column("COD_SERVICO_SPED")]
        public string CodServicoSPED { get; set; }
        [StringLength(150, MinimumLength = 0)]
        [Column("DES_SERVICO_SPED")]
        public string DesServicoSPED { get; set; }
    }

    public class GerDepartamentoManutencao : GerDepartamentoModelOfi
    {
        public char? ExpedicaoBalcao { get; set; }
    }

    public class GerDepartamentoAux
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Selecionados { get; set; }
        public string EmpresaRevendaAux { get; set; }
    }

    public class GerDepartamentoEmpresaRevenda
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string EmpresaMultipla { get; set; }
        public string RevendaMultipla { get; set; }
        public string Selecionados { get; set; }
    }

    public class SelRegistroFiltroGerDepartamentoEmpresaRevendaDupla
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? EmpresaTela { get; set; }
        public int? RevendaTela { get; set; }
        public string Selecionados { get; set; }
    }

    public class DepartamentoSelRegistroRequest : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    public class GetDepartamentoIssqnRequestModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("DEPARTAMENTO")]
        public int Departamento { get; set; }
    }

    /// <summary>
    /// Read as a single char from NAO_RETER_ISSQN, the same column that GerDepartamentoModelOfi
    /// holds as a string.
    /// </summary>
    public class GetDepartamentoIssqnResponseModel
    {
        [Column("NAO_RETER_ISSQN")]
        public char NaoRetenIssqn { get; set; }
    }

    /// <summary>
    /// Nullable and string properties stay null when the filter is not set, and each one names its
    /// column through SQLPaginacaoFiltroAttribute.
    /// </summary>
    public class GerDepartamentoFiltro
    {
        [SQLPaginacaoFiltroAttribute("DEPARTAMENTO")] public int? Departamento { get; set; }
        [SQLPaginacaoFiltroAttribute("NOME")] public string Nome { get; set; }
    }

    public class GerDepartamentoDadosAdicionais : IdentificadorBaseAtendimentoModel
    {
        public long? Contato { get; set; }
    }

    public class GerDepartamentoSelRegistro : BuscaSelRegistro
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    public class ComboGerDepartamento
    {
        public string Departamento { get; set; }
        public string Nome { get; set; }
    }

    public class GerDepartamentoSelRegistroEmpresaRequest : BuscaSelRegistro
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
    }

    public class GerDepartamentoSelRegistroRevendasModel : BuscaSelRegistro
    {
        /// <summary>
        /// The ranges bound Empresa to six digits and Revenda to two, so 1000000 or 100 fail with
        /// their messages.
        /// </summary>
        [Range(0,999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")] 
        public int Empresa { get; set; }
        [Range(0,99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        public string Revendas { get; set; }
        public bool MultiplaEscolha { get; set; }
    }
}
