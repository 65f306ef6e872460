namespace MelveLin.Pecas.Modulos
{
	/// <summary>
	/// Funções de permissão (GER_FUNCAO_USUARIO.FUNCAO) lidas por FuncoesGerais.PermissaoFuncao na seleção de peças.
	/// </summary>
	public static class EnumPermissaoFuncao
	{
		/// <summary>
		/// 906 - Incluir Item Coringa (SelPecaPaiSelectionModulo.SelecionaItem)
		/// </summary>
		public const int PERMITIR_ITEM_CORINGA = 906;
	}
}
