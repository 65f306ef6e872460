/*
 * Lookup shapes for title reports. Each lookup (department, user, origin, bank, reason, Revenda,
 * client category, accounts and Caixa) has a response row paired with a filter model, and
 * extra-parameter models carry Empresa, Revenda and related options. Filter properties are
 * nullable and tagged with SQLPaginacaoFiltro holding an alias-qualified column name such as
 * gd.NOME. Response rows use non-nullable keys.
 */
using MelveLin.DTO.Enums;
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Financeiro.Titulo
{
    /// <summary>
    /// Has no members; Json.NET serializes an instance as an empty object.
    /// </summary>
    public class TitulosRelatorioModel
    {
    }

    public class TituloRelatorioEmpresaRevendaDadosAdicionaisModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    /// <summary>
    /// Adds a title type string and a bool flag to the Empresa and Revenda pair; the flag is false
    /// unless sent.
    /// </summary>
    public class TituloOrigemReferenciaCruzadaDadosAdicionaisModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TituloTipo { get; set; }
        public bool Cadastro { get; set; }
    }

    #region Departamento
    public class TituloRelatorioDepartamentosResponseModel
    {
        public int Departamento { get; set; }
        public string Nome { get; set; }
    }

    /// <summary>
    /// Filter keys are nullable, so an unset filter stays null rather than becoming 0; each
    /// attribute string names an alias and a column, here gd.DEPARTAMENTO and gd.NOME.
    /// </summary>
    public class TituloRelatorioDepartamentosFilterRequestModel
    {
        [SQLPaginacaoFiltro("gd.DEPARTAMENTO")]
        public int? Departamento { get; set; }
        [SQLPaginacaoFiltro("gd.NOME")]
        public string Nome { get; set; }
    }
    #endregion

    #region Usuario
    public class TituloRelatorioUsuarioResponseModel
    {
        public int Usuario { get; set; }
        public string Login { get; set; }
    }

    public class TituloRelatorioUsuarioFilterRequestModel
    {
        [SQLPaginacaoFiltro("gu.USUARIO")]
        public int? Usuario { get; set; }
        [SQLPaginacaoFiltro("gu.LOGIN")]
        public string Login { get; set; }
    }
    #endregion

    #region Origem
    public class TituloRelatorioOrigemResponseModel
    {
        public int Origem { get; set; }
        public string Descricao { get; set; }
    }
    /// <summary>
    /// Same keys as TituloRelatorioOrigemResponseModel plus the SolicitaAprovacaoOrigem string,
    /// matching the three columns of TituloOrigemReferenciaCruzadaFilterModel.
    /// </summary>
    public class TituloOrigemReferenciaCruzadaResponseModel
    {
        public int Origem { get; set; }
        public string Descricao { get; set; }
        public string SolicitaAprovacaoOrigem { get; set; }
    }
    public class TituloRelatorioOrigemFilterModel
    {
        [SQLPaginacaoFiltro("fo.ORIGEM")]
        public int? Origem { get; set; }
        [SQLPaginacaoFiltro("fo.DES_ORIGEM")]
        public string Descricao { get; set; }
    }
    /// <summary>
    /// Same origin and description columns as TituloRelatorioOrigemFilterModel but under alias O,
    /// plus a filter on SOLICITA_APROVACAO_ORIGEM.
    /// </summary>
    public class TituloOrigemReferenciaCruzadaFilterModel
    {
        [SQLPaginacaoFiltro("O.ORIGEM")]
        public int? Origem { get; set; }
        [SQLPaginacaoFiltro("O.DES_ORIGEM")]
        public string Descricao { get; set; }
        [SQLPaginacaoFiltro("O.SOLICITA_APROVACAO_ORIGEM")]
        public string SolicitaAprovacaoOrigem { get; set; }
    }
    #endregion

    #region Banco
    public class TituloRelatorioBancoResponseModel
    {
        public int Banco { get; set; }
        public string Descricao { get; set; }
    }

    public class TituloRelatorioBancoFilterModel
    {
        /// <summary>
        /// Unlike the other filters, these column strings are written in mixed case.
        /// </summary>
        [SQLPaginacaoFiltro("B.Banco")]
        public int? Banco { get; set; }
        [SQLPaginacaoFiltro("B.Descricao")]
        public string Descricao { get; set; }
    }

    /// <summary>
    /// Filiais is one string, and BancoStatus is a nullable StatusAtivoInativoTodos, so leaving it
    /// out yields null rather than the enum's zero value.
    /// </summary>
    public class TituloRelatioBancoDadosAdicionaisModel
    {
        public string Filiais { get; set; }
        public StatusAtivoInativoTodos? BancoStatus { get; set; }
    }
    #endregion

    /// <summary>
    /// Inherits Empresa and Revenda and adds an optional Status of the same nullable enum type.
    /// </summary>
    public class TituloRelatioDadosAdicionaisStatusModel : TituloRelatorioEmpresaRevendaDadosAdicionaisModel
    {
        public StatusAtivoInativoTodos? Status { get; set; }
    }

    #region Motivo
    public class TituloRelatorioMotivoResponseModel
    {
        public int Motivo { get; set; }
        public string Descricao { get; set; }
    }
    public class TituloRelatorioMotivoFilterModel
    {
        [SQLPaginacaoFiltro("gm.MOTIVO")]
        public int? Motivo { get; set; }
        [SQLPaginacaoFiltro("gm.DES_MOTIVO")]
        public string Descricao { get; set; }
    }
    #endregion

    #region Revenda
    public class TitutoRelatorioRevendaResponseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string NomeFantasia { get; set; }
    }

    /// <summary>
    /// Empresa and Revenda are separate nullable filters on gr.EMPRESA and gr.REVENDA, so one may
    /// be set without the other.
    /// </summary>
    public class TitutoRelatorioRevendaFilterModel
    {
        [SQLPaginacaoFiltro("gr.EMPRESA")]
        public int? Empresa { get; set; }
        [SQLPaginacaoFiltro("gr.REVENDA")]
        public int? Revenda { get; set; }
        [SQLPaginacaoFiltro("gr.NOME_FANTASIA")]
        public string NomeFantasia { get; set; }
    }
    #endregion

    #region Categoria Cliente
    public class TitutoRelatorioCategoriaClienteResponseModel
    {
        public int Categoria { get; set; }
        public string Descricao { get; set; }
    }

    public class TitutoRelatorioCategoriaClienteFilterModel
    {
        [SQLPaginacaoFiltro("fcc.CATEGORIA")]
        public int? Categoria { get; set; }
        [SQLPaginacaoFiltro("fcc.DES_CATEGORIA_CLIENTE")]
        public string Descricao { get; set; }
    }
    #endregion

    #region Contas
    /// <summary>
    /// Selecionados is the only nullable member; Empresa and Revenda are plain ints that read 0
    /// when not supplied.
    /// </summary>
    public class TituloRelatorioContaContabilRequestModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? Selecionados { get; set; }
    }
    public class ContaTransitoriaFilialResponseModel
    {
        public string Conta { get; set; }
        public string Descricao { get; set; }
        public string Natureza { get; set; }
    }
    /// <summary>
    /// Conta is filtered as a string, matching the string Conta in
    /// ContaTransitoriaFilialResponseModel, not as a number like the other lookup keys.
    /// </summary>
    public class ContaTransitoriaFilialFilterModel
    {
        [SQLPaginacaoFiltro("cc.CONTA")]
        public string? Conta { get; set; }
        [SQLPaginacaoFiltro("cc.DES_CONTA")]
        public string? Descricao { get; set; }
        [SQLPaginacaoFiltro("cc.NATUREZA")]
        public string? Natureza { get; set; }
    }

    // Modelos utilizados na consulta dos caixas
    public class TituloRelatorioContaResponseModel
    {
        public int Caixa { get; set; }
        public string Descricao { get; set; }
    }

    public class TituloRelatorioContaFilterModel
    {
        [SQLPaginacaoFiltro("fc.CAIXA")]
        public int? Caixa { get; set; }
        [SQLPaginacaoFiltro("fc.DES_CAIXA")]
        public string? Descricao { get; set; }
    }
    #endregion
}
