/*
 * Defines request shapes that extend BuscaSelRegistro, plus filter and extra-data classes keyed on
 * Tipo and subtype. In TipoTransacaoDadosFiltro, the four searchable properties are each tagged
 * with an upper-case column name, next to one computed display value.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class SelRegistroTipoTransacaoPermitidasRequest : BuscaSelRegistro
    {
        [Required]
        public int Usuario { get; set; }
    }

    public class SelregistroTipoTransacaoPorTipoRequest : BuscaSelRegistro
    {
        public char Tipo { get; set; }
    }

    public class TipoTransacaoDadosAdicional {
        public char? Tipo { get; set; }
        public char? SubTipo { get; set; }
    }

    public class TipoTransacaoDadosFiltro {

        [SQLPaginacaoFiltro("TIPO_TRANSACAO")]
        public string? TipoTransacao { get; set; }
        [SQLPaginacaoFiltro("DES_TIPO_TRANSACAO")]
        public string? DesTipoTransacao { get; set; }

        [SQLPaginacaoFiltro("TIPO")]
        public string? Tipo { get; set; }
        [SQLPaginacaoFiltro("SUBTIPO_TRANSACAO")]
        public string? SubtipoTransacao { get; set; }

        /// <summary>
        /// Read-only and computed on every read. For example, "A1" and "X" give "A1-X". With both
        /// null it gives "-", since string concatenation treats null as empty.
        /// </summary>
        public string? DescricaoExibicao { get { return TipoTransacao + "-" + DesTipoTransacao; } }
        

    }

    public class SelRegistroTipoTransacao
    {
        public string? Selecionados { get; set; }
        public bool? MultiplaEscolha { get; set; }
        public char? Tipo { get; set; }
        public char? SubTipo { get; set; }
    }
}
