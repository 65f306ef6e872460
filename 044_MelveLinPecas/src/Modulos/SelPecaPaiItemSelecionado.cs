namespace MelveLin.Pecas.Modulos
{
	/// <summary>
	/// Posições de item (PEC_PECA_SELECAO.ITEM) de uma seleção: o primeiro item gravado é o 1 (MAX(ITEM) + 1 de
	/// uma seleção vazia) e leva os dados de cabeçalho da seleção.
	/// </summary>
	public enum SelPecaPaiItemSelecionado
	{
		PrimeiraPosicao = 1
	}
}
