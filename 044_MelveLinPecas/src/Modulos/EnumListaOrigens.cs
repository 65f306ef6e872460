namespace MelveLin.Pecas.Modulos
{
	/// <summary>
	/// Origens da seleção de peças: a letra de origem do atendimento (a que SelPecaPaiOrigemModulo.RetornaOrigem
	/// devolve e OFI_ATENDIMENTO.ORIGEM guarda: 'P' balcão, 'B' kit/solicitação de OS, 'O' oficina, 'G' departamento),
	/// cujo nome é a origem passada ao cálculo de rentabilidade, e o código de origem do pedido de peças.
	/// </summary>
	public enum EnumListaOrigens
	{
		P = 'P',
		B = 'B',
		O = 'O',
		G = 'G',
		/// <summary>
		/// Manutenção do Pedido (IdentificadorBaseAtendimentoModel.IdentificadorOrigem 39, CodigoOperacoesPecas.BalcaoPecasPedidoPeca)
		/// </summary>
		Origem_Pedido_Pecas = (int)CodigoOperacoesPecas.BalcaoPecasPedidoPeca
	}
}
