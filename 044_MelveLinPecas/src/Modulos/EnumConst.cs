namespace MelveLin.Pecas.Modulos
{
	/// <summary>
	/// Constantes da seleção de peças: funções de permissão (GER_FUNCAO_USUARIO.FUNCAO, lidas por
	/// UsuariosModulo.VerificaFuncao) e códigos de origem das abas que não passam pelo bloqueio de desconto do cliente.
	/// </summary>
	public static class EnumConst
	{
		public enum PECAS_FUNCOES
		{
			// codes made out: no file shows them; set to the database's values
			PermissaoPorItemComercial = 9211,
			TemporarioDsbilVizCompraSugestao = 9212,
			AlterarPrecoAbaixoTabelaComercial = 9213
		}

		public enum REMOVER_FUNCAO
		{
			// code made out: no file shows it; set to the database's value
			ALTERA_PRECO_ITENS = 9214
		}

		public enum PECAS
		{
			/// <summary>
			/// Autoshop - Atendimento (IdentificadorBaseAtendimentoModel.IdentificadorOrigem 27)
			/// </summary>
			OrigemTabChaveAutoshop = 27,
			// code made out: no file shows it; set to the database's value
			OrigemTabChaveMaster = 99
		}
	}
}
