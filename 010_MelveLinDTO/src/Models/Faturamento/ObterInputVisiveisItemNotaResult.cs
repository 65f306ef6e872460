
/*
 * Returns boolean Visible and Enabled flags for named inputs, tabs and buttons, plus
 * CodtributacaoItem and ValTotalNotaItem.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ObterInputVisiveisItemNotaResult
    {
        /// <summary>
        /// Four Visible flags and two Enabled flags come first; a second group of two tab Visible
        /// flags and a run of Enabled flags follows.
        /// </summary>
        public bool ValFreteVisible { get; set; }
        public bool CodtributacaoItemVisible { get; set; }
        public bool TabDadosOSNFDevolucaoVisible { get; set; }
        public bool NroOsVisible { get; set; }
        public bool PctPisEnabled { get; set; }
        public bool PctCofinsEnabled { get; set; }

        /// <summary>
        /// Each bool defaults to false, so any flag the producer leaves unset reads as hidden or
        /// disabled.
        /// </summary>
        public bool TabItemEstoqueVisible { get; set; }
        public bool TabQuantidadesVisible { get; set; }
        public bool ItemEstoquePubEnabled { get; set; }
        public bool DesItemEstoqueEnabled { get; set; }
        public bool QuantidadeEnabled { get; set; }
        public bool ValTotalNotaItemEnabled { get; set; }
        public bool ValBaseIpiEnabled { get; set; }
        public bool AliquotaIpiEnabled { get; set; }
        public bool ValIpiEnabled { get; set; }
        public bool PerDescontoEnabled { get; set; }
        public bool ValDescontoEnabled { get; set; }
        public bool PctMargemLucroItemEnabled { get; set; }
        public bool ValFreteEnabled { get; set; }
        public bool ProcurarEnabled { get; set; }
        public bool BtnIncluiEnabled { get; set; }

        public bool BtnPedidoEnabled { get; set; }
        /// <summary>
        /// CodtributacaoItem and ValTotalNotaItem match the request fields of the same name and
        /// type.
        /// </summary>
        public int? CodtributacaoItem { get; set; }
        public decimal ValTotalNotaItem { get; set; }

    }
}
