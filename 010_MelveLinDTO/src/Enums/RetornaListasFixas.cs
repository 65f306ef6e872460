/*
 * Identifies seven fixed option lists, numbered 0 to 6, each labelled by its Description. The
 * seven later names are aliases for those same numbers, so an alias and its original compare
 * equal, and ToString or Enum.GetName may give either name for one value. A Description lookup
 * made through an alias name finds none.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    public enum RetornaListasFixas
    {
        [Description("Selecionar Por ")]
        RgpSelecionarServicoPor = 0,

        [Description("Selecionar Por Tipo marca")]
        RgpSelecionarServicoPorTipoMarca = 1,

        [Description("Endereço a considerar na pequisa")]
        RgpTipoEndereco = 2,

        [Description("Tipo da movimentação do Veículo")]
        RgpTipoDeMovimentacao = 3,

        [Description("Tipo de Veículos")]
        RgpTodosNovosUsados = 4,

        [Description("Sexo do Cliente")]
        ComboBoxSexo = 5,

        [Description("Estado Civil do cliente")]
        ComboBoxEstadoCivil = 6,

        /// <summary>
        /// The names SelecaoClientesModulo reads, each on the list of the same caption.
        /// </summary>
        MetodoSelecaoClientes = RgpSelecionarServicoPor,
        MenorKmPara = RgpSelecionarServicoPorTipoMarca,
        TipoEndereco = RgpTipoEndereco,
        TipoAno = RgpTipoDeMovimentacao,
        CondVeiculo = RgpTodosNovosUsados,
        TipoSexo = ComboBoxSexo,
        TipoEstadoCivil = ComboBoxEstadoCivil
    }
}
