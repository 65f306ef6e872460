/*
 * Builds a selectable copy of a part entry. The class inherits OfiPecaOS, and its only constructor
 * copies 39 properties one by one from a given OfiPecaOS, then marks the copy with Sel 'N' and
 * Pendente "Sim".
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class TransferirItemInfo : OfiPecaOS
    {
        public char Sel { get; set; }
        public string Pendente { get; set; }
        /// <summary>
        /// The argument must not be null, since the first read, item.Empresa, would throw
        /// NullReferenceException. An OfiPecaOS property missing from this list keeps its default
        /// on the copy, so a newly added property needs a line here to carry over. With no
        /// parameterless constructor, new TransferirItemInfo() does not compile.
        /// </summary>
        public TransferirItemInfo(OfiPecaOS item)
        {
            Empresa = item.Empresa;
            Revenda = item.Revenda;
            NroSolicitacao = item.NroSolicitacao;
            NroOs = item.NroOs;
            Contato = item.Contato;
            ContatoNfRemessa = item.ContatoNfRemessa;
            ItemEstoque = item.ItemEstoque;
            Mecanico = item.Mecanico;
            NroLancamento = item.NroLancamento;
            NroLancamentoSol = item.NroLancamentoSol;
            ValFrete = item.ValFrete;
            TipoLancamento = item.TipoLancamento;
            QtdDevolvida = item.QtdDevolvida;
            Kit = item.Kit;
            Quantidade = item.Quantidade;
            ValUnitario = item.ValUnitario;
            PerDesconto = item.PerDesconto;
            ValDesconto = item.ValDesconto;
            Situacao = item.Situacao;
            NroRequisicao = item.NroRequisicao;
            DtaRequisicao = item.DtaRequisicao;
            ItemEstoquePub = item.ItemEstoquePub;
            DesItemEstoque = item.DesItemEstoque;
            TipoServicoOs = item.TipoServicoOs;
            TipoServico = item.TipoServico;
            Nome = item.Nome;
            ValDescontoReal = item.ValDescontoReal;
            PecaExternaIls = item.PecaExternaIls;
            NroOrcamento = item.NroOrcamento;
            PoliticaPrecoPeca = item.PoliticaPrecoPeca;
            PctMargemLucro = item.PctMargemLucro;
            Locacao = item.Locacao;
            GarRecallLanreria = item.GarRecallLanreria;
            NroNFRemessa = item.NroNFRemessa;
            DtaNFRemessa = item.DtaNFRemessa;
            NroNFRetorno = item.NroNFRetorno;
            DtaNFRetorno = item.DtaNFRetorno;
            ValDescontoFranquia = item.ValDescontoFranquia;
            ClaimNoIls = item.ClaimNoIls;

            // These two are set after the copy, so every new instance starts with Sel 'N' and
            // Pendente "Sim" whatever the source holds.
            Sel = 'N';
            Pendente = "Sim";
        }
    }
}
