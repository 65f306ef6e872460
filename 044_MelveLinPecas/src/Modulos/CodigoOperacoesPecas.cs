namespace MelveLin.Pecas.Modulos
{
	/// <summary>
	/// Códigos de origem (CodigoOrigem de IdentificadorBaseAtendimentoModel) das operações que selecionam peças.
	/// <br/>
	/// Os valores seguem os rótulos de IdentificadorBaseAtendimentoModel.IdentificadorOrigem e os códigos usados
	/// diretamente no código (27/28 Autoshop, 32 Atendimento Balcão, 81 a 85 junto com 32 no BeltaroPromo).
	/// SelPecaPaiOrigemModulo testa faixas destes códigos, portanto a ordem numérica importa:
	/// Oficina de OficinaSolicitacaoPeca até antes de BalcaoPecasBalcao, Balcão de BalcaoPecasBalcao até antes
	/// de BalcaoServicos, e a faixa de PedCdPecasInternas até BackOrder / BalcaoMais / ProjetoFinanceiroExterno.
	/// </summary>
	public enum CodigoOperacoesPecas
	{
		BalcaoPecasPeca = 7,
		FaturNotasDeEntrada = 8,
		Uber = 9,

		// codes made out: no file shows them; set to the database's values
		GestaoPedidoReposicao = 10,
		ConsultaGerencialPeca = 11,
		AvulsoInsercaoItem = 12,

		OficinaSolicitacaoPeca = 16,
		// codes made out (17-19, 21, 22, 24, 25): taken in the order the origin's switches list them, between the known 16, 20, 23, 26; set to the database's values
		OficinaAtendimentoInterno = 17,
		OficinaAtendimentoGarantia = 18,
		OficinaOrdemSolicitacaoPeca = 19,
		OficinaAtendimentoBalcao = 20,
		OficinaDepartamento = 21,
		OficinaAtendimentoKit = 22,
		OficinaServicosBalcao = 23,
		OficinaServicosAtendimentoInterno = 24,
		OficinaServicosOrdemServico = 25,
		OficinaOrdemServicoCaixa = 26,
		OficinaOrdemServicoBalcao = 27,
		OficinaOrdemServicoAtendimento = 28,
		// codes made out: no file shows them; set to the database's values
		OficinaAtendimentoAutoshop = 29,
		OficinaAtendimentoPillMk = 30,
		OficinaAtendimentoNotaFatura = 31,

		BalcaoPecasBalcao = 32,
		BalcaoPecasPromocao = 33,
		BalcaoPecasOrdemCompra = 34,
		BalcaoPecasKit = 35,
		BalcaoPecasCotacao = 36,
		BalcaoPecasSugestaoCompra = 38,
		BalcaoPecasPedidoPeca = 39,
		BalcaoPecasNotaFatura = 40,
		// codes made out: no file shows them; set to the database's values
		BalcaoServicos = 41,
		BalcaoPecasGarantia = 42,

		DesenvolvimentoAdded = 49,

		// code made out: no file shows it; set to the database's value
		PedCdPecasInternas = 80,
		BalcaoDigital = 81,
		PillMxIndividual = 82,
		PillPxCancelamentoAPedidoPecaMassa = 83,
		PillPxFaltaPeca = 84,
		GestaoPedidoReparacaoAutoRenault = 85,

		// codes made out: no file shows them; set to the database's values
		BackOrder = 93,
		BalcaoMais = 94,
		BalcaoPecasRomaneio = 95,
		ProjetoFinanceiroExterno = 96,
		BalcaoDesconto = 97,
		OficinaDigital = 98
	}
}
