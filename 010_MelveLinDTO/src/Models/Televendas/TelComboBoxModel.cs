/*
 * Defines filter and result shapes for combo-box lookups. Each filter class tags its properties
 * with SQLPaginacaoFiltro, pairing each property with a column expression string. The
 * DadosAdicionais classes carry an Empresa, and optionally a contact type, as extra lookup inputs.
 * Results come back either as a code with a description or as an Empresa, Revenda and description.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Televendas
{
    public class TipoContatoFiltro
    {
        /// <summary>
        /// Nullable, so an unset code is null and can be told apart from code 0.
        /// </summary>
        [SQLPaginacaoFiltro("T.TIPO_CONTATO")]
        public int? Codigo { get; set; }
        [SQLPaginacaoFiltro("T.DES_TIPO_CONTATO")]
        public string Descricao { get; set; }
    }
    public class SubTipoContatoFiltro
    {
        [SQLPaginacaoFiltro("T.SUB_TIPO_CONTATO")]
        public int? Codigo { get; set; }
        [SQLPaginacaoFiltro("T.DES_SUB_TIPO_CONTATO")]
        public string Descricao { get; set; }
    }
    public class FormaContatoFiltro
    {
        [SQLPaginacaoFiltro("T.FORMA_CONTATO")]
        public int? Codigo { get; set; }
        [SQLPaginacaoFiltro("T.DES_FORMA_CONTATO")]
        public string Descricao { get; set; }
    }
    public class FiliaisFiltro
    {
        /// <summary>
        /// Empresa and Revenda are strings here, unlike the int codes in the result classes below,
        /// so the filter value is carried as text.
        /// </summary>
        [SQLPaginacaoFiltro("T.EMPRESA")]
        public string Empresa { get; set; }
        [SQLPaginacaoFiltro("T.REVENDA")]
        public string Revenda { get; set; }
        [SQLPaginacaoFiltro("T.NOME_FANTASIA")]
        public string Descricao { get; set; }

    }
    public class FiliaisCondicaoPagamento
    {
        [SQLPaginacaoFiltro("T.CONDICAO")]
        public int? Codigo { get; set; }
        [SQLPaginacaoFiltro("T.DES_CONDICAO")]
        public string Descricao { get; set; }
    }
    public class DadosAdicionaisEmpresa
    {
        public int Empresa { get; set; }
    }
    /// <summary>
    /// Inherits Empresa, so a contact-type lookup carries both values.
    /// </summary>
    public class DadosAdicionaisEmpresaTipoContato : DadosAdicionaisEmpresa
    {
        public int TipoContato { get; set; }
    }

    public class CodigoDescricaoRetorno
    {
        public int? Codigo { get; set; }
        public string Descricao { get; set; }
    }

    public class EmpresaRevendaDescricaoRetorno
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Descricao { get; set; }

    }
}
