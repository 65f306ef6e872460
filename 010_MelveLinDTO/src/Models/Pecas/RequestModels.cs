/*
 * Validated request shapes for parts groups: searches built on BuscaSelRegistro, a two-field key
 * of Marca and Grupo, and the full group record that extends that key. PecGrupoUpdateModel pairs a
 * new record with the key of the row it replaces. Its constructor copies every field from the new
 * record and takes only Marca and Grupo from the original key, so one object carries both the old
 * and the new key. PecGrupoEstruturaUpdateModel holds exactly the two inputs that constructor
 * takes.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelRegistroGrupoEmpresasModel : BuscaSelRegistro
    {
        [Required]
        public Int32 Empresa { get; set; }

        /// <summary>
        /// Nullable: a null value passes RegularExpression validation, while a set value must be
        /// exactly 'S' or 'N'.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public Char? SelecionarGrupoEmpresas { get; set; }
    }
    public class PecGrupoBaseModel
    {
        /// <summary>
        /// Marca and Grupo form the key that PecGrupoUpdateModel reads from registroOriginal, so
        /// these limits also apply to the key being looked up.
        /// </summary>
        [Required]
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("GRUPO")]
        public int Grupo { get; set; }
    }
    public class PecGrupoModelCompleto : PecGrupoBaseModel
    {
        /// <summary>
        /// Allows up to 999999, wider than the 0 to 9999 range used for EMPRESA in the integration
        /// models.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(3)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("MODELO_CONSUMO")]
        public int ModeloConsumo { get; set; }

        [Column("INDICE")]
        public int? Indice { get; set; }

        [Required]
        [MaxLength(40)]
        [Column("DES_GRUPO")]
        public string DesGrupo { get; set; }

        [Required]
        [Column("PCT_LUCRO")]
        public double PctLucro { get; set; }

        /// <summary>
        /// These char flags have no pattern attribute, unlike the S/N fields elsewhere, so any
        /// character passes validation.
        /// </summary>
        [Required]
        [Column("IDENTIFICACAO_GRUPO")]
        public char IdentificacaoGrupo { get; set; }

        [Required]
        [Column("GRUPO_DA_MONTADORA")]
        public char GrupoDaMontadora { get; set; }

        [Required]
        [Column("EDICAO_INFORMADA")]
        public char EdicaoInformada { get; set; }

        [Required]
        [Column("PRECO_AUTOMATICO")]
        public char PrecoAutomatico { get; set; }

        [Required]
        [Column("CALC_CUSTO_REPOSICAO")]
        public char CalcCustoReposicao { get; set; }

        [Required]
        [MaxLength(40)]
        [Column("MASCARA_CLASSIFICACAO")]
        public string MascaraClassificacao { get; set; }

        [Required]
        [MaxLength(30)]
        [Column("MASCARA_EDICAO")]
        public string MascaraEdicao { get; set; }

        [Column("CALCULO_PRECO_AUTOMATICO")]
        public char? CalculoPrecoAutomatico { get; set; }

        [Column("VALOR_MINIMO_COMPRAS")]
        public decimal? ValorMinimoCompras { get; set; }

        [Column("PERCENTUAL_RENTABILIDADE")]
        public double? PercentualRentabilidade { get; set; }

        [Column("PERC_RENTABILIDADE_ATACADO")]
        public double? PercRentabilidadeAtacado { get; set; }

        [Column("PRECO_REVENDA")]
        public char? PrecoRevenda { get; set; }

        [Column("SCA_COD_GRUPO")]
        public int? ScaCodGrupo { get; set; }

        [Column("SCA_COD_SUBGRUPO")]
        public int? ScaCodSubgrupo { get; set; }

        [Column("PER_REBATE")]
        public double? PerRebate { get; set; }
    }
    /// <summary>
    /// Holds the original Marca and Grupo next to the inherited ones, so the old and new key travel
    /// in one object.
    /// </summary>
    public class PecGrupoUpdateModel : PecGrupoModelCompleto
    {
        public string OriginalMarca { get; set; }
        public int OriginalGrupo { get; set; }

        /// <summary>
        /// Both arguments are dereferenced without checks, so null for either throws
        /// NullReferenceException. Example: registroOriginal with Marca "AB" and Grupo 5 plus
        /// registroBase with Grupo 7 give OriginalGrupo 5 and Grupo 7. A property added to
        /// PecGrupoModelCompleto must also be copied here, or it keeps its default.
        /// </summary>
        public PecGrupoUpdateModel(PecGrupoModelCompleto registroBase, PecGrupoBaseModel registroOriginal)
        {
            OriginalMarca = registroOriginal.Marca;
            Marca = registroBase.Marca;
            OriginalGrupo = registroOriginal.Grupo;
            Grupo = registroBase.Grupo;
            Empresa = registroBase.Empresa;
            Modelo = registroBase.Modelo;
            ModeloConsumo = registroBase.ModeloConsumo;
            Indice = registroBase.Indice;
            DesGrupo = registroBase.DesGrupo;
            PctLucro = registroBase.PctLucro;
            IdentificacaoGrupo = registroBase.IdentificacaoGrupo;
            GrupoDaMontadora = registroBase.GrupoDaMontadora;
            EdicaoInformada = registroBase.EdicaoInformada;
            PrecoAutomatico = registroBase.PrecoAutomatico;
            CalcCustoReposicao = registroBase.CalcCustoReposicao;
            MascaraClassificacao = registroBase.MascaraClassificacao;
            MascaraEdicao = registroBase.MascaraEdicao;
            CalculoPrecoAutomatico = registroBase.CalculoPrecoAutomatico;
            ValorMinimoCompras = registroBase.ValorMinimoCompras;
            PercentualRentabilidade = registroBase.PercentualRentabilidade;
            PercRentabilidadeAtacado = registroBase.PercRentabilidadeAtacado;
            PrecoRevenda = registroBase.PrecoRevenda;
            ScaCodGrupo = registroBase.ScaCodGrupo;
            ScaCodSubgrupo = registroBase.ScaCodSubgrupo;
            PerRebate = registroBase.PerRebate;
        }
    }
    /// <summary>
    /// Its two properties match the two constructor arguments of PecGrupoUpdateModel: the new
    /// record and the key of the existing row.
    /// </summary>
    public class PecGrupoEstruturaUpdateModel
    {
        public PecGrupoModelCompleto NovosDadosRegistro { get; set; }
        public PecGrupoBaseModel IdentificadorRegistro { get; set; }
    }
    public class SelRegistroMdoGrupoEmpresasModel : BuscaSelRegistro
    {
        [Required]
        public Int32 Empresa { get; set; }
        public Boolean ChkGrupo { get; set; }
        public String Empresas { get; set; }
    }

    public class SelRegistroGrupoItemModel : BuscaSelRegistro
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// Marca has no [Required], so a search may omit it while Empresa and Revenda stay
        /// mandatory.
        /// </summary>
        public string Marca { get; set; }
    }

    /// <summary>
    /// Uses the same MaxLength limits (40 and 30) as the mask fields on PecGrupoModelCompleto, so a
    /// returned mask fits those fields.
    /// </summary>
    public class RetornaMascaraGrupoTotalModel
    {
        [Required]
        [MaxLength(40)]
        public string MascaraClassificacao { get; set; }

        [Required]
        [MaxLength(30)]
        public string MascaraEdicao { get; set; }
    }

}
