/*
 * Kit search filter in which each property pairs with an _ID constant holding the same column text
 * as its SQLPaginacaoFiltro attribute and a _DESC constant holding a Portuguese label. The
 * constants and attribute arguments are separate literals.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoPesquisarKitFiltro
    {
        /// <summary>
        /// KIT_ID and the attribute below hold the same text; they must be changed together to stay
        /// aligned.
        /// </summary>
        public const string KIT_ID = "A.Kit";
        public const string KIT_DESC = "Kit";
        [SQLPaginacaoFiltro("A.Kit")]
        public string Kit { get; set; }

        public const string DESCRICAO_ID = "A.DesKit";
        public const string DESCRICAO_DESC = "Descrição";
        [SQLPaginacaoFiltro("A.DesKit")]
        public string DesKit { get; set; }

        public const string FABRICA_ID = "A.KitFabrica";
        public const string FABRICA_DESC = "Kit Fábrica";
        [SQLPaginacaoFiltro("A.KitFabrica")]
        public string KitFabrica { get; set; }

        public const string MODELO_ID = "A.ModeloVeiculo";
        public const string MODELO_DESC = "Modelo";
        [SQLPaginacaoFiltro("A.ModeloVeiculo")]
        public string ModeloVeiculo { get; set; }
    }
}
