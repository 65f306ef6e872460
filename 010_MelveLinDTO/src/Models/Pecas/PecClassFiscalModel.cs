/*
 * Fiscal classification (NCM) records. A base model holds the key: classification number plus
 * segment code, and the part origin. The full model adds PIS, COFINS, IPI, import and ICMS rates
 * and codes. The update model copies new data next to the key the record had before the edit, so
 * both keys are sent together. Its constructor takes the new data and the original key, which
 * matches the two properties of PecClassFiscalEstruturaUpdateModel.
 */
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Classificacao and CodSegmentoNcm together form the key that the update model keeps in its
    /// Original fields.
    /// </summary>
    public class PecClassFiscalBaseModel
    {
        [Required]
        public long Classificacao { get; set; }
        
        [Required]
        public int CodSegmentoNcm { get; set; }
        public string OrigemPeca { get; set; }
    }
    public class PecClassFiscalModel : PecClassFiscalBaseModel
    {
        /// <summary>
        /// A non-nullable char, so [Required] is met by the default '\0'.
        /// </summary>
        [Required]
        public char Monofasica { get; set; }
        public DateTime? DtaAlteracao { get; set; }
        public decimal? BasePisNac { get; set; }
        public decimal? BaseCofinsNac { get; set; }
        public decimal? AliqPisImp { get; set; }
        public decimal? AliqCofinsImp { get; set; }
        public decimal? AliqIpiImp { get; set; }
        public decimal? AliqIpiNac { get; set; }
        public decimal? ImpostoImportacao { get; set; }
        public char? CalculaIpi { get; set; }
        public decimal? AliqMajoracaoCofins { get; set; }
        public decimal? BasePisImp { get; set; }
        public decimal? BaseCofinsImp { get; set; }
        public char? UtilizacaoNcm { get; set; }
        public decimal? PctIcmsDentroUf { get; set; }
        public decimal? PctRetencaoPis { get; set; }
        public decimal? PctRetencaoCofins { get; set; }
        /// <summary>
        /// Three ex-tarifário code and IPI-rate pairs, each nullable on its own.
        /// </summary>
        public int? CodigoExtarifario1 { get; set; }
        public decimal? PctIpiExtarifario1 { get; set; }
        public int? CodigoExtarifario2 { get; set; }
        public decimal? PctIpiExtarifario2 { get; set; }
        public int? CodigoExtarifario3 { get; set; }
        public decimal? PctIpiExtarifario3 { get; set; }
        public int? Cest { get; set; }
        public char? TipoCategoria { get; set; }
        public int? CodigoTributacaoSaida { get; set; }
        public int? CodigoTributacaoEntrada { get; set; }
    }
    public class PecClassFiscalUpdateModel : PecClassFiscalModel
    {
        /// <summary>
        /// The key as it was before the edit, taken from registroOriginal. The new key is taken
        /// from registroBase, so an edit that changes the key still carries the old values.
        /// </summary>
        public long OriginalClassificacao { get; set; }
        public int OriginalCodSegmentoNcm { get; set; }
        /// <summary>
        /// Both arguments are read without a null check, so a null argument throws
        /// NullReferenceException. Properties are copied one by one, so a property added to
        /// PecClassFiscalModel keeps its default here unless an assignment is added.
        /// </summary>
        public PecClassFiscalUpdateModel(PecClassFiscalModel registroBase, PecClassFiscalBaseModel registroOriginal)
        {
            OriginalClassificacao = registroOriginal.Classificacao;
            Classificacao = registroBase.Classificacao;
            Monofasica = registroBase.Monofasica;
            DtaAlteracao = registroBase.DtaAlteracao;
            BasePisNac = registroBase.BasePisNac;
            BaseCofinsNac = registroBase.BaseCofinsNac;
            AliqPisImp = registroBase.AliqPisImp;
            AliqCofinsImp = registroBase.AliqCofinsImp;
            AliqIpiImp = registroBase.AliqIpiImp;
            AliqIpiNac = registroBase.AliqIpiNac;
            ImpostoImportacao = registroBase.ImpostoImportacao;
            CalculaIpi = registroBase.CalculaIpi;
            AliqMajoracaoCofins = registroBase.AliqMajoracaoCofins;
            BasePisImp = registroBase.BasePisImp;
            BaseCofinsImp = registroBase.BaseCofinsImp;
            UtilizacaoNcm = registroBase.UtilizacaoNcm;
            PctIcmsDentroUf = registroBase.PctIcmsDentroUf;
            PctRetencaoPis = registroBase.PctRetencaoPis;
            PctRetencaoCofins = registroBase.PctRetencaoCofins;
            CodigoExtarifario1 = registroBase.CodigoExtarifario1;
            PctIpiExtarifario1 = registroBase.PctIpiExtarifario1;
            CodigoExtarifario2 = registroBase.CodigoExtarifario2;
            PctIpiExtarifario2 = registroBase.PctIpiExtarifario2;
            CodigoExtarifario3 = registroBase.CodigoExtarifario3;
            PctIpiExtarifario3 = registroBase.PctIpiExtarifario3;
            Cest = registroBase.Cest;
            TipoCategoria = registroBase.TipoCategoria;
            OriginalCodSegmentoNcm = registroOriginal.CodSegmentoNcm;
            CodSegmentoNcm = registroBase.CodSegmentoNcm;
            CodigoTributacaoSaida = registroBase.CodigoTributacaoSaida;
            CodigoTributacaoEntrada = registroBase.CodigoTributacaoEntrada;
        }
    }

    /// <summary>
    /// Pairs the edited data with the original key; these are the two inputs that
    /// PecClassFiscalUpdateModel's constructor takes.
    /// </summary>
    public class PecClassFiscalEstruturaUpdateModel
    {
        public PecClassFiscalModel NovosDadosRegistro { get; set; }
        public PecClassFiscalBaseModel IdentificadorRegistro { get; set; }
    }


    public class SelRegistroNCMRequest
    {
        /// <summary>
        /// The selection is passed as a single string.
        /// </summary>
        public string Selecionados { get; set; }
    }
}
