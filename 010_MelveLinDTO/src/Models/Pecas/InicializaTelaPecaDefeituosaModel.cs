/*
 * Holds request, check and result shapes for a screen handling defective parts: an initialisation
 * request and result, two check models, alteration and inclusion models, and a validation model.
 * None of these classes carries validation attributes, so no field limit is enforced here.
 */
using System;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Contato is a long while the other numeric identifiers are int, and NroSg is a string. None
    /// of the numbers is nullable, so an unsent number arrives as 0.
    /// </summary>
    public class InicializaTelaPecaDefeituosaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public string NroSg { get; set; }
        public int NroOs { get; set; }
        public int ItemEstoque { get; set; }
    }

    public class InicializaTelaPecaDefeituosaResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string CodItem { get; set; }
        public char? SituacaoPeca { get; set; }
        public char? SituacaoEnvio { get; set; }
        /// <summary>
        /// The ? on string is a compile-time nullability annotation only. It changes no runtime
        /// behaviour, and plain string fields can hold null just the same.
        /// </summary>
        public string? Defeito { get; set; }
        public string? TipoGarantia { get; set; }
        public string? Fornecedor { get; set; }
        public DateTime? DataVenda { get; set; }
        public string NroSg { get; set; }
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
    }

    public class VerificaNroSGModel
    {
        /// <summary>
        /// IdItemSg is a non-nullable char, so an unset value is the '\0' character rather than
        /// null.
        /// </summary>
        public char IdItemSg { get; set; }
        public int ItemEstoque { get; set; }
        public int CodEspelho { get; set; }
        public string TipoPeca { get; set; }
        public int? IdEspelho { get; set; }
        public int? CodMarca { get; set; }
        public int? ChassiSimpRemessa { get; set; }
        public string CodClassificacao { get; set; }
        public int? IdPecaSimpRemessa { get; set; }
        public char? EspelhoZerado { get; set; }
    }

    public class VerificaSgExistenteEmEspelhoImportadoModel
    {
        public char? Status { get; set; }
        public decimal? VlrBaseIcms { get; set; }
        public decimal? VlrImpostoIcms { get; set; }
        public char IdItemSg { get; set; }
    }

    public class RealizaAlteracaoPecaDefeituosaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NroSg { get; set; }
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
        public int ItemEstoque { get; set; }
        public string? Defeito { get; set; }
        public string? TipoGarantia { get; set; }
        public string? Fornecedor { get; set; }
        /// <summary>
        /// Here SituacaoPeca and SituacaoEnvio are plain chars, whereas the inclusion and
        /// initialisation models use char?. A missing value therefore becomes '\0' rather than
        /// null.
        /// </summary>
        public char SituacaoPeca { get; set; }
        public char SituacaoEnvio { get; set; }
        public DateTime? DataVenda { get; set; }
        public int NroOs { get; set; }
        public string CodItem { get; set; }
        /// <summary>
        /// RegistroOriginal is typed with OfiPecaDefeituosaBaseModel from the Oficina namespace and
        /// is nullable, so an alteration may omit it.
        /// </summary>
        public DTO.Models.Oficina.OfiPecaDefeituosaBaseModel? RegistroOriginal { get; set; }
    }

    public class RealizaInclusaoPecaDefeituosaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NroSg { get; set; }
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
        public string? Defeito { get; set; }
        public string? TipoGarantia { get; set; }
        public string? Fornecedor { get; set; }
        public char? SituacaoPeca { get; set; }
        public char? SituacaoEnvio { get; set; }
        public DateTime? DataVenda { get; set; }
        public int NroOs { get; set; }
        public string CodItem { get; set; }
        /// <summary>
        /// The inclusion model has Contato but no ItemEstoque, while the alteration model has
        /// ItemEstoque but no Contato.
        /// </summary>
        public long Contato { get; set; }
    }

    public class ValidaDadosPecaDefeituosa
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NroSg { get; set; }
        public double Quantidade { get; set; }
        public double ValorUnitario { get; set; }
        public string CodItem { get; set; }
        public char? SituacaoPeca { get; set; }
        public char? SituacaoEnvio { get; set; }
    }
}
