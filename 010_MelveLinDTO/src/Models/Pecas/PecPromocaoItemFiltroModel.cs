/*
 * Describes filters for picking stock items into a promotion and the request that confirms the
 * picked items. The item filter and TipoSelecaoParametrosModel share the same selection code and
 * five optional filter objects. The confirm request therefore carries the selection settings
 * alongside the chosen PecPromocaoItemBaseModel rows. List fields such as Grupos are plain strings
 * whose format is not set here.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecPromocaoItemFiltroModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string? ItemEstoquePub { get; set; }
        /// <summary>
        /// One char flag per ABC class; their expected values are not validated here.
        /// </summary>
        public char ClassificacaoABCA { get; set; }
        public char ClassificacaoABCB { get; set; }
        public char ClassificacaoABCC { get; set; }
        public char ClassificacaoABCD { get; set; }
        public char ClassificacaoABCN { get; set; }
        public string? Grupos { get; set; }
        public string? Categorias { get; set; }
        public string? GrupoDescontos { get; set; }
        public string? LotesEconomicos { get; set; }
        public string? CodigoTributacaoS { get; set; }
        public string? Fornecedores { get; set; }

        /// <summary>
        /// Inclusive range: 0 through 4 pass, 5 or -1 fail. Nothing in the class ties a code to one
        /// of the filter objects below.
        /// </summary>
        [Range(0, 4, ErrorMessage = "Somente valores de 0 a 4 são permitidos.")]
        public int TipoSelecao { get; set; }
        public TempoPermanenciaFiltroModel? TempoPermanenciaFiltro { get; set; }
        public ExcessosEstoqueFiltroModel? ExcessosEstoqueFiltro { get; set; }
        public ClassicacaoABCFiltroModel? ClassicacaoABCFiltro { get; set; }
        public MovimentoSaidaFiltroModel? MovimentoSaidaFiltro { get; set; }
        public PorDemandaFiltroModel? PorDemandaFiltro { get; set; }
        public char EstoqueZero { get; set; }
        public char SomenteAtivos { get; set; }
    }

    /// <summary>
    /// Code and description pair, separate from the int TipoSelecao properties that share its name.
    /// </summary>
    public class TipoSelecao
    {
        public int Codigo { get; set; }
        public string? Descricao { get; set; }
    }

    public class TipoSelecaoParametrosModel
    {
        [Range(0, 4, ErrorMessage = "Somente valores de 0 a 4 são permitidos.")]
        public int TipoSelecao { get; set; }
        public TempoPermanenciaFiltroModel? TempoPermanenciaFiltro { get; set; }
        public ExcessosEstoqueFiltroModel? ExcessosEstoqueFiltro { get; set; }
        public ClassicacaoABCFiltroModel? ClassicacaoABCFiltro { get; set; }
        public MovimentoSaidaFiltroModel? MovimentoSaidaFiltro { get; set; }
        public PorDemandaFiltroModel? PorDemandaFiltro { get; set; }
    }

    public class ConfirmarSelecaoPecasModel
    {
        public List<PecPromocaoItemBaseModel> Pecas { get; set; }
        public int Usuario { get; set; }

        /// <summary>
        /// The pattern must match the whole value, so only 'S' or 'N' pass.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "Valores possíveis: S -> Sim ou N -> Não")]
        public char ContinuarComprandoItens { get; set; }

        public TipoSelecaoParametrosModel TipoSelecaoParametros { get; set; }
    }
}
