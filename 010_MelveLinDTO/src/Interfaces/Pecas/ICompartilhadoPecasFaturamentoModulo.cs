using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;

namespace MelveLin.DTO.Interfaces.Pecas
{
    /// <summary>
    /// Logic shared by parts sales and billing.
    /// </summary>
    public interface ICompartilhadoPecasFaturamentoModulo
    {
        /// <summary>
        /// Cria os registros do PecAdjudicacaoImpostos e confere se tem divergencias de adjudicacao
        /// </summary>
        /// <param name="request">Especificação para montar registros do PecAdjudicacaoImpostos e conferinência de divergencias</param>
        string CriaAdjudicacaoImpostos(CriaAdjudicacaoImpostosRequest request);

        /// <summary>
        /// Valor unitário de venda do item, nas situações COTAÇÃO (transação 7) e ORÇAMENTO (_8U), 
        /// caso o valor não seja preenchido na inserção do item, deverá ser preenchido com o preço do item
        /// conforme a Tabela de Preço padrão do cliente (PEC_CLIPADRAO), se não possuir, será utilizado um dos preços:
        /// PEC_FABRICANTE, PEC_DMS ou PEC_MARKUP, somente para empresa com série de orçamento configurada
        /// [painel de exportação na tela de configuração de orçamento].
        /// Nos demais casos, deve ser preenchido com o mesmo valor retornado no item da seleção [SEL_PECAPAI].
        /// </summary>
        /// <param name="dadosItem"></param>
        /// <returns></returns>
        double ObterValorUnitarioInicialItem(SelPecaPaiInsereNaSelecaoModel dadosItem);
    }
}
